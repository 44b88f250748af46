/*
 * Attached to each note, it starts MainMng's scoring coroutine on the note's first 2D collision
 * only.
 */
using UnityEngine;

public class MoneyCrl : MonoBehaviour {

    bool hasCount = false;
    void Start()
    {
        iTween.Init(this.gameObject);
    }

	void OnCollisionEnter2D()
    {
        if (!hasCount)
        {
            hasCount = true;
            MainMng.Instance.StartCoroutine("ShowGetMoney");
        }
    }

}
