/*
 * Spawns item prefabs around a point: SpawnItems instantiates each item, then gives it an upward
 * impulse in a random flat direction if it has a rigidbody, or shifts it by that direction
 * otherwise. zeroOne turns the percentage into a fraction, so 40 gives 0.4.
 */
using UnityEngine;

[System.Serializable]
public class RandomDrop {
	//#
	#region fields
	//What chance the pickup spawns items
	public float prctChance = 40;
	//Items to spawn
	public GameObject[] items = new GameObject[0];
	#endregion
	//#
	#region monkey
	public float zeroOne { get { return prctChance / 100; } }
	
	public void SpawnItems(Vector3 pos) {
		for(int i=0; i<items.Length; i++) Spawn(items[i], pos, Random.insideUnitCircle);
	}
	
	private void Spawn(GameObject go, Vector3 pos, Vector2 dirc) {
		GameObject spawned = (GameObject)GameObject.Instantiate(go, pos, Quaternion.identity);
		if (spawned.rigidbody != null) Kick(spawned.rigidbody, dirc);
		else spawned.transform.position = spawned.transform.position + new Vector3(dirc.x, 0, dirc.y);
	}
	
	private void Kick(Rigidbody rb, Vector2 dirc) {
		// The circle's x and y become x and z, so every item gets the same upward 5 and a sideways
		// push of at most 1.
		Vector3 kick = new Vector3(dirc.x, 5, dirc.y);
		rb.AddForce(kick, ForceMode.Impulse);
	}
	#endregion
}
