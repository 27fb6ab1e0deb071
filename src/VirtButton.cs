/*
 * Turns touches into button state for a 3D button seen by guiCam, testing each touch with a sphere
 * cast. A button claims the first live touch whose ray hits the collider on its GameObject. It
 * follows that finger until the touch ends, is cancelled or slides off. isDown is true only on the
 * frame the press starts, while isHold stays true for as long as the finger is tracked.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/GUI/VirtButton")]		
public class VirtButton : MonoBehaviour
{
	/// <summary>
	/// Shared by every button.
	/// </summary>
	public static float rayRadius = 0.1f;
	public Camera guiCam;
	public Collider col;

	public Renderer[] rends = new Renderer[0];
	private bool _isActive = true;
	public bool isActive {get{return _isActive;}}

	private int _fingerId = -1;
	private bool _isDown = false;
	private bool _isHold = false;

	public int fingerId{get{return _fingerId;}}
	public bool isDown{get{return _isDown;}}
	public bool isHold{get{return _isHold;}}

	public void Activate()
	{
		if (isActive) {return;}
		_isActive = true;

		for (int i = 0; i < rends.Length; ++i)
		{
			if (rends[i] != null) 
			{
				rends[i].enabled = true;
			}
		}
	}

	public void Deactivate()
	{
		if (!isActive) {return;}
		_isActive = false;
		// Clears the finger and press state so a hidden button stops reporting a press.
		Reset();
		
		for (int i = 0; i < rends.Length; ++i)
		{
			if (rends[i] != null) 
			{
				rends[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// These operators let a button be tested directly, as in if (button), which is true while
	/// pressed or held.
	/// </summary>
	public static bool operator true(VirtButton b){return b.isDown || b.isHold;}
	public static bool operator false(VirtButton b){return !b.isDown && !b.isHold;}
	public static bool operator !(VirtButton b){return !b.isDown && !b.isHold;}

	public void Update()
	{
		if (!GamePauser.isPlaying) {return;}
		if (guiCam == null) {return;}
		if (!isActive) {return;}

		CheckInput();
	}
	
	protected virtual void CheckInput()
	{
		if (Input.touchCount <= 0){Reset();return;}
		if (fingerId < 0)
		{
			FindFingerTouch();
			if (fingerId < 0)
			{Reset();return;}
		}
				
		// The tracked finger id is matched to a current touch index each frame; a negative result
		// means the finger is gone.
		int touchDex = GUIBits.GetTouchDexFromFId(fingerId);
		if (touchDex < 0){Reset();return;}
		Touch touch = Input.GetTouch(touchDex);
		
		if (TouchEnded(touch))
		{
			Reset();
		}
		else
		{
			// A touch that slides onto the button counts as a fresh press once, on the first tracked
			// frame.
			_isDown = touch.phase == TouchPhase.Began || (touch.phase == TouchPhase.Moved && !isHold);
			_isHold = true;
		}
	}
	
	protected void FindFingerTouch()
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (Input.touches[i].phase == TouchPhase.Ended ||
			    Input.touches[i].phase == TouchPhase.Canceled)
			{continue;}
			
			RaycastHit hit;
			if (CheckTouchRay(Input.touches[i].position, out hit) && hit.collider == collider)
			{
				_fingerId = Input.touches[i].fingerId;
				break;
			}
		}
	}
	
	protected bool CheckTouchRay(Vector2 pos, out RaycastHit hit)
	{
		Ray ray = guiCam.ScreenPointToRay(pos);
		return Physics.SphereCast(ray, rayRadius, out hit);
	}
	
	protected bool TouchEnded(Touch t)
	{
		// A moving touch counts as ended when its ray hits nothing or hits a different collider.
		if (t.phase == TouchPhase.Moved)
		{
			RaycastHit hit;
			if (CheckTouchRay(t.position, out hit))
			{
				if (hit.collider != collider)
				{return true;}
			}
			else
			{return true;}
		}
		else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{return true;}
		
		return false;
	}
		
	protected virtual void Reset()
	{
		_fingerId = -1;
		_isDown = false;
		_isHold = false;
	}
}
