/*
 * Draws the image with alpha falling, or rising with fadeIn, over fadeTime from the trigger time,
 * and deactivates once that time has passed.
 */
using UnityEngine;

public class FadeOnScreen : DrawOnScreen 
{
	public bool fadeIn = false;
	public float fadeTime = 0.5f;
	
	private float startTime = -1f;
	
	public override void DoThings()
	{
		startTime = GamePauser.time;
	}
	
	protected override void Draw()
	{
		if (fadeTime <= 0f) return;
		
		// E.g. 0.25 seconds into a 0.5 fade gives alpha 0.5 either way.
		float timeScale = (GamePauser.time - startTime)/fadeTime;
		
		if (!fadeIn) timeScale = 1f - timeScale;
		
		Color ourColor = GUI.color;
		GUI.color = new Color(1f,1f,1f, timeScale);
		
		base.Draw();
		
		GUI.color = ourColor;
	}
	
	public void Update()
	{
		if (!isActive) return;
		if (!GamePauser.isPlaying) return;
		
		if (GamePauser.time > startTime + fadeTime)
		{
			Deactivate();
		}
	}
}
