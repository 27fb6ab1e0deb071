/*
 * Draws a column of item icons with their inventory counts, one row per item, when the GUI is not
 * hidden and both this action and its optional dependent action allow it.
 */
using UnityEngine;

public class ItemDisplay : Action {

	public Action dependentAction;

	public ItemType[] items = new ItemType[0];
	public FloatingRect iconRect = new FloatingRect();
	public FloatingRect numberRect = new FloatingRect();
	public GUIStyle numberStyle = new GUIStyle();

	public void OnGUI()
	{
		if (HideGUI.hide) return;
		if (!CanDoAction()) return;
		if (dependentAction != null && !dependentAction.CanDoAction()) return;
		DrawItems();
	}

	void DrawItems()
	{

		int origSize = numberStyle.fontSize;
		numberStyle.fontSize = (int)((origSize != 0) ? origSize * GUIBits.guiScale : GUIBits.baseFontSize * GUIBits.guiScale);

		for (int i = 0;i < items.Length; i++)
		{
			// StepDown places item i i rows below the first, so a 40 px tall rect at y 10 puts
			// item 2 at y 90; a skipped item leaves its row empty.
			Rect iRect = iconRect.StepDown(i);
			Rect nRect = numberRect.StepDown(i);

			Texture2D tex = Inventory.GetItemImage(items[i]);
			if (tex == null) continue;

			int amt = Inventory.GetAmount(items[i]);
			// A negative amount displays as 99.
			string amtStr = (amt < 0) ? "99" : amt.ToString();
			GUI.DrawTexture(iRect, tex);
			GUI.Label(nRect, amtStr, numberStyle);
		}

		numberStyle.fontSize = origSize;
	}
}
