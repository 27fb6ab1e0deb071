/*
 * Each frame the catcher either pursues a knocked-down target or, having none, scans targets and
 * heads back to restPoint. Getting within captureRadius destroys the target and sets returnTime,
 * which holds all movement for captureAnimationTime seconds.
 */
using UnityEngine;
using System.Collections; // For coroutines

// Extensible class for specifically playing the AutoCatch minigame

[AddComponentMenu("Elsatia/Behaviour/Actions/AutoCatch")]
public class AutoCatch : Action
{
	public float moveSpeed = 3f;
	public float captureRadius = 2f;
	public float captureAnimationTime = 1;
	private float returnTime = -1f;
	public Transform restPoint;
	public KnockOut[] targets = new KnockOut[0];
	private KnockOut curTarget = null;
	
	public void Update ()
	{
		if (!CanDoAction())
			return;
		
		if (TargetIsValid())
		{
			if (ReachedTarget())
				CaptureTarget();
			else
				MoveToTarget();
		}
		else
		{
			CheckTargets();
			ReturnToRest();
		}
	}
	
	public void CheckTargets ()
	{
		// The loop does not stop at a match, so the last downed target in the array becomes
		// current.
		for (int i = 0; i < targets.Length; i++)
			if (targets[i] != null && targets[i].isDown)
				SetTarget(targets[i]);
	}
	
	public void SetTarget (KnockOut t)
	{
		curTarget = t;
	}
	
	public bool TargetIsValid ()
	{
		return curTarget != null && curTarget.isDown;
	}
	
	public bool ReachedTarget ()
	{
		// Expects curTarget to be set; Update calls this only after TargetIsValid.
		return Vector3.Distance(transform.position, curTarget.transform.position) < this.captureRadius;
	}

	public void CaptureTarget ()
	{
		returnTime = GamePauser.time + captureAnimationTime;
		Destroy(curTarget.gameObject);
		ClearTarget();
	}
	
	public void ClearTarget ()
	{
		curTarget = null;
	}
	
	private void MoveToTarget ()
	{
		if (GamePauser.time < returnTime)
			return;
		
		MoveToPoint(curTarget.transform.position);
	}

	private void ReturnToRest ()
	{
		if (GamePauser.time < returnTime)
			return;

		if (restPoint == null) // No place to return to!
			return;

		float dist = Vector3.Distance(this.transform.position, restPoint.position);

		// Stops once closer than one frame's step so it does not overshoot and turn back; e.g.
		// moveSpeed 3 with 0.02 s frames stops within 0.06 units.
		if (dist < float.Epsilon || dist < moveSpeed * Time.deltaTime) // already there.. no where to move
			return;

		MoveToPoint(restPoint.position);
	}

	/// <summary>
	/// Facing the point first makes the forward translation head straight at it.
	/// </summary>
	private void MoveToPoint (Vector3 point)
	{
		transform.LookAt(point);
		transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
	}
}
