/*
 * Draws a tutorial arrow and an optional message below the conversation area, in a panel at the
 * right screen edge, or at the left edge when the GUI is mirrored.
 */
using UnityEngine;

public class SpecialConvoTutMess : SpecialDraw
{
	override public void Draw()
	{
		// The panel is a tenth of screen height but at least 50 pixels: a height of 1080 gives
		// 108, and a height of 400 gives 50.
		float panelHeight = Screen.height*0.1f;
		
		Rect space = new Rect(
			GUIBits.guiMirror?0:Screen.width-Screen.width*ConversationPoint.screenHeight,
			Screen.height*ConversationPoint.screenHeight,
			Screen.width*ConversationPoint.screenHeight,
			panelHeight>50?panelHeight:50
			);

		Vector2 aSize = arrowSize*GUIBits.smallScreenScale;
		float overlap = arrowOverlap*GUIBits.smallScreenScale;
			
		// The arrow is centred under the panel and overlaps its bottom edge by the scaled overlap;
		// the message sits below the arrow with the same overlap.
		Rect aRect = new Rect(
			space.x	+space.width/2-aSize.x/2, 
			space.y	+space.height-overlap,
			aSize.x, 
			aSize.y);

		Vector2 mSize = messSize*GUIBits.smallScreenScale;

		Rect mRect = new Rect(
			space.x	+space.width/2-mSize.x/2, 
			aRect.y	+aRect.height-overlap, 
			mSize.x, 
			mSize.y);
		
		if (ProfileSelect.wordyTutorial)
			GUI.Label(mRect, message, GUIBits.ScaleFont(GUISkinSetter.GetStyle(messStyleName)));
		
		if (arrow!=null)
		{
			Matrix4x4 original = GUI.matrix;
			
			// The rotation turns the other way when the GUI is mirrored and pivots on the arrow's
			// centre.
			GUIUtility.RotateAroundPivot(GUIBits.guiMirror?-arrowRotation:arrowRotation, new Vector2(aRect.x+aRect.width/2, aRect.y+aRect.height/2));
			
			Color originalColor = GUI.color;
			// Alpha ramps from 0 to 1 and back every 2*flashRate seconds of game time.
			if (doFlash)
				GUI.color = new Color(1,1,1,Mathf.PingPong(GamePauser.time, flashRate) / flashRate);
			
			GUI.DrawTexture(aRect, arrow);
			
			// Restoring the matrix and colour keeps later GUI drawing unaffected.
			GUI.matrix = original;
			GUI.color = originalColor;
		}
	}
}
