/*
 * On any context message other than Nothing, activates or deactivates the responses per
 * doActivate, bypassing Activate's guards.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/ContextActivate")]
public class ContextActivate : Trigger 
{
	public bool doActivate = true;
	
	public void ContextButtonMessage(ContextButtonType contextType)
	{
		if (contextType != ContextButtonType.Nothing)
		{
			if (doActivate) ActivateResponses();
			else DeactivateResponses();
			
			// Marked active even when it has just deactivated.
			isActive = true;
		}
	}
}
