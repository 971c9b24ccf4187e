/*
 * Scales this object by its distance to the object named Sun. It has full size within 15 units,
 * shrinks linearly to nothing at 30, and is hidden beyond that.
 */
using UnityEngine;

public class Popup : MonoBehaviour {


	private Transform player;
	private Vector3 startScale;
	private const float limit = 30;

	// Use this for initialization
	void Start () {
		startScale = transform.localScale;
		player = GameObject.Find("Sun").transform;
	
	}
	
	// Update is called once per frame
	void Update () {

		float dist = Vector3.Distance(transform.position, player.position);
		print(dist);
		
		if (dist < limit) {
				
			if (dist <= 15) {
				transform.localScale = startScale;
			} else {
				print ((limit - dist) / limit);
				// Example: at distance 22.5, (30 - 22.5) / 30 * 2 gives 0.5 of the start scale. At
				// 15 the factor is exactly 1, so the size has no jump.
				transform.localScale = startScale * ((limit - dist) / limit) * 2;
			}
			
				
		} else {
			transform.localScale = Vector3.zero;
		}

	
	}
}
