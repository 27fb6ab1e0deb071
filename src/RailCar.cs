/*
 * Advances distance by speed per second and places the object on its BezierCircle at that
 * progress, facing the point lookAhead further on.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/RailCar")]
public class RailCar : MonoBehaviour {
	public BezierCircle rail;
	public float speed = 0.1f;
	public float lookAhead = 0.1f;
	public float distance = 0f;
	
	// Update is called once per frame
	public void Update () {
		if (!GamePauser.isPlaying) return;
		
		MoveForward();
	}
	
	public void MoveForward() {
		distance += speed*Time.deltaTime;
		// Progress wraps at each 1.0, so speed is in loops per second.
		transform.position = rail.GetPosition(distance);
		transform.LookAt(rail.GetPosition(distance+lookAhead));
	}
}
