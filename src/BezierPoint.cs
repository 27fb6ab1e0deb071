/*
 * Approximates the curve length from this point to the next by summing detail straight chords, and
 * stores it in distanceToNext.
 */
using UnityEngine;

[System.Serializable]
public class BezierPoint {
	public Vector3 point = Vector3.zero;
	public Vector3 control = Vector3.right;
	public float distanceToNext;
	
	public void CalculateDistance(BezierPoint next, int detail) {
		distanceToNext = 0f;
		// With detail 10 it samples at 0.1, 0.2 … 1.0.
		float p = 1f/detail;
		
		Vector3 previous = point;
		for (int i = 1; i <= detail; i++) {
			Vector3 current = MathBits.BezierPoint(point, next.point, control, next.control, p*i);
			distanceToNext += Vector3.Distance(previous, current);
			previous = current;
		}
	}
}
