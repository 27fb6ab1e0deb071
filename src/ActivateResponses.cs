/*
 * Fans activation out to a list of child responses: activating this activates each non-null entry
 * in array order, and deactivating it deactivates each one; subclasses such as DelayActivate and
 * CheckDoor call the same helpers directly.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ActivateResponses")]
public class ActivateResponses : Response {
	
	//this'll be a list of responses to activate
	public Response[] responses = new Response[0];
	
	public override void DoThings() {
		ActivateOthers();
	}
	
	public override void StopThings() {
		DeactivateOthers();
	}
	
	public void ActivateOthers() {
		for(int i = 0; i < responses.Length; i++) {
			if(responses[i] != null) {
				responses[i].Activate();
			}
		}
	}
	
	public void DeactivateOthers() {
		for(int i = 0; i < responses.Length; i++) {
			if(responses[i] != null) {
				responses[i].Deactivate();
			}
		}
	}
}
