/*
 * Unless animationName is already playing, cross-fades to it and queues queueAnimation after it,
 * ignoring the base play speed, offset and fade settings.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/PlayAndQueueAnimation")]
public class PlayAndQueueAnimation : PlayAnimation {
	public string queueAnimation = string.Empty;

	/// This function plays an animation.
	public override void Play () {
		if (target.IsPlaying(animationName)) {
			return;
		}
		target.CrossFade(animationName);
		target.CrossFadeQueued(queueAnimation);
	}
}
