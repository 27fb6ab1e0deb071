/*
 * Gives one item picked uniformly from items, falling back to the single item field when the list
 * is empty.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GiveCharacterRandomItem")]
public class GiveCharacterRandomItem : GiveCharacterMultipleItems 
{	
	public override void DoThings()
	{
		Inventory.AddItem(GetRandomItem(), doYouGotThing, forceGotThing);
	}
	
	public StoreObject GetRandomItem()
	{
		if (items.Length <= 0) return item;
		
		return items[Random.Range(0, items.Length)];
	}
}
