/*
 * Drives the object along the BezierPathPoint graph by distance rather than progress. When
 * distance passes the current segment's length, the surplus carries onto the next segment, chosen
 * at the connection the car is on. The look-ahead point may reach the next segment first and
 * choose it early. nextPathPoint and nextPathIndex hold that choice, so the car then takes the
 * same branch it looked at. The car turns smoothly toward the look-ahead point and can roll
 * bankTransform into turns.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/PathCar")]
public class PathCar : Action {
	public float speed = 0.1f;
	public float lookAhead = 0.1f;
	public bool bankAroundCorners = true;
	public float bankAt90 = 90f;
	public float rotationSmoothing = 10f;
	
	public BezierPath bezierPath;
	public BezierPathPoint pathPoint;
	public int pathIndex;
	public float distance;
	private float distanceToNext;
	
	private int nextPathIndex;
	private BezierPathPoint nextPathPoint;
	
	private Vector3 lookAt = Vector3.forward;
	private Vector3 bankedUp = Vector3.up;
	
	public Transform bankTransform;
	/// <summary>
	/// normalizedBank is the signed yaw to the look-ahead divided by 90: 1 for a 90° left turn,
	/// negative to the right, up to ±2.
	/// </summary>
	private float bankAngle = 0f;private float _normalizedBank;public float normalizedBank { get { return _normalizedBank; } }
	
	public void Start() {
		pathPoint = bezierPath.startingPoint;
		nextPathPoint = pathPoint;
		nextPathIndex = pathIndex;
		distanceToNext = pathPoint.GetDistanceToNext(pathIndex);
		
		if (bankAt90 == 0f) bankAt90 = 0.01f;
	}
	
	public void Update() {
		if (!CanDoAction()) return;
		
		MoveForward();
	}
	
	public void MoveForward() {
		distance += speed*Time.deltaTime;
		
		// Distance 12 on a 10-unit segment leaves 2 on the next one.
		if (distance >= distanceToNext) {
			// Skips choosing if the look-ahead has already chosen.
			if (pathPoint == nextPathPoint) {
				ChooseNewPath();
			}
			distance -= distanceToNext;
			
			pathIndex = nextPathIndex;
			pathPoint = nextPathPoint;
			distanceToNext = pathPoint.GetDistanceToNext(pathIndex);
		}
		
		transform.position = pathPoint.GetPosition(pathIndex, distance);
		
		float lookDistance = distance+lookAhead;
		if (lookDistance > distanceToNext) {
			if (pathPoint == nextPathPoint) {
				ChooseNewPath();
			}
			lookDistance -= distanceToNext;
		}
		
		// Inside the current segment the next fields equal the current ones, so this samples the
		// same curve.
		lookAt = nextPathPoint.GetPosition(nextPathIndex, lookDistance);
		lookAt -= transform.position;
		lookAt.Normalize();
		
		if (bankAroundCorners && bankTransform != null) {
			CalculateBanking(lookAt);
		}
		
		MathBits.SmoothLookAt(transform, lookAt, bankedUp, rotationSmoothing);
	}
	
	public void CalculateBanking(Vector3 lookAt) {
		lookAt = transform.InverseTransformDirection(lookAt);
		lookAt.y = 0f;
		lookAt.Normalize();
		
		bankAngle = Vector3.Angle(lookAt, Vector3.forward);
		// A 45° right turn gives -45, normalized -0.5, and with bankAt90 at 90 a roll of -45°.
		if (lookAt.x > 0) bankAngle *= -1f;
		
		_normalizedBank = bankAngle / 90f;
		float bank = bankAt90*_normalizedBank;
		
		bankTransform.localRotation = Quaternion.Slerp(bankTransform.localRotation, Quaternion.Euler(new Vector3(0f, 0f, bank)), Time.deltaTime*10f);
	}
	
	private void ChooseNewPath() {
		if (pathPoint.connections.Length == 0) {
			nextPathPoint = bezierPath.startingPoint;
		}
		else {
			nextPathPoint = pathPoint.connections[pathIndex];
		}
		
		if (nextPathPoint.connections.Length == 1) {
			nextPathIndex = 0;
		}
		else if (nextPathPoint.connections.Length > 0) {
			GetRandomOpenPath();
		}
		else {
			nextPathIndex = -1;
		}
	}
	
	private void GetRandomOpenPath() {
		nextPathIndex = Random.Range(0, nextPathPoint.connections.Length*1000) % nextPathPoint.connections.Length;
		System.Collections.Generic.List<int> openList = new System.Collections.Generic.List<int>();
		for (int i = 0; i < nextPathPoint.connections.Length; i++) {
			if (!nextPathPoint.CheckIfLocked(i)) openList.Add(i);
		}
		int[] openPaths = openList.ToArray();
		if (openPaths.Length == 0) {
			nextPathIndex = nextPathPoint.defaultDirection;
			return;
		}
		else if (openPaths.Length == 1) {
			nextPathIndex = openPaths[0];
			return;
		}
		
		int pick = Random.Range(0, openPaths.Length*1000) % openPaths.Length;
		nextPathIndex = openPaths[pick];
	}
}
