/*
 * Draws a texture in a floating box each GUI pass while active, rotated about the box centre.
 * Subclasses override SetDepth, Rotate and Draw to change the depth, pivot or drawing.
 */
using UnityEngine;

public class DrawOnScreen : Response 
{
	public FloatingRect box = new FloatingRect();
	public Texture2D image;
	
	public ScaleMode scaleMode;
	
	public bool useDepth;
	public int drawDepth;
	public float rotation;
	
	public bool displayWhilePaused = false;
	
	public void OnGUI()
	{
		if (!isActive) return;
		if (!GamePauser.isPlaying && !displayWhilePaused) return;
		if (GotTheThing.isDoingThing && !displayWhilePaused) return;
		if (HideGUI.hide) return;
		
		if (image == null) return;
		
		SetDepth();
		
		// The matrix is saved before Rotate so the rotation applies only to this draw and later
		// GUI calls are unrotated.
		Matrix4x4 savMatrix = GUI.matrix;
		Rotate();
		Draw();
		GUI.matrix = savMatrix;
	}
	
	protected virtual void SetDepth()
	{
		if (useDepth)
		{
			GUI.depth = drawDepth;
		}
	}
	
	protected virtual void Rotate()
	{
		Rect imageRect = box.GetRect();
		Vector2 ourCenter = new Vector2(imageRect.x + imageRect.width/2f,
									imageRect.y + imageRect.height/2f);
		
		GUIUtility.RotateAroundPivot(box.flipIt ? -rotation : rotation, ourCenter);
	}
	
	protected virtual void Draw()
	{
		GUI.DrawTexture(box.GetRect(), image, scaleMode);
	}
}
