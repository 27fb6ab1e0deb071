using UnityEngine;

public class DrawFlasingOnScreen : DrawOnScreen 
{
	public float rate = 0.5f;
	private float startTime = 0f;
	
	/// <summary>
	/// Restarting the clock on each trigger makes the flash always begin fully transparent.
	/// </summary>
	public override void DoThings()
	{
		startTime = GamePauser.time;
		
		base.DoThings();
	}
	
	protected override void Draw()
	{
		Color ourColor = GUI.color;
		// Alpha rises from 0 to 1 and back over twice the rate.
		GUI.color = new Color(ourColor.r, ourColor.g, ourColor.b, 
			Mathf.PingPong(GamePauser.time - startTime, rate) / rate);
		
		base.Draw();
		
		GUI.color = ourColor;
	}
}
