using UnityEngine;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour {

	[SerializeField]
	private Slider slidey;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The string is passed to the scene loader unchanged, so it must match a scene name in the
	/// build.
	/// </summary>
	public void Level( string l)
	{
		GameMaster.SwitchLevel (l);
	}

	public void End()
	{
		print ("Ello");
		Application.Quit();
	}

	/// <summary>
	/// Both slider handlers read the same slidey field, so each button instance drives only one
	/// setting.
	/// </summary>
	public void SlidersFOV()
	{
		GameMaster.FOV = slidey.value;
	}

	public void SlidersVolume()
	{
		GameMaster.MasterVolume = slidey.value;
	}

}
