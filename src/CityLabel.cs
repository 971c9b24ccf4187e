using UnityEngine;

public class CityLabel : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Look towards the camera
		transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
	}
}
