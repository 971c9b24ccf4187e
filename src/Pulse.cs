using UnityEngine;
using UnityEngine.UI;

public class Pulse : MonoBehaviour {

	RawImage ri;

	// Use this for initialization
	void Start () {
		ri = GetComponent<RawImage> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha sweeps from 0.4 to 1.0 and back, taking 0.6 seconds each way.
		ri.CrossFadeAlpha(0.4f + Mathf.PingPong(Time.time, 0.6f), 0, true);
	}
}
