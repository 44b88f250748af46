using UnityEngine;

public class Flyer : MonoBehaviour {

	private float _speed ;

	private tk2dSprite _flyer ;
	private int direction = -1;
	
	void Awake()
	{
		_flyer = GetComponent<tk2dSprite>();
	}
	
	void OnEnable()
	{
		// The integer range excludes 4, so flyID is 1, 2 or 3.
		int flyID = Random.Range(1,4) ;
		_flyer.SetSprite("main_fly_" + flyID.ToString()) ;
		float scale = Random.Range(0.5f,1.0f);
		_speed = Random.Range(1,3.0f);	
		// Multiplies the current scale, so each re-enable shrinks the flyer further, by 0.5 to 1
		// times.
		transform.localScale *= scale ;
		
	}

	// Update is called once per frame
	void Update () {
	
		transform.Translate(_speed*Time.deltaTime * direction , 0 , 0);
		
		// Turns only while heading outward, so a flyer still past the edge is not turned back again.
		if (transform.localPosition.x < -6 && direction < 0 || transform.localPosition.x > 6 && direction > 0)
		{
			direction *= -1 ;
			Vector3 flyScale = transform.localScale;
			// Mirrors the sprite so it faces its new direction.
			flyScale.x *= -1 ;
			
			transform.localScale = flyScale ;
		}
	}
}
