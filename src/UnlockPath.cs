/*
 * Unlocks each listed path index on the given BezierPathPoint; point must be assigned whenever
 * toUnlock is non-empty.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/UnlockPath")]
public class UnlockPath : Response
{
	public BezierPathPoint point;
	public int[] toUnlock = new int[0];
	
	override public void DoThings()
	{
		for (int i = 0; i < toUnlock.Length; i++)
			point.UnlockPath(toUnlock[i]);
	}
}
