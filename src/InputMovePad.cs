/*
 * Draws an on-screen thumb pad and turns its deflection into character movement through the move
 * controller. GUIBits.DrawControlPad refreshes the pad state during OnGUI, and Update reads it
 * through GetInput, whose result also says whether to run. When action is not allowed, or the
 * character is blocking, climbing or stunned, the pad is reset so an old deflection cannot keep
 * moving the character.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/InputMovePad")]
public partial class InputMovePad : InputControl
{
	public float padRadius = 100.0f;
	public int padPieces = 8;
	public Vector2 padOffset = new Vector2(10,10);
	public bool usePercents = false;
	
	public float runZone = 0.35f;
	public float walkZone = 0.35f;
	
	private ControlPad pad;
	
	/// <summary>
	/// Single registered instance; the static GetInput and GetRawInput read through it.
	/// </summary>
	public static InputMovePad use = null;
	private bool didTouchPad;
	
	private static bool inDangerRange;
	
	public override int lastFingerId
	{
		get{return pad.lastFingerId;}
	}

	public static int lastFId
	{
		get{return use == null ? -1 : use.lastFingerId;}
	}
	
	public static void DangerWilly(){inDangerRange = true;}
	public static void DangerClear(){inDangerRange = false;}
	
	public void Awake()
	{
		if (use != null && use != this)
		{
			Debug.LogError("There can be only one InputMovePad!");
			Destroy(gameObject);
			return;
		}
		
		use = this;
		pad.lastFingerId = -1;
	}
	
	public void Start()
	{
		hideStates = new CharacterState[]{CharacterState.Drink};
	}
	
	public void OnGUI()
	{
		if (HideGUI.hide) {return;}
		if (!CanDoAction()) {return;}

		DrawTouchPad();
	}
	
	public void DrawTouchPad()
	{
		// With usePercents the offsets and radius are fractions of the screen size; otherwise they
		// are pixel values scaled by guiScale.
		float adjustedX = usePercents ? Screen.width * padOffset.x : padOffset.x * GUIBits.guiScale;
		float adjustedY = usePercents ? Screen.height * padOffset.y : padOffset.y * GUIBits.guiScale;

		float adjustedR = usePercents ? Screen.width * padRadius : padRadius * GUIBits.guiScale;

		// Centres the pad one radius in from the left and bottom edges: radius 100 and offset 10
		// at scale 1 on a 768-high screen give (110, 658).
		Vector2 padPos = new Vector2(adjustedR + adjustedX, Screen.height - adjustedR - adjustedY);
		if (GUIBits.DrawControlPad(padPos, adjustedR, padPieces, pad.lastFingerId, out pad,
			GUISkinSetter.GetStyle("ThumbPad"), GUISkinSetter.GetStyle("ThumbPadHighlight")))
		{
			didTouchPad = true;
		}
	}
	
	public void Update()
	{
		// Registers this instance again if the static reference is empty.
		if (use == null) {Awake();}
		
		if (!CanDoAction())
		{
			ResetInput();
			return;
		}
		
		if (behaviourControl.state == CharacterState.BlockIdle ||
		    behaviourControl.state == CharacterState.BlockPush ||
		    behaviourControl.state == CharacterState.BlockPull ||
		    behaviourControl.state == CharacterState.ClimbTall ||
		    behaviourControl.state == CharacterState.ClimbShort ||
		    behaviourControl.state == CharacterState.ClimbLadder ||
		    behaviourControl.state == CharacterState.ClimbLadderOffTop ||
		    behaviourControl.state == CharacterState.Stun
		)
		{
			ResetInput();
			return;
		}
		
		Vector3 input;
		bool run = GetInput(out input);
		// A squared magnitude under 0.01 means a deflection under 0.1, which is treated as no
		// input.
		if (input.sqrMagnitude > 0.01f)
		{
			behaviourControl.moveController.MoveCharacter(input, run, true, false);
		}
	}
		
	public static bool GetInput(out Vector3 input){return use.GetPadInput(out input);}
	
	public static ControlPad GetRawInput(){return use.GetRawPadInput();}
	public ControlPad GetRawPadInput(){return pad;}
	
	public void ResetInput()
	{
		didTouchPad = false;
		pad.distance = 0.0f;
		pad.angle = 0.0f;
		pad.pressed = false;
	}
}
