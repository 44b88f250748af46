using UnityEngine;

public class Cloud : MonoBehaviour {

	public tk2dSprite _cloud ;
	
	private float _speed;

	/// <summary>
	/// Starts heading right. Update flips the sign when the cloud passes x = ±6.
	/// </summary>
	private int direction = 1 ;
	void Awake()
	{
		_cloud = GetComponent<tk2dSprite>();
	}
	
	void OnEnable()
	{
		// The integer Random.Range excludes its upper bound, so cloudID is 1, 2 or 3.
		int cloudID = Random.Range(1,4) ;
		_cloud.SetSprite("main_cloud_1_" + cloudID.ToString()) ;
		
		_speed = Random.Range(0.8f,1.3f);	
	}

	// Update is called once per frame
	void Update () {
		transform.Translate(_speed*Time.deltaTime * direction , 0 , 0);
		
		// Turns only while heading outward, so a cloud still past the edge is not turned back again.
		if (transform.localPosition.x < -6 && direction < 0 || transform.localPosition.x > 6 && direction > 0)
		{
			direction *= -1 ;
		}
	}
}
