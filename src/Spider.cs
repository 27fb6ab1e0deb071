/*
 * Drives a spider enemy that hangs from a web, as a state machine over its BehaviourControl state.
 * Start finds the web anchor above, takes the spawn point as the lowest position and lifts the
 * spider to hang topHangDist below the anchor. Each Update runs the handler for the current state
 * group: idle decides whether to drop, climb or attack; fall and climb move it vertically; attack
 * picks a poisonous close hit or a fired shot; knock-out destroys it after its animation. Every
 * state change made here overrides BehaviourControl's locks.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Spider")]
public class Spider : Action {

	//#
	#region fields
	public GameObject ammo;
	public Transform firePoint;
	public Transform webEndPiece;
	public LineRenderer webRenderer;
	public Vector3 attackOffset = Vector3.up;
	public float shootRange = 10.0f;
	public float dropRange = 3.0f;
	public float tooCloseRange = 1.0f;
	public float attackFrequency = 2.0f;

	/// <summary>
	/// GamePauser time when the current animation or attack cooldown ends; -1 means none, which any
	/// current time has already passed.
	/// </summary>
	private float timer = -1.0f;
	/// <summary>
	/// Set on reaching downPosition and cleared on climbing back to upPosition; DoIdle uses it to
	/// choose between its two sets of rules.
	/// </summary>
	private bool isDown = false;
	
	public int health = 30;
	public int nearAttackDamage = 10;
	public float poisonStrength = 5.0f;
	public float poisonLength = 5.0f;
	
	public LayerMask blocksSight = -1;
	public LayerMask webSticksTo = -1;
	
	public float topHangDist = 2.0f;
	public Transform[] webPoints = new Transform[0];
	
	public float goUpSpeed = 4.0f;
	public float goDownSpeed = 6.0f;

	/// <summary>
	/// Spawn position, taken in Start before the spider is lifted, and used as the bottom of each
	/// drop.
	/// </summary>
	private Vector3 downPosition = Vector3.zero;

	#endregion
	
	//#
	#region properties
	private bool isIdle { get { return behaviourControl.state == CharacterState.Idle; } }
	/// <summary>
	/// Both Fall and Land are handled by DoFall.
	/// </summary>
	private bool falling { get { return behaviourControl.state == CharacterState.Fall || behaviourControl.state == CharacterState.Land; } }
	private bool isFall { get { return behaviourControl.state == CharacterState.Fall; } }
	private bool isLand { get { return behaviourControl.state == CharacterState.Land; } }
	private bool climbing { get { return behaviourControl.state == CharacterState.ClimbShort || behaviourControl.state == CharacterState.ClimbMedium; } }
	private bool isStartClimb { get { return behaviourControl.state == CharacterState.ClimbShort; } }
	private bool isClimb { get { return behaviourControl.state == CharacterState.ClimbMedium; } }
	private bool attacking { get { return behaviourControl.state == CharacterState.PrepareAttack || behaviourControl.state == CharacterState.Attack || behaviourControl.state == CharacterState.AttackClose; } }
	private bool isPrepare { get { return behaviourControl.state == CharacterState.PrepareAttack; } }
	private bool isAttack { get { return behaviourControl.state == CharacterState.Attack; } }
	private bool isAttackClose { get { return behaviourControl.state == CharacterState.AttackClose; } }
	private bool isDead { get { return behaviourControl.state == CharacterState.KnockOut; } }
	/// <summary>
	/// Example: an anchor at y 12 with topHangDist 2 gives a hanging height of y 10.
	/// </summary>
	private Vector3 upPosition { get { return webEndPiece.position - (Vector3.up * topHangDist); } }
	/// <summary>
	/// Infinity with no player, so every range check fails; a spider that is down then climbs back
	/// up.
	/// </summary>
	private float playerDist { get { return PlayerMarker.player == null ? Mathf.Infinity : MathBits.GetFlatDistance(behaviourControl.position, PlayerMarker.player.transform.position); } }
	/// <summary>
	/// Full 3D distance, used only for the tooCloseRange test.
	/// </summary>
	private float actualDist { get { return PlayerMarker.player == null ? Mathf.Infinity : Vector3.Distance(behaviourControl.position, PlayerMarker.player.transform.position); } }
	/// <summary>
	/// attackOffset is in the player's local space, so the default aims one unit above the player's
	/// origin.
	/// </summary>
	private Vector3 shootAtPos { get { return PlayerMarker.player == null ? Vector3.zero : PlayerMarker.player.transform.TransformPoint(attackOffset); } }
	#endregion
	
	//#
	#region unity
	public void Start() {
		// Must run before upPosition is read, because upPosition is measured from the web end
		// piece.
		SetWebEnd();
		
		downPosition = behaviourControl.position;
		behaviourControl.position = upPosition;
		SetWebbing();
	}
	
	public void Update() {
		// A state outside these groups gets no handler, but the web is still redrawn.
		if (!CanDoAction()) return;
		
		if (isIdle) DoIdle();
		else if (falling) DoFall();
		else if (climbing) DoClimb();
		else if (attacking) DoAttack();
		else if (isDead) DoDeath();
		SetWebbing();
	}
	#endregion
	
	//#
	#region game
	private void DoIdle() {
		//Go down or stay away from the player
		float distToPlayer = playerDist;
		// Down: climb up when the player is beyond dropRange or out of sight, otherwise attack
		// once the timer has passed. Up: drop when the player is visible and inside dropRange, or
		// shoot when inside shootRange. Example: dropRange 3 and shootRange 10 with a visible
		// player 5 away makes a spider that is up shoot from above.
		if (isDown) {
			if (distToPlayer > dropRange || !CanSeePlayer()) ClimbUp();
			else if (timer < GamePauser.time) StartAttack();
		}
		else {
			if (CanSeePlayer()) {
				//Inside range of player
				if (distToPlayer < dropRange) ClimbDown();
				else if (timer < GamePauser.time && distToPlayer < shootRange) StartAttack();
			}
		}
		
		// Turns toward the aim point every idle frame, at rate 10.
		MathBits.SmoothLookAt(behaviourControl.transform, MathBits.GetFlatVector(shootAtPos, behaviourControl.position), 10.0f);
	}
	
	private void DoFall() {
		//Lower till we're at the "Bottom" of our jump
		if (isFall) {
			// Descends goDownSpeed units per second until at or below downPosition's height.
			if (behaviourControl.position.y > downPosition.y) {
				behaviourControl.position = behaviourControl.position - (Vector3.up * goDownSpeed * Time.deltaTime);
			}
			else {
				isDown = true;
				// BehaviourControl also schedules Idle 0.5 s after Land, so whichever of that and
				// the Land animation ends first returns the spider to Idle.
				SetStateAndTime(CharacterState.Land);
			}
		}
		else if (timer < GamePauser.time) {
			ChangeState(CharacterState.Idle);
			timer = -1.0f;
		}
	}
	
	private void DoClimb() {
		// ClimbShort waits out its animation, then ClimbMedium rises at goUpSpeed until it reaches
		// upPosition, where the spider counts as up and goes Idle.
		if (isClimb) {
			if (behaviourControl.position.y < upPosition.y) {
				behaviourControl.position = behaviourControl.position + (Vector3.up * goUpSpeed * Time.deltaTime);
			}
			else {
				isDown = false;
				ChangeState(CharacterState.Idle);
			}
		}
		//Climb up on the web
		else if (timer < GamePauser.time) {
			ChangeState(CharacterState.ClimbMedium);
			timer = -1.0f;
		}
	}
	
	private void DoAttack() {
		// After the prepare animation, a player closer than tooCloseRange (say 0.8 with the
		// default 1) gets the close attack, otherwise a shot. Once Attack or AttackClose finishes,
		// or the player is busy when preparing ends, the timer becomes an attackFrequency cooldown
		// and the spider goes Idle.
		if (isPrepare && !PlayerMarker.isBusy) {
			if (timer < GamePauser.time) {
				if (actualDist < tooCloseRange) DoCloseAttack();
				else DoRangeAttack();
			}
		}
		else if (timer < GamePauser.time) {
			timer = GamePauser.time + attackFrequency;
			ChangeState(CharacterState.Idle);
		}
	}
	
	private void DoDeath() {
		if (timer < GamePauser.time) {
			// Destroys the parent of the behaviour's transform, so the whole hierarchy under it
			// goes too.
			Destroy(behaviourControl.transform.parent.gameObject);
		}
	}
	
	private void ClimbDown() {
		ChangeState(CharacterState.Fall);
	}
	
	private void ClimbUp() {
		SetStateAndTime(CharacterState.ClimbShort);
	}
	
	private void StartAttack() {
		// While the player is busy, the timer is left as it is, so DoIdle tries again on the next
		// frame.
		if (PlayerMarker.isBusy) return;
		SetStateAndTime(CharacterState.PrepareAttack);
	}
	
	private void DoCloseAttack() {
		SetStateAndTime(CharacterState.AttackClose);
		// No projectile: the damage and poison go straight to the player's hierarchy as a
		// broadcast message.
		CharacterAttackInfo info = new CharacterAttackInfo(behaviourControl.characterType, nearAttackDamage, behaviourControl.position);
		info.DoPoison(poisonStrength, poisonLength);
		PlayerMarker.player.BroadcastMessage("CharacterAttack", info, SendMessageOptions.DontRequireReceiver);
	}
	
	private void DoRangeAttack() {
		SetStateAndTime(CharacterState.Attack);
		// The shot starts at firePoint, aimed at shootAtPos, and is handed the spider's transform
		// through IgnoreMe.
		GameObject shot = Instantiate(ammo) as GameObject;
		shot.transform.position = firePoint.position;
		shot.transform.LookAt(shootAtPos);
		shot.SendMessage("IgnoreMe", behaviourControl.transform, SendMessageOptions.DontRequireReceiver);
	}
	
	private bool CanSeePlayer() {
		if (PlayerMarker.player == null) return false;
		
		// Anything on blocksSight layers between the spider and the aim point hides the player.
		float targetDist = Vector3.Distance(behaviourControl.position, shootAtPos);
		Vector3 dirc = shootAtPos - behaviourControl.position;
		return !Physics.Raycast(behaviourControl.position, dirc, targetDist, blocksSight);
	}
	
	private void SetWebEnd() {
		RaycastHit hit;
		// The anchor sits where the first upward hit lands, or 10 units up if nothing is hit.
		if (Physics.Raycast(behaviourControl.position, Vector3.up, out hit, Mathf.Infinity, webSticksTo)) {
			webEndPiece.position = hit.point;
		}
		else webEndPiece.position = behaviourControl.position + (Vector3.up * 10.0f);
		
		// The anchor plus one point per webPoint.
		webRenderer.SetVertexCount(webPoints.Length + 1);
	}
	
	private void SetWebbing() {
		// Vertex 0 is the anchor and vertex i + 1 is webPoints[i], matching the count set in
		// SetWebEnd.
		webRenderer.SetPosition(0, webEndPiece.position);
		for(int i = 0; i < webPoints.Length; i++) {
			webRenderer.SetPosition(i + 1, webPoints[i].position);
		}
	}
	
	private void ChangeState(CharacterState state) {
		// Always overrides, so the spider can leave Attack, PrepareAttack and the other states
		// that BehaviourControl would otherwise lock.
		behaviourControl.ChangeState(state, true);
	}
	
	private float GetAnimLength(CharacterState state) {
		// The animation is looked up by the state's enum name.
		return behaviourControl.animControl.GetAnimationLength(state.ToString());
	}
	
	private void SetStateAndTime(CharacterState state) {
		ChangeState(state);
		timer = GamePauser.time + GetAnimLength(state);
	}
	
	public void BulletCollision(Ammo bullet) {
		// Example: 30 health takes three 10-damage bullets to reach KnockOut; each later hit
		// restarts the death timer.
		health -= bullet.damage;
		if (health <= 0) {
			SetStateAndTime(CharacterState.KnockOut);
		}
	}
	#endregion
}
