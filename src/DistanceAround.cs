/*
 * Accumulates the net rotation about the local y axis since Awake and sends that running total to
 * the responses as a value on every physics step.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/DistanceAround")]
public class DistanceAround : Trigger 
{
	private float lastAngle;
	private float totalAngle;
	
	private float currentAngle { get { return transform.localEulerAngles.y; } }
	
	public void Awake()
	{
		lastAngle = currentAngle;
	}
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) return;
		
		TrackAngleChange();
		ActivateResponses(totalAngle);
	}
	
	public void TrackAngleChange()
	{
		if (currentAngle != lastAngle)
		{
			float unwrappedAngle = currentAngle;
			// Euler y stays within 0 to 360, so a jump across the wrap is unwrapped: going from 10
			// to 350 treats 350 as -10, changing the total by -20.
			if (lastAngle < 90 && unwrappedAngle > 270)
				unwrappedAngle -= 360;
			else if (lastAngle > 270 && unwrappedAngle < 90)
				unwrappedAngle += 360;
			
			totalAngle += unwrappedAngle-lastAngle;
			
			lastAngle = currentAngle;
		}
	}
}
