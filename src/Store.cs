/*
 * Holds items to sell and buy and a greeting; draws no GUI of its own.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/Store")]
public class Store : InteractWith {
	public StoreObject[] objectsISell = new StoreObject[0];
	public StoreObject[] objectsIBuy = new StoreObject[0];
	
	public string greeting = "Welcome to the store. Buy stuff.";
}
