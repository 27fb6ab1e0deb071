/*
 * Holds one board piece's grid coordinates, score value and state, and turns that state into
 * animation and falling motion. Each Update advances any fall and then, if the state differs from
 * last frame, crossfades to the clip mapped to that state. Once a jewel reaches Match, ChangeState
 * refuses every later change. DoFall reports the jewel's row to MatchThreeControl every frame and
 * speeds up downward, snapping to the goal and going Idle when the next step would overshoot.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/CasualGames/MatchThree/Jewel")]
public class Jewel : MonoBehaviour {
	public Animation anim;

	public JewelType type = JewelType.Unknown;
	public CharacterState idleAnim = CharacterState.Idle;
	public CharacterState switchAnim = CharacterState.Run;
	public CharacterState fallAnim = CharacterState.Fall;
	public CharacterState matchAnim = CharacterState.KnockOut;
	public CharacterState selectedAnim = CharacterState.AngryIdle;

	// Our grid position
	int _y = -1;
	public  int y {
		get {
			return _y;
		}
	}
	int _x = -1;
	public  int x {
		get {
			return _x;
		}
	}
	public int value = 10;

	// our current state
	JewelState lastState;
	JewelState _state;
	public JewelState state {
		get {
			return _state;
		}
	}

	bool _isDead = false;
	public bool isDead {
		get {
			return _isDead;
		}
	}
	public void Kill () {
		_isDead = true;
	}

	// Changes our state
	public void ChangeState (JewelState s) {
		// unless it is the same
		if (_state == s)
			return;
		// and we are not matched (once youre a match you are always a match...)
		if (_state == JewelState.Match)
			return;

		_state = s;
	}

	public void  SetPosition (int col, int row) {
		_y = row;
		_x = col;
	}


	// Falling
	Vector3 fallToPoint = Vector3.zero;
	Vector3 fall = Vector3.zero;

	public void Update () {
		if (!GamePauser.isPlaying) return;

		if (state == JewelState.Fall)
			DoFall();
		// The change check comes after DoFall, so a landing in the same frame still gets its
		// animation that frame.
		if (lastState != state)
			ChangeAnimation();

		lastState = state;
	}

	void ChangeAnimation () {
		if (anim == null) return;

		CharacterState newAnim = CharacterState.Idle;

		switch (state) {
		case JewelState.Idle:
			newAnim = idleAnim;
			break;
		case JewelState.Switch:
			newAnim = switchAnim;
			break;
		case JewelState.Fall:
			newAnim = fallAnim;
			break;
		case JewelState.Match:
			newAnim = matchAnim;
			break;
		case JewelState.Selected:
			newAnim = selectedAnim;
			break;
		}

		// Leaving Fall for an idle-mapped state plays Land first, with Idle queued after it; the
		// random normalized time keeps jewels from idling in unison.
		if (newAnim == CharacterState.Idle && lastState == JewelState.Fall) {
			anim.CrossFade(CharacterState.Land.ToString());
			anim.CrossFadeQueued(CharacterState.Idle.ToString());
			anim[CharacterState.Idle.ToString()].normalizedTime = Random.value;
		}
		else {
			anim.CrossFade(newAnim.ToString());
			if (newAnim == CharacterState.Idle)
				anim[newAnim.ToString()].normalizedTime = Random.value;
		}
	}

	public void StartFalling (Vector3 goal) {
		fallToPoint = goal;
		ChangeState(JewelState.Fall);
		// The fall speed is reset so every fall starts from rest.
		fall = Vector3.zero;
	}

	public void StopFalling () {
		ChangeState(JewelState.Idle);
	}
	
	public void DoFall () {
		// notify the control that we are falling
		MatchThreeControl.JewelIsFalling(y);

		// Gravity
		fall += -Vector3.up*MatchThreeControl.use.fallGravity * Time.deltaTime;

		// Are we past the desired point, arrive & rest
		if (Mathf.Abs(fall.y) > Mathf.Abs(transform.position.y-fallToPoint.y)) {
			transform.position = fallToPoint;
			StopFalling();
		}
		// otherwise we are ok to keep falling
		else {
			transform.position += fall;
		}
	}
}
