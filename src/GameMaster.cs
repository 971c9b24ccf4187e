using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static fields hold progress and settings across scene loads; the instance only applies them each
/// frame.
/// </summary>
public class GameMaster : MonoBehaviour {

	//Use for persistent storage

	public static bool Pause = false;
	public static int LevelsComplete = 0;
	public static int LevelIndex = -1;
	/// <summary>
	/// Ten best-time slots, indexed by level number minus one.
	/// </summary>
	public static double[] CompletionTime = new double[10];

	//Camera stuff
	public static float FOV = 60;

	//More Audio of course
	public static float MasterVolume = 1;
	public static float MusicVolume;
	public static float FXVolume;

	bool muted;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		//Update FOV and audio
		Camera.main.fieldOfView = FOV;

		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			SceneManager.LoadScene("MainMenu");

		}

		if (Input.GetKeyDown (KeyCode.M)) 
		{
			//Mute until M is pressed again; MasterVolume stays as it is
			muted = !muted;

		}

		AudioListener.volume = muted ? 0 : MasterVolume;
	
	}

	public static void SwitchLevel( string level)
	{
		SceneManager.LoadScene(level);
	}

	public static void EndGame( )
	{
		Application.Quit();
	}
}
