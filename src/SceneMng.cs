/*
 * Switches between the start, main and end view objects through a camera fade and changes the
 * music to match. Each transition method starts ChangeView and swaps the tracks at once, while the
 * view swap itself waits one second. Share builds a message from a saved score and a random
 * percentage and passes it to EasySDK.
 */
using UnityEngine;
using System.Collections;

public class SceneMng : MonoBehaviour {

    static SceneMng instance;

    public static SceneMng Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject gameStart;
    public GameObject gameMain;
    public GameObject gameEnd;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
       SoundMng.Instance.Play(SoundMng.soundName.titleMusic);
    }
    public void TitleToMain()
    {
        // The music changes at once, while the views change only after the one-second fade.
        StartCoroutine(ChangeView(gameStart,gameMain));

        SoundMng.Instance.Stop(SoundMng.soundName.titleMusic);
        SoundMng.Instance.Play(SoundMng.soundName.mainMusic);
    }

    public void MainToEnd()
    {
        StartCoroutine(ChangeView(gameMain,gameEnd));

        SoundMng.Instance.Stop(SoundMng.soundName.mainMusic);
        SoundMng.Instance.Play(SoundMng.soundName.EndMusic);
    }

    public void EndToMain()
    {
        StartCoroutine(ChangeView(gameEnd, gameMain));

        //音效停止或播放
        SoundMng.Instance.Stop(SoundMng.soundName.EndMusic);
        SoundMng.Instance.Play(SoundMng.soundName.mainMusic);
    }

    public void EndToTitle()
    {
        StartCoroutine(ChangeView(gameEnd, gameStart));

        SoundMng.Instance.Stop(SoundMng.soundName.EndMusic);
        SoundMng.Instance.Play(SoundMng.soundName.titleMusic);
    }


    public void MainToTitle()
    {
        StartCoroutine(ChangeView(gameMain,gameStart));


        SoundMng.Instance.Stop(SoundMng.soundName.mainMusic);
        SoundMng.Instance.Play(SoundMng.soundName.titleMusic);
    }

    /// <summary>
    /// Swaps fromView for toView at the darkest point of the fade. Enabling and disabling gameMain runs
    /// MainMng's round setup and cleanup.
    /// </summary>
    IEnumerator ChangeView(GameObject fromView, GameObject toView)
    {
        MyCameraFad.Instance.MyCameraChange();

        yield return new WaitForSeconds(1.0f);
        // MainMng moves the camera up during play, so it is reset before the new view shows.
        Camera.main.transform.position = new Vector3(0,0,-10);
        fromView.SetActive(false);
        toView.SetActive(true);
    }

    public void Share()
    {
        // The integer Random.Range excludes its upper bound, so percent is 85 to 99.
        int percent = Random.Range(85, 100);
        // PlayerPrefs.GetInt returns 0 when the key is not saved.
        string message = "100块钱都不给我，我是抢劫的人吗？看我获得了 " + PlayerPrefs.GetInt("13800_rank1").ToString()
        + " 万，击败了全球  "+percent.ToString()+"%  的土豪，是差钱的人吗？你能超越我？有钱，任性http://app.mi.com/detail/75070"; 
        EasySDK.CallShare(message);
    }
}
