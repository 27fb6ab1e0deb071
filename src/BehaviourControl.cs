/*
 * Holds a character's current state and the component references other actions use, and gates
 * every state change. ChangeState refuses to leave locked states such as Stun, Attack or the
 * knock-out states unless told to override. DelayStateChange stores one pending state, and Update
 * applies it with override once GamePauser time passes it. While talking, requests for Idle become
 * Talk, and Action components are found by exact type through GetAction.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/BehaviourControl")]
public class BehaviourControl : MonoBehaviour {
	//#
	#region properties
	protected CharacterState _state = CharacterState.Idle;
	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}
	public Quaternion rotation {
		get { return transform.rotation; }
		set { transform.rotation = value; }
	}
	public Vector3 forward { get { return transform.forward; } }
	#endregion
	
	//#
	#region fields
	public CharacterController controller;
	public AnimationControl animControl;
	public MoveController moveController;
	public AudioControl audioControl;
	//If you're a person of some sort, you'll have this set
	public CharacterType characterType;
	//So people can talk to us
	private bool isTalking = false;
	private TalkToMe _talkTarget;
	private bool _characterLock = false;
	
	public Action[] actions = new Action[0];
	#endregion

	//#
	#region unity
	private float changeStateDelay = -1.0f;
	private CharacterState delayChangeTo = CharacterState.Idle;
	#endregion
	
	//#
	#region monkey
	public TalkToMe talkTarget { get { return _talkTarget; } }
	
	public bool characterLock { get { return _characterLock; } }
	
	public void LockCharacter() {
		_characterLock = true;
	}
	public void UnlockCharacter() {
		_characterLock = false;
	}
	
	public Action GetAction(System.Type t) {
		for(int i=0; i<actions.Length; i++) {
			// Matches the exact runtime type only, so a subclass of t is not returned; the first
			// match wins.
			if (actions[i] != null && actions[i].GetType() == t) return actions[i];
		}
		return null;
	}
	
	public CharacterState state { get { return _state; } }
	
	public bool isDodging { get { return state == CharacterState.DodgeLeft || state == CharacterState.DodgeRight || state == CharacterState.DodgeFront || state == CharacterState.DodgeBack; } }
	
	//Assuming the state is valid, changes states
	public void ChangeState(CharacterState change, bool shouldOverride = false) {
		// Example: a talking character asked to go Idle goes to Talk, and stays there if already
		// in Talk.
		if (isTalking && change == CharacterState.Idle) change = CharacterState.Talk;
		
		if (state == change) return;
		// Without override, these states can't be left by any request, while AngryIdle blocks only
		// a request for Idle; for example, in Attack, ChangeState(Idle) is ignored but
		// ChangeState(Idle, true) sets Idle.
		if (!shouldOverride) {
			if (state == CharacterState.Stun) return;
			if (state == CharacterState.Attack) return;
			if (state == CharacterState.PrepareAttack) return;
			if (state == CharacterState.AngryIdle && change == CharacterState.Idle) return;
			if (state == CharacterState.KnockOutFall || state == CharacterState.KnockOutLand || state == CharacterState.KnockOutIdle || state == CharacterState.KnockOutGetUp) return;
			if (state == CharacterState.KnockOutBlackOut || state == CharacterState.BlackOut) return;
			if (state == CharacterState.Capture) return;
			if (state == CharacterState.Drink) return;
		}
		_state = change;
		
		// Landing schedules a return to Idle half a second later, applied by Update.
		if (change == CharacterState.Land) DelayStateChange(CharacterState.Idle, 0.5f);
	}

	public void DelayStateChange(CharacterState change, float delay) {
		// Only one pending change is kept, so a new call replaces the earlier one.
		changeStateDelay = GamePauser.time + delay;
		delayChangeTo = change;
	}

	public void StartTalking(TalkToMe script)
	{
		isTalking = true;
		_talkTarget = script;
	}
	public void StopTalking(TalkToMe script)
	{
		// Only the script that started the talk can end it; a call from any other script is
		// ignored.
		if (talkTarget == script) {
			isTalking = false;
			_talkTarget = null;
		}
	}
	#endregion
	
	//#
	#region unity
	public void Update() {
		if (!GamePauser.isPlaying) return;
		
		//Change the state
		if (changeStateDelay > 0.0f && changeStateDelay < GamePauser.time) {
			// Override lets the pending state through even from a locked state; -1 marks nothing
			// pending, because the check needs a positive time.
			ChangeState(delayChangeTo, true);
			changeStateDelay = -1;
		}
	}
	#endregion
}
