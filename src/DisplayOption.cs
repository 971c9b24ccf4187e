using UnityEngine;
using UnityEngine.UI;

public class DisplayOption : MonoBehaviour {

	public int type;
	[SerializeField]
	private Text display;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Re-read every frame, so the label follows slider changes live; type 0 shows volume as a
		// percentage, 1 shows the FOV.
		switch (type) 
		{
			case 0:
				display.text = (GameMaster.MasterVolume * 100.0f).ToString();
				break;
			case 1:
				display.text = GameMaster.FOV.ToString();
				break;
		}
	
	}
}
