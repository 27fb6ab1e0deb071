/*
 * Serializable item entry; the StoreObject constructor copies only its item type.
 */
using UnityEngine;

[System.Serializable]
public class Chuckable
{	
	public ItemType itemType;
	public GameObject gameObject;
	public float fireRate = 0.1f;
	
	public Chuckable(StoreObject so)
	{
		itemType = so.itemType;
	}
	
	public Chuckable(){}
}
