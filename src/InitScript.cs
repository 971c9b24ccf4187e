/*
 * Creates the persistent GameMaster object at startup, clears the pause flag, then loads the main
 * menu.
 */
using UnityEngine;

public class InitScript : MonoBehaviour 
{

	[SerializeField]
	private Transform GMPrefab;

	void Awake() 
	{
		Transform Core = Instantiate(GMPrefab, Vector3.zero, Quaternion.identity);
		Core.name = "GameMaster";
		DontDestroyOnLoad(Core);

		GameMaster.Pause = false;

		GameMaster.SwitchLevel("MainMenu");


	}

}
