using UnityEngine;
using UnityEngine.UI;

public class TimeDisplay : MonoBehaviour {
	[SerializeField]
	private Text timeDisp;
	public double time;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Treats time as minutes.
		timeDisp.text = System.TimeSpan.FromSeconds(time * 60).ToString();
	
	}
}
