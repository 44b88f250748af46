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
		// Moves along its local axis, while the bounds test uses world x at ±1.
		transform.Translate(-volecityHand*Time.deltaTime , 0 , 0) ;
		// The hand moves against volecityHand, and turns only while heading outward.
		if (transform.position.x < -1 && volecityHand > 0 || transform.position.x > 1 && volecityHand < 0)
		{
			volecityHand *= -1;
		}
	}
}
