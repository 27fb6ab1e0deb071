/*
 * Pairs a card face texture with a match action, converting implicitly to the texture.
 */
using UnityEngine;

[System.Serializable]
public class MatchItem {
	public Texture2D faceImage;
	public MatchAction matchAction;

	public static implicit operator Texture2D(MatchItem m) {
		return m.faceImage;
	}
}
