/*
 * Lerps the alpha of the shared materials on several renderers between target and 1. Both trigger
 * and stop restart the timer, and isActive is read each frame: active fades up to 1, inactive down
 * to target.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/FadeOverTime")]
public class FadeOverTime : Response 
{
	private bool doFade;
	public Renderer[] rends = new Renderer[0];
	public float target = 0.3f;
	public float time = 0.5f;
	
	private float startTime = -1f;
	
	public override void DoThings()
	{
		doFade = true;
		startTime = GamePauser.time;
	}
	
	public override void StopThings()
	{
		doFade = true;
		startTime = GamePauser.time;
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		if (!doFade) return;
		// A zero time would divide by zero, so a tiny value is used and the fade finishes almost
		// at once.
		if (time == 0f) time = 0.001f;
		
		// The frame that passes the end still applies; Lerp clamps the ratio, so it lands exactly
		// on the end value.
		if (GamePauser.time > startTime + time)
		{
			doFade = false;
		}
		
		float timeScale = (GamePauser.time - startTime)/time;
		
		float start = isActive ? target : 1f;
		float end = isActive ? 1f : target;
		
		float fade = Mathf.Lerp(start, end, timeScale);
		
		FadeRends(fade);
	}
	
	public void FadeOut()
	{
		Deactivate();
	}
	
	public void FadeIn()
	{
		Activate();
	}
	
	private void FadeRends(float fade)
	{
		for (int i = 0; i < rends.Length; i++)
		{
			if (rends[i] == null || rends[i].sharedMaterial == null) continue;
			Color c = rends[i].sharedMaterial.color;
			c.a = fade;
			rends[i].sharedMaterial.color = c;
		}
	}
}
