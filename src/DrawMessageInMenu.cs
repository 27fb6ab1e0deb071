/*
 * Draws the message inside the menu's small-screen area instead of at the floating rect's own
 * position. Font and rect are scaled by the small-screen scale, and the style is copied before it
 * is changed.
 */
using UnityEngine;

public class DrawMessageInMenu : DrawMessage
{
	public override void OnGUI()
	{
		if (!isActive) return;
		if (!GamePauser.isPlaying && !displayWhilePaused) return;
		
		if (GotTheThing.isDoingThing && !displayWhilePaused) return;
		
		if (useDepth)
		{
			GUI.depth = depth;
		}
		
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(styleName));
		
		float smallScreenScale = GUIBits.smallScreenScale;
		
		// A font size of 0 means the default, so the base font size is scaled instead.
		style.fontSize = (int)((style.fontSize != 0 ? 
			style.fontSize : GUIBits.baseFontSize) * smallScreenScale);
		
		Rect messageRect = GetRect();
		
		GUI.Label(messageRect, message, style);
	}
	
	private Rect GetRect()
	{
		Rect baseRect = GUIBits.GetScaledSmallScreen(true);
		float smallScreenScale = GUIBits.smallScreenScale;
		
		Rect ourRect = rect.rect;
		
		// The box is measured from the left edge when exactly one of left and flipIt is set,
		// otherwise from the right edge, pulled inward by its own scaled width.
		ourRect.x = (rect.left && !rect.flipIt) || (!rect.left && rect.flipIt) 
			? baseRect.x + rect.rect.x*smallScreenScale 
			: baseRect.x + baseRect.width - rect.rect.x*smallScreenScale - rect.rect.width*smallScreenScale;
		
		ourRect.y = rect.top 
			? baseRect.y + rect.rect.y*smallScreenScale 
			: baseRect.y + baseRect.height - rect.rect.y*smallScreenScale - rect.rect.height*smallScreenScale;
		
		ourRect.width = rect.rect.width*smallScreenScale;
		ourRect.height = rect.rect.height*smallScreenScale;
		
		return ourRect;
	}
}
