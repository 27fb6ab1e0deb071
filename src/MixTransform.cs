/*
 * Serializable named set of transforms with a layer, default 10.
 */
using UnityEngine;

[System.Serializable]
public class MixTransform {
	public string name = string.Empty;
	public Transform[] mixTransforms = new Transform[0];
	public int layer = 10;
}
