/*
 * End-of-game screen. On enable it hooks its three buttons, merges the round's score from
 * GlobelDate into the three best scores kept in PlayerPrefs, and starts a coroutine that reveals
 * the score, a new-record badge and the ranks in timed steps. Disabling unhooks the buttons, stops
 * that coroutine and resets the texts to placeholders, so the screen can be shown again. The back
 * and replay handlers also unhook the buttons before handing off to SceneMng.
 */
using UnityEngine;
using System.Collections;

public class EndMng : MonoBehaviour {
	
	public tk2dUIItem btn_BackToMenu ;
	public tk2dUIItem btn_RePlay ;
	public tk2dUIItem btn_Share ;

	public tk2dTextMesh _score ;
	public tk2dTextMesh rank1 ;
	public tk2dTextMesh rank2 ;
	public tk2dTextMesh rank3 ;
	public GameObject newRecordIcon ;
	
	int rk_First ;
	int rk_Second ;
	int rk_Third ;
	bool isnewRecord = false ;
	
	void OnEnable()
	{
		btn_BackToMenu.OnClick += Btn_BackToMenu_Click ;
		btn_RePlay.OnClick += Btn_RePlay_Click ;
		btn_Share.OnClick += Btn_Share_Click ;
		
		newRecordIcon.SetActive(false) ;
		
		RefreshRank() ;
		StartCoroutine("PutTextMesh") ;

	}
	
	void OnDisable()
	{
		RemoveDelegate();
		StopAllCoroutines();
		
		rank1.text = "- -" ;
		rank2.text = "- -" ;
		rank3.text = "- -" ;
		_score.text = "- -";
		
		isnewRecord = false ;	
	}
	
	void RefreshRank()
	{
		int score = GlobelDate.scoreInGame ;
		
		rk_First = PlayerPrefs.GetInt("13800_rank1") ;
		rk_Second = PlayerPrefs.GetInt("13800_rank2") ;
		rk_Third = PlayerPrefs.GetInt("13800_rank3") ;
		
		// Example: with stored scores 50, 30 and 20, a score of 40 takes the second branch and
		// gives 50, 40, 30. A score of 60 gives 60, 50, 30 and flags a new record.
		if(score > rk_First)
		{
			isnewRecord = true ;
			
			rk_Third = rk_Second ;
			rk_Second = rk_First ;
			rk_First = score ;
			
		}
		else if(score > rk_Second && score < rk_First)
		{
			rk_Third = rk_Second ;
			rk_Second = score ;	
		}
		else if(score > rk_Third && score < rk_Second  )
		{
			rk_Third = score;	
		}
		
		PlayerPrefs.SetInt("13800_rank1",rk_First) ; 
		PlayerPrefs.SetInt("13800_rank2",rk_Second) ;
		PlayerPrefs.SetInt("13800_rank3",rk_Third) ;
	}
	
	/// <summary>
	/// Steps are timed by waits: the score appears at 0.5 s, pulses to 1.2 and back, and the ranks
	/// appear about 1.3 s after the start.
	/// </summary>
	IEnumerator PutTextMesh()
	{
		yield return new WaitForSeconds(0.5f) ;
		
		_score.text = GlobelDate.scoreInGame.ToString();
		
		if(isnewRecord)
		{			
			newRecordIcon.SetActive(true) ;
			iTween.ScaleFrom(newRecordIcon.gameObject,new Vector3(2,2,1),0.5f) ;
		}
		
		iTween.ScaleTo(_score.gameObject,new Vector3(1.2f,1.2f,1f),0.2f);
		
		yield return new WaitForSeconds(0.3f);
		
		iTween.ScaleTo(_score.gameObject,new Vector3(1f,1f,1f),0.2f);
		
		yield return new WaitForSeconds(0.5f);
		
		rank1.text = rk_First.ToString();
		rank2.text = rk_Second.ToString();
		rank3.text = rk_Third.ToString();
	}
	
	private void Btn_BackToMenu_Click()
	{
		print("BackToMenu");
		RemoveDelegate();
		SoundMng.Instance.Play(SoundMng.soundName.button);
		
		SceneMng.Instance.EndToTitle();
	}
	
	private void Btn_RePlay_Click()
	{
		print("Replay");
		RemoveDelegate();
		SoundMng.Instance.Play(SoundMng.soundName.button);
		
		SceneMng.Instance.EndToMain();
	}
	
	private void Btn_Share_Click()
	{
		SoundMng.Instance.Play(SoundMng.soundName.button);
		SceneMng.Instance.Share();	
	}
	
	private void RemoveDelegate()
	{
		btn_BackToMenu.OnClick -= Btn_BackToMenu_Click ;
		btn_RePlay.OnClick -= Btn_RePlay_Click ;
		btn_Share.OnClick -= Btn_Share_Click ;
	}
}
