using UnityEngine;

public class RemoveAllItem : Response {
	public ItemType itemType;

	/// This function will execute the logic.
	public override void DoThings () {
		// Takes away exactly the amount held. The check skips empty or negative stacks.
		int amount = Inventory.GetAmount(itemType);
		if (amount <= 0) {
			return;
		}
		Inventory.AddItem(itemType, -amount, false, false);
	}

}
