/*
 * Covers the whole screen with an image whose opacity ramps over fadeTime once triggered. Update
 * advances the fade amount and OnGUI draws it, opacity rising with fadeOut and falling without it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/FadeCamera")]
public class FadeCamera : Response
{
	public Texture2D fadeImage;
	public float fadeTime = 0.5f;
	public bool fadeOut = true;
	public bool displayWhenNotActive = true;
	public ScaleMode scaleMode;
	
	private bool doFade;
	private float fadeAmt;
	
	public override void DoThings()
	{
		doFade = true;
		
		// Without displayWhenNotActive the fade restarts from zero on each trigger; otherwise it
		// resumes from where StopThings paused it.
		if (!displayWhenNotActive)
		{
			fadeAmt = 0f;
		}
	}
	
	public override void StopThings()
	{
		doFade = false;
	}
	
	public void Update()
	{
		if (doFade && GamePauser.isPlaying)
			fadeAmt = Mathf.Clamp01(fadeAmt + Time.deltaTime/fadeTime);
	}
	
	public void OnGUI()
	{
		if (!GamePauser.isPlaying) return;
		if (!isActive && !displayWhenNotActive) return;
		
		float fadeLevel = fadeOut ? fadeAmt : 1f - fadeAmt;
		
		if (fadeLevel <= 0f) return;
		
		Color savColor = GUI.color;
		
		GUI.color = new Color(1f,1f,1f, fadeLevel);
		GUI.depth = 0;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeImage, scaleMode);
		
		GUI.color = savColor;
	}
}
