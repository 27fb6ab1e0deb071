using System;
using UnityEngine;

[System.Serializable]
public class StepSound {
	public GroundType groundType = 0;
	
	public AudioClip[] clips = new AudioClip[0];

	public AudioClip GetRandomClip() {
		//Do we HAVE any clips?
		if (clips.Length <= 0) {
			return null;
		}
		//It must just be the first one
		if (clips.Length == 1) {
			return clips[0];
		}
		// Returns null when there are no clips.
		int i = UnityEngine.Random.Range(0, clips.Length*1000) % clips.Length;
		return clips[i];
	}
}
