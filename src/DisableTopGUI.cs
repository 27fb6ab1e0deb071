/*
 * Shows, hides or flips the player's top-level interface pieces together: the inventory and quest
 * display go through Menu Show and Hide, while the item display and health bar go through Action
 * activation. Each piece is looked up in the player's children and cached once found, and missing
 * pieces are skipped.
 */
using UnityEngine;

public class DisableTopGUI : Response {
	
	private InventoryMenu inventory;
	private QuestDisplay walkie;
	private ItemDisplay itemDisplay;
	
	private DisplayHealth healthBar;
	
	public ToggleType toggleType = ToggleType.Toggle;
		
	public override void DoThings() {
		if(PlayerMarker.player == null)
			return;
		
		if(inventory == null) {
			inventory = PlayerMarker.player.GetComponentInChildren<InventoryMenu>();
		}
		
		ToggleMenu(inventory);
		
		if(walkie == null) {
			walkie = PlayerMarker.player.GetComponentInChildren<QuestDisplay>();
		}
		
		ToggleMenu(walkie);
		
		if(itemDisplay == null) {
			itemDisplay = PlayerMarker.player.GetComponentInChildren<ItemDisplay>();
		}
		
		ToggleAction(itemDisplay);
		
		if(healthBar == null) {
			healthBar = PlayerMarker.player.GetComponentInChildren<DisplayHealth>();
		}
		
		ToggleAction(healthBar);
	}
	
	private void ToggleMenu(Menu menu) {
		if(menu == null)
			return;
		
		switch(toggleType) {
			case ToggleType.TurnOn:
				menu.Show();
				break;
			
			case ToggleType.TurnOff:
				menu.Hide();
				break;
			
			// Toggle follows each piece's own current state, so pieces that start out of step with
			// each other stay out of step.
			case ToggleType.Toggle:
				if(menu.isHidden)
					menu.Show();
				else
					menu.Hide();
				break;
		}
	}
	
	private void ToggleAction(Action act) {
		if(act == null)
			return;
		
		switch(toggleType) {
			case ToggleType.TurnOn:
				act.Activate();
				break;
			
			case ToggleType.TurnOff:
				act.Deactivate();
				break;
			
			case ToggleType.Toggle:
				if(act.isActive)
					act.Deactivate();
				else
					act.Activate();
				break;
		}
	}
}
