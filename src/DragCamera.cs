/*
 * Lets the player orbit the camera around CameraAgent's look point by touch drag, mouse drag or
 * keyboard look mode, but only in the states CameraAgent free-follows. Update chooses the input
 * source, marks drag and control active, and applies horizontal rotation and clamped vertical
 * rotation. Once input stops, control remains until the camera ends up farther than maxControlDist
 * from its position on the last drag frame, or maxControlTime passes, or it comes within
 * dangerRange. CameraAgent reads isInControl to carry the dragged camera along with the target,
 * and its other modes end control through ForceCancelDrag.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Camera/DragCamera")]
public class DragCamera : MonoBehaviour
{

	public bool drawDeadZones = false;
	
	bool _isDrag = false;
	bool _inControl = false;
	public static bool invertX = false;
	public static bool invertY = false;
	
	/// <summary>
	/// Touch controls whose last finger id claims a touch; a claimed touch never drags.
	/// </summary>
	public InputControl[] inputs = new InputControl[0];
	/// <summary>
	/// Screen rects with a top-left origin where touches and mouse presses do not drag.
	/// ignorePCZones, by index, exempts zones for the mouse only, and a shorter array leaves the
	/// remaining zones active.
	/// </summary>
	public FloatingRect[] deadZones = new FloatingRect[0];
	public bool[] ignorePCZones = new bool[0];
	public float dragSpeed = 1f;
	
	Vector3 controlPos = Vector3.zero;
	/// <summary>
	/// Drag control ends once the camera is farther than this from controlPos, and a negative value
	/// disables the check. maxControlTime, in GamePauser time, works the same way, and its default
	/// of -1 disables it.
	/// </summary>
	public float maxControlDist = 15f;
	float controlTime = -1f;
	public float maxControlTime = -1f;
	
	/// <summary>
	/// Pitch limits in degrees for RotateY, with eulerAngles.x mapped into -180..180.
	/// </summary>
	public float topAngle = 80f;
	public float bottomAngle = -10f;
	/// <summary>
	/// Extra headroom that RotateY checks above the camera for a ceiling when a drag raises it.
	/// </summary>
	public float topOffset = 1f;
	public float arrowSpeed = 1f;
	public float mouseSpeed = 1f;
	
	
	public static DragCamera use = null;
	
	/// <summary>
	/// Returns a flag indicating if this drag-to-look camera is being dragged
	/// </summary>
	public bool isDrag { get { return _isDrag; } }
	
	/// <summary>
	/// Returns a flag indicating if a DragCamera is being dragged
	/// </summary>
	/// <returns>bool</returns>
	public static bool isDragging {
		get { return use == null || use.isDrag; }
	}
	
	/// <summary>
	/// Returns a flag indicating if the drag-to-look camera is currently controlling the camera
	/// </summary>
	public bool inControl { get { return _inControl; } }
	
	/// <summary>
	/// Returns a flag indicating a DragCamera is controlling the camera
	/// </summary>
	public static bool isInControl {
		get { return use != null && use.inControl; }
	}
	
	// Use this for initialization
	public void Awake () {
		if(use != null && use != this) {
			Debug.LogError("There can be only one DragCamera!");
			// A duplicate removes only this component.
			Destroy(this);
			return;
		}
		
		use = this;
		// Dead-zone drawing always starts off, whatever the inspector value.
		drawDeadZones = false;
	}
	
	public void OnGUI()
	{
		if(!CanConductAction()) {
			return;
		}
		
		if(!drawDeadZones) {
			return;
		}
		
		for(int i = 0; i < deadZones.Length; i++) {
			GUI.Box(deadZones[i].GetRect(), string.Empty);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		
		if(!CanConductAction()) {
			return;
		}
		
		
		//delta 0
		if(dragSpeed == 0f)
			return;
		
		// Priority is a qualifying touch, then the Look Mode button, then a mouse drag; with none
		// of these, EndDrag may release control.
		int tDex = GetTouchIndex();
		
		bool lookMode = Input.GetButton("Look Mode");
		bool mouseDrag = MouseIsDragging();
		
		Debug.Log("DragCamera: tDex: " + tDex + " lookMode: " + lookMode + " mouseDrag: " + mouseDrag);
		
		if(tDex < 0 && !lookMode && !mouseDrag)
		{
			EndDrag();
			return;
		}
		
		InitializeDrag();
		
		Vector2 delta = Vector2.zero;
		
		if(tDex >= 0) {
			delta = Input.touches[tDex].deltaPosition; //input from touch
			// Each source's x is negated here before the invert settings apply.
			delta.x *= -1f; //invert x
		} else if(lookMode) { //input from keyboard
			delta.x = -Input.GetAxis("Horizontal");
			delta.y = Input.GetAxis("Vertical");
			delta *= arrowSpeed;
		} else { //input from mouse
			delta.x = -Input.GetAxis("Mouse X");
			delta.y = Input.GetAxis("Mouse Y");
			delta *= mouseSpeed;
		}
		
		RotateX(delta.x * (invertX ? -1 : 1));
		RotateY(delta.y * (invertY ? -1 : 1));
		
	}
	
	/// <summary>
	/// Orbits about world up through the look point by dragSpeed times delta degrees.
	/// </summary>
	void RotateX(float delta)
	{
		//rotate horizontally
		transform.RotateAround(CameraAgent.use.targetPos, Vector3.up, dragSpeed*delta);
	}
	
	/// <summary>
	/// Pitches around the camera's right axis through the look point, trimming delta so the pitch
	/// lands on topAngle or bottomAngle rather than crossing it. For example, with dragSpeed 1,
	/// pitch 78 and delta 5, newAngle 83 passes 80, so delta becomes 2.
	/// </summary>
	void RotateY(float delta)
	{
		if(!CheckAngle(delta)) {
			return;
		}
		
		//rotate vertically
		float currentAngle = transform.eulerAngles.x;
		if(currentAngle > 180f)
			currentAngle -= 360f;
		
		float newAngle = currentAngle + delta*dragSpeed;
		
		if(newAngle >= topAngle) {
			delta -= (Mathf.Abs(newAngle-topAngle)/dragSpeed);
		} else if(newAngle <= bottomAngle) {
			delta += (Mathf.Abs(newAngle-bottomAngle)/dragSpeed);
		}
		
		Vector3 preMove = transform.position;
		
		transform.RotateAround(CameraAgent.use.targetPos, transform.right, dragSpeed*delta);
		
		Vector3 postMove = transform.position;
		
		// If the move raised the camera, an upward ray from the old position, as long as the rise
		// plus topOffset, that hits cameraDodge undoes the rotation.
		if(postMove.y > preMove.y) {
			//adjust for topoffset;
			//in order to do this, we must preserve the height of the camera
			
			float dist = postMove.y - preMove.y + topOffset;
			
			if(Physics.Raycast(preMove, Vector3.up, dist, CameraAgent.use.cameraDodge)) {
				transform.RotateAround(CameraAgent.use.targetPos, transform.right, -dragSpeed*delta);
			}
		}
	}
	
	/// <summary>
	/// Runs on every drag frame, so controlPos and controlTime mark the latest drag frame, and
	/// EndDrag's release checks measure from there.
	/// </summary>
	void InitializeDrag()
	{
		controlPos = transform.position;
		controlTime = GamePauser.time;
		_isDrag = true;
		_inControl = true;
	}
	
	void EndDrag()
	{
		_isDrag = false;
		
		if(inControl) {
			bool varDist    = (maxControlDist >= 0f)	? Vector3.Distance(transform.position,controlPos) 
									> maxControlDist : false;
			bool varTime    = (maxControlTime >= 0f)	? GamePauser.time - controlTime 
									> maxControlTime : false;
			// Control is also released when the camera sits within CameraAgent's dangerRange of
			// the look point.
			bool criticalDist = Vector3.Distance(CameraAgent.use.targetPos, transform.position) <= CameraAgent.use.dangerRange;
			
			
			if(varDist || varTime || criticalDist) {
				_inControl = false;
			}
		}
	}
	
	/// <summary>
	/// Blocks motion further past a limit: a negative delta at or below bottomAngle, a positive
	/// delta at or above topAngle, and a zero delta at either limit.
	/// </summary>
	bool CheckAngle(float delta) {
		
		
		//check angle
		float angle = transform.eulerAngles.x;
		
		if(angle > 180f)
			angle -= 360f;
			
		bool isBottom = angle <= bottomAngle;
		bool isTop = angle >= topAngle;
		
			
		if(delta < 0f && isBottom) {
			return false;
		}
				
		if(delta > 0f && isTop)	{
			return false;
		}
		
		if(delta == 0f) {
			if(isBottom || isTop) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns the first touch that is moving, unclaimed by an input control and outside every dead
	/// zone, or -1 if there is none.
	/// </summary>
	public int GetTouchIndex()
	{
		for(int i = 0; i < Input.touches.Length; ++i)
		{
			if(Input.touches[i].phase != TouchPhase.Moved) 
			{
				continue;
			}
			
			if(InputsClaimTouch(i)) {
				continue;
			}
			
			if(ClearFromDeadZones (i)) 
			{
				return i;
			}
		}
		
		return -1;
	}
	
	
	
	
	public bool ClearFromDeadZones (int dex)
	{
		// Touch y is flipped to the GUI's top-left origin, which the dead-zone rects use.
		Vector2 androidTouchPos = new Vector2( Input.touches[dex].position.x, Screen.height - Input.touches[dex].position.y );
		
		for(int n = 0; n < deadZones.Length; n++) {
			if(deadZones[n].GetRect().Contains(androidTouchPos)) {
				return false;
			}
		}
		
		return true;
	}
	
	// A held left button outside the dead zones (those not ignored on PC) drags.
	public bool MouseIsDragging()
	{
		if(!Input.GetMouseButton(0)) return false;
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		for(int n = 0; n < deadZones.Length; n++) {
			if((n >= ignorePCZones.Length || !ignorePCZones[n]) && deadZones[n].GetRect().Contains(mousePos)) return false;
		}
		return true;
	}
	
	public bool InputsClaimTouch(int dex)
	{
		for(int i = 0; i < inputs.Length; i++) {
			if(inputs[i] == null) {
				continue;
			}
			
			if(inputs[i].CompareLastFId( Input.touches[dex].fingerId )) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Ends the drag and then drops control, whatever EndDrag's checks decided.
	/// </summary>
	public void CancelDrag()
	{
		EndDrag();
		_inControl = false;
	}

	/// <summary>
	/// Forces the in control of camera drag to false immediately
	/// </summary>
	public static void ForceCancelDrag()
	{
		if(use == null)
		{
			return;
		}
		
		use.CancelDrag();
	}
	
	/// <summary>
	/// Dragging runs only while playing, with a CameraAgent present, in a free-follow state, and
	/// while GotTheThing.isDoingThing is false.
	/// </summary>
	private bool CanConductAction()
	{
		if(!GamePauser.isPlaying) {
			return false;
		}
		
		if(CameraAgent.use == null) {
			return false;
		}
		
		if(!IsFollowCameraState()) {
			return false;
		}
		
		if(GotTheThing.isDoingThing) {
			return false;
		}
		
		return true;
	}
	
	private bool IsFollowCameraState()
	{
		if(CameraAgent.use == null) {
			return false;
		}
		
		if(CameraAgent.use.target == null) {
			return false;
		}
		
		CharacterState state = CameraAgent.use.target.state;
		
		// These are the same states CameraAgent.LateUpdate sends to FollowTarget, so dragging is
		// possible only in that mode.
		switch(state) {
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
			return true;
		}
		
		return false;
	}
}
