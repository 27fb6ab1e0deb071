/*
 * Shows one on-screen context button whose icon and target are set through static calls, and
 * forwards presses to that target. Callers take an id from GetChangeId, set the option with
 * ChangeContextOption and withdraw it with RemoveContextOption under the same id. A press from the
 * GUI button or the Interact input is latched into pressedButton and consumed in Update. Consuming
 * it sends ContextButtonMessage to the target unless the character is stunned.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/InputContext")]
public class InputContext : InputControl
{
	
	/// <summary>
	/// Single registered instance; the static change and remove methods write through it, so they
	/// need Awake to have run.
	/// </summary>
	public static InputContext use;
	
	public FloatingRect contextButton = new FloatingRect();
	public Texture2D[] contextImages = new Texture2D[0];
	
	private ContextButtonType contextButtonType = ContextButtonType.Nothing;
	
	private ContextButtonType pressedButton;
	
	private MonoBehaviour contextButtonTarget;
	
	public void Awake()
	{
		if (use != null && use != this)
		{
			Debug.Log("There can be only one InputContext");
			Destroy(this);
			return;
		}
		
		use = this;
	}
	
	public void Start()
	{
		hideStates = new CharacterState[]{
			CharacterState.KnockOut,
			CharacterState.KnockOutFall,
			CharacterState.KnockOutLand,
			CharacterState.KnockOutGetUp,
			CharacterState.KnockOutBlackOut,
			CharacterState.BlackOut,

			CharacterState.DoorRight,
			CharacterState.DoorLeft,
			CharacterState.ClimbShort,
			CharacterState.ClimbMedium,
			CharacterState.ClimbTall,
			CharacterState.ClimbLadderOffTop,
			CharacterState.Talk,
			CharacterState.Stun,
			CharacterState.Confuse,
			CharacterState.Drink
		};
	}
	
	/// <summary>
	/// Ids start at 0 and only grow, so they stay apart from the -1 that lastChangeId uses for "no
	/// option set".
	/// </summary>
	private static int nextChangeId;
	private static int lastChangeId = -1;
	public static int GetChangeId()
	{
		return nextChangeId++;
	}
	public void OnLevelWasLoaded(int level)
	{
		RemoveContextOption(lastChangeId);
	}
	
	public void OnGUI()
	{
		if (HideGUI.hide) {return;}
		if (!CanDoAction()) {return;}

		Rect myRect = contextButton.GetRect();
		ButtonState bs = GUIBits.Button(myRect, string.Empty, lastFingerId, GUISkinSetter.GetStyle("BlankButton"));
		Texture2D image = GetContextImage(contextButtonType);

		if (image != null)
		{
			GUI.DrawTexture(myRect, image);
		}
		
		_lastFingerId = bs.fingerId;
		
		if (bs.down) 
		{
			pressedButton = contextButtonType;
		}
	}
	
	public void Update()
	{
		if (!CanDoAction()) {return;}
		
		//controller support
		if (Input.GetButtonDown("Interact"))
		{
			pressedButton = contextButtonType;
		}
		
		CheckPressedButton();
	}
	
	private void CheckPressedButton()
	{
		if (pressedButton == ContextButtonType.Unknown) {return;}
		
		if (behaviourControl.state != CharacterState.Stun)
		{
			InteractWithContextTarget();
		}
		
		// Cleared even when stunned, so a press made during stun is dropped rather than firing
		// later.
		pressedButton = ContextButtonType.Unknown;
	}
	
	private void InteractWithContextTarget()
	{
		if (contextButtonTarget == null) {return;}
		
		// DontRequireReceiver lets a target without a ContextButtonMessage method ignore the
		// press.
		contextButtonTarget.SendMessage("ContextButtonMessage", pressedButton, SendMessageOptions.DontRequireReceiver);
	}
	
	public static void ChangeContextOption(ContextButtonType change, int changeId)
	{
		use.contextButtonType = change;
		use.contextButtonTarget = null;
		lastChangeId = changeId;
	}	
	public static void ChangeContextOption(ContextButtonType change, MonoBehaviour changeTarget, int changeId)
	{
		use.contextButtonType = change;
		use.contextButtonTarget = changeTarget;
		lastChangeId = changeId;
	}
	
	public static void RemoveContextOption(int changeId)
	{
		// Only the latest id can clear the option: if one caller sets it with id 3 and another
		// then sets it with id 4, removing with 3 does nothing.
		if (changeId == lastChangeId)
		{
			use.contextButtonType = ContextButtonType.Nothing;
			use.contextButtonTarget = null;
			lastChangeId = -1;
		}
	}
	
	public Texture2D GetContextImage(ContextButtonType but)
	{
		// The enum's numeric value indexes contextImages; a value outside the array yields null,
		// and the blank button is drawn with no icon.
		int imageIndex = (int)but;
		if (imageIndex < 0 || imageIndex >= contextImages.Length) {return null;}

		return contextImages[imageIndex];
	}
	
}
