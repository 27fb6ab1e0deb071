/*
 * Queues animationName on the player's Animation to start after the other animations finish,
 * instead of cross-fading at once, and leaves playSpeed unused.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/QueuePlayerAnimation")]
public class QueuePlayerAnimation : ForcePlayerAnimation {

	/// This function plays an animation.
	public override void Play () {
		if (target[animationName] == null) {
			return;
		}
		
		if (doRandomOffset) {
			target[animationName].normalizedTime = Random.value;
		}
		
		PlayMode mode = stopAllLayers ? PlayMode.StopAll : PlayMode.StopSameLayer;
		
		target.CrossFadeQueued(animationName, fadeTime, QueueMode.CompleteOthers, mode);
	}
}
