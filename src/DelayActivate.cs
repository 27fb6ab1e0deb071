using UnityEngine;

/// <summary>
/// Waits delayTime of game time, then activates or deactivates the child responses.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/DelayActivate")]
public class DelayActivate : ActivateResponses {
	
	//Time in seconds until respones activates
	public float delayTime = 1f;

	//Time at which we will run our activation stuff. Initialized to -1
	private float activateTime = -1f;
	
	//If this should deactivate itself when we finally activate our responses.
	public bool deactivateSelf = true;
	
	//if we should turn on or off responses
	public bool doActivate = true;
	
	private bool delaying = false;
	
	public override void DoThings() {
		// Repeated activations during a wait do not push the deadline back.
		if(delaying)
			return;
			
		delaying = true;
		activateTime = GamePauser.time + delayTime;
	}
	
	public override void StopThings() {
		// Cancels a pending wait. If the wait has already fired and this stayed active, the child
		// responses are deactivated.
		if(!deactivateSelf && !delaying) {
			DeactivateOthers();
		}
		delaying = false;
	}
	
	public void Update() {
		if(!GamePauser.isPlaying)
			return;
		
		if(!delaying)
			return;
		
		if(GamePauser.time >= activateTime) {
			// Cleared before deactivating self, so the StopThings call from Deactivate sees no
			// wait in progress.
			delaying = false;
			if(doActivate)
				ActivateOthers();
			else
				DeactivateOthers();
			if(deactivateSelf)
				Deactivate();
		}
	}
}
