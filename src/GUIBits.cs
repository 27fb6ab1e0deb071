/*
 * Static helpers for immediate-mode GUI sized against a 480x320 reference screen: scale factors, a
 * touch control pad, touch- or mouse-driven buttons, a float text field, and rect fitting and
 * mirroring. The static guiScale and guiMirror settings are read by other GUI code. BeginGroup
 * sets group state that CheckIsActive and Mirror read until EndGroup clears it, so the two calls
 * must surround the controls drawn in a group. Touch and mouse y values are flipped because input
 * counts from the bottom of the screen while GUI counts from the top.
 */
using UnityEngine;
public static class GUIBits
{
	public static float guiScale = 1.1f;
	public static bool guiMirror = false;
	public static Rect screenRect
	{
		get { return new Rect(0, 0, Screen.width, Screen.height); }
	}
	public static Vector2 smallScreen = new Vector2(480, 320);
	public static float heightScale
	{
		get { return Screen.height / smallScreen.y; }
	}
	public static float widthScale
	{
		get { return Screen.width / smallScreen.x; }
	}
	public static float smallScreenScale
	{
		get
		{
			// The smaller axis ratio is used so a 480x320 layout fits whole; on 1920x1080, width
			// gives 4 and height 3.375, so 3.375 is returned.
			float yScale = heightScale;
			float xScale = widthScale;
			return (xScale < yScale) ? xScale : yScale;
		}
	}

	public static bool DrawControlPad(Vector2 center, float radius, out ControlPad pad)
	{
		return DrawControlPad(center, radius, 4, -1, out pad);
	}


	public static bool DrawControlPad(Vector2 center, float radius, int pieces, int lfid, out ControlPad pad)
	{
		return DrawControlPad(center, radius, pieces, lfid, out pad, GUI.skin.button, null);
	}
	public static bool DrawControlPad(Vector2 center, float radius, int lfid, out ControlPad pad, GUIStyle style)
	{
		return DrawControlPad(center, radius, 4, lfid, out pad, style, null);
	}
	public static bool DrawControlPad(Vector2 center, float radius, int pieces, int lfid, out ControlPad pad, GUIStyle style, GUIStyle highlight= null)
	{
		// Mirroring reflects the pad horizontally across the screen.
		if (guiMirror)
			center.x = Screen.width - center.x;
		pad = new ControlPad();
		pad.pressed = false;
		pad.pressTime = -1;
		pad.point = Vector2.one * -10000f;
		pad.lastFingerId = -1;
		//if were actively checking for the same touch as the last frame, wildly attack it
		if (Input.touches.Length > 0)
		{
			// A finger tracked from the previous call is kept anywhere on screen, even outside the
			// radius, so a drag that leaves the circle still drives the pad.
			if (lfid >= 0)
			{
				for (int i = 0; i < Input.touches.Length; i++)
				{
					if (Input.touches[i].fingerId == lfid)
					{
						pad.point = new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);
						pad.distance = Vector2.Distance(pad.point, center);
						pad.lastFingerId = Input.touches[i].fingerId;
						pad.pressed = true;
						break;
					}
				}
			}

			//if that didn't work out, then look for any touch in the circle
			if (pad.lastFingerId < 0)
			{
				// Otherwise the first touch within radius of the center claims the pad.
				for (int i = 0; i < Input.touches.Length; i++)
				{

					Vector2 potentialPoint = new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);

					pad.distance = Vector2.Distance(potentialPoint, center);

					//if it's close enough, might as well take it.
					if (pad.distance <= radius)
					{
						pad.point = potentialPoint;
						pad.lastFingerId = Input.touches[i].fingerId;
						pad.pressed = true;
						break;
					}

				}
			}

		}

		if (pad.pressed)
		{
			pad.angle = MathBits.AngleAroundCircle(pad.point, center);
			pad.pressTime = GamePauser.time;
		}


		// The knob sits at the touch offset clamped to the radius, with a side of half the radius;
		// radius 100 and a touch 150 px right of center give a 50 px knob centered 100 px right.
		Vector2 padPoint = Vector2.ClampMagnitude(pad.point - center, radius);
		float padSide = radius / 2;
		Rect pressRect = new Rect(center.x + padPoint.x - padSide / 2, center.y + padPoint.y - padSide / 2, padSide, padSide);
		GUI.Box(new Rect(center.x - radius, center.y - radius, radius * 2, radius * 2), string.Empty, style);

		if (pad.pressed && highlight != null)
			GUI.Box(pressRect, string.Empty, highlight);

		// Passing pad.lastFingerId back as lfid on the next call keeps following the same finger.
		return pad.pressed;
	}

	public static ButtonState Button(Rect rect, string title)
	{
		return Button(rect, title, -1, GUI.skin.button);
	}

	public static ButtonState Button(Rect rect, string title, int lfid)
	{
		return Button(rect, title, lfid, GUI.skin.button);
	}

	public static ButtonState Button(Rect rect, string title, int lastFId, GUIStyle style)
	{
		// Copied so that swapping in the active look leaves the caller's style unchanged.
		GUIStyle dyStyle = new GUIStyle(style);

		ButtonState isActive = CheckIsActive(rect, lastFId);
		if (isActive)
		{
			dyStyle.normal = dyStyle.active;
			dyStyle.hover = dyStyle.active;
		}

		GUI.Box(rect, title, dyStyle);
		return isActive;
	}

	static ButtonState CheckIsActive(Rect rect)
	{
		return CheckIsActive(rect, -1);
	}

	static ButtonState CheckIsActive(Rect rect, int lastFId)
	{
		// Inside a group rect is local, so it is moved to screen space and trimmed at the group's
		// right and bottom edges before hit testing.
		if (useGroupRect)
		{
			rect.x += groupRect.x;
			rect.y += groupRect.y;
			rect.width = rect.x + rect.width > groupRect.x + groupRect.width ? groupRect.x + groupRect.width - rect.x : rect.width;
			rect.height = rect.y + rect.height > groupRect.y + groupRect.height ? groupRect.y + groupRect.height - rect.y : rect.height;
		}

		if (Input.touchCount > 0)
		{
			// The first touch inside rect decides the state, together with lastFId.
			for (int i = 0; i < Input.touchCount; i++)
			{
				Vector2 point = new Vector2(Input.GetTouch(i).position.x, Screen.height - Input.GetTouch(i).position.y);
				if (rect.Contains(point))
				{
					return new ButtonState(Input.touches[i], lastFId);
				}
			}
		}
		else
		{
			// The mouse counts only when there are no touches and the left button is held over
			// rect, reported as finger 0.
			Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.GetMouseButton(0) && rect.Contains(point))
			{
				ButtonState ret = new ButtonState(Input.GetMouseButtonDown(0), Input.GetMouseButton(0), Input.GetMouseButtonUp(0));
				ret._fingerId = 0;
				return ret;
			}
		}

		return new ButtonState();
	}

	/// <summary>
	/// True when any touch lies within radius and its angle around center falls between the slice
	/// bounds.
	/// </summary>
	static bool CheckIsActive(Vector2 center, float radius, float sliceStart, float sliceEnd)
	{
		if (Input.touches.Length > 0)
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Vector2 point = new Vector2(Input.GetTouch(i).position.x, Screen.height - Input.GetTouch(i).position.y);
				float distance = Vector2.Distance(point, center);

				if (distance <= radius)
				{
					float angle = MathBits.AngleAroundCircle(point, center);
					if (MathBits.AngleIsBetweenSlices(angle, sliceStart, sliceEnd))
						return true;

				}
			}
		}
		return false;
	}

	public static float FloatField(Rect rect, float val)
	{
		return FloatField(rect, string.Empty, val, 0);
	}

	public static float FloatField(Rect rect, string title, float val)
	{
		return FloatField(rect, title, val, rect.width / 2);
	}
	public static float FloatField(Rect rect, string title, float val, float titleWidth)
	{
		if (titleWidth > 0)
		{
			GUI.Label(new Rect(rect.x, rect.y, titleWidth, rect.height), title);
		}

		string floatStr = GUI.TextField(new Rect(rect.x + titleWidth, rect.y, rect.width - titleWidth, rect.height), string.Empty + val);

		// Text differing from the value's own string form is parsed; unparsable text returns val,
		// so the field shows val again on the next draw.
		if (floatStr != string.Empty + val)
		{
			try
			{
				return float.Parse(floatStr);
			}
			catch { }
		}
		return val;
	}

	static bool useGroupRect = false;
	static Rect groupRect = new Rect(0, 0, 0, 0);
	public static void BeginGroup(Rect rect)
	{
		useGroupRect = true;
		groupRect = rect;
		GUI.BeginGroup(rect);
	}

	public static void EndGroup()
	{
		useGroupRect = false;
		GUI.EndGroup();
	}
	/// <summary>
	/// Index of that finger in Input.touches, or -1 when it is no longer down.
	/// </summary>
	public static int GetTouchDexFromFId(int fId)
	{
		for (int i = 0; i < Input.touchCount; i++)
			if (Input.touches[i].fingerId == fId)
				return i;

		return -1;
	}

	
	//ScaleRect just scales a rect by the rate given.
	//ScaleToFit scales one rect properly in order to fit the other.
	public static Rect ScaleToFit(Rect orig, Vector2 size, Rect toFit)
	{
		// Fits the reference size into toFit, then maps orig proportionally onto that fitted area;
		// toFit's position is not added, so the result is relative to it.
		Rect ret = ScaleToFit(new Rect(0, 0, size.x, size.y), toFit);
		Rect scaled = orig;
		scaled.x = orig.x / size.x * ret.width;
		scaled.y = orig.y / size.y * ret.height;
		scaled.width = orig.width / size.x * ret.width;
		scaled.height = orig.height / size.y * ret.height;
		return scaled;
	}

	
	public static Rect ScaleToFit(Rect orig, Rect toFit)
	{
		// The smaller ratio keeps the result inside toFit on both axes; 480x320 into 960x480 gives
		// 2 and 1.5, and 1.5 is used.
		float xScale = (toFit.width / orig.width);
		float yScale = (toFit.height / orig.height);

		float scale = (xScale < yScale) ? xScale : yScale;


		return MathBits.ScaleRect(orig, scale);
	}

	public static Rect GetScaledSmallScreen(bool center = true)
	{
		Rect ret = ScaleToFit(new Rect(0, 0, smallScreen.x, smallScreen.y), new Rect(0, 0, Screen.width, Screen.height));
		if (center)
		{
			ret.x = Screen.width / 2f - ret.width / 2f;
			ret.y = Screen.height / 2f - ret.height / 2f;
		}
		return ret;
	}

	//Input mirroring - when setting up drawing GUI for a character that faces the other way
	public static Rect Mirror(Rect orig)
	{
		// Reflects x within the open group's width or the screen; on an 800 px screen a 100 px
		// rect at x 50 moves to x 650.
		if (!guiMirror)
			return orig;
		else
		{
			float maxWidth = (useGroupRect) ? groupRect.width : Screen.width;
			orig.x = maxWidth - orig.width - orig.x;
			return orig;
		}
	}

	public static int baseFontSize = 12;
	public static GUIStyle ScaleFont(GUIStyle orig)
	{
		return ScaleFont(orig, smallScreenScale);
	}
	public static GUIStyle ScaleFont(GUIStyle orig, float scale)
	{
		GUIStyle ret = new GUIStyle(orig);
		// A fontSize of 0 falls back to baseFontSize, and the result is truncated: 12 at scale 1.1
		// gives 13.
		ret.fontSize = (int)((ret.fontSize != 0) ? ret.fontSize * scale : baseFontSize * scale);
		return ret;
	}
}
