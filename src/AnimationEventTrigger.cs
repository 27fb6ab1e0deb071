/*
 * Exposes EventTrigger, a parameterless public method that simply activates this trigger so
 * outside callers can fire it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/AnimationEventTrigger")]
public class AnimationEventTrigger : Trigger
{
	public void EventTrigger()
	{
		Activate();
	}
}
