/*
 * Trades each listed player item, in its full held quantity, for the same number of store objects.
 * The player's inventory is looked up once and cached.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ExchangeItems")]
public class ExchangeItems : Response
{
	private Inventory playerInventory;
	public ItemType[] playerItems = new ItemType[0];
	public StoreObject[] exchangeItems = new StoreObject[0];
	
	public override void DoThings()
	{
		if (PlayerMarker.player == null) return;
		
		if (playerInventory == null)
		{
			playerInventory = PlayerMarker.player.GetComponentInChildren<Inventory>();
		}
		
		if (playerInventory == null) return;
		
		for (int i = 0; i < playerItems.Length; i++)
		{
			int itemIndex = playerInventory.FindItem(playerItems[i]);
			
			if (itemIndex < 0) continue;
			if (playerInventory.items[itemIndex].quantity <= 0) continue;
			
			// Exchanges pair with items by index and wrap around, so with three player items and
			// two exchanges the third uses the first exchange.
			ExchangeItem(playerItems[i], playerInventory.items[itemIndex].quantity,
				exchangeItems[i%exchangeItems.Length]);
		}
	}
	
	private void ExchangeItem(ItemType item, int quantity, StoreObject exchange)
	{
		if (playerInventory == null) return;
		
		if (!playerInventory.UseInvItem(item, quantity)) return;
		
		for (int i = 0; i < quantity; i++)
		{
			playerInventory.AddStoreItem(exchange, true, false);
		}
	}
}
