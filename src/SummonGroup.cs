/*
 * Serializable pairing of an object to summon with its offset.
 */
using UnityEngine;

[System.Serializable]
public class SummonGroup {
	public GameObject summon;
	public Vector3 offset;
}
