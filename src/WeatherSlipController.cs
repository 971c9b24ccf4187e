/*
 * Fills an order slip with its city name. The weather's enum value picks the matching icon and
 * button texture, so both arrays follow Rain, Snow, Sun, Lightning order.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

[System.Serializable]
public struct City
{
	public string name;
	public Transform node;
	public bool showNameOnMap;
}

public class WeatherSlipController : MonoBehaviour {

	public Texture[] icons;
	public Texture[] buttons;
	public RawImage iconImage;
	public RawImage buttonImage;
	public Text cityText;

	public void SetUp (Order order) {
		cityText.text = order.city.name;
		iconImage.texture = icons[(int)order.weather];
		buttonImage.texture = buttons[(int)order.weather];
	}

}
