/*
 * Flies the player over the map inside fixed x and z bounds at a fixed height. It turns button
 * presses into weather submissions for GameController. After each submission, input locks for two
 * seconds while the matching particles or sun show. The sun and cloud visuals keep easing toward
 * their targets even after the game ends.
 */
using UnityEngine;

public class PlayerMotor : MonoBehaviour {

	const float HOVER = 12f;

	//Weather Stuff
	public Order.Weather weather;
	float inputDelay;

	private float Speed = 30f;

	[SerializeField]
	private float MaxX = 170f;
	[SerializeField]
	private float MinX = -170f;
	[SerializeField]
	private float MaxZ = 195f;
	[SerializeField]
	private float MinZ = -260f;

	GameController controller;
	public ParticleSystem rain;
	public ParticleSystem snow;
	public ParticleSystem lightning;
	public GameObject cloud;
	public GameObject sun;

	public GameObject[] audioDrops;

	public bool gameOver;
	Vector3 sunStart;
	Vector3 cloudStart;

	bool sunny;

	/// <summary>
	/// Weather is set before controller.Submit because the controller reads player.weather. The
	/// enum value indexes audioDrops in Rain, Snow, Sun, Lightning order.
	/// </summary>
	void Submit(Order.Weather w)
	{
		weather = w;
		inputDelay = 2;
		controller.Submit();
		Instantiate(audioDrops[(int)w]);
	}

	// Use this for initialization
	void Start () {
		controller = FindObjectOfType<GameController>();
		sunStart = sun.transform.localScale;
		// The sun starts hidden at zero scale and grows back toward sunStart only while sunny.
		sun.transform.localScale = Vector3.zero;
		cloudStart = cloud.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {

		if (sunny) {
			GetComponentInChildren<Projector> ().enabled = false;
			sun.transform.localScale = Vector3.Lerp(sun.transform.localScale, sunStart, Time.deltaTime * 5);
			cloud.transform.localScale = Vector3.Lerp(cloud.transform.localScale, Vector3.zero, Time.deltaTime * 5);
		} else {
			GetComponentInChildren<Projector> ().enabled = true;
			sun.transform.localScale = Vector3.Lerp(sun.transform.localScale, Vector3.zero, Time.deltaTime * 5);
			cloud.transform.localScale = Vector3.Lerp(cloud.transform.localScale, cloudStart, Time.deltaTime * 5);
		}

		if(gameOver) return;

		// Each unlocked frame turns off all emission and the sun first. Effects started by a press
		// therefore last only until the two-second lock runs out.
		if(inputDelay <= 0) 
		{
			ParticleSystem.EmissionModule emission = snow.emission;
			emission.rate = 0;
			emission = rain.emission;
			emission.rate = 0;
			emission = lightning.emission;
			emission.rate = 0;

			sunny = false;

			Move(Input.GetAxis("Horizontal") * Speed * Time.deltaTime, Input.GetAxis("Vertical") * Speed * Time.deltaTime);
			
			if (Input.GetButtonDown ("Rain")) 
			{
				Submit(Order.Weather.Rain);
				emission = rain.emission;
				emission.rate = 8;
			} 

			if (Input.GetButtonDown ("Snow")) 
			{
				Submit(Order.Weather.Snow);
				emission = snow.emission;
				emission.rate = 5;
			}

			if(Input.GetButtonDown("Sun"))
			{
				Submit(Order.Weather.Sun);
				sunny = true;
			}

			if (Input.GetButtonDown ("Storm")) 
			{
				Submit(Order.Weather.Lightning);
				emission = lightning.emission;
				emission.rate = 4;
			}


		
		} 
		else
		{
			inputDelay -= Time.deltaTime;
		}




	}

	void Move(float x,  float z)
	{
		//Maintain range for plane
		float newX = x + transform.position.x;
		float newZ  = z + transform.position.z;
		
		if (newX > MaxX) 
		{
			newX = MaxX;
		} 
		else if (newX < MinX) 
		{
			newX = MinX;
		}
		
		if (newZ > MaxZ) 
		{
			newZ = MaxZ;
		} 
		else if (newZ < MinZ) 
		{
			newZ = MinZ;
		}
		
		//Move plane
		Vector3 newPosition = new Vector3 (newX, HOVER, newZ); 
		// Vector3.Lerp caps t at 1, so with Speed 30 the plane lands straight on the clamped
		// target.
		transform.position = Vector3.Lerp (transform.position, newPosition, Speed); 
	}

}
