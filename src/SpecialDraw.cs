/*
 * Base for responses that draw GUI while active. OnGUI skips drawing while paused or while
 * GotTheThing.isDoingThing is set, and subclasses override Draw.
 */
using UnityEngine;

public class SpecialDraw : Response
{
	public Texture2D arrow;
	public Vector2 arrowSize = new Vector2(64, 64);
	public float arrowRotation = 180;
	public float arrowOverlap = 10;
	public bool doFlash = false;
	public float flashRate = 0.5f;
	
	public string message = string.Empty;
	public Vector2 messSize = new Vector2(100,100);
	public string messStyleName = string.Empty;

	public void OnGUI()
	{
		if (!isActive) return;
		if (!GamePauser.isPlaying) return;
		if (GotTheThing.isDoingThing) return;
		
		// Lower depth draws on top, so -1 places this above GUI at the default depth of 0.
		GUI.depth = -1;
		Draw();
	}
	
	virtual public void Draw()
	{
	}
}
