using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Move controller: moves a character controller with specific functions.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/Actions/MoveController")]
public class MoveController : Action
{
	//
	// Locomotion
	//

	//public variables for walk speed and run speed
	public float walkSpeed = 3f;
	
	/// <summary>
	/// Speeds are in units per second; MoveCharacter scales the input by one of them before
	/// multiplying by Time.deltaTime.
	/// </summary>
	public float runSpeed = 7f;
	
	//maximum gravity calc
	public float gravity = 20f;
	
	public bool canJump = true;
	/// <summary>
	/// Upward speed given to _moveDirection.y at takeoff, then reduced by gravity every frame.
	/// </summary>
	public float jump = 10f;
	/// <summary>
	/// Minimum horizontal speed on a ledge jump, so a slow walk still carries the character clear
	/// of the edge.
	/// </summary>
	public float minJumpForward = 2f;
    /// <summary>
    /// Distance ahead of the character where CheckFallAhead casts down looking for a drop.
    /// </summary>
    public float checkFallLead = 0.4f; // This sets how "far out" do you check before jumping.
	public float checkWallLead = 0.6f; // How far forward a character should check for climbing
	/// <summary>
	/// Length of the downward probes; a drop deeper than this counts as a ledge worth jumping from.
	/// </summary>
	public float minJumpHeight = 1f;
	
	//The layers which can be walked on
	public LayerMask layerMask = (1 << 0) | (1 << 11) | (1 << 14) | (1 << 25) | (1 << 26);
	
	/// <summary>
	/// Layers whose surfaces can never be climbed onto, even when they are walkable in layerMask.
	/// </summary>
	public LayerMask doNotClimb = (1 << 9) | (1 << 13) | (1 << 25) | (1 << 26) | (1 << 28);

	public bool canClimb = true;
	/// <summary>
	/// The wall normal must be within this many degrees of the reversed move direction, so only
	/// near head-on approaches start a climb.
	/// </summary>
	public float toClimbAngle = 30f;
	/// <summary>
	/// Only x (the lowest climbable step) and y (upper bound) of each range are read; StartClimb
	/// picks the first range whose y exceeds the height.
	/// </summary>
	public Vector2 shortClimbRange = new Vector2(0.2f,1.5f);  // in meters
	public float shortClimbTime = 0.5f; // seconds
	public Vector2 midClimbRange = new Vector2(1.5f,2.5f);
	public float midClimbTime = 2f;
	public Vector2 tallClimbRange = new Vector2(2.5f,3.2f);
	public float tallClimbTime = 2f;
	/// <summary>
	/// Duration of the current climb, chosen by climb state; it falls back to tallClimbTime when no
	/// climb is running.
	/// </summary>
	private float climbTime 
	{
		get
		{
			return 	isShortClimb ? shortClimbTime :
					isMidClimb ? midClimbTime :
					tallClimbTime;
		}
	}
	public bool isClimbing 
	{ 
		get 
		{ 
			return 	isShortClimb || 
					isMidClimb || 
					isTallClimb; 
		} 
	}
	/// <summary>
	/// Climbing is tracked only through the behaviour state, so any state change elsewhere ends a
	/// climb at once.
	/// </summary>
	public bool isShortClimb { get { return behaviourControl.state == CharacterState.ClimbShort; } }
	public bool isMidClimb { get { return behaviourControl.state == CharacterState.ClimbMedium; } }
	public bool isTallClimb { get { return behaviourControl.state == CharacterState.ClimbTall; } }
	private float climbStartTime = -1f;
	private Vector3 climbStart = Vector3.zero;
	private Vector3 climbEnd = Vector3.zero;
	private Vector3 forwardNormal = Vector3.zero;
	/// <summary>
	/// Vertical rise of the last started climb; e.g. start y 0 and end y 1.2 gives 1.2, a short
	/// climb.
	/// </summary>
	public float climbHeight {get {return climbEnd.y - climbStart.y;}}

	public void Start()
	{
		// States in which this action is hidden.
		hideStates = new CharacterState[]
		{
			CharacterState.BlockIdle,
			CharacterState.BlockPush,
			CharacterState.BlockPull,
			CharacterState.DoorRight,
			CharacterState.DoorLeft,
			CharacterState.ClimbLadder,
			CharacterState.ClimbLadderOffTop,
			CharacterState.Drink
		};
	}

	protected bool _isDodging;
	public bool isDodging { get { return _isDodging; } }
	protected bool _isThrown;
	public bool isThrown { get { return _isThrown; } }
	protected bool _isRunning;
	public bool isRunning { get { return _isRunning; } }
	private bool _didJump;
	public bool didJump { get { return _didJump; } }
	protected Vector3 _lastInput = Vector3.zero;
	public Vector3 lastInput { get { return _lastInput; } }
	private Transform activePlatform;
	private Vector3 activeLocalPlatformPoint = Vector3.zero;
	private Vector3 activeGlobalPlatformPoint = Vector3.zero;
	
	protected Vector3 _moveDirection = Vector3.zero;
	public Vector3 moveDirection {get{return _moveDirection;}}
	protected Vector3 repelForce = Vector3.zero;
	
	
	protected bool _didMove = false;
	public bool didMove { get { return _didMove; } }
	
	protected bool doThrow = false;
	protected Vector3 throwDirec = Vector3.zero;
	
	//
	// ICE feilds.
	//

	public bool affectedByIce = true;
	/// <summary>
	/// Overlapping ice fields are kept in a list, so leaving one field does not cancel another
	/// still entered.
	/// </summary>
	private List<IceMarker> iceFields = new List<IceMarker>();
	
	/// <summary>
	/// Add an IceField to the stack.
	/// </summary>
	/// <param name="ice">Ice.</param>
	public void EnterIceField(IceMarker ice)
	{
		iceFields.Add(ice);
	}
	
	/// <summary>
	/// Remove an IceField from the stack.
	/// </summary>
	/// <param name="ice">Ice.</param>
	public void ExitIceField(IceMarker ice)
	{
		iceFields.Remove(ice);
	}
	
	/// <summary>
	/// Get friction coefficient, from all of the IceFields in the stack.
	/// </summary>
	/// <returns>The average friction.</returns>
	public float GetAverageFriction()
	{
		// No ice gives zero friction.
		if (iceFields.Count <= 0) return 0f;
		float tmpFriction = 0f;
		for (int i = 0; i < iceFields.Count; i++)
		{
			// Destroyed fields are skipped in the sum but still counted in the divisor, which
			// lowers the average.
			if (iceFields[i] == null) continue;
			tmpFriction += iceFields[i].friction;
		}
		if (tmpFriction == 0f) 
			return 0f;
		// Example: frictions 2 and 4 give 3.
		return tmpFriction / iceFields.Count;
	}
	
	/// <summary>
	/// Gets the skid for ice.
	/// </summary>
	/// <returns>The ice skid.</returns>
	/// <param name="dirc">The last direction of movement.</param>
	/// <param name="input">The new intended direction of movement.</param>
	public Vector3 GetIceSkid(Vector3 dirc, Vector3 input)
	{
		// Off ice the input is used as is, giving instant stops and turns.
		if (!affectedByIce || iceFields.Count <= 0) return input;
		dirc.y = 0f;
		float tmpFriction = GetAverageFriction();
		// Each frame the old velocity decays toward zero and the new input fades in by
		// deltaTime*friction; at friction 3 and 60 fps that is 5% per frame.
		Vector3 tmpSkid = Vector3.Lerp(dirc, Vector3.zero, Time.deltaTime * tmpFriction);
		Vector3 tmpGain = Vector3.Lerp(Vector3.zero, input, Time.deltaTime * tmpFriction);
		return tmpSkid + tmpGain;
	}
	

	
	public void Update()
	{
		if (!CanDoAction()) return;
		
		// A running climb owns the position; normal movement and gravity are skipped until DoClimb
		// finishes.
		if (isClimbing)
		{
			//We are now climbing. Do not move this object.
			DoClimb();
			return;
		}
		// A climb cut short by another state change never reaches DoClimb's end, so its
		// collisions come back here.
		this.behaviourControl.controller.detectCollisions = true;
		
		// See if we moved this frame. If we didn't, we should stand still.
		if (!didMove)
		{
			// With no move request this frame the character still gets gravity, platform carrying
			// and ice skid through a zero-input move.
			MoveCharacter(Vector3.zero, false, true, false);
			// Cleared again so the idle call does not count as movement for MoveStateControl.
			_didMove = false;
		}
	}
	
	public void LateUpdate()
	{
		if (!CanDoAction()) return;
		
		// Per-frame flags are cleared after Update so MoveStateControl sees only this frame's
		// requests.
		_didMove = false;
		_isDodging = false;
		_isRunning = false;
		_isThrown = false;
		_didJump = false;
	}

	/// <summary>
	/// Moves the character in the direction specified.
	/// </summary>
	/// <param name="input">Vector representing the direction to move.</param>
	/// <param name="run">If set to <c>true</c> this will cause running.</param>
	/// <param name="normalizeInput">If set to <c>true</c> direction movement will be normalized. Walking and running share the same speed.</param>
	/// <param name="dodge">If set to <c>true</c> this will cause dodging.</param>
	public virtual void MoveCharacter(Vector3 input, bool run = false, bool normalizeInput = true, bool dodge = false)
	{
		// Climbing already drives the transform; a second Move would fight the lerp.
		if (isClimbing || !isActive) return;
		
		_didMove = true;
		
		// Must run before Move so the platform's motion since last frame is applied first;
		// activePlatform is then cleared until a new downward hit sets it.
		MoveForPlatformPoint();
		
		if (normalizeInput)
			input.Normalize();
			
			
		// Stored after normalizing so strafe selection reads the same direction that was moved.
		_lastInput = input;
		
		if (this.behaviourControl.controller.isGrounded)
		{
			//Landing. No input.
			if (behaviourControl.state == CharacterState.Land)
			{
				input = Vector3.zero;
				// Landing ignores input, but on ice the old velocity still skids out.
				_moveDirection = GetIceSkid(_moveDirection, Vector3.zero);
			}
			else if (doThrow)
			{
				doThrow = false;
				_isThrown = true;
				// A pending throw replaces all input-driven velocity for one grounded frame.
				_moveDirection = throwDirec;
			}
			else
			{
				_moveDirection = GetIceSkid(_moveDirection, input * ((run) ? runSpeed : walkSpeed));
				
				_isDodging = dodge;
				if (!dodge)
				{
					// Only ever turns running on; LateUpdate clears it.
					_isRunning = (run) ? run : _isRunning;
					
					//check if jumping or climbing
					if (canJump || canClimb)
					{
						RaycastHit hit;
						// Walls ahead take priority over ledges; when a wall is hit the jump test
						// is not tried that frame.
						if (canClimb && Physics.Raycast(this.behaviourControl.position, _moveDirection.normalized, out hit, checkWallLead, this.layerMask))
						{
							forwardNormal = hit.normal;
							if (Vector3.Angle(hit.normal, -_moveDirection) < toClimbAngle)
							{
								if (CheckClimbAhead())
								{
									// Climb started; skip gravity and Move this frame.
									return;
								}
							}
						}
						else if (canJump && input.sqrMagnitude > 0.01f && CheckFallAhead(_moveDirection.normalized))
						{
							if (_moveDirection.sqrMagnitude < (minJumpForward * minJumpForward))
							{
								_moveDirection = input.normalized * minJumpForward;
							}
							_moveDirection.y = this.jump;
							
							_didJump = true;
						}
					}
				}
			}
		}
		
		// Gravity builds every frame, even on the ground, so the controller keeps pressing down
		// and stays grounded.
		_moveDirection.y -= gravity * Time.deltaTime;
		
		this.behaviourControl.controller.Move((_moveDirection + repelForce) * Time.deltaTime);
		// Repel forces last exactly one Move.
		repelForce = Vector3.zero;
		// Recorded after Move so the next frame's platform offset is measured from where the
		// character really ended up.
		RecordNewPlatformPoint();
		
		Vector3 facingDirec = new Vector3(_moveDirection.x,0f,_moveDirection.z);
		if (ZTargeting.CompareControl(this.behaviourControl) &&
			ZTargeting.CheckTargeting())
		{
			// While this character is z-targeting it faces the target instead of its move
			// direction, which is what lets it strafe.
			facingDirec = ZTargeting.GetTargetPos() - this.behaviourControl.position;
			facingDirec.y = 0f;
		}
		MathBits.SmoothLookAt(this.behaviourControl.transform, facingDirec, 10f);
	}
	
	public void StopMovement()
	{
		_moveDirection = Vector3.zero;
	}
	
	public void Throw(Vector3 direction)
	{
		throwDirec = direction;
		doThrow = true;
	}
	
	private void MoveForPlatformPoint()
	{
		if (activePlatform != null) 
		{
			Vector3 newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
			Vector3 moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
			// Example: a platform that rose 0.5 since last frame lifts the character 0.5 before
			// its own move.
			transform.position = transform.position + moveDistance;
		}
		activePlatform = null;
	}
	
	private void RecordNewPlatformPoint()
	{
		if (activePlatform != null)
		{
			activeGlobalPlatformPoint = transform.position;
			activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
		}
	}
	
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// A hit while moving up (e.g. a ceiling) cancels upward speed so the jump does not stick
		// to it.
		if (hit.moveDirection.y > 0.01f)
		{
			if (_moveDirection.y > 0)
				this._moveDirection.y = 0f;
			return;
		}
		//the ground is moving us up!
		if (hit.moveDirection.y < -0.9f) 
		{
			if (hit.normal.y > 0.9f) 
			{
				activePlatform = hit.collider.transform;
			}
		}
	}
	
	public bool CheckFallAhead(Vector3 dirc)
	{
		Vector3 tmpCheckPos = behaviourControl.position + dirc * checkFallLead;
		// Raised slightly so the ray does not start inside the ground surface.
		tmpCheckPos.y += 0.1f;
		// Ground within minJumpHeight ahead means no real drop, so no jump.
		if (Physics.Raycast(tmpCheckPos, -Vector3.up, minJumpHeight, layerMask))
		{
			return false;
		}
		else if (!CheckBelow())
		{
			return false;
		}
		return true;
	}
	
	public bool CheckBelow()
	{
		return Physics.Raycast(behaviourControl.position, -Vector3.up, minJumpHeight, layerMask);
	}
	
	public void AddRepelForce(Vector3 force)
	{
		if (isClimbing) return;
		// Repel stays horizontal so it cannot launch or sink the character.
		force.y = 0f;
		repelForce += force;
	}
	
	public bool CheckClimbAhead()
	{
		// Climbing is disabled while z-targeting.
		if (ZTargeting.CheckTargeting()) return false;
		Vector3 checkStart = behaviourControl.position;
		checkStart.y += tallClimbRange.y;
		// Space above the wall at the tallest climb height must be open, otherwise the wall is too
		// tall.
		if (!Physics.Raycast(checkStart, behaviourControl.forward, checkWallLead * 2f, layerMask))
		{
			checkStart = behaviourControl.position + behaviourControl.forward * checkWallLead;
			checkStart.y += tallClimbRange.y;
			RaycastHit hit;
			// Drops a ray down onto the ledge top from above the wall.
			if (Physics.Raycast(checkStart, -Vector3.up, out hit, tallClimbRange.y, layerMask))
			{
				if ((doNotClimb.value & 1 << hit.transform.gameObject.layer) != 0)
				{
					return false;
				}
				// Only exactly level ledge tops are accepted; any slope rejects the climb.
				if (Vector3.Angle(hit.normal, Vector3.up) < float.Epsilon)
				{
					if (hit.point.y - behaviourControl.position.y < shortClimbRange.x)
					{
						return false;
					}
					// The end point lies one wall lead into the wall, opposite its normal, so the
					// character lands on top rather than at the edge.
					Vector3 climbupTo = behaviourControl.position + -forwardNormal * checkWallLead;
					// Small lift keeps the character from ending inside the ledge surface.
					climbupTo.y = hit.point.y + 0.08f;
					StartClimb(climbupTo);
					return true;
				}
			}
		}
		return false;
	}
	
	public void StartClimb(Vector3 end, Vector3 norm)
	{
		forwardNormal = norm;
		StartClimb(end);
	}
	
	public void StartClimb(Vector3 end)
	{
		climbStart = behaviourControl.position;
		climbEnd = end;
		climbStartTime = GamePauser.time;
		// Heights below shortClimbRange.y are short climbs; the lower bound is enforced by
		// callers, not here.
		float climbHeight = climbEnd.y - climbStart.y;
		if (climbHeight < shortClimbRange.y)
		{
			behaviourControl.ChangeState(CharacterState.ClimbShort);
		}
		else if (climbHeight < midClimbRange.y)
		{
			behaviourControl.ChangeState(CharacterState.ClimbMedium);
		}
		else if (climbHeight < tallClimbRange.y)
		{
			behaviourControl.ChangeState(CharacterState.ClimbTall);
		}
		else
		{
			Debug.Log(this.behaviourControl.transform.name + " was told to climb a height out of range! height: " + climbHeight);
			// Out-of-range heights leave state and collisions untouched.
			return;
		}
		repelForce = Vector3.zero;
		_moveDirection = Vector3.zero;
		// Collisions are off for the climb so the controller does not get pushed out of the wall;
		// DoClimb, or Update once the climb state is gone, turns them back on.
		this.behaviourControl.controller.detectCollisions = false;
	}
	
	public void DoClimb()
	{
		// Example: 1 s into a 2 s climb gives t 0.5, halfway along a straight line.
		float t = (GamePauser.time - climbStartTime) / climbTime;
		this.behaviourControl.transform.position = Vector3.Lerp(climbStart, climbEnd, t);
		MathBits.SmoothLookAt(this.behaviourControl.transform, new Vector3(-forwardNormal.x, 0, -forwardNormal.z), 10f);
		// A zero Move keeps the controller's grounded and collision flags updated while the
		// transform is set directly.
		this.behaviourControl.controller.Move(Vector3.zero);
		// t can exceed 1 past the end, so the final lerp lands on climbEnd.
		if (t >= 1f)
		{
			this.behaviourControl.ChangeState(CharacterState.Idle);
			this.behaviourControl.controller.detectCollisions = true;
		}
	}
}
