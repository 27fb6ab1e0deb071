/*
 * Moves an audio source's volume toward a target at a fixed rate each unpaused frame while active,
 * starting playback if needed, and deactivates on arrival.
 */
using UnityEngine;

public class FadeAudio : Response
{
	public AudioSource target;
	public float targetVolume;
	
	public float fadePerSecond = 2f;
	
	public override void DoThings()
	{
		targetVolume = Mathf.Clamp01(targetVolume);
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		if (!isActive) return;
		if (target == null) return;
		
		if (!target.isPlaying) target.Play();
		
		float deltaFade = fadePerSecond*Time.deltaTime;
		
		// It snaps once within one step, so it never overshoots the target.
		if (Mathf.Abs(target.volume - targetVolume) <= deltaFade)
		{
			target.volume = targetVolume;
			Deactivate();
		}
		else
		{
			deltaFade *= target.volume > targetVolume ? -1 : 1;
			
			target.volume += deltaFade;
		}
	}
}
