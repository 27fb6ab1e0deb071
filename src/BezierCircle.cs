/*
 * Treats its points as a closed loop of curve segments, with the last joining back to the first.
 * Awake caches each segment's measured length. GetPosition wraps progress into 0..1, scales it by
 * the total length, finds the segment and fraction, and evaluates that curve.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/Bezier/BezierCircle")]
public class BezierCircle : MonoBehaviour {
	public BezierPoint[] points = new BezierPoint[0];
	public int detail = 10;
	
	public void Awake() {
		CalculateDistance();
	}
	
	public void CalculateDistance() {
		for (int i = 0; i < points.Length; i++) {
			points[i].CalculateDistance(points[(i+1)%points.Length], detail);
		}
	}
	
	public Vector3 GetPosition(float progress) {
		int i = 0;
		float p = FindPoint(progress, out i);
		int j = (i+1)%points.Length;
		
		return MathBits.BezierPoint(
			points[i].point,
			points[j].point,
			points[i].control,
			points[j].control,
			p);
	}
	
	private float FindPoint(float progress, out int index) {
		float l = GetLength();
		float p = l*Make01(progress);
		
		index = 0;
		float d = points[index].distanceToNext;
		// Walks the cumulative lengths. With segments of 4 and 6, progress 0.7 gives p = 7; this
		// passes segment 0 (4), stops in segment 1, and the fraction is (7-4)/6 = 0.5.
		while (d < p) {
			index = (index + 1) % points.Length;
			d += points[index].distanceToNext;
		}
		
		float f = p - (d - points[index].distanceToNext);
		return f/points[index].distanceToNext;
	}
	
	public float GetLength() {
		float l = 0f;
		for (int i = 0; i < points.Length; i++) {
			l += points[i].distanceToNext;
		}
		return l;
	}
	
	public static float Make01(float val) {
		while (val < 0) { val++; }
		while (val >= 1) { val--; }
		return val;
	}
}
