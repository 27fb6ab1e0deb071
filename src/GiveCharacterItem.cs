/*
 * Adds the configured store object to the inventory when triggered, passing both got-thing flags
 * through.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GiveCharacterItem")]
public class GiveCharacterItem : Response 
{
	public StoreObject item;
	public bool forceGotThing = false;
	
	public bool doYouGotThing = true;

	public override void DoThings()
	{
		Inventory.AddItem(item, doYouGotThing, forceGotThing);
	}
}
