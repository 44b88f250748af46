/*
 * Singleton that adds an iTween camera fade in Awake and, on MyCameraChange, darkens the screen to
 * 0.7 over one second, then clears it over half a second. SceneMng swaps views after that first
 * second, when the screen is darkest.
 */
using UnityEngine;
using System.Collections;

public class MyCameraFad : MonoBehaviour {

    static MyCameraFad instance;

    public static MyCameraFad Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        iTween.Init(gameObject);
        iTween.CameraFadeAdd(new Texture2D(100,100));
    }

    public void MyCameraChange()
    {
        StartCoroutine("ChangeCamera");
    }

    IEnumerator ChangeCamera()
    {
        iTween.CameraFadeTo(0.7f, 1.0f);
        yield return new WaitForSeconds(1.0f);
        iTween.CameraFadeTo(0f, 0.5f);
    }

}
