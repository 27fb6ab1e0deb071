/*
 * Drives a legacy Animation from the character's state: on each state change it cross-fades to the
 * clip named after the state, except Stun, which plays at once. Ladder climbing bypasses playback:
 * animation stops, and each LateUpdate sets the climb clip's time from the character's height
 * above the current ladder. At Start, one-shot clips listed in oneShotMixTrans get their layer and
 * mixing transforms so they can play over the state animation.
 */
using UnityEngine;

// Extensible class for controlling animations of the object

[AddComponentMenu("Elsatia/Behaviour/AnimationControl")]
public class AnimationControl : Action
{
	public Animation anim;
	private CharacterState lastState;
	
	[Header("Ladder Climb")]
	public float ladderHeightOffset = 0.0f;
	private AnimationState ladderClimb;
	public LadderClimb ladderClimbControl;
	public float ladderDistToLoop = 1f;

	public MixTransform[] oneShotMixTrans = new MixTransform[0];

	public void Start ()
	{
		lastState = behaviourControl.state;
		ChangeAnimation();
		// Null when anim is missing or has no clip named after ClimbLadder; the ladder methods
		// then do nothing.
		ladderClimb = anim == null ? null : anim[CharacterState.ClimbLadder.ToString()];

		SetOneShotAnims();
	}

	private void SetOneShotAnims ()
	{
		for (int i = 0; i < oneShotMixTrans.Length; i++)
		{
			// Entries with empty names, or names with no clip in anim, are skipped.
			if (oneShotMixTrans[i].name.Length <= 0)
				continue;

			if (anim[oneShotMixTrans[i].name] == null)
				continue;
			SetAnimLayer(oneShotMixTrans[i].name, oneShotMixTrans[i].layer);
			for (int j = 0; j < oneShotMixTrans[i].mixTransforms.Length; j++)
			{
				if (oneShotMixTrans[i].mixTransforms[j] != null)
				{
					anim[oneShotMixTrans[i].name].AddMixingTransform(oneShotMixTrans[i].mixTransforms[j]);
				}
			}
		}
	}
	
	private void SetAnimLayer (string animName, int animLayer)
	{
		if (anim[animName] == null)
			return;

		anim[animName].layer = animLayer;
	}
	
	public void LateUpdate ()
	{
		if (!CanDoAction())
			return;
		
		if (lastState != behaviourControl.state)
		{
			// Leaving the ladder zeroes the climb clip's weight and time before the next animation
			// starts.
			if (lastState == CharacterState.ClimbLadder)
				ClearLadderAnim();
			lastState = behaviourControl.state;
			
			if (lastState != CharacterState.ClimbLadder)
				ChangeAnimation();
			else if (anim != null)
				anim.Stop();
		}
		if (lastState == CharacterState.ClimbLadder)
			SetLadderTime();
	}
	
	public void ChangeAnimation ()
	{
		if (anim == null)
			return;

		if (behaviourControl.state == CharacterState.Stun)
			anim.Play(behaviourControl.state.ToString());
		else
			anim.CrossFade(behaviourControl.state.ToString());
	}
	
	public void SetLadderTime ()
	{
		if (ladderClimb == null)
			return;

		ladderClimb.enabled = true;
		ladderClimb.weight = 1;
		ladderClimb.speed = 0;
		// Speed 0 lets only height move the clip: one loop per ladderDistToLoop climbed, e.g. 2 units
		// above the ladder base with ladderDistToLoop 1 and length 0.5 gives time 1.
		ladderClimb.time = ((behaviourControl.position.y - ladderHeightOffset) - (ladderClimbControl != null && ladderClimbControl.curLadder != null ? ladderClimbControl.curLadder.position.y : 0)) / ladderDistToLoop * ladderClimb.length;
	}

	public void ClearLadderAnim ()
	{
		if (ladderClimb == null)
			return;

		ladderClimb.weight = 0;
		ladderClimb.time = 0;
	}

	public void PlayOneShot (string animName)
	{
		// Names with no matching clip are ignored.
		if (anim[animName] == null)
			return;
		anim.CrossFade(animName);
	}


	public float GetAnimationLength (string animName)
	{
		if (anim[animName] == null)
			return 0f;

		return anim[animName].length;
	}
}
