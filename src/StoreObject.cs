/*
 * Serializable pair of an item type and a quantity, named after the enum value; quantity defaults
 * to -1.
 */
using UnityEngine;

[System.Serializable]
public class StoreObject
{
	public ItemType itemType;
	public int quantity = -1;
	
	public string name { get { 
		return itemType.ToString();
	} }
	
	public StoreObject(ItemType type, int amount)
	{
		itemType = type;
		quantity = amount;
	}
	
	public StoreObject()
	{
	}
}
