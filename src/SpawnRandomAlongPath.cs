/*
 * Picks a random entry from randomItems as the item before the base path spawn; an empty list
 * keeps the current item.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/SpawnRandomAlongPath")]
public class SpawnRandomAlongPath : SpawnAlongPath
{
	public GameObject[] randomItems = new GameObject[0];
	
	override public void Spawn()
	{
		SelectRandomItem();
		base.Spawn();
	}
	
	private void SelectRandomItem()
	{
		if (randomItems.Length <= 0) return;
		
		// The int form of Range excludes the upper bound, so the modulo maps 0..n*1000-1 evenly
		// onto 0..n-1.
		int index = (UnityEngine.Random.Range(0, randomItems.Length*1000))%randomItems.Length;
		
		item = randomItems[index];
	}
}
