/*
 * Locks each listed path index on the given path point when triggered.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/LockPath")]
public class LockPath : Response
{
	public BezierPathPoint point;
	public int[] toLock = new int[0];
	
	public override void DoThings()
	{
		for (int i = 0; i < toLock.Length; i++)
		{
			point.LockPath(toLock[i]);
		}
	}
}
