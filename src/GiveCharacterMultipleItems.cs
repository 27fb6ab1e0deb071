using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GiveCharacterMultipleItems")]
public class GiveCharacterMultipleItems : GiveCharacterItem
{
	public StoreObject[] items = new StoreObject[0];
	
	public override void DoThings()
	{
		// With an empty items array the single item field is given instead.
		if (items.Length <= 0)
		{
			base.DoThings();
			return;
		}
		
		for (int i = 0; i < items.Length; i++)
		{
			Inventory.AddItem(items[i], doYouGotThing, forceGotThing);
		}
	}
}
