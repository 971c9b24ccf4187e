using UnityEngine;

/// <summary>
/// Contains no behaviour of its own.
/// </summary>
public class PanelController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
