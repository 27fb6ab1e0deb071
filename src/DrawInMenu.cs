using UnityEngine;

public class DrawInMenu : DrawOnScreen
{
	/// <summary>
	/// Pivot uses the same small-screen rect as Draw so the image spins about its own centre;
	/// a flipped box turns the other way, as in DrawOnScreen.
	/// </summary>
	protected override void Rotate()
	{
		Rect imageRect = GetRect();
		Vector2 ourCenter = new Vector2(imageRect.x + imageRect.width/2f,
									imageRect.y + imageRect.height/2f);
									
		GUIUtility.RotateAroundPivot(box.flipIt ? -rotation : rotation, ourCenter);
	}
	
	protected override void Draw()
	{
		GUI.DrawTexture(GetRect(), image, scaleMode);
	}
	
	/// <summary>
	/// Same anchoring rules as DrawMessageInMenu, applied to the image box.
	/// </summary>
	private Rect GetRect()
	{
		Rect baseRect = GUIBits.GetScaledSmallScreen(true);
		float smallScreenScale = GUIBits.smallScreenScale;
		
		Rect ourRect = box.rect;
		
		// Example: base x 100, width 800, box x 10, width 50, scale 2 on the right side gives
		// 100+800-20-100 = 780.
		ourRect.x = (box.left && !box.flipIt) || (!box.left && box.flipIt) 
			? baseRect.x + box.rect.x*smallScreenScale 
			: baseRect.x + baseRect.width - box.rect.x*smallScreenScale - box.rect.width*smallScreenScale;
		
		ourRect.y = box.top 
			? baseRect.y + box.rect.y*smallScreenScale 
			: baseRect.y + baseRect.height - box.rect.y*smallScreenScale - box.rect.height*smallScreenScale;
		
		ourRect.width = box.rect.width*smallScreenScale;
		ourRect.height = box.rect.height*smallScreenScale;
		
		return ourRect;
	}
}
