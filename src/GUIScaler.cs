/*
 * Menu screen for choosing interface scale and mirroring: it draws preview images at their
 * FloatingRects, then plus, minus, confirm and flip buttons laid out in 480x320 reference
 * coordinates and fitted into the centred scaled small screen. Plus and minus move
 * GUIBits.guiScale by scaleStep within minScale and maxScale, so the preview shows the new scale
 * on the next draw. Confirm saves the scale and hands over to optionsMenu.
 */
using UnityEngine;

public class GUIScaler : Menu
{
	public Menu optionsMenu;

	public FloatingRect[] rects = new FloatingRect[0];
	public Texture2D[] images = new Texture2D[0];
	public string title = "Set Interface Scale";
	public Rect titleRect = new Rect(140, 100, 200, 20);
	public GUIStyle titleStyle = new GUIStyle();
	public Rect plusRect = new Rect(140, 135, 50, 50);
	public GUIStyle plusStyle = new GUIStyle();
	public Rect minusRect = new Rect(290, 135, 50, 50);
	public GUIStyle minusStyle = new GUIStyle();
	public string confirmText = "Accept";
	public Rect confirmRect = new Rect(190, 235, 100, 50);
	public GUIStyle confirmStyle = new GUIStyle();
	public Rect mirrorRect = new Rect(0, 0, 50, 50);
	public GUIStyle mirrorStyle = new GUIStyle();

	public string mirrorText = "Flip Interface";

	public float maxScale = 2.0f;
	public float minScale = .5f;
	public float scaleStep = .1f;

	public override Menu DrawMenuGUI()
	{
		DrawFakeGUI();
		Rect conRect = GUIBits.GetScaledSmallScreen();
        // Returns optionsMenu once confirmed, otherwise itself.
        if (DrawControls(conRect))
			return optionsMenu;
		return this;
	}

	void DrawFakeGUI()
	{
		// Images pair with rects by index; drawing stops at the shorter array and skips empty
		// slots.
		for (int i = 0; i < rects.Length; i++)
		{
			if (i >= images.Length)
				break;
			if (images[i] == null)
				continue;
			GUI.DrawTexture(rects[i].GetRect(), images[i]);
		}
	}

	bool DrawControls(Rect conRect)
	{

		// Same smaller-axis rule as GUIBits.smallScreenScale, applied to conRect.
		float yScale = conRect.height / GUIBits.smallScreen.y;
		float xScale = conRect.width / GUIBits.smallScreen.x;
		float scale = (xScale < yScale) ? xScale : yScale;

		GUIBits.BeginGroup(conRect);

		//TITLE
		int origSize = titleStyle.fontSize;
		// The font size is scaled only for this draw and restored afterwards, so the shared style
		// keeps its configured size; 0 uses baseFontSize.
		titleStyle.fontSize = (int)((origSize != 0) ? origSize * scale : GUIBits.baseFontSize * scale);
		Rect titleScaledRect = GUIBits.ScaleToFit(titleRect, GUIBits.smallScreen, conRect);
		GUI.Label(titleScaledRect, title, titleStyle);
		titleStyle.fontSize = origSize;

		//PLUS
		Rect plusRelRect = GUIBits.ScaleToFit(plusRect, GUIBits.smallScreen, conRect);
		if (GUI.Button(plusRelRect, string.Empty, plusStyle))
		{
			GUIBits.guiScale += scaleStep;
		}

		//MINUS
		Rect minusRelRect = GUIBits.ScaleToFit(minusRect, GUIBits.smallScreen, conRect);
		if (GUI.Button(minusRelRect, string.Empty, minusStyle))
		{
			GUIBits.guiScale -= scaleStep;
		}
		// Clamped after both buttons, so repeated presses stop at the limits.
		GUIBits.guiScale = Mathf.Clamp(GUIBits.guiScale, minScale, maxScale);

		//CONFIRM
		origSize = confirmStyle.fontSize;
		confirmStyle.fontSize = (int)((origSize != 0) ? origSize * scale : GUIBits.baseFontSize * scale);
		Rect confirmRelRect = GUIBits.ScaleToFit(confirmRect, GUIBits.smallScreen, conRect);
		if (GUI.Button(confirmRelRect, confirmText, confirmStyle))
		{
			GameSaver.SaveInitialGUIScale();
			// The group is closed before the early return so BeginGroup and EndGroup stay paired.
			GUIBits.EndGroup();
			confirmStyle.fontSize = origSize;
			return true;
		}
		confirmStyle.fontSize = origSize;

		//MIRROR
		origSize = mirrorStyle.fontSize;
		mirrorStyle.fontSize = (int)((origSize != 0) ? origSize * scale : GUIBits.baseFontSize * scale);
		Rect mirrorRelRect = GUIBits.ScaleToFit(mirrorRect, GUIBits.smallScreen, conRect);
		if (GUI.Button(mirrorRelRect, mirrorText, mirrorStyle))
		{
			GUIBits.guiMirror = !GUIBits.guiMirror;
		}
		mirrorStyle.fontSize = origSize;

		GUIBits.EndGroup();
		return false;
	}

}
