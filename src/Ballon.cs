/*
 * Balloon sprite: each enable multiplies its scale by a random 2 to 4 and picks a random rising
 * speed, and a coroutine started in Awake destroys it after ten seconds.
 */
using UnityEngine;
using System.Collections;

public class Ballon : MonoBehaviour {

	tk2dSprite balloon ;
	float speedY ;
	
	void Awake()
	{
		balloon = GetComponent<tk2dSprite>() ;
		StartCoroutine("Recycle");
	}
	
	void OnEnable()
	{
		float rndScaleY = Random.Range(2.0f,4.0f);
		balloon.scale = rndScaleY * balloon.scale;
		speedY = Random.Range(2.0f,4.0f) ;
	}
	
	void Update()
	{
		transform.Translate(0 , speedY * Time.deltaTime ,0 );
	}
	
	IEnumerator Recycle()
	{
		yield return new WaitForSeconds(10);
		Destroy(gameObject);
	}
}
