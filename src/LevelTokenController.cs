using UnityEngine;
using UnityEngine.UI;

public class LevelTokenController : MonoBehaviour {

	[SerializeField]
	private Behaviour[] button;
	[SerializeField]
	private Text timebox;
	[SerializeField]
	private Text namebox;
	public int LevelNombre;
	public string LevelName;
	public string ActualName;

	const int offset = 1;

	// Use this for initialization
	void Start () {

		namebox.text = ActualName;

		// A level unlocks once the level before it is complete; level 1 is always open.
		if (GameMaster.LevelsComplete >= LevelNombre -1) 
		{
			
			foreach (Behaviour i in button) 
			{
				i.enabled = true;
			}

		} 

		else 
		{

			foreach (Behaviour i in button) 
			{
				i.enabled = false;
			}

		}
			
		// Best times are stored in seconds and shown to the whole second, so 90.4 displays as 00:01:30.
		timebox.text = System.TimeSpan.FromSeconds(Mathf.RoundToInt((float)GameMaster.CompletionTime[LevelNombre-offset])).ToString();

	
	}

	public void Level()
	{
		GameMaster.LevelIndex = LevelNombre;
		GameMaster.SwitchLevel(LevelName);
	}
}
