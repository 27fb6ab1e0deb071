/*
 * Pairs a character state with an audio clip and loop flag, and lets an entry compare directly
 * with a CharacterState, so lookups can match by state alone.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AudioState {
	#region fields
	public CharacterState state;
	public AudioClip clip;
	public bool loop;
	#endregion
	
	public override bool Equals(object o) {
		try {
			// Null, or anything that can't be unboxed to CharacterState, throws here and is
			// caught, giving false.
			return this == (CharacterState)o;
		}
		catch {
			return false;
		}
	}
	
	public override int GetHashCode() {
		return (int)state;
	}
	
	public static bool operator ==(AudioState a, CharacterState c) {
		return a.state == c;
	}
	public static bool operator ==(CharacterState c, AudioState a) {
		return a == c;
	}
	public static bool operator !=(AudioState a, CharacterState c) {
		return a.state != c;
	}
	public static bool operator !=(CharacterState c, AudioState a) {
		return a != c;
	}
}
