using UnityEngine;

[AddComponentMenu("Elsatia/Camera/CameraReset")]
public class CameraReset : Action
{	
	public FollowCamera followCamera;
	public float waitTime = 3f;
	
	public float degreesPerSec = 360f;
	public float minMove = 0.001f;
	
	
	/// <summary>
	/// Large negative starting values make the first checks differ and delay the first reset.
	/// </summary>
	float lastDistance = -10000f;
	float lastAngle = -10000f;
	float resetTime = -1f;
	
	
	
	
	public void PauseReset()
	{
		resetTime = GamePauser.time + waitTime;
	}
	
	
	public void Reset()
	{
		MoveAroundTarget(AngleFromGoal() * GetSide());
	}
	
	public void LateUpdate()
	{
		if(!CanDoAction())
			return;
		
		CheckDistance();
		CheckAngle();
		CheckTime();
	}
	
	
	public void CheckDistance()
	{
		// A change in distance to the target (it moved) pauses the reset.
		float currentDistance = Vector3.Distance(transform.position, GetTargetPos());
		
		if(Mathf.Abs(lastDistance - currentDistance) > minMove) {
			PauseReset();
		}
		
		lastDistance = currentDistance;
	}
	
	
	public void CheckAngle()
	{
		float currentAngle = AngleFromGoal();
		
		// Any movement that takes the camera further from behind restarts the waitTime countdown.
		if(currentAngle > lastAngle) {
			PauseReset();
		}
		
		lastAngle = currentAngle;
	}
	
	
	public void CheckTime()
	{
		if(GamePauser.time < resetTime) 
			return;
		
		//pause is up!
		
		float angle = AngleFromGoal();
		
		//do nothing if we're already good
		if(angle <= Mathf.Epsilon)
			return;
		
		
		float step = degreesPerSec*Time.deltaTime;
		
		// A step that would pass the goal is cut to the angle left, so it lands behind the target
		// instead of oscillating.
		if(step > angle)
			step = angle;
		
		MoveAroundTarget( step * GetSide() );
		
	}
	
	
	public float AngleFromGoal()
	{
		
		//determine our angle from the facing
		Vector3 targetPos = GetTargetPos();
		
		Vector3 camDirc = followCamera.target.InverseTransformDirection(transform.position - targetPos);
		camDirc = camDirc.normalized;
		
		// Angle between the camera and the point straight behind the target, in the target's local
		// space.
		return Vector3.Angle(Vector3.forward*-1f, camDirc);
		
	}
	
	
	public void MoveAroundTarget(float angle)
	{
		Vector3 targetPos = GetTargetPos();
		Vector3 offset = transform.position - targetPos;
		
		float s = Mathf.Sin(angle*Mathf.Deg2Rad);
		float c = Mathf.Cos(angle*Mathf.Deg2Rad);
		
		// Rotates about the vertical through the target; height is left as is.
		Vector3 newOffset = Vector3.zero;
		
		//really this rotation is on its Y
		newOffset.x = offset.x * c - offset.z * s;
		newOffset.z = offset.x * s + offset.z * c;
		
		Vector3 newPos = transform.position;
		newPos.x = newOffset.x + targetPos.x;
		newPos.z = newOffset.z + targetPos.z;
		
		transform.position = newPos;
	}
	
	
	public Vector3 GetTargetPos()
	{
		Vector3 targetPos = followCamera.target.position;
		targetPos.y = transform.position.y;
		
		return targetPos;
	}
	
	
	public int GetSide()
	{
		return (followCamera.target.InverseTransformPoint(transform.position).x < 0f) ? 1 : -1;
	}
}
