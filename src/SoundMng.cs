/*
 * Plays game sounds by name: Awake creates one AudioSource per clip, indexed by the soundName
 * value. The first three sources loop at volume 0.6 as music. Play, Stop and Pause do nothing
 * while GlobelDate.canPlayMusic is false. Instance finds an existing SoundMng or creates one, and
 * Update calls EasySDK.CallExit on Escape.
 */
using UnityEngine;

public class SoundMng : MonoBehaviour {

    /// <summary>
    /// Each value is an index into the sound array, so the clip order must follow this list.
    /// </summary>
    public enum soundName
    {
        titleMusic = 0,
        mainMusic = 1,
        EndMusic = 2,
        move=3,
        money=4,
        jump=5,
        death=6,
        fall=7,
        boomb=8,
        button=9,
    };

    public AudioClip[] sound;
    AudioSource[] Sound;

    static SoundMng instance;

    public static SoundMng Instance
    {
        get
        {
            // The first access with no instance yet finds one in the scene, or builds a new
            // GameObject with this component.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType(typeof(SoundMng)) as SoundMng;
                if (instance == null)
                {
                    instance = new GameObject("SoundControler").AddComponent<SoundMng>();
                }
                return instance;
            }
            else
            {
                return instance;
            }
        }
    }
    void Awake()
    {
        instance = this;

        Sound = new AudioSource[sound.Length];

        for (int i = 0; i < sound.Length; i++)
        {
            Sound[i] = gameObject.AddComponent<AudioSource>();
            Sound[i].clip = sound[i];
        }
        
        // Indexes 0 to 2 are titleMusic, mainMusic and EndMusic.
        for (int i = 0; i < 3; i++)
        {
            Sound[i].loop = true;
            Sound[i].volume = 0.6f;
        }
    }

    public void Play(soundName sd)
    {
        int i = (int)sd;

        if (GlobelDate.canPlayMusic)
        {
            Sound[i].Play();
        }
    }

    public void Stop(soundName sd)
    {
        int i = (int)sd;

        if (GlobelDate.canPlayMusic)
        {
            Sound[i].Stop();
        }
    }

    public void Pause(soundName sd)
    {
        int i = (int)sd;

        if (GlobelDate.canPlayMusic)
        {
            Sound[i].Pause();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EasySDK.CallExit();
        }
    }

}
