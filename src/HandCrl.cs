using UnityEngine;

public class HandCrl : MonoBehaviour {

	public float volecityHand ;
	private Vector3 originalPosition ;
	// Use this for initialization
	void Start () {
		originalPosition = transform.localPosition ; 
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(-volecityHand*Time.deltaTime , 0 , 0) ;
		if (transform.position.x < -1 || transform.position.x > 1)
		{
			volecityHand *= -1;
		}
	}
}
