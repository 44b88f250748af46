/*
 * Runs a title screen. On enable it hooks the button handlers and starts an intro coroutine: two
 * objects tween in, the button group appears two seconds later, and the money object then rocks
 * back and forth. Two start buttons set a shared game mode id and switch scene. The other start
 * button only slides the button group aside. Disabling unhooks the handlers, resets the button
 * group and hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UMGameAnalyticsLibForAndroid;

public class TitleMng : MonoBehaviour {

	public tk2dUIItem btn_WorldRank;
	public tk2dUIItem btn_Start1;
	public tk2dUIItem btn_Start2;
	public tk2dUIItem btn_Sound;
	public tk2dUIItem btn_Start;

	public GameObject btnGameObj;

	public tk2dSprite _soundSprite;
	public GameObject moneyGameObj;

	public GameObject titleGameObj;
	public ParticleSystem moneyFly;


	void Awake()
	{
		iTween.Init(moneyGameObj);
		iTween.Init(titleGameObj);      
		iTween.Init(btnGameObj); 
		
		// Sorting order 2 draws the particles above renderers with a lower order in the same
		// sorting layer.
		moneyFly.renderer.sortingOrder = 2;
	}

	void OnEnable()
	{
		btn_Sound.OnClick += Btn_Sound_Click;
		btn_Start.OnClick += Btn_Start_Click;
		btn_Start1.OnClick += Btn_Start_Click1;
		btn_Start2.OnClick += Btn_Start_Click2;
		btn_WorldRank.OnClick += Btn_WorldRank_Click;

		StartCoroutine("EnterGameAnimate");  
	}


	void OnDisable()
	{
		btn_Sound.OnClick -= Btn_Sound_Click;
		btn_Start.OnClick -= Btn_Start_Click;
		btn_Start1.OnClick -= Btn_Start_Click1;
		btn_Start2.OnClick -= Btn_Start_Click2;
		btn_WorldRank.OnClick -= Btn_WorldRank_Click;


		// Undoes the slide made by Btn_Start_Click, so a later enable starts from the same layout.
		btnGameObj.transform.localPosition = new Vector3(0f, -2.095f, 0f);
		btnGameObj.SetActive(false);
	}      


	void Btn_Start_Click1()
	{
		print("startBtnClick");
		SoundMng.Instance.Play(SoundMng.soundName.button);

		GlobelDate.gameModelid = 1;

		SceneMng.Instance.TitleToMain();

	}


	void Btn_Start_Click2()
	{
		print("startBtnClick2");
		SoundMng.Instance.Play(SoundMng.soundName.button);

		GlobelDate.gameModelid = 2;

		SceneMng.Instance.TitleToMain();
	}


	IEnumerator EnterGameAnimate()
	{
		yield return 0;


		// ScaleFrom and MoveFrom tween from the given values back to the current ones. For
		// example, the title drops from y 8 to its placed position over 3 s.
		iTween.ScaleFrom(moneyGameObj, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", 2f, "easetype", iTween.EaseType.easeInOutBack));
		iTween.MoveFrom(titleGameObj, iTween.Hash("position", new Vector3(0, 8f, 0), "time", 3f, "easetype", iTween.EaseType.easeInOutBack));

		// The buttons appear when the 2 s money tween ends, while the 3 s title tween is still
		// running.
		yield return new WaitForSeconds(2f);

		btnGameObj.SetActive(true);

		StartCoroutine(Anim_Icon(moneyGameObj));
	}


	/// <summary>
	/// Anim_Icon and Anim_Icon_2 start each other in turn, rotating to z +2 and then -2 every 2 s.
	/// Neither has an end condition.
	/// </summary>
	IEnumerator Anim_Icon(GameObject target)
	{
		iTween.RotateTo(target, iTween.Hash("rotation", new Vector3(0, 0, 2), "time", 2f, "easetype", iTween.EaseType.easeInOutBounce));
		yield return new WaitForSeconds(2f);
		StartCoroutine(Anim_Icon_2(target));
	}

	IEnumerator Anim_Icon_2(GameObject target)
	{
		iTween.RotateTo(target, iTween.Hash("rotation", new Vector3(0, 0, -2), "time", 2f, "easetype", iTween.EaseType.easeInOutBounce));
		yield return new WaitForSeconds(2f);
		StartCoroutine(Anim_Icon(target));
	}

	void Btn_Start_Click()
	{
		SoundMng.Instance.Play(SoundMng.soundName.button);

		iTween.MoveTo(btnGameObj, new Vector3(-6.23f, -2.09f, 0), 1f);

	}

	void Btn_Sound_Click()
	{
		SoundMng.Instance.Play(SoundMng.soundName.button);
		// The sprite, the flag and the global audio pause change together. The click sound is
		// played before the pause is set.
		if (GlobelDate.canPlayMusic)
		{
			_soundSprite.SetSprite("title_icon_speaker_off");
			GlobelDate.canPlayMusic = false;
			AudioListener.pause = true;
		}
		else
		{
			_soundSprite.SetSprite("title_icon_speaker_on");
			GlobelDate.canPlayMusic = true;
			AudioListener.pause = false;
		}
	}


	void Btn_WorldRank_Click()
	{
		SSWPlatform.ShowRank();
	}

}
