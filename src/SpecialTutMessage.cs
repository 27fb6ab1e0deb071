/*
 * Draws a tutorial arrow and an optional message anchored at a scaled position measured from a
 * chosen screen corner, with both rectangles passed through GUIBits.Mirror.
 */
using UnityEngine;

public class SpecialTutMessage : SpecialDraw
{
	public Vector2 messOffset = new Vector2(0,0);
	public Vector2 position = Vector2.zero;
	
	public bool top = true;
	public bool left = true;
	
	override public void Draw()
	{
		// position is scaled by guiScale and measured from the left or top edge, or else from the
		// right or bottom: with scale 2, x of 10 and left off on an 800-wide screen, x is 780.
		Vector2 pos = new Vector2(
			left?position.x*GUIBits.guiScale:Screen.width-position.x*GUIBits.guiScale, 
			top?position.y*GUIBits.guiScale:Screen.height-position.y*GUIBits.guiScale);
		// The message appears only when wordy tutorials are on.
		if (message.Length>0 && ProfileSelect.wordyTutorial)
		{
			Vector2 mSize = messSize;
			Vector2 mOff = messOffset;
			// When anchored from the right or bottom, the message extends back from the anchor so
			// that its near edge sits messOffset away.
			Rect mRect = GUIBits.Mirror(
				new Rect(
					left?pos.x+mOff.x:pos.x-mOff.x-mSize.x, 
					top?pos.y+mOff.y:pos.y-mOff.y-mSize.y, 
					mSize.x, 
					mSize.y)
				);
			
			GUI.Label(mRect, message, GUISkinSetter.GetStyle(messStyleName));
		}
		
		if (arrow!=null)
		{
			Vector2 aSize = arrowSize;
			// On each axis the arrow grows inward from the anchor, away from the screen edge it is
			// measured from.
			Rect aRect = GUIBits.Mirror(
				new Rect(
					left?pos.x:pos.x-aSize.x, 
					top?pos.y:pos.y-aSize.y, 
					aSize.x, 
					aSize.y)
				);
			
			Matrix4x4 original = GUI.matrix;
			
			// The rotation turns the other way when the GUI is mirrored and pivots on the arrow's
			// centre.
			GUIUtility.RotateAroundPivot(GUIBits.guiMirror?-arrowRotation:arrowRotation, new Vector2(aRect.x+aRect.width/2, aRect.y+aRect.height/2));
			
			Color originalColor = GUI.color;
			// Alpha ramps from 0 to 1 and back every 2*flashRate seconds of game time.
			if (doFlash)
				GUI.color = new Color(1,1,1,Mathf.PingPong(GamePauser.time, flashRate) / flashRate);
			
			GUI.DrawTexture(aRect, arrow);
			
			GUI.matrix = original;
			GUI.color = originalColor;
		}
	}
}
