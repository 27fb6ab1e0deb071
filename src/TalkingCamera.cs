using UnityEngine;

[AddComponentMenu("Elsatia/Camera/TalkingCamera")]
public class TalkingCamera : Action {
	/// <summary>
	/// Single instance reached by the static helpers; a second component logs an error and removes
	/// itself in Awake.
	/// </summary>
	static TalkingCamera use;

	Transform target;

	public Transform overShoulderPoint;
	public float speed = 10;

	public Action[] toDeactivate = new Action[0];

	public void Awake () {
		if (use != null && use != this) {
			Debug.LogError("There can be only one TalkingCamera");
			Destroy(this);
			return;
		}

		use = this;
	}

	public static void SetTargetAndActivate (Transform t) {
		if (use == null)
			return;

		// the the new target
		use.target = t;

		// turn the camera on
		use.Activate();
	}

	/// <summary>
	/// Only clears and deactivates when t is the current target, so one speaker ending cannot
	/// cancel another's conversation.
	/// </summary>
	public static void ClearTargetAndDeactivate (Transform t) {
		if (use == null)
			return;

		// make sure we don't have someone else's target
		if (use.target != t)
			return;

		// clear the target
		use.target = null;

		// turn off the camera
		use.Deactivate();
	}

	/// <summary>
	/// Turning on disables every listed action and turning off re-enables them, so the list should
	/// hold actions that are meant to be on outside conversations.
	/// </summary>
	public override void Activate () {
		base.Activate();

		for (int i = 0; i < toDeactivate.Length; ++i)
			toDeactivate[i].Deactivate();

		LockPlayerControls();
	}

	public override void Deactivate () {
		base.Deactivate();

		for (int i = 0; i < toDeactivate.Length; ++i)
			toDeactivate[i].Activate();

		UnlockPlayerControls();
	}

	/// <summary>
	/// Takes the player's controls, the actions LockCharacterInput names, rather than locking the
	/// character, so the player still settles into Talk and a lock held by GotTheThing stays.
	/// </summary>
	static System.Type[] playerControls = { typeof(InputMovePad), typeof(InputArrows), typeof(InputContext), typeof(InputItemButtons), typeof(ShootBanana), typeof(ZTargeting), typeof(Capture), typeof(DisplayHealth) };

	void LockPlayerControls () {
		SetPlayerControls(false);
	}

	void UnlockPlayerControls () {
		SetPlayerControls(true);
	}

	// The controls the talk's start turned off; its end turns back on only these.
	Action[] takenControls = new Action[playerControls.Length];

	void SetPlayerControls (bool on) {
		if (!PlayerMarker.player)
			return;

		for (int i = 0; i < playerControls.Length; ++i) {
			Action control = PlayerMarker.player.GetComponentInChildren(playerControls[i]) as Action;
			if (on) {
				if (takenControls[i])
					takenControls[i].Activate();
				takenControls[i] = null;
			}
			else if (control && control.isActive) {
				control.Deactivate();
				takenControls[i] = control;
			}
		}
	}

	/// <summary>
	/// Deactivates itself as soon as the target, player or shoulder point goes missing, which also
	/// restores the toDeactivate actions.
	/// </summary>
	public void Update () {
		if (!CanDoAction())
			return;

		// if we dont have a target, we are done
		if (target == null) {
			Deactivate();
			return;
		}

		// if we are missing something, quit
		if (!PlayerMarker.player || !overShoulderPoint) {
			Deactivate();
			return;
		}

		// Rotate the player to look at the target
		RotatePlayer();

		// move the camera
		MoveCamera();

		// rotate the camera to look at the target
		RotateCamera();
	}

	void MoveCamera () {
		// Distance to move
		float moveDist = Time.deltaTime * speed;

		// what direction
		Vector3 dir = overShoulderPoint.position - transform.position;

		// if the distance left to go is less than we are going to drive, snap
		if (dir.sqrMagnitude < moveDist * moveDist) {
			transform.position = overShoulderPoint.position;
		}
		// otherwise move towards our point
		else {
			dir.Normalize();
			transform.position = transform.position + moveDist*dir;
		}
	}

	void RotateCamera () {
		RotateTrans(transform, target);
	}
	void RotatePlayer () {
		RotateTrans(PlayerMarker.player.transform, target, true);
	}

	/// <summary>
	/// Slerp with deltaTime*speed eases in, covering a fixed fraction of the remaining angle each
	/// frame; a zero heading gives LookRotation nothing to face.
	/// </summary>
	void RotateTrans (Transform trans, Transform targ, bool flattenHeight = false) {
		// Where are we heading
		Vector3 heading = targ.position - trans.position;

		// we don't want vertical rotation so lets force flatness
		if (flattenHeight)
			heading.y = 0;

		// rotate us over time according to speed until we are in the required rotation
		trans.rotation = Quaternion.Slerp(trans.rotation, Quaternion.LookRotation(heading), Time.deltaTime * speed);
	}
}
