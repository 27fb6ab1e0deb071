using UnityEngine;

/// <summary>
/// What GUIBits.Button reports. As a bool it is true while the button is held; down is true only
/// on a new press. fingerId is -1 when not pressed and 0 for the mouse.
/// </summary>
public class ButtonState
{
	public int _fingerId = -1;
	public int fingerId { get { return _fingerId; } }
	
	private bool _down;
	public bool down { get { return _down; } }
	
	private bool held;
	
	public ButtonState() { }
	
	/// <summary>
	/// A touch inside the button. lastFId is the finger that held it on the last pass, so a finger
	/// already counted is not a new press.
	/// </summary>
	public ButtonState(Touch touch, int lastFId)
	{
		_fingerId = touch.fingerId;
		_down = touch.phase == TouchPhase.Began && touch.fingerId != lastFId;
		held = true;
	}
	
	public ButtonState(bool down, bool held, bool up)
	{
		_down = down;
		this.held = held;
		if (held) _fingerId = 0;
	}
	
	public static implicit operator bool(ButtonState state)
	{
		return state != null && state.held;
	}
}
