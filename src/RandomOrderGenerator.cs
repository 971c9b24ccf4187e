/*
 * Generates orders at random for endless mode. GameController calls RebuildList whenever the list
 * empties. Check matches the base class rule: right weather within 10 units of the first order's
 * city.
 */
using UnityEngine;

public class RandomOrderGenerator : SetOrderList {

	public City[] cities;
	public Order.Weather[] conditions;

	public override bool Check(Vector2 position, Order.Weather weather)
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

	/// <summary>
	/// Appends amount orders. Cities and weathers are drawn independently, so the same city can
	/// repeat.
	/// </summary>
	public void RebuildList (int amount) {
		for(int i = 0; i < amount; i++)
		{
			Order newOrder = new Order();
			newOrder.city = cities[Random.Range(0, cities.Length)];
			newOrder.weather = conditions[Random.Range(0, conditions.Length)];

			orders.Add(newOrder);
		}
	}
}
