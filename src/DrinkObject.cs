/*
 * Serializable pairing of an item type with the object instantiated for drinking.
 */
using UnityEngine;

[System.Serializable]
public class DrinkObject
{
	public ItemType type;
	public GameObject drink;
}
