using UnityEngine;
using UnityEngine.UI;

public class TickerBawx : MonoBehaviour {

	//Launched by TickerScroll
	public string TheText;
	[SerializeField]
	private Text textfield;
	[SerializeField]
	private int LifeTime = 200;
	[SerializeField]
	private float Speed = 5;
	// Use this for initialization
	void Start () {
		textfield.text = TheText;
	
	}
	
	// Update is called once per frame
	void Update () {

		// Counts frames rather than seconds, so both lifetime and speed depend on the frame rate.
		LifeTime--;

		//Simple Scroll
		Vector3 pos = transform.position;
		pos.x -= Speed;
		transform.position = pos;

		// Uses ==, so the object is only destroyed if LifeTime reaches exactly zero.
		if (LifeTime == 0) {
			Destroy (gameObject);
		}
	
	}
}
