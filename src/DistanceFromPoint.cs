/*
 * Sends the distance from this object to a goal point to the responses on every physics step. The
 * goal is targetPosition or, if that is unset, where this object stood at Awake.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/DistanceFromPoint")]
public class DistanceFromPoint : Trigger 
{
	public Transform targetPosition;
	private Vector3 myStartPosition = Vector3.zero;
	public bool clampHeight = true;
	
	public Vector3 goalPosition { get { return (targetPosition==null)?myStartPosition:targetPosition.position; } }
	
	public void Awake()
	{
		myStartPosition = transform.position;
	}
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) return;
		
		ActivateResponses(GetDistance());
	}
	
	public float GetDistance()
	{
		Vector3 myPos = transform.position;
		Vector3 theirPos = goalPosition;
		
		// Copying the goal's height makes the distance horizontal only: (3,5,4) against (0,0,0)
		// gives 5.
		if (clampHeight)
			myPos.y = theirPos.y;
		
		return Vector3.Distance(myPos, theirPos);
	}
}
