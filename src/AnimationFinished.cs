/*
 * Activates the trigger on the call after the named clip on the target Animation stops, but only
 * once it has been seen playing, so a clip that never starts never fires. Nothing here deactivates
 * it again.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/AnimationFinished")]
public class AnimationFinished : Trigger 
{
	private bool isTracking = false;
	public Animation target;
	public string animationName = string.Empty;
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		
		if (!isActive && CheckAnimation())
			Activate();
	}
	
	public bool CheckAnimation()
	{
		if (target == null) return false;
		
		bool isPlaying = target.IsPlaying(animationName);
		// Tracking starts only after the clip is seen playing, so a clip that is already stopped
		// at first check does not count as finished.
		if (!isTracking) {
			if (isPlaying) isTracking = true;
		} else {
			if (!isPlaying) {
				isTracking = false;
				return true;
			}
		}
		
		return false;
	}
}
