/*
 * Makes an animal grow angry at the player and charge. While it is not charging, Update checks
 * line of sight and distance to the player: inside cautionRange the animal becomes angry and stops
 * Wander, and nearer rings or an elapsed anger timer start a charge. A charge waits prepareLength
 * in PrepareAttack, runs toward the point recorded at its start, hits once with a sphere cast, and
 * after attackLength returns to AngryIdle. angerTime is the timer shared by these paths, and a
 * busy player stops a charge.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Charge")]
public class Charge : Action 
{
    public Wander wander;
    public LayerMask stopsLineOfSight = -1;
    public LayerMask stopsCharge = -1;
    public LayerMask thingsToAttack = -1;
    
    private bool _isAngry = false;
    private bool _isCharging = false;
    
    private bool didAttack = false;
    
    // Config
    
    public int attackDamage = 10;
    public float attackKnockBack = 10f;
    public float attackRange = 0.75f;
    public float attackLength = 3f;
    
    // Length of time the animal will stay angry.
    public float minAngerLength = 2f;
    public float maxAngerLength = 5f;
    
    public float prepareLength = 1f;
    /// <summary>
    /// GamePauser time set to now plus maxAngerLength when anger starts and again when a charge
    /// ends.
    /// </summary>
    private float angerTime = -1f;
    private float attackTime = -1f;
    private float prepareTime = -1f;
    
    public float cautionRange = 7.5f;
    public float dangerRange = 5f;
    public float immediateRange = 2f;
    
    private Vector3 attackPoint = Vector3.zero;
    
    public bool isAngry { get { return _isAngry; } }
    public bool isCharging { get { return _isCharging; } }
    
    #region Monobehaviour Methods
    
    public void Start()
    {
        hideStates = new CharacterState[] {
            CharacterState.DodgeLeft, CharacterState.DodgeRight, 
            CharacterState.DodgeFront, CharacterState.DodgeBack,
            CharacterState.Stun
        };
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
        
        StopCharge();
        StopAngry();
        angerTime = -1f;
    }
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        if (PlayerMarker.player == null)
            return;
        
        if (!isCharging) 
        {
            Vector3 point = PlayerMarker.player.transform.position;
            float dist = Vector3.Distance(transform.position, point);
            
            // The player is unseen if any stopsLineOfSight collider lies on the ray between them,
            // or while the player is busy.
            bool canSeePoint = 
                !Physics.Raycast(transform.position, (point-transform.position), dist, stopsLineOfSight);
            if (PlayerMarker.isBusy)
                canSeePoint = false;
            
            if (isAngry) {
                Vector3 dirc = point - behaviourControl.position;
                dirc.y = 0f;
                MathBits.SmoothLookAt(behaviourControl.transform, dirc, 10f);
            }
            
            if (canSeePoint && isAngry && dist < immediateRange) {
                StartCharge(point);
            }
            else if (canSeePoint && isAngry && dist < dangerRange)
            {
                // In the danger ring the animal charges once angerTime minus minAngerLength has
                // passed. With max 5 and min 2, that is 3 seconds after anger was set.
                if (angerTime - minAngerLength < GamePauser.time)
                {
                    StartCharge(point);
                }
            }
            else if (canSeePoint && dist < cautionRange)
            {
                // In the caution ring the animal charges only when angerTime itself passes, 5
                // seconds with the defaults.
                BeAngry();
                
                // Time to attack!
                if (angerTime < GamePauser.time) {
                    StartCharge(point);
                }
            }
            else {
                // Out of sight or beyond cautionRange, anger ends and Wander resumes.
                StopAngry();
            }
        }
        else 
        {
            if (PlayerMarker.isBusy)
            {
                StopCharge();
                return;
            }
            
            DoCharge();
        }
    }
    
    #endregion
    
    public void StartCharge(Vector3 point)
    {
        // The target point is fixed at the start, so a player who moves afterwards is not
        // followed.
        attackPoint = point;
        _isCharging = true;
        didAttack = false;
        prepareTime = GamePauser.time + prepareLength;
        
        behaviourControl.ChangeState(CharacterState.PrepareAttack, false);
    }
    
    public void StopCharge()
    {
        if (!isCharging)
            return;
        
        _isCharging = false;
        // Ending a charge restarts the full anger timer.
        angerTime = GamePauser.time + maxAngerLength;
        
        behaviourControl.ChangeState(CharacterState.AngryIdle, true);
    }
    
    public void DoCharge()
    {
        if (behaviourControl.state == CharacterState.PrepareAttack)
        {
            if (prepareTime > GamePauser.time)
                return;
            
            behaviourControl.ChangeState(CharacterState.AngryIdle, true);
        }
        
        Vector3 point = attackPoint;
        // Levelled to the animal's height, so only flat distance counts.
        point.y = behaviourControl.position.y;
        float dist = Vector3.Distance(behaviourControl.position, point);
        
        if (behaviourControl.state != CharacterState.Attack && 
            dist > attackRange * 1.5f) {
            Vector3 dirc = point - behaviourControl.position;
            float movDist = behaviourControl.moveController.runSpeed * Time.deltaTime;
            // If this frame's run step would pass the target, a shortened vector of length (dist -
            // 1.5 × attackRange) / runSpeed is passed and the attack starts.
            if (movDist > dist) {
                dirc = dirc.normalized * 
                    ((dist - attackRange * 1.5f) / behaviourControl.moveController.runSpeed);
                behaviourControl.moveController.MoveCharacter(dirc, true, false, false);
                DoAttack();
            }
            else if (Physics.SphereCast(
                new Ray(behaviourControl.position + Vector3.up * attackRange -
                        transform.forward * attackRange, dirc), 
                        attackRange, attackRange * 1.5f, stopsCharge))
            {
                DoAttack();
            }
            else
            {
                behaviourControl.moveController.MoveCharacter(dirc, true, true, false);
            }
        }
        else
        {
            DoAttack();
        }
    }
    
    public void DoAttack()
    {
        // The first call enters Attack and starts the attackLength timer. didAttack allows only
        // one damage pass per charge.
        if (behaviourControl.state != CharacterState.Attack)
        {
            behaviourControl.ChangeState(CharacterState.Attack, false);
            attackTime = GamePauser.time + attackLength;
        }
        
        if (attackTime > GamePauser.time)
        {
            if (didAttack)
                return;
            
            didAttack = true;
            // The sphere starts 2 × attackRange below a point attackRange ahead and sweeps upward
            // for 2 × attackRange, so it covers a column in front of the animal.
            Vector3 point = transform.position + (transform.forward * attackRange) -
                                    (Vector3.up * attackRange * 2f);
            RaycastHit[] hits = Physics.SphereCastAll(point, attackRange, 
                                          Vector3.up, attackRange*2, thingsToAttack);
            
            if (hits.Length <= 0)
                return;
            
            CharacterAttackInfo info = new CharacterAttackInfo(
                behaviourControl.characterType, attackDamage, behaviourControl.position);
            
            for (int i = 0; i < hits.Length; i++)
            {
                // Every object hit receives the attack through BroadcastMessage; objects without a
                // CharacterAttack handler are ignored.
                hits[i].transform.BroadcastMessage("CharacterAttack", info, 
                                                   SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // Once attackLength has passed, the charge ends.
            StopCharge();
            didAttack = false;
        }
    }
    
    public void BeAngry()
    {
        if (isAngry)
            return;
        
        _isAngry = true;
        angerTime = GamePauser.time + maxAngerLength;
        
        behaviourControl.ChangeState(CharacterState.AngryIdle, false);
        wander.Deactivate();
    }
    
    public void StopAngry()
    {
        if (!isAngry)
            return;
        
        _isAngry = false;
        
        behaviourControl.ChangeState(CharacterState.Idle, true);
        wander.Activate();
    }
}
