/*
 * Tracks active state and passes activation to a list of Response objects. Activate runs only when
 * the trigger is inactive and, with oneShot, only once; Deactivate and DeactivateResponses do
 * nothing unless toggle is on. ActivateResponses can be called directly, bypassing these guards,
 * and its float form passes a value through.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/Trigger")]
public class Trigger : MonoBehaviour 
{
	public bool isActive = false;
	public bool oneShot = false;
	protected bool didFire = false;
	public Response[] responses = new Response[0];
	public bool toggle = true;
	
	public void Activate()
	{
		if (isActive) return;
		if (oneShot && didFire) return;
		
		// Both flags are set before the responses run, so a response that calls back into Activate
		// returns at once.
		didFire = true;
		
		isActive = true;
		ActivateResponses();
	}
	
	public void Deactivate()
	{
		if (!isActive) return;
		if (!toggle) return;
		
		isActive = false;
		DeactivateResponses();
	}
	
	public void ActivateResponses()
	{
		for (int i = 0; i < responses.Length; i++)
			if (responses[i]!=null)
				responses[i].Activate();
	}
	
	public void ActivateResponses(float value)
	{
		for (int i = 0; i < responses.Length; i++)
			if (responses[i]!=null)
				responses[i].Activate(value);
	}
	
	public void DeactivateResponses()
	{
		if (!toggle) return;
		
		for (int i = 0; i < responses.Length; i++)
			if (responses[i]!=null)
				responses[i].Deactivate();
	}
}
