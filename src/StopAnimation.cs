/*
 * Stops every clip on the target Animation when activated; with no target set it does nothing.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/StopAnimation")]
public class StopAnimation : Response
{
	public Animation target;
	
	override public void DoThings()
	{
		if (target == null) return;
		
		target.Stop();
	}
}
