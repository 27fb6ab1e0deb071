/*
 * Runs a summon cycle through the character's state. When the player is within dangerDist and not
 * busy, the character holds PrepareAttack for prepareLength, then Attack for summonLength. During
 * Attack it spawns the summons entries one by one, then returns to Idle with a summonFrequency
 * cooldown. The single timer holds the deadline of the current phase, and Wander is off during
 * prepare and attack.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/HowlerSummon")]
public class HowlerSummon:Action
{
	public SummonGroup[] summons = new SummonGroup[0];
	public float summonFrequency = 5;
	public float prepareLength = 1;
	public float summonLength = 1;
	public float summonDelay = 0.5f;
	public float summonStepPause = 0.15f;
	
	public float dangerDist = 10;
	
	/// <summary>
	/// Its meaning depends on the phase: the end of prepare, the end of attack, or the end of the
	/// cooldown.
	/// </summary>
	private float timer = -1;
	private int summonDex;
	
	private Wander wander;
	
	private bool isPrepare
	{
		get
		{
			return behaviourControl.state == CharacterState.PrepareAttack;
		}
	}
	
	private bool isAttack
	{
		get
		{
			return behaviourControl.state == CharacterState.Attack;
		}
	}
	
	private bool inDanger
	{
		get
		{
			if(PlayerMarker.player == null)
			{
				return false;
			}
			
			if(PlayerMarker.isBusy)
			{
				return false;
			}
			
			return Vector3.Distance(behaviourControl.position, PlayerMarker.player.transform.position) <= dangerDist;
		}
	}
	
	public ParticleSystem particle;
	
	public void Start()
	{
		hideStates = new CharacterState[]{CharacterState.Stun, CharacterState.Confuse, CharacterState.KnockOut, CharacterState.KnockOutIdle,
		CharacterState.KnockOutFall, CharacterState.KnockOutLand, CharacterState.KnockOutGetUp, CharacterState.KnockOutBlackOut, CharacterState.BlackOut};
		
		wander = behaviourControl.GetAction(typeof(Wander)) as Wander;
	}
	
	public void Update()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(isPrepare)
		{
			if(timer < GamePauser.time)
			{
				StartAttack();
			}
		}
		else if(isAttack)
		{
			// A busy player ends the attack early, and the cooldown starts then.
			if(timer < GamePauser.time || PlayerMarker.isBusy)
			{
				EndAttack();
			}
			else if(timer-(summonLength-summonDelay) < GamePauser.time)
			{
				DoSummon();
			}
		}
		else if(inDanger)
		{
			StartPrepare();
		}
	}
	
	private void StartPrepare()
	{
		// After EndAttack the timer lies in the future, so a new prepare waits out summonFrequency
		// even when the player stays close.
		if(timer > GamePauser.time)
		{
			return;
		}
		
		behaviourControl.ChangeState(CharacterState.PrepareAttack, true);
		timer = GamePauser.time + prepareLength;
		if(wander != null)
		{
			wander.Deactivate();
		}
		
		if(particle != null)
		{
			particle.Play();
		}
	}
	
	private void StartAttack()
	{
		behaviourControl.ChangeState(CharacterState.Attack, true);
		timer = GamePauser.time + summonLength;
		summonDex = 0;
	}
	
	private void EndAttack()
	{
		timer = GamePauser.time + summonFrequency;
		behaviourControl.ChangeState(CharacterState.Idle, true);
		if(wander != null)
		{
			wander.Activate();
		}
	}
	
	private void DoSummon()
	{
		if(Dragonfly.tooManyFlys)
		{
			return;
		}
		
		// Entries not reached before the attack ends are skipped, because StartAttack resets the
		// index.
		if(summonDex >= summons.Length)
		{
			return;
		}
		
		// Each entry waits summonStepPause longer than the previous one. With the defaults,
		// entries 0, 1 and 2 appear 0.5, 0.65 and 0.8 seconds into the attack, at most one per
		// frame.
		if(timer-(summonLength-summonDelay)+summonStepPause*summonDex > GamePauser.time)
		{
			return;
		}

		if(summons[summonDex].summon != null)
		{
			// The offset is in the character's local space.
			Object.Instantiate(summons[summonDex].summon, behaviourControl.transform.TransformPoint(summons[summonDex].offset), behaviourControl.transform.rotation);
		}
		summonDex++;
	}

}
