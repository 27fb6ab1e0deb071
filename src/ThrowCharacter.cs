/*
 * Throws the target away from this object, pushing horizontally at throwBack strength and upward
 * at throwUp.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ThrowCharacter")]
public class ThrowCharacter : Response
{
	public BehaviourControl target;
	public float throwUp = 10;
	public float throwBack = 10;
	
	override public void DoThings()
	{
		if (target == null) return;
		if (target.moveController == null) return;
		
		Vector3 push = target.position - transform.position;
		// Flattening first keeps height out of the direction: an offset of (3,9,4) gives a push of
		// (6,10,8) with the defaults, and a target straight above gets (0,10,0).
		push.y = 0;
		push.Normalize();
		
		push*= throwBack;
		push.y = throwUp;
		
		target.moveController.Throw(push);
	}
}
