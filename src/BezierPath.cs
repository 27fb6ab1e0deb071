/*
 * Holds the point a PathCar starts at and returns to at dead ends.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/Bezier/BezierPath")]
public class BezierPath : MonoBehaviour {
	public BezierPathPoint startingPoint;
}
