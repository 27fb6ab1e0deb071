/*
 * Plays sounds for a character: BulletCollision and CharacterAttack messages play defaultHit, and
 * each time the controller's state changes, LateUpdate switches the source to the clip of the
 * matching AudioState, or stops it when no entry matches.
 */
using UnityEngine;


// Extensible class for controlling audio of the Behavior Control object

public class AudioControl : Action
{
	public AudioSource audioSource;
	public AudioState[] audioStates = new AudioState[0];
	public AudioClip defaultHit;
	private CharacterState lastState;
	
	public void BulletCollision ()
	{
		PlayOneShot(defaultHit, 1f);
	}
	
	public void CharacterAttack ()
	{
		PlayOneShot(defaultHit, 1f);
	}
	
	public void PlayOneShot (AudioClip clip, float vol = 1f)
	{
		if (audioSource == null)
			return;
		
		if (clip == null)
			return;

		audioSource.PlayOneShot(clip, vol);
	}

	public void LateUpdate ()
	{
		if (!CanDoAction())
			return;
		
		if (behaviourControl.state == lastState)
			return;
		else
			lastState = behaviourControl.state;
		PlayAudioState();
	}
	
	public void PlayAudioState ()
	{
		if (audioSource == null)
			return;

		for (int i = 0; i < audioStates.Length; i++)
		{
			// The first entry equal to the current state wins; later duplicates are never reached.
			if (audioStates[i] == behaviourControl.state)
			{
				PlayAudioState(audioStates[i]);
				return;
			}
		}

		if (audioSource.isPlaying)
			audioSource.Stop ();
	}

	public void PlayAudioState (AudioState audState)
	{
		if (audioSource == null)
			return;

		if (audioSource.isPlaying)
			audioSource.Stop ();

		audioSource.clip = audState.clip;
		audioSource.loop = audState.loop;
		audioSource.Play ();
	}
}
