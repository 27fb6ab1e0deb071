/*
 * Serializable item type with its GUI rectangle and button style name.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem {
	#region fields
	public ItemType itemType;
	public Rect rect = new Rect(0, 0, 50, 50);
	//Style for buttons
	public string styleName = string.Empty;
	#endregion
}
