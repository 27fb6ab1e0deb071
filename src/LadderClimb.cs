/*
 * Moves a character onto a ladder it walks into, up and down the ladder by stick input, and off it
 * again. While walking or running, WantClimbLadder raycasts forward for a Ladder-layer face and
 * snaps the character onto it. ClimbLadder then moves it vertically and decides when it leaves:
 * over the top, onto ground below, or by the Drop context button. Leaving through the top goes
 * through the ClimbLadderOffTop state, where ClimbOffLadder moves the character between two stored
 * points over getOffLength.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/LadderClimb")]
public class LadderClimb : Action
{
	private Transform _curLadder;
	
	public float climbPosOffset = 0;
	public float leadDist = 0.6f;
	public float grabAngle = 40;
	
	public float climbSpeed = 1;
	public float climbFastSpeed = 2;
	
	public float animClimbSpeed = 1;
	
	/// <summary>
	/// Handle from InputContext, used to add and later remove the Drop context button for this
	/// ladder.
	/// </summary>
	private int changeId = -1;
	
	private Vector3 _ladderNorm = Vector3.forward;
	public Vector3 ladderNorm { get { return _ladderNorm; } }
	public Transform curLadder { get { return _curLadder; } }
	
	public float getOffForwardDist = 1;
	
	public float getOffLength = 1.5f;
	private Vector3 getOffStartPoint = Vector3.zero;
	private Vector3 getOffEndPoint = Vector3.zero;
	private float getOffStartTime = -1;

	public float cameraDistance = 8;
	
	public LayerMask forceOffLadderMask = -1;
	/// <summary>
	/// Static, so the most recent Start call on any instance sets the layer and mask for all of
	/// them.
	/// </summary>
	public static int ladderLayer = -1;
	public static int ladderMask = -1;
	
	public void Start()
	{
		changeId = InputContext.GetChangeId();
	
		ladderLayer = LayerMask.NameToLayer("Ladder");
		ladderMask = 1 << ladderLayer;
	}
	
	public void Update()
	{
		if (!CanDoAction())
			return;
		
		ClimbLadder();
		
		ClimbOffLadder();
		
		WantClimbLadder();
	}
	
	public void ClimbLadder()
	{
		if (behaviourControl.state != CharacterState.ClimbLadder)
			return ;
		
		Vector3 input;
		bool run = InputMovePad.GetInput(out input);
		
		// Is is "up", "down", or sideways?
		float angle = Vector3.Angle(input, behaviourControl.forward);
		// Stick input within 45 degrees of facing climbs, within 45 degrees of facing away
		// descends, and anything in between holds still.
		int upDown = angle < 45 ? 1 : angle > 135 ? -1 : 0;
		
		float speed = run ? climbFastSpeed : climbSpeed;
		
		behaviourControl.position += 
			Vector3.up * upDown * speed * Time.deltaTime;

		MathBits.SmoothLookAt(behaviourControl.transform, -ladderNorm, 10);
		
		RaycastHit rh;
		if (upDown > 0) {
			
			// Hitting a wall at the top
			if (Physics.Raycast(transform.position, transform.forward, out rh, 
			                    leadDist, forceOffLadderMask)) {
				if (rh.collider.gameObject.layer != ladderLayer)
					GetOffLadder();
			} else { // If there's no wall there
				GetOffLadder();
			}
		}
		else if (upDown < 0) {
			
			// Check if I'm about to fall off the ladder, from the feet before this frame's step
			if (Physics.Raycast(behaviourControl.position + Vector3.up * speed * Time.deltaTime, -Vector3.up,
			                    out rh, leadDist, forceOffLadderMask)) {
				GetOffLadder(rh.point + Vector3.up * 0.08f);
				FinishGettingOffLadder();
			}
		}
	}
	
	public void ClimbOffLadder()
	{
		if (behaviourControl.state != CharacterState.ClimbLadderOffTop)
			return ;
		
		// A zero or negative length skips the movement and finishes at once.
		if (getOffLength <= 0 || GamePauser.time > getOffStartTime + getOffLength) {
			FinishGettingOffLadder() ;
			return ;
		}
		
		// Worked example: with getOffLength 1.5, 0.75 seconds in, progress is 0.5 and the
		// character is halfway between the start and end points.
		float progress = (GamePauser.time - getOffStartTime) / getOffLength;		
		behaviourControl.position =
			Vector3.Lerp(getOffStartPoint, getOffEndPoint, progress);
		
		_curLadder = null;
	}

	public void WantClimbLadder()
	{
		if (behaviourControl.state != CharacterState.Walk &&
		    behaviourControl.state != CharacterState.Run)
		    return ;
		
		RaycastHit rh;
		// Grabbing needs ground under the feet, a Ladder-layer hit within leadDist whose normal is
		// exactly the ladder's forward axis, and a facing within grabAngle of that face.
		if (behaviourControl.controller.isGrounded &&
		    Physics.Raycast(transform.position, transform.forward, out rh, leadDist, ladderMask) &&
		    rh.normal == rh.transform.forward &&
		    Vector3.Angle(rh.normal, -transform.forward) < grabAngle) {
			
			// On Ladder!
			GetOnLadder(rh.normal, rh.transform);
		}
	}
	
	public void GetOnLadder(Vector3 norm, Transform ladder)
	{
		// Places the character at the ladder's pivot, pushed out along its forward by
		// climbPosOffset, and keeps the current height.
		Vector3 newPos = ladder.position + ladder.forward * climbPosOffset;
		newPos.y = behaviourControl.position.y;
		behaviourControl.position = newPos;
		
		_ladderNorm = norm;
		_curLadder = ladder;

		InputContext.ChangeContextOption(ContextButtonType.Drop, this, changeId);
		behaviourControl.ChangeState(CharacterState.ClimbLadder);
	}
	
	public void GetOffLadder()
	{
		RaycastHit rh;
		
		Vector3 off = transform.position + transform.forward * getOffForwardDist;
		
		// Drop a ray at that off point, and see if you can climb
		// down all the way to the ground.
		if (Physics.Raycast(off, -Vector3.up, out rh, leadDist)) {
			GetOffLadder(rh.point + Vector3.up * 0.08f);
		} else {
			GetOffLadder(off);
		}
	}
	
	public void GetOffLadder(Vector3 point)
	{
		getOffEndPoint = point;
		getOffStartPoint = behaviourControl.position;
		// The start point is the current position with its height set to the end height minus the
		// local y offset.
		getOffStartPoint.y = getOffEndPoint.y - transform.localPosition.y;
		getOffStartTime = GamePauser.time;
		
		behaviourControl.ChangeState(CharacterState.ClimbLadderOffTop);
		InputContext.RemoveContextOption(changeId);
	}
	
	public void FinishGettingOffLadder()
	{
		behaviourControl.position = getOffEndPoint;
		behaviourControl.ChangeState(CharacterState.Idle);
	}
	
	public void ContextButtonMessage(ContextButtonType contextType)
	{
		// Drop!
		GetOffLadder(behaviourControl.position);
		FinishGettingOffLadder() ;
		// Both finishing steps run, then the state is overridden to Fall so the character drops
		// from where it was.
		behaviourControl.ChangeState(CharacterState.Fall);
	}
}
