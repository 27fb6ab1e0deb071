/*
 * Plays an AudioSource, either as a one-shot of its clip or as normal playback, using the
 * component's own audio when none is assigned. With toggle set, StopThings stops it.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/PlaySFX")]
public class PlaySFX : Response {
	public AudioSource audioSource;
	public bool toggle;
	public bool oneShot;

	/// This function will execute the logic.
	public override void DoThings () {
		if (audioSource == null) {
			audioSource = audio;
		}
		if (oneShot) {
			audioSource.PlayOneShot(audioSource.clip);
		}
		else {
			audioSource.Play();
		}
	}

	public override void StopThings ()
	{
		if (toggle) {
			audioSource.Stop();
		}
	}
}
