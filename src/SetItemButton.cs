using UnityEngine;

public class SetItemButton : Response {
	public ItemType item;
	public int buttonDex;
	
	/// This function will execute the logic.
	public override void DoThings () {
		InputItemButtons.SetButtonItem (buttonDex, item);
	}
}
