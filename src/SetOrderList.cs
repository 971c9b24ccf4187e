/*
 * Holds a fixed queue of delivery orders and checks deliveries against its front. An order is a
 * city with its wanted weather. The Weather enum order also indexes slip icons, buttons and
 * sounds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct Order
{
	public enum Weather { Rain, Snow, Sun, Lightning };

	public City city;
	public Weather weather;
}

public class SetOrderList : MonoBehaviour {

	public List<Order> orders;

	public bool complete
	{
		get
		{
			// The level counts as done when no orders are left.
			return orders.Count == 0;
		}
	}

	public const float distanceThreshold = 10;

	/// <summary>
	/// Only the first order can be met. The distance is measured on the x/z plane, and a match
	/// within 10 units removes that order.
	/// </summary>
	public virtual bool Check(Vector2 position, Order.Weather weather)
	{
		if(complete) return true;

		Order currentOrder = orders[0];
		
		//City position
		Vector2 currentCityPos = new Vector2(currentOrder.city.node.position.x, currentOrder.city.node.position.z);

		
		print (currentCityPos + " vs " + position);
		print (Vector2.Distance(currentCityPos, position));
		
		// Is position within threshold and right weather?
		if(Vector2.Distance(currentCityPos, position) <= distanceThreshold && weather == currentOrder.weather)
		{
			orders.RemoveAt(0);
			return true;
		}
		
		return false;
	}
}
