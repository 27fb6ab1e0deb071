/*
 * Plays idleAnimName and, after random gaps of minTimeBetween to maxTimeBetween seconds, a random
 * entry of idleActions followed by the idle again. Awake starts this for responses that are
 * already active.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/PlayComplexIdle")]
public class PlayComplexIdle : Response {
	public Animation target;
	public string idleAnimName = "Idle";
	public float minTimeBetween = 3.0f;
	public float maxTimeBetween = 5.0f;
	private float nextTime = -1.0f;
	public string[] idleActions = new string[0];
	
	public void Awake () {
		if (!isActive) {
			return;
		}

		DoThings();
	}

	/// This function will execute the logic.
	public override void DoThings () {
		if (target == null) {
			return;
		}

		GetRandomNextTime();

		target.CrossFade(idleAnimName);
	}
	
	public void GetRandomNextTime() {
		nextTime = GamePauser.time + Random.Range(minTimeBetween, maxTimeBetween);
	}
	
	public void Update() {
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!isActive) {
			return;
		}

		if (target == null) {
			return;
		}
		
		if (GamePauser.time < nextTime) {
			return;
		}
		
		GetRandomNextTime();
		
		PlayRandomAnim();
		
	}
	
	public void PlayRandomAnim() {
		if (idleActions.Length <= 0) {
			return;
		}
		
		int dex = Random.Range(0, idleActions.Length);
		if (target[idleActions[dex]] == null) {
			return;
		}
		
		// Pushes the next pick back by the chosen clip's length, so the gap counts from its end. A
		// 2 second clip with a 3 to 5 second gap puts the next pick 5 to 7 seconds away.
		nextTime += target[idleActions[dex]].length;
		
		target.CrossFade(idleActions[dex]);
		target.CrossFadeQueued(idleAnimName);
	}
}
