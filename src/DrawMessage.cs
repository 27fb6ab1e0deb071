/*
 * Draws a text label each GUI pass while the response is active. It is skipped while the game is
 * paused or the got-the-thing state is running, unless displayWhilePaused is set. The style's font
 * is scaled by the GUI scale, or by 1 when the rect ignores it.
 */
using UnityEngine;

public class DrawMessage : Response
{
	public FloatingRect rect = new FloatingRect();
	
	public string message = string.Empty;
	public string styleName = string.Empty;
	
	public int depth;
	public bool useDepth = true;
	public bool displayWhilePaused = false;
	public bool scalePadding = false;
	
	public virtual void OnGUI()
	{
		if (!isActive) return;
		if (!GamePauser.isPlaying && !displayWhilePaused) return;
		if (GotTheThing.isDoingThing && !displayWhilePaused) return;
		
		if (useDepth)
		{
			GUI.depth = depth;
		}
		
		Rect messageRect = rect.GetRect();
		
		float guiScale = rect.ignoreGUIScale ? 1f : GUIBits.guiScale;
		
		GUIStyle style = GUIBits.ScaleFont(GUISkinSetter.GetStyle(styleName), guiScale);
		
		// Padding is scaled by the same factor and truncated to whole pixels, e.g. 5 at scale 1.5
		// becomes 7.
		if(scalePadding)
		{
			style.padding.left = (int)(style.padding.left*guiScale);
			style.padding.right = (int)(style.padding.right*guiScale);
			style.padding.top = (int)(style.padding.top*guiScale);
			style.padding.bottom = (int)(style.padding.bottom*guiScale);
		}
		
		GUI.Label(messageRect, message, style);
	}
}
