/*
 * Scatters Quantity light prefabs at random points in a square around this object, at its height.
 * Each light is scaled by a random factor between 0.4 and 1.2.
 */
using UnityEngine;

public class LightGen : MonoBehaviour {

	[SerializeField]
	private Transform prefabLight;
	public float radius = 3.0f;
	public int Quantity = 5;
	// Use this for initialization

	void Start () 
	{
		for( int i = 0; i < Quantity; i++)
		{
			// Offsets run from minus radius to plus radius, then the object's x and z are added.
			Vector3 gen = new Vector3(Random.Range(-radius, radius), transform.position.y,
				Random.Range(-radius, radius));

			gen.x += transform.position.x;
			gen.z += transform.position.z;

			Transform NewLight = Instantiate(prefabLight, gen, Quaternion.identity);
			NewLight.localScale *= Random.Range(0.4f, 1.2f);

		}

	}
	
	void Update () {
	
	}

}
