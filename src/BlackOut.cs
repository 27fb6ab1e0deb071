/*
 * Runs a black-out when the linked KnockOut's health reaches zero, in three phases: watching
 * health, blacking out (state change, fade of fadeTexture over the screen, then respawn in
 * FullBlackOut), and blacking in (fade back while idling, then getting up). The KnockOut stays
 * locked and the player marked busy for the whole sequence, until knockOutIdleLength passes after
 * FullBlackOut. OnGUI draws both fades from fadeStartTime.
 */
using UnityEngine;

// Extensible class for allowing to change between animations when a character knock out occurs

[AddComponentMenu("Elsatia/Behaviour/Actions/BlackOut")]
public class BlackOut : Action
{
	public KnockOut knockOut;
	private bool doBlackOut = false;
	private bool doBlackIn = false;
	
	public Texture2D fadeTexture;
	public float fadeTime = 0.5f;
	public float blackOutLength = 1f;
	public float knockOutBlackOutLength = 1f;
	public float knockOutIdleLength = 2f;
	public float knockOutGetUpLength = 1f;
	private float switchTime = -1f;
	private float fadeStartTime = -1f;
	
	private bool canFadeOut = false;
	private bool canFadeIn = false;

	public void OnGUI ()
	{
		if (fadeTime == 0)
			return;
		
		if (canFadeOut)
		{
			// Alpha climbs from 0 at fadeStartTime to 1 after fadeTime seconds.
			float a = (GamePauser.time - fadeStartTime) / fadeTime;
			Color c = GUI.color;
			GUI.color = new Color(1, 1, 1, a);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
			GUI.color = c;
		}
		else if (canFadeIn)
		{
			float a = 1 - (GamePauser.time - fadeStartTime) / fadeTime;
			Color c = GUI.color;
			GUI.color = new Color(1, 1, 1, a);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
			GUI.color = c;
		}
	}
	
	public void Update ()
	{
		if (!CanDoAction())
			return;
		
		if (knockOut == null || !knockOut.isActive)
			return;
		
		if (doBlackOut)
		{
			if (switchTime < GamePauser.time)
			{
				CharacterState nextState = CharacterState.BlackOut;
				float length = blackOutLength;
				
				if (knockOut.isDown)
				{
					nextState = CharacterState.KnockOutBlackOut;
					length = knockOutBlackOutLength;
				}
				
				if (behaviourControl.state != nextState)
					behaviourControl.ChangeState(nextState, true);
				// Fading starts fadeTime before the phase ends, so the screen is covered when
				// FullBlackOut runs; e.g. length 1 and fadeTime 0.5 start the fade 0.5 s after
				// switchTime.
				if (!canFadeOut && GamePauser.time > switchTime + (length - fadeTime))
				{
					canFadeOut = true;
					fadeStartTime = GamePauser.time;
				}
				if (GamePauser.time > switchTime + length)
					FullBlackOut();
			}
		}
		else if (doBlackIn) // Waiting on blacking back in
		{
			// Counted from the fadeStartTime that FullBlackOut set, so the character idles
			// knockOutIdleLength seconds before getting up.
			if (fadeStartTime + knockOutIdleLength < GamePauser.time)
			{
				doBlackIn = false;
				canFadeIn = false;
				knockOut.GetUp();
				knockOut.UnlockForBlackOut();
				PlayerMarker.StopPlayerBusy();
			}
		}
		else
		{
			doBlackOut = knockOut.health <= 0;
			if (doBlackOut)
			{
				if (!knockOut.isDown)
				{
					knockOut.DeactivateOthers();
					switchTime = GamePauser.time;
				}
				else
					switchTime = knockOut.getUpTime - knockOutBlackOutLength;
				
				knockOut.LockForBlackOut();
				PlayerMarker.StartPlayerBusy();
			}
		}
	}
	
	private void FullBlackOut ()
	{
		doBlackOut = false;
		doBlackIn = true;
		canFadeOut = false;
		canFadeIn = true;
		fadeStartTime = GamePauser.time;
		// Without a current respawn marker the character stays where it fell.
		if (RespawnMarker.curMarker != null)
		{
			behaviourControl.position = RespawnMarker.curPosition;
			behaviourControl.rotation = RespawnMarker.curRotation;
		}
		behaviourControl.moveController.StopMovement();
		behaviourControl.ChangeState(CharacterState.KnockOutIdle, true);
		knockOut.ResetHealth();
	}
}
