using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/PlayAnimation")]
public class PlayAnimation : Response {
	public Animation target;
	public string animationName = string.Empty;
	public bool oneShot;
	private bool didFire;
	public bool stopAllLayers;
	public float fadeTime = 0.3f;
	public bool doRandomOffset;
	/// This is the speed that the animation will play at. This can be negative to have it played backwards if this is a standard animation.
	public float playSpeed = 1.0f;

	/// This function will execute the logic.
	public override void DoThings() {
		if (target == null) {
			return;
		}

		// didFire is set before Play runs, so a one-shot counts as used even if the clip name is
		// not found.
		if (oneShot && didFire) {
			return;
		}

		didFire = true;

		Play ();
	}
		
	/// This function plays an animation.
	public virtual void Play () {
		if (target[animationName] == null) {
			return;
		}

		if (doRandomOffset) {
			// Starting at a random point keeps several copies of the same clip out of step.
			target[animationName].normalizedTime = Random.value;
		}

		target[animationName].speed = playSpeed;
		// Playing backwards must start from the end of the clip, so one is added to the normalised
		// time. Without a random offset this takes it from 0 to 1.
		if (playSpeed < 0) {
			target[animationName].normalizedTime += 1;
		}

		PlayMode mode = stopAllLayers ? PlayMode.StopAll : PlayMode.StopSameLayer;
		
		target.CrossFade(animationName, fadeTime, mode);
	}
}
