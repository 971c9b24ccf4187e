/*
 * Moves this object from stop to stop forever: each two-second-delayed, three-second move ends by
 * calling Next again, and the index wraps to the first stop. Any key loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditTweener : MonoBehaviour {

	public GameObject[] stops;
	private int index;

	// Use this for initialization
	void Start () {

		Next();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetButtonDown("Rain") || Input.anyKey == true)
		{
			SceneManager.LoadScene("MainMenu");
		}
	
	}


	void Next()
	{
		// The target is 12 units back along the stop's forward direction, and the rotation turns
		// this object to face opposite that forward direction.
		iTween.MoveTo(gameObject, iTween.Hash("position", stops[index].transform.position - stops[index].transform.forward * 12.0f, "time", 3f, "delay", 2f, "oncomplete", "Next"));
		iTween.RotateTo(gameObject, -stops[index].transform.forward, 3);
		index = (index + 1) % stops.Length;


	}
}
