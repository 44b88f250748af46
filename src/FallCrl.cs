using UnityEngine;

public class FallCrl : MonoBehaviour {

	void OnTriggerEnter2D()
    {
        // A note that falls past the stack ends the round. Only the first one counts.
        if (!GlobelDate.isGameOver)
        {
            GlobelDate.isGameOver = true;
            SoundMng.Instance.Play(SoundMng.soundName.fall);
            GameEventMng.instance.TriggerGameOver();
        }
    }

}
