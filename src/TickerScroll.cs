/*
 * Shows one ticker prefab at a time under this object. When none is alive, it counts frames and,
 * after Interval frames, spawns a random ticker.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TickerScroll : MonoBehaviour {

	[SerializeField]
	private Text StartBox;
	[SerializeField]
	private Transform[] Tickers;
	[SerializeField]
	private Transform currentTicker;
	public int Timer;
	public int Interval = 200;
	private int LastTicker = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// This becomes null again once the spawned ticker destroys itself.
		if (currentTicker == null) {

			if (Timer > Interval) {
			
						Timer = 0;

			
						int TickThis = UnityEngine.Random.Range(0,Tickers.Length);
			
						// Draws again until the choice differs from the last one. With a single
						// ticker, repeats are allowed.
						while (TickThis == LastTicker && Tickers.Length > 1) {
							TickThis = UnityEngine.Random.Range(0,Tickers.Length);
						}

						LastTicker = TickThis;
						//Instantiate
						currentTicker = Instantiate(Tickers[LastTicker],StartBox.transform.position + new Vector3(0,-30,0), Quaternion.identity);
						currentTicker.SetParent(transform, false);


				} else {
					Timer++;
				}

		}
	
	}
}
