using UnityEngine;

/// <summary>
/// While this response is active, it fires the target immediately and then once every interval
/// seconds of game time.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/ActivateAtIntervals")]
public class ActivateAtIntervals : Response {
	
	//= Null.
	public Response target;
	//Time between activations, in seconds.
	public float interval = 2.0f;
	
	//game time of next trigger
	private float nextTime = -1f;
	
	public void Update() {
		if(!GamePauser.isPlaying)
			return;
		if(!isActive)
			return;
		if(target == null)
			return;
		
		// nextTime starts at -1, so the first active frame fires straight away.
		if(GamePauser.time >= nextTime) {
			target.Activate();
			nextTime = GamePauser.time + interval;
		}
	}
}
