/*
 * Runs an enemy that waits idle, winds up when the player comes close, circles the player and then
 * rushes in to attack. Update dispatches on the character state: Idle checks range; PrepareAttack,
 * Run, Attack, Confuse and BlockAttack each advance on the shared timer. A swing that misses the
 * first strike leaves it confused, and incoming bullets make it block, usually marking the bullet
 * to be ignored by KnockOut. Every path ends by going back to circling, or to Idle when the player
 * is far away or busy.
 */
using UnityEngine;

public class Mandros : Action
{
	public float dangerRange = 5; // When to start fighting, if you get this close
	public float breakOffRange = 10; // When you get this far away, stop fighting
	
	public float circleDist = 4; // How close to get to circle
	public float attackRange = 1.5f; // How close to get to attack
	
	private int attackDex = 0;
	
	/// <summary>
	/// These state checks read the shared character state, so other actions changing it also change
	/// what this enemy does.
	/// </summary>
	private bool isIdle { get { return behaviourControl.state == CharacterState.Idle; } }
	private bool isPrepare { get { return behaviourControl.state == CharacterState.PrepareAttack; } }
	private bool isRun { get { return behaviourControl.state == CharacterState.Run; } }
	private bool isAttack { get { return behaviourControl.state == CharacterState.Attack; } }
	private bool isConfuse { get { return behaviourControl.state == CharacterState.Confuse; } }
	private bool isBlock { get { return behaviourControl.state == CharacterState.BlockAttack; } }
	
	
	private int runDirc = 1;
	/// <summary>
	/// One timer serves the prepare, circle, attack and confuse phases, each setting it on entry.
	/// </summary>
	private float timer = -1;
	public float prepareLength = 2;
	public float circleLength = 3;
	private bool circlePlayer = true;
	public float[] attackDelays = new float[0];
	public int[] attackDamages = new int[0];
	private Vector3 behindDirc = Vector3.forward;
	
	KnockOut ko = null;
	private float blockTimer = -1;
	public float confuseLength = 3;
	
	public float damageRange = 1;
	public float damageLead = 1.75f;
	public LayerMask attackMask = -1;

	public AmmoType[] alwaysHurt = new AmmoType[0];
	
	public void Update()
	{
		if (!CanDoAction())
			return ;
		
		if (isIdle)
			DealWithIdle();
		else
			DealWithAttack();
	}
	
	private void DealWithIdle()
	{
		if (PlayerIsNear() && !PlayerMarker.isBusy) {
			// Prepare Attack
			behaviourControl.ChangeState(CharacterState.PrepareAttack);
			timer = GamePauser.time + prepareLength;
		}
	}
	
	private void DealWithAttack()
	{
		if (isPrepare) {
			// After prepareLength the wind-up turns into circling.
			if (timer < GamePauser.time)
				StartCircling();
		}
		else if (isRun) {
			// Circling stops once its time runs out or the enemy is directly behind the player,
			// and the enemy then runs straight in.
			if (timer < GamePauser.time || BehindPlayer())
				circlePlayer = false; // Finish it
			if (PlayerIsFar() || PlayerMarker.isBusy) {
				behaviourControl.ChangeState(CharacterState.Idle);
				return;
			}
			
			if (circlePlayer)
				RunPerpendicular();
			else
				RunTowards();
		}
		else if (isAttack) {
			DoAttack();
		}
		else if (isConfuse) {
			MathBits.SmoothLookAt(behaviourControl.transform, behindDirc, 10);
			if (timer < GamePauser.time)
				StartCircling();
		}
		else if (isBlock && blockTimer < GamePauser.time) {
			// A shot that never lands ends the block as a hit would.
			BulletCollision(null);
		}
	}
	
	private void RunPerpendicular()
	{
		Vector3 playerToMandros = MathBits.GetFlatVector(behaviourControl.position,
		                                                 PlayerMarker.player.transform.position);
		// Turns the player-to-enemy direction 10 degrees in runDirc each frame and heads for the
		// point circleDist out along it, which moves the enemy round the player.
		playerToMandros = MathBits.RotateVector(playerToMandros, 10 * runDirc);

		Vector3 moveSpot = PlayerMarker.player.transform.position + playerToMandros * circleDist;
		Vector3 move = MathBits.GetFlatVector(moveSpot, behaviourControl.position);
		
		behaviourControl.moveController.MoveCharacter(move, true, true);
	}
	private void RunTowards()
	{
		Vector3 towards = MathBits.GetFlatVector(PlayerMarker.player.transform.position,
		                                         behaviourControl.position);
		
		behaviourControl.moveController.MoveCharacter(towards, true, true);
		
		float dist = Vector3.Distance(PlayerMarker.player.transform.position, behaviourControl.position);
		if (dist < attackRange)
			AttackPlayer();
	}
	
	private void AttackPlayer()
	{
		behaviourControl.ChangeState(CharacterState.Attack);
		
		behindDirc = -behaviourControl.forward;
		attackDex = 0;
		// The attack phase starts at step 0, waiting attackDelays[0].
		timer = GamePauser.time + attackDelays[attackDex];
	}
	
	private void DoAttack()
	{
		if (timer > GamePauser.time)
			return ;
		
		// The last delay entry only ends the attack, so strikes happen at every step before it.
		// With three delays, strikes come at steps 0 and 1 and circling starts at step 2.
		if (attackDex >= attackDelays.Length - 1)
			StartCircling();
		else if (DoDamageInArea() || attackDex > 0) {
			attackDex++;
			timer = GamePauser.time + attackDelays[attackDex];
		} else
			BeConfused();
	}
	
	private bool DoDamageInArea()
	{
		// The cast starts damageRange * 2 below a point damageLead ahead and sweeps up by the same
		// distance, covering a column in front of the enemy.
		Vector3 center = behaviourControl.position + behaviourControl.forward * damageLead;
		center -= Vector3.up * damageRange * 2;

		RaycastHit[] rh = Physics.SphereCastAll(center, damageRange, Vector3.up, damageRange * 2,
		                                        attackMask);

		if (rh.Length <= 0)
			return false;
		
		CharacterAttackInfo cai = new CharacterAttackInfo(behaviourControl.characterType,
		                                                    attackDamages[attackDex], behaviourControl.position);
		bool hitCharacter = false;
		for (int i=0; i<rh.Length; i++) {
			BehaviourControl bc = rh[i].transform.gameObject.GetComponent<BehaviourControl>();
			if (bc != null) {
				hitCharacter = true;
				// Hit characters get the attack through CharacterAttack, which KnockOut uses to
				// apply damage.
				bc.gameObject.BroadcastMessage("CharacterAttack", cai, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// You're only confused if you don't hit the monkey
		return hitCharacter;
	}
	
	private bool PlayerIsNear()
	{
		return GetPlayerDist() < dangerRange;
	}
	private bool PlayerIsFar()
	{
		return GetPlayerDist() > breakOffRange;
	}
	private float GetPlayerDist()
	{
		// With no player, the distance is infinite, so the player is never near and always far.
		if (PlayerMarker.player == null)
			return float.PositiveInfinity;
		
		return Vector3.Distance(behaviourControl.position, PlayerMarker.player.transform.position);
	}
	
	private bool BehindPlayer()
	{
		if (PlayerMarker.player == null)
			return false;
		
		Vector3 playBack = -PlayerMarker.player.transform.forward;
		playBack.y = 0;
		
		Vector3 playerToMandros = behaviourControl.position - PlayerMarker.player.transform.position;
		playerToMandros.y = 0;
		
		float ang = Vector3.Angle(playBack, playerToMandros);
		
		// Needs an almost exact alignment of under 0.1 degrees, so circling mostly ends on the
		// timer.
		return ang < 0.1f;
	}
	
	private void StartCircling(bool halfTime = false)
	{
		behaviourControl.ChangeState(CharacterState.Run, true);
		timer = GamePauser.time + (halfTime ? circleLength/2 : circleLength);
		// Each circling pass picks its direction at random.
		runDirc = UnityEngine.Random.value > 0.5f ? 1 : -1;
		circlePlayer = true;
	}
	
	private void BeConfused()
	{
		behaviourControl.ChangeState(CharacterState.Confuse, true);
		timer = GamePauser.time + confuseLength;
	}
	private void BulletApproach(Ammo bullet)
	{
		// Blocks only while idle or running; other states take the shot normally.
		if (!isRun && !isIdle)
			return ;
		
		if (ko == null)
			ko = behaviourControl.GetAction(typeof(KnockOut)) as KnockOut;
		
		// Ammo types in alwaysHurt are not ignored, so KnockOut still applies their damage during
		// the block.
		if (ko != null && !CheckAlwaysHurt(bullet.ammoType) /* Give the option to still hurt this guy*/)
			ko.IgnoreBullet(bullet);
		
		// No need to figure out where it's coming from.
		// Don't even begin to cut its path.
		behaviourControl.ChangeState(CharacterState.BlockAttack);
		// The block lasts until the bullet is expected to arrive, after which DealWithAttack ends
		// it if no collision did.
		blockTimer = GamePauser.time + bullet.collideLead;
	}
	private void BulletCollision(Ammo bullet)
	{
		if (!isBlock)
			return ;
		
		// If I wasn't able to circle the player,
		// try it again, only quicker
		if (!circlePlayer)
			StartCircling(true);
		else
			behaviourControl.ChangeState(CharacterState.Run, true);
	}
	
	private bool CheckAlwaysHurt(AmmoType check)
	{
		for (int i=0; i<alwaysHurt.Length; i++) {
			if (alwaysHurt[i] == check)
				return true;
		}
		return false;
	}
}
