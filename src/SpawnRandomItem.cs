/*
 * Picks a random item from randomItems, keeping the current one if the list is empty, then spawns
 * it.
 */
using UnityEngine;

public class SpawnRandomItem : SpawnItem
{
	public GameObject[] randomItems = new GameObject[0];
	
	override public void DoThings()
	{
		SelectRandom();
		Spawn();
	}
	
	private void SelectRandom()
	{
		if (randomItems.Length <= 0) return;
		
		// The modulo maps the widened range evenly onto valid indices.
		int index = (UnityEngine.Random.Range(0, randomItems.Length*1000))%randomItems.Length;
		
		item = randomItems[index];
	}
}
