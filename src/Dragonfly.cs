/*
 * Flying enemy that hovers flyHeight above its spawn point and wanders within flyRange of it.
 * Within dangerRange of a player who isn't busy it flies at the player, and inside attackRange it
 * starts a timed attack that poisons each object it touches once. Bullets lower its health unless
 * their type is listed in noDamage; at zero it stops moving, falls and is destroyed below its
 * spawn height. A static counter tracks live dragonflies against a cap of 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dragonfly : Action
{
    #region Static functions
    
    /// <summary>
    /// Shared by all dragonflies: it goes up in Start and down in OnDestroy, and never below 0.
    /// </summary>
    private static int _flyCount = 0;
    public static int flyCount { get { return _flyCount; } }
    
    public static int maxFly { get { return 3; } }
    
    public static bool tooManyFlys { get { return flyCount >= maxFly; } }
    
    #endregion
    
    // When in run state, the dragonfly will attack the player!
    public float attackHeight = 1.5f;
    // Otherwise, it will fly around in a defined area
    public float flyHeight = 4f;
    public float flyRange = 5f;
    // If player gets too close, dragon fly will dart at player
    public float dangerRange = 8f;
    public float attackRange = 2.5f;
    // When dying, the fly will fall to the ground
    public float fallSpeed = 5f;
    // It will fall until it hits the ground.
    
    private Vector3 flyCenter = Vector3.zero;
    private Vector3 flyDirc = Vector3.forward;
    /// <summary>
    /// Largest random turn, in degrees, applied when a new direction toward the center is picked.
    /// </summary>
    private float flyAngle = 20f;
    
    public float health = 30f;
    public float attackLength = 1f;
    private float timer = -1f;
    public int attackDamage = 5;
    public LayerMask attackLayer = -1;
    
    public float poisonStrength = 5f;
    public float poisonLength = 5f;
    
    /// <summary>
    /// Transforms already hit during the current attack, so each one is hit only once per attack.
    /// </summary>
    private List<Transform> alreadyAttacked = new List<Transform>();
    
    public AmmoType[] noDamage = new AmmoType[0];
    
    public bool isRun { get { return behaviourControl.state == CharacterState.Run; } }
    public bool isWalk { get { return behaviourControl.state == CharacterState.Walk; } }
    public bool isAttack { get { return behaviourControl.state == CharacterState.Attack; } }
    public bool isKnockOut { get { return behaviourControl.state == CharacterState.KnockOut; } }
    public bool isIdle { get { return behaviourControl.state == CharacterState.Idle; } }
    
    public MoveController moveController { get { return behaviourControl.moveController; } }
    
    #region Monobehaviour Functions
    
    public void Start()
    {
        // The spawn point becomes the center of the flight area, and the fly is lifted flyHeight
        // above it.
        flyCenter = behaviourControl.position;
        behaviourControl.position = flyCenter + Vector3.up * flyHeight;
        _flyCount++;
    }
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        // Idle is never kept; it turns into Walk at once.
        if (isIdle)
            behaviourControl.ChangeState(CharacterState.Walk, false);
        
        if (isRun || isWalk)
        {
            FlyAround();
        }
        else if (isAttack)
        {
            DoAttack();
        }
        else if (isKnockOut)
        {
            DoDeath();
        }
    }
    
    #endregion
    
    private void FlyAround()
    {
        // Flat distance, or infinity with no player, which leads to the wandering branch.
        float playerDist = (PlayerMarker.player == null ? float.PositiveInfinity :
            MathBits.GetFlatDistance(behaviourControl.position, PlayerMarker.player.transform.position));
        
        if (playerDist < dangerRange && !PlayerMarker.isBusy)
        {
            if (playerDist < attackRange)
            {
                StartAttack();
            }
            else
            {
                behaviourControl.ChangeState(CharacterState.Run, false);
                Vector3 goTo = PlayerMarker.player.transform.position + 
                    Vector3.up * attackHeight;
                Vector3 dirc = goTo - behaviourControl.position;
                moveController.MoveCharacter(dirc, true, true, false);
            }
        }
        else
        {
            float dist = MathBits.GetFlatDistance(behaviourControl.position, flyCenter);
            if (dist > flyRange) {
                PickNewFlyDirc();
            }
            
            behaviourControl.ChangeState(CharacterState.Walk, false);
            // Aims ahead along flyDirc at a fixed height of flyCenter.y plus flyHeight, which
            // brings the fly back to that height.
            Vector3 goTo = behaviourControl.position + (flyDirc * flyHeight);
            goTo.y = flyCenter.y + flyHeight;
            Vector3 dirc = goTo - behaviourControl.position;
            moveController.MoveCharacter(dirc, false, true, false);
        }
    }
    
    private void DoAttack()
    {
        CharacterController control = behaviourControl.controller;
        Vector3 point = 
            behaviourControl.transform.TransformPoint(behaviourControl.controller.center);
        // Sweeps a sphere of the controller's radius 1 unit forward from the controller's center
        // in world space.
        RaycastHit[] hits = Physics.SphereCastAll(point, control.radius, 
                                                  behaviourControl.forward, 1f, attackLayer);
        
        if (hits.Length > 0) {
            CharacterAttackInfo attack = 
                new CharacterAttackInfo(behaviourControl.characterType, attackDamage,
                                        behaviourControl.position);
            attack.DoPoison(poisonStrength, poisonLength);
            for (int i = 0; i < hits.Length; i++)
            {
                if (alreadyAttacked.Contains(hits[i].transform))
                    continue;
                hits[i].transform.gameObject.BroadcastMessage("CharacterAttack", attack,
                        SendMessageOptions.DontRequireReceiver);
                alreadyAttacked.Add(hits[i].transform);
            }
        }
        
        // The fly keeps going straight during the attack; flyDirc follows forward, so wandering
        // continues from that heading.
        flyDirc = behaviourControl.forward;
        moveController.MoveCharacter(behaviourControl.forward, true, true, false);
        // The attack ends when its timer runs out or the player becomes busy, and the hit list is
        // cleared for the next attack.
        if (timer < GamePauser.time || PlayerMarker.isBusy)
        {
            behaviourControl.ChangeState(CharacterState.Run, true);
            alreadyAttacked.Clear();
        }
    }
    
    private void StartAttack()
    {
        alreadyAttacked = new List<Transform>();
        
        behaviourControl.ChangeState(CharacterState.Attack, false);
        timer = GamePauser.time + attackLength;
    }
    
    /// <summary>
    /// The heading changes only when it is more than flyAngle away from the direction back to the
    /// center. The new heading is that direction turned by a random angle; with flyAngle 20 the
    /// turn is anywhere from -20° to 20°.
    /// </summary>
    private void PickNewFlyDirc()
    {
        Vector3 dirc = flyCenter - behaviourControl.position;
        dirc.y = 0f;
        if (Vector3.Angle(dirc, flyDirc) > flyAngle) {
            flyDirc = MathBits.RotateVector(dirc, Random.Range(-flyAngle, flyAngle)).normalized;
        }
    }
    
    private void DoDeath()
    {
        // Falls at fallSpeed per second and is destroyed once it drops below the spawn height.
        behaviourControl.position = behaviourControl.position - (Vector3.up * fallSpeed * Time.deltaTime);
        if (behaviourControl.position.y < flyCenter.y)
        {
            Destroy(behaviourControl.gameObject);
        }
    }
    
    public void BulletCollision(Ammo bullet)
    {
        // Listed ammo types do no damage.
        if (CheckBulletType(bullet.ammoType))
        {
            return;
        }
        
        health -= bullet.damage;
        if (health <= 0f)
        {
            // At zero health, movement is switched off and KnockOut starts the fall in DoDeath.
            moveController.Deactivate();
            behaviourControl.ChangeState(CharacterState.KnockOut, true);
        }
    }
    
    private bool CheckBulletType(AmmoType at)
    {
        for (int i = 0; i < noDamage.Length; i++)
        {
            if (noDamage[i] == at)
                return true;
        }
        return false;
    }
    
    public void OnDestroy()
    {
        _flyCount = (_flyCount > 0 ? _flyCount - 1 : 0);
    }
}
