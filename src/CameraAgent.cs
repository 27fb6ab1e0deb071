/*
 * Positions and aims a single camera around a character each LateUpdate, and picks a mode from the
 * character's state: free follow within a distance band, a swing behind it while pushing blocks or
 * climbing ladders, an over-the-shoulder view while talking, and a combat or behind view while
 * strafing. Each mode caps its distance with TestLimit, which sphere-casts from the look point so
 * the near-plane corners stay clear of cameraDodge geometry. Each mode then calls LookAt to turn
 * smoothly toward the target, a talk partner, or a point between the character and its lock-on
 * target. CalculateSpeed runs first each frame so the follow and shoulder moves keep pace with the
 * character. While DragCamera is in control, FollowTarget only carries the camera along with the
 * look point's motion since its previous call.
 */
using UnityEngine;

public class CameraAgent : MonoBehaviour
{
	
	// SET ME IN INSPECTOR
	public BehaviourControl target;
	/// <summary>
	/// Cached on first use in MoveBehind; if the target has no such action it stays null and the
	/// facing direction is used instead.
	/// </summary>
	private BlockGrabber targetBlockGrabber = null;
	private LadderClimb targetLadderClimb = null;
	/// <summary>
	/// Camera height above the look point at nearRange or closer; GetHeight blends it toward
	/// farHeight at farRange.
	/// </summary>
	public float nearHeight;
	
	/// <summary>
	/// When set, LateUpdate leaves the camera untouched.
	/// </summary>
	public static bool isLocked;
	
	// PUBLIC VARS
	public Vector3 targetOffset = Vector3.up;
	/// <summary>
	/// FollowTarget keeps the flat distance within nearRange..farRange; farRange is also the length
	/// of TestLimit's cast.
	/// </summary>
	public float nearRange = 2f;
	public float farRange = 6f;
	/// <summary>
	/// Floor on the distance TestLimit reports for any hit.
	/// </summary>
	public float minRange = 0.1f;
	public float farHeight = 4f;
	/// <summary>
	/// Gap kept below a ceiling that GetHeight finds with its upward raycast.
	/// </summary>
	public float ceilingSafe = 0.5f;
	/// <summary>
	/// CalculateSpeed sets speed to the target's speed times speedMod, but never below minSpeed.
	/// </summary>
	public float speedMod = 1.5f;
	public float minSpeed = 8f;
	
	private float speed = 8f; //dynamically calculated
	private Vector3 targetLastPos = Vector3.zero; //dynamically determined
	/// <summary>
	/// Degrees per second that MoveBehind swings around the look point.
	/// </summary>
	public float rotateSpeed = 90f;
	/// <summary>
	/// A distance under this raises the move pad's danger signal through CheckDangerRange, and
	/// DragCamera also ends drag control inside it.
	/// </summary>
	public float dangerRange = 1f;
	
	/// <summary>
	/// Layers that every cast here treats as obstacles; DragCamera reads it too.
	/// </summary>
	public LayerMask cameraDodge;
	/// <summary>
	/// Look point as of the last FollowTarget call, used to carry the camera along with the target
	/// while dragging.
	/// </summary>
	public Vector3 lastTargetPos = Vector3.zero;
	
	/// <summary>
	/// Distance behind the target that MoveBehind and MoveCombat aim for.
	/// </summary>
	public float behindOffset = 3f;
	
	/// <summary>
	/// Added to targetOffset in the character's local space to place the talk view.
	/// </summary>
	public Vector3 shoulderOffset = new Vector3(2f, 2f, 0f);
	
	/// <summary>
	/// Set once in Start from the viewport's top-right corner at the near plane.
	/// </summary>
	Vector3 clipOffset = Vector3.zero; //camera's point of clipping
	float clipRadius = 0.5f; //radius of camera's point of clipping
	
	public float combatAngle = 45f; //angle of positioning while strafing
	public float combatSpeed = 5f;
	public float lookSmooth = 10f;
	
	/// <summary>
	/// Singleton set in Awake; DragCamera reads targetPos, cameraDodge and dangerRange through it.
	/// </summary>
	public static CameraAgent use = null;
	/// <summary>
	/// When true, MoveBehind picks a new swing sign (behindDirc, +1 or -1) before its next gradual
	/// step, and it is set again once the camera reaches its goal.
	/// </summary>
	bool needSetBehindDirc = true;
	int behindDirc = 1;
	
	/// <summary>
	/// The position the camera looks at.  Target position plus target offset.
	/// </summary>
	public Vector3 targetPos { 
		// Recomputed on each access, so it always follows the target's current transform.
		get { return target.transform.TransformPoint(targetOffset); } 
	}
	
	/// <summary>
	/// Camera position moved to the look point's height, so distances measured from it ignore
	/// vertical offset.
	/// </summary>
	private Vector3 flatPos { 
		get { return new Vector3(transform.position.x, targetPos.y, transform.position.z); } 
	}
	
	private float flatDist { 
		get { return Vector3.Distance(flatPos, targetPos); } 
	}
	
	public void Awake()
	{
		// A second instance destroys its whole GameObject and leaves the first one as use.
		if(use != null && use != this)
		{
			Debug.LogError("There can be only one CameraAgent!");
			Destroy(gameObject);
			return;
		}
		
		use = this;
	}
	
	// Use this for initialization
	public void Start () {
		// Seeds CalculateSpeed so the first frame does not measure from the origin.
		targetLastPos = target.position;
		SetClipOffset();
	}
	
	
	private void SetClipOffset()
	{
		// The near plane's top-right corner in camera space; its x,y length becomes the radius of
		// TestLimit's sphere, so the cast covers the near-plane corners.
		Vector3 worldPoint = camera.ViewportToWorldPoint(
			new Vector3(1f, 1f, camera.nearClipPlane));
		clipOffset = transform.InverseTransformPoint(worldPoint);
		Vector3 flatOffset = new Vector3(clipOffset.x, clipOffset.y, 0f);
		clipRadius = flatOffset.magnitude;
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		
		
		// While paused or locked, CalculateSpeed is skipped as well, so targetLastPos keeps its
		// last value.
		if(!GamePauser.isPlaying)
			return;
		
		if(isLocked) 
		{
			return;
		}
		
		CalculateSpeed();
		
		// Any state not listed leaves the camera where it is. The non-follow modes cancel a drag
		// first so that DragCamera gives up control.
		switch(target.state)
		{
		case CharacterState.None:
		case CharacterState.Idle:
		case CharacterState.Walk:
		case CharacterState.Run:
		case CharacterState.Jump:
		case CharacterState.Fall:
		case CharacterState.Land:
		case CharacterState.DoorRight:
		case CharacterState.DoorLeft:
		case CharacterState.ClimbShort:
		case CharacterState.ClimbMedium:
		case CharacterState.ClimbTall:
		case CharacterState.KnockOut:
		case CharacterState.KnockOutFall:
		case CharacterState.KnockOutLand:
		case CharacterState.KnockOutIdle:
		case CharacterState.KnockOutGetUp:
		case CharacterState.KnockOutBlackOut:
		case CharacterState.BlackOut:
		case CharacterState.Capture:
			FollowTarget ();
			break;
		case CharacterState.BlockIdle:
		case CharacterState.BlockPush:
		case CharacterState.BlockPull:
		case CharacterState.ClimbLadder:
		case CharacterState.ClimbLadderOffTop:
			DragCamera.ForceCancelDrag();
			MoveBehind();
			break;
		case CharacterState.Talk:
			DragCamera.ForceCancelDrag();
			MoveShoulder ();
			break;
		case CharacterState.StrafeIdle:
		case CharacterState.StrafeLeft:
		case CharacterState.StrafeRight:
		case CharacterState.StrafeFront:
		case CharacterState.StrafeBack:
			DragCamera.ForceCancelDrag();
			MoveStrafe ();
			break;
		}
	}
	
	
	/// <summary>
	/// Moves the camera to behindOffset from the look point along moveDirc: opposite the target's
	/// facing, or along the block's lastNormal or the ladder's ladderNorm. Each frame it turns at
	/// most rotateSpeed degrees, and it snaps to the goal once the remaining angle fits in one
	/// frame. With checkStrafeLock, it also snaps whenever strafeLock is off.
	/// </summary>
	void MoveBehind(bool checkStrafeLock = false)
	{
		Vector3 moveDirc = new Vector3(-target.forward.x, 0f, -target.forward.z);
		
		if(target.state == CharacterState.BlockIdle 
			|| target.state == CharacterState.BlockPush 
			|| target.state == CharacterState.BlockPull ) {
			
			if(targetBlockGrabber == null)
			{
				targetBlockGrabber = target.GetAction(typeof(BlockGrabber)) as BlockGrabber;
			}
	
			if(targetBlockGrabber != null)
			{
				moveDirc = targetBlockGrabber.lastNormal;
			}
		} else if(target.state == CharacterState.ClimbLadder 
			|| target.state == CharacterState.ClimbLadderOffTop ) {
			
			if(targetLadderClimb == null)
			{
				targetLadderClimb = target.GetAction(typeof(LadderClimb)) as LadderClimb;
			}
	
			if(targetLadderClimb != null)
			{
				moveDirc = targetLadderClimb.ladderNorm;
			}
		}
		
		// Flattened and scaled so the goal sits behindOffset away horizontally, at the look
		// point's height.
		moveDirc.y = 0f;
		moveDirc = moveDirc.normalized * behindOffset;
		
		Vector3 newForward = transform.position - targetPos;
		
		float totalMag = moveDirc.magnitude;
		
		float totalFrameMove = rotateSpeed * Time.deltaTime;
		
		float totalAngle = Vector3.Angle(moveDirc, newForward);
		
		// Fraction of the remaining angle covered this frame, used to ease height and distance.
		// For example, 90 deg/s over 0.02 s is 1.8 degrees, so with 18 degrees left lerp is 0.1.
		float lerp = totalFrameMove / totalAngle;
		
		// Snap branch. It is also taken when totalAngle is zero, so lerp is unused then. It
		// releases the strafe lock and lets the next swing choose its direction afresh.
		if(totalFrameMove > totalAngle || (checkStrafeLock && !ZTargeting.use.strafeLock)) { //if we're rotated to face our forward
			ZTargeting.UnlockStrafe();
			needSetBehindDirc = true;
			
			// The geometry cap stops the camera short of walls along the goal direction.
			float limit = TestLimit(moveDirc.normalized);
			float newDistance = totalMag < limit ? totalMag : limit;
			
			CheckDangerRange(newDistance);
		
			transform.position = targetPos + moveDirc.normalized * newDistance;
		} else {
			
			// The direction is chosen once per swing, from which side of the camera the goal lies
			// on, so the swing does not reverse midway.
			if(needSetBehindDirc)
			{
				needSetBehindDirc = false;
				Vector3 targetRelative = transform.InverseTransformPoint( (targetPos + moveDirc) );
				behindDirc = (targetRelative.x < 0f) ? -1 : 1;
			}
			
			// The horizontal angle caps the step, so the flat rotation does not overshoot the goal
			// even while the height still differs.
			Vector3 flatDirc = new Vector3(newForward.x, 0, newForward.z);
			float flatLook = Vector3.Angle(moveDirc, flatDirc);
			
			if(totalFrameMove > flatLook)
			{
				totalFrameMove = flatLook;
			}
			
			Vector3 rotDirc = MathBits.RotateVector(newForward, totalFrameMove * behindDirc);
			// Height eases toward moveDirc.y, which is zero after flattening, by the same
			// fraction.
			rotDirc.y = Mathf.Lerp(newForward.y, moveDirc.y, lerp);
		
			Vector3 newFlatDirc = new Vector3(rotDirc.x, 0f, rotDirc.z);

			// Flat distance eases from its current length toward behindOffset by lerp.
			float newMag = Mathf.Lerp(newFlatDirc.magnitude, totalMag, lerp);
			newFlatDirc.Normalize();
			
			float limit = TestLimit(newFlatDirc);
			float newDistance = newMag < limit ? newMag : limit;
			
			CheckDangerRange(newDistance);
			
			Vector3 newPos = targetPos + newFlatDirc * newDistance;
			newPos.y = targetPos.y + rotDirc.y;
			transform.position = newPos;
		}
		
		LookAt();
	}
	
	
	/// <summary>
	/// Talk view: targets the shoulder point, capped by TestLimit along its flat direction, and
	/// moves toward it by at most speed per second without overshooting.
	/// </summary>
	void MoveShoulder()
	{
		Vector3 offsetPos = target.transform.TransformPoint(targetOffset+shoulderOffset);
		
		// idealDist keeps the vertical part of the offset. On an unscaled, unrotated target with
		// targetOffset (0,1,0) and shoulderOffset (2,2,0), diff is (2,3,0) and idealDist is about
		// 3.61, so the camera aims 3.61 units along +x at the shoulder height.
		Vector3 diff = offsetPos - target.position;
		float idealDist = diff.magnitude;
		diff.y = 0f;
		
		diff.Normalize();
		
		float limit = TestLimit(diff);
		float newDistance = idealDist < limit	? idealDist	: limit;
		
		Vector3 newPos = new Vector3(targetPos.x, offsetPos.y, targetPos.z) + diff*newDistance;
		
		float distance = Vector3.Distance(newPos, transform.position);
		
		float adjustment = (speed * Time.deltaTime);
		// The step is clamped to the remaining distance so the camera stops exactly on newPos.
		adjustment = adjustment < distance	? adjustment	: distance;
		
		Vector3 adjustDirc = newPos - transform.position;
		adjustDirc.Normalize();
		
		Vector3 adjustPos = transform.position + (adjustDirc * adjustment);
		
		transform.position = adjustPos;
		
		LookAt();
	}
	
	
	/// <summary>
	/// Combat view: aims behindOffset behind the target, rotated by combatAngle with a sign set by
	/// which side of the camera's view the look point lies on. The offset is capped by TestLimit,
	/// and the camera moves there at combatSpeed.
	/// </summary>
	void MoveCombat()
	{
		ZTargeting.UnlockStrafe();
		
		Vector3 moveDirc = new Vector3(-target.forward.x, 0f, -target.forward.z).normalized * behindOffset;
		Vector3 targetRelative = transform.InverseTransformPoint(targetPos);
		
		float angleDirc = (targetRelative.x > 0f) ? -1 : 1;
		
		Vector3 awayDirc = MathBits.RotateVector(moveDirc, combatAngle*angleDirc);
		
		float limit = TestLimit(awayDirc.normalized);
		
		// The squared comparison avoids a square root, and the offset is only ever shortened.
		if(limit*limit < awayDirc.sqrMagnitude) {
			awayDirc = awayDirc.normalized * limit;
		}
		
		float moveSpeed = combatSpeed * Time.deltaTime;
		
		Vector3 destDirc = (targetPos + awayDirc) - transform.position;
		
		// Snaps when the goal is within one frame's step.
		if(moveSpeed * moveSpeed > destDirc.sqrMagnitude) {
			transform.position = targetPos + awayDirc;
		} else {
			transform.position = transform.position + destDirc.normalized * moveSpeed;
		}
		
		LookAt();
	}
	
	
	/// <summary>
	/// A valid lock-on target (non-negative targetDex) selects the combat view; otherwise the
	/// behind view runs, and it snaps when strafeLock is off.
	/// </summary>
	void MoveStrafe()
	{
		if(ZTargeting.CheckTargeting() 
			&& ZTargeting.use.targetDex >= 0) {
			MoveCombat();
		} else {
			MoveBehind(true);
		}
	}
	
	/// <summary>
	/// Free follow. During a drag, the camera shifts only by the look point's motion, and it is
	/// pulled in along its flat direction where geometry is closer. Otherwise it keeps its bearing
	/// and clamps the flat distance into nearRange..farRange and under the geometry limit.
	/// </summary>
	void FollowTarget()
	{
		if(DragCamera.isInControl) {
			Vector3 posOffset = targetPos - lastTargetPos;
			Vector3 desiredPos = transform.position + posOffset;
			
			Vector3 flatDesPos = new Vector3(desiredPos.x, targetPos.y, desiredPos.z);
			Vector3 flatDirc = flatDesPos - targetPos;
			float flatDist = flatDirc.magnitude;
			
			float limit = TestLimit(flatDirc.normalized);
			
			if(limit*limit < flatDirc.sqrMagnitude) {
				// For example, a desired flat distance of 5 with a limit of 2 gives a shrinkage of
				// 0.4, so a height of 3 becomes 1.2 and the elevation angle stays the same.
				float shrinkage = limit/flatDist;
				float heightOff = (desiredPos.y-targetPos.y)*shrinkage;
				
				transform.position = targetPos + flatDirc.normalized*limit + (Vector3.up * heightOff);
			} else {
				transform.position = desiredPos;
			}
		} else {
			// The current horizontal bearing is kept; only distance and height change.
			Vector3 origDirc = (flatPos - targetPos).normalized;
			
			//handle danger
			float flatDist = this.flatDist;
			CheckDangerRange(flatDist);
			
			float limit = TestLimit(origDirc);
			float idealDist = flatDist;
			
			// With nearRange 2 and farRange 6, a flat distance of 1 becomes 2, 8 becomes 6, and 4
			// stays 4, each then capped by limit.
			if(flatDist < nearRange) {
				idealDist = nearRange < limit ? nearRange : limit;
			} else if(flatDist > farRange) {
				idealDist = farRange < limit ? farRange : limit;
			} else {
				idealDist = flatDist < limit ? flatDist : limit;
			}
		
			Vector3 newPos = targetPos + origDirc*(idealDist);
			// Height is taken from the current flat distance, not from the clamped one.
			float height = GetHeight(newPos, flatDist);
			
			newPos.y = targetPos.y + height;
			
			float adjustment = (speed*Time.deltaTime);
			
			Vector3 adjustDirc = newPos-transform.position;

			// Moves by at most speed per second, and snaps once the goal is within one step.
			if(adjustment * adjustment > adjustDirc.sqrMagnitude) {
				transform.position = newPos;
			} else {
				transform.position = transform.position + adjustDirc.normalized * adjustment;
			}
			
			LookAt();
		}
		
		// Stored on both branches, so the next drag frame only sees motion made after this call.
		lastTargetPos = targetPos;
	}
	
	/// <summary>
	/// For example, with nearHeight 1, farHeight 4 and a range of 2..6, a distance of 4 gives a
	/// lerp factor of 0.5 and a height of 2.5.
	/// </summary>
	float GetHeight(Vector3 pos, float dist)
	{
		// The lerp factor runs 0..1 across the nearRange..farRange band; Mathf.Lerp clamps it.
		float height = Mathf.Lerp(nearHeight, farHeight, (dist - nearRange) / (farRange - nearRange));
		
		//check range
		RaycastHit hit;
		// pos sits at the look point's height. An upward hit closer than the blended height lowers
		// it to ceilingSafe below the hit, and a ceiling nearer than ceilingSafe gives a negative
		// height.
		if(Physics.Raycast(pos, Vector3.up, out hit, Mathf.Infinity, cameraDodge)) {
			if(hit.distance < height) {
				height = hit.distance-ceilingSafe;
			}
		}
		
		return height;
	}
	
	/// <summary>
	/// Returns how far along dirc the camera can sit from the look point before its near-plane
	/// corner meets cameraDodge geometry. It returns infinity when the sphere cast out to farRange
	/// hits nothing, and at least minRange on any hit.
	/// </summary>
	float TestLimit(Vector3 dirc)
	{
		RaycastHit hit;
		if(!Physics.SphereCast(targetPos,clipRadius,dirc,out hit, farRange, cameraDodge)) {
			return Mathf.Infinity;
		}
	
		// Offset from the sphere's centre at contact to the contact point. Its projection onto
		// dirc (sin of 90 minus the angle, which is the cosine) is added to the travel distance,
		// giving how far along dirc the surface lies.
		Vector3 openDirc = hit.point - (targetPos + dirc*hit.distance);
		float angle1 = Vector3.Angle(openDirc, dirc);
		
		//origin hit distance plus ideal distance
		float dist1 = hit.distance + (openDirc.magnitude*Mathf.Sin((90f-angle1)*Mathf.Deg2Rad));
		
		Vector3 faceDirc = new Vector3(hit.normal.x, 0f, hit.normal.z);
		
		Vector3 dirc2 = new Vector3(-dirc.x, 0f, -dirc.z);
		// The corner offset with y flipped, turned into world space by the camera's current
		// rotation and then flattened.
		Vector3 worldOffset = transform.TransformDirection(new Vector3(clipOffset.x, -clipOffset.y, clipOffset.z));
		worldOffset.y = 0f;
		
		/* HAVE	worldOffset magnitude
		 * 		angle between worldOffset and action
		 * 		angle between faceDirc and action
		 * NEED triangle side (action direction from limit to point)
		 */
		
		float angle2 = 180-Vector3.Angle(worldOffset,dirc2);
		float angle3 = 90-Vector3.Angle(faceDirc,dirc2);
		float angle4 = 180 - angle2 - angle3;
		// Law of sines on the triangle formed by the corner offset, the reversed cast direction
		// and the surface's flat normal. The side is length / sin(angle3) * sin(angle4), and it is
		// subtracted so that the corner, not the centre, meets the surface.
		float dist2 = worldOffset.magnitude/Mathf.Sin(angle3*Mathf.Deg2Rad)*Mathf.Sin(angle4*Mathf.Deg2Rad);
		
		Vector3 camOffset = transform.forward * camera.nearClipPlane;
		camOffset.y = 0f;
		float dist3 = dist1-dist2;
		
		return dist3<minRange ? minRange : dist3;
	}
	
	/// <summary>
	/// Raises the move pad's danger signal when the distance is under dangerRange, and clears it
	/// otherwise.
	/// </summary>
	void CheckDangerRange(float dist)
	{
		if(dist < dangerRange){
			InputMovePad.DangerWilly();
		} else {
			InputMovePad.DangerClear();
		}
	}
	
	void LookAt()
	{
		Vector3 lookPos = targetPos;
		// Looks at the talk partner while talking, at the midpoint between the look point and the
		// lock-on target while targeting, and otherwise at the look point, with turning smoothed
		// by lookSmooth.
		if(target.state == CharacterState.Talk && target.talkTarget != null) {
			lookPos = target.talkTarget.transform.position;
		} else if(ZTargeting.CheckTargeting() && ZTargeting.use.targetDex >= 0) {
			Vector3 strafePos = ZTargeting.GetTargetPos();
			lookPos = (strafePos + targetPos)/2;
		}
		
		MathBits.SmoothLookAt(transform, lookPos-transform.position, lookSmooth);
	}
	
	void CalculateSpeed()
	{
		float distance = Vector3.Distance(targetLastPos, target.position);
		// Speed comes from the target's motion over the last frame. For example, 0.2 units in 0.02
		// s is 10 units/s, which times 1.5 gives 15.
		speed = (distance/Time.deltaTime)*speedMod;
		if(speed < minSpeed) {
			speed = minSpeed;
		}
		targetLastPos = target.position;
	}
}
