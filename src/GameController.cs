/*
 * Runs one delivery round. Start pulls the order list and shows the first batch as slips on the
 * canvas, while Update counts the clock down. PlayerMotor calls Submit, which checks the player's
 * spot and weather against the front order. A match removes that order and its slip, and an empty
 * slip list brings the next batch. Win and End stop play and return to level select after three
 * seconds. In endless mode, correct answers add time, wrong ones clear the batch, and batches grow
 * and speed up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

	public PlayerMotor player;
	public Text timerText;
	public GameObject weatherSlipPrefab;
	public GameObject cityLabelPrefab;
	public GameObject winImage;
	public GameObject loseImage;
	public bool endless;
	SetOrderList orderList;

	//Endless Variables
	float currentOrderDuration;
	/// <summary>
	/// Once set by End, both Update and Submit do nothing.
	/// </summary>
	bool gameOver;

	//Initial Vars
	public float time = 60;
	public int ordersAtATime = 1;
	public float orderDuration = 10.0f;

	/// <summary>
	/// Counts endless rebuilds since the batch size last grew.
	/// </summary>
	int repeats;
	float endlessTime = 0;

	/// <summary>
	/// Horizontal gap in canvas units between slips in one batch.
	/// </summary>
	int slipSpacing = 170;

	List<GameObject> slips = new List<GameObject>();
	List<GameObject> labels = new List<GameObject>();

	// Use this for initialization
	void Start () {
		orderList = FindObjectOfType<SetOrderList>();
		NextOrder();
	}
	
	// Update is called once per frame
	void Update () {
		if(gameOver) return;

		

		if(time > 0)
		{
			time -= Time.deltaTime;
			endlessTime += Time.deltaTime;
			timerText.text = string.Empty + Mathf.RoundToInt(time);

			// The slips slide off only in the frame this countdown first drops below zero. The
			// orders stay in the list, so they can still be delivered.
			if(currentOrderDuration > 0)
			{
				currentOrderDuration -= Time.deltaTime;

				if(currentOrderDuration < 0)
				{
					foreach (GameObject slip in slips)
					{
						iTween.MoveTo(slip, iTween.Hash("x", 1200, "time", 0.75, "islocal", true));
					}
				}
			}
		}
		else
		{
			// Running out of time in endless mode counts as a win, so the elapsed time can be
			// saved. In normal mode it ends the round with no save.
			if (endless == true) {
				Win ();
			} 
			else 
			{
				End ();
			}

			iTween.MoveTo(loseImage, iTween.Hash("y", 0, "time", 2, "easetype", "easeOutElastic", "islocal", true));

		}
	
	}

	public void Submit()
	{
		if(player == null || gameOver) return;

		Vector2 playerPos = player.transform.position;
		bool checkResult;

		// The checked spot lies 7 units ahead of the player on the ground plane, with y holding
		// the world z.
		Vector2 forwardPos = new Vector2(playerPos.x, player.transform.position.z + 7.0f);

		if(!orderList.complete)
		{
			checkResult = orderList.Check(forwardPos, player.weather);
			if(checkResult == true)
			{
                if (endless)
                    time += 3.0f;
				// Kill destroys the slip after the shrink ends. The slip leaves the list now, so
				// slips[0] keeps matching orderList.orders[0].
				iTween.ScaleTo(slips[0], iTween.Hash("x", 0, "y", 0, "time", 0.5, "oncomplete", "Kill", "oncompleteparams", slips[0], "oncompletetarget", gameObject));
				slips.RemoveAt(0);

				if(orderList.complete == true && endless == false)
				{
					Win();

					iTween.MoveTo(winImage, iTween.Hash("delay", 1, "y", 0, "time", 2, "easetype", "easeOutElastic", "islocal", true));
				}
				else if(slips.Count == 0)
				{
					NextOrder();
				}
			}		
			else
			{
				iTween.ShakeRotation(Camera.main.gameObject, iTween.Hash("amount", new Vector3(2.0f, 2.0f, 2.0f), "time", 1, "islocal", true));
                if (endless)
                {
                    // A miss in endless mode costs 5 seconds and throws away the whole batch. The
                    // next batch comes from NextOrder's rebuild, since the order list is now
                    // empty.
                    time -= 5.0f;
                    orderList.orders = new List<Order>();
                    for (int i = slips.Count - 1; i >= 0; i--)
                    {
                        Destroy(slips[i]);
                    }
                    slips = new List<GameObject>();
                    NextOrder();
                }

			}
		}

	}

	void NextOrder()
	{
		if(orderList.complete == true)
		{
			if(endless == true)
			{
				RandomOrderGenerator rog = orderList as RandomOrderGenerator;
				// Needs the order list to be a RandomOrderGenerator. Example: with 1 order at a
				// time, the size grows to 2 on the second rebuild, and orderDuration drops from 10
				// to 8.5.
				rog.RebuildList(ordersAtATime);
				repeats += 1;
				if(repeats > ordersAtATime)
				{
					ordersAtATime += 1;
					orderDuration *= 0.85f;
					repeats = 0;
				}
			}
			else
			{
			return;
			}
		}

		// The last batch's labels go, so only the cities of the orders now out show their names.
		foreach (GameObject label in labels)
		{
			Destroy(label);
		}
		labels.Clear();

		int slipAddition = 0;

		// The loop runs backward and each slip is inserted at the front, so slips[0] matches
		// orders[0]. Indices past the order count are skipped when fewer orders remain than
		// ordersAtATime.
		for (int i = ordersAtATime - 1; i >= 0; i--) {

			if (i < orderList.orders.Count) {
				Order currentOrder = orderList.orders [i];

				GameObject newSlip = Instantiate<GameObject> (weatherSlipPrefab);
				newSlip.transform.SetParent (GameObject.Find ("Canvas").transform, false);
				newSlip.transform.localPosition += new Vector3 (-slipAddition, 0, 0);

				// Each slip slides in from x 1200, and higher indices arrive later, 0.5 seconds
				// apart.
				iTween.MoveFrom (newSlip, iTween.Hash ("x", 1200, "delay", 0.2f + i / 2f, "time", 0.75, "islocal", true));

				WeatherSlipController wsc = newSlip.GetComponent<WeatherSlipController> ();
				wsc.SetUp (currentOrder);

				slips.Insert (0, newSlip);

				slipAddition += slipSpacing;

				if (currentOrder.city.showNameOnMap)
				{
					GameObject label = Instantiate(cityLabelPrefab, currentOrder.city.node.position + new Vector3(0, 2.0f, 0), new Quaternion());
					label.GetComponent<TextMesh>().text = currentOrder.city.name;
					labels.Add(label);
				}

				currentOrderDuration = orderDuration;
			}
		}

	}

	/// <summary>
	/// Called by name from iTween's oncomplete, sent to this controller, once the slip has shrunk.
	/// </summary>
	void Kill(GameObject slip)
	{
		Destroy(slip);
	}

	void Win()
	{

		// The best-time slot for a level is LevelIndex minus 1, so level 1 uses CompletionTime[0].
		print ("Accessing " + (GameMaster.LevelIndex - 1) + " score slot");

		if (GameMaster.LevelIndex > GameMaster.LevelsComplete) {
			GameMaster.LevelsComplete = GameMaster.LevelIndex;
		}


		// Endless mode saves the elapsed time when it beats the stored value. Otherwise the
		// remaining time is saved when it is larger.
		if(endless == true && endlessTime > GameMaster.CompletionTime[GameMaster.LevelIndex - 1])
		{
			GameMaster.CompletionTime[GameMaster.LevelIndex - 1] = endlessTime;
		}
		else if(time > GameMaster.CompletionTime[GameMaster.LevelIndex - 1])
		{
			GameMaster.CompletionTime[GameMaster.LevelIndex - 1] = time;
		}
		
		End ();
	}

	void End()
	{
		gameOver = true;
		player.gameOver = true;
		Invoke("Return", 3);
	}

	void Return()
	{
		SceneManager.LoadScene("LevelSelect");
	}

}
