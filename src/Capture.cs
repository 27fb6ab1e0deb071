/*
 * Lets a character cage knocked-out characters whose types appear in canCapture. Trigger enter and
 * stay events call AskToCapture, which sets a target that is down and offers the Capture option.
 * Pressing it puts the character in the Capture state, locks the target's KnockOut, plays a sound
 * and starts a timer. Once the timer passes, Update spawns the cage and records the capture.
 * LateUpdate and OnTriggerExit drop the target if it recovers or leaves the trigger.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Capture")]
public class Capture : Action 
{
    /// <summary>
    /// Character types this component may capture; when the array is empty, nothing can be
    /// captured.
    /// </summary>
    public CharacterType[] canCapture = new CharacterType[0];
    
    public AudioSource audioSource;
    public GameObject cage;
    private BehaviourControl myTarget;
    private KnockOut targetKo;
    /// <summary>
    /// Static; set only by the instance on the player's own object.
    /// </summary>
    public static Capture playerCapture;
    
    /// <summary>
    /// GamePauser time at which the cage is spawned; -1 until the first capture.
    /// </summary>
    private float captureSpawnTime = -1f;
    public float captureAnimLength = 1f;
    
    private int changeId = -1;
    
    /// <summary>
    /// Counts captures per character type through TrackCapture.
    /// </summary>
    private CaptureList _captureList = new CaptureList();
    
    public CaptureList captureList 
    {
        get { return _captureList; }
    }
    
    #region Monobehaviour functions
    
    public void Awake()
    {
        changeId = InputContext.GetChangeId();
    }
    
    public void Start()
    {
        if (PlayerMarker.player == null)
            return;
        
        if (PlayerMarker.player.gameObject != behaviourControl.gameObject)
            return;
        
        playerCapture = this; // If this is the player's capture
    }
    
    public override void Deactivate()
    {
        ClearTarget();
        base.Deactivate();
    }
    
    public void LateUpdate()
    {
        if (!CanDoAction())
            return;
        
        // A target that is no longer down is dropped. CheckKnockOut also refreshes targetKo here.
        if (myTarget != null && !CheckKnockOut(myTarget))
        {
            ClearTarget();
        }
    }
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        // The cage is spawned only after captureAnimLength has passed since the option was
        // pressed; the state goes back to Idle first.
        if (behaviourControl.state == CharacterState.Capture &&
            GamePauser.time > captureSpawnTime)
        {
            behaviourControl.ChangeState(CharacterState.Idle, true);
            
            if (myTarget == null)
            {
                ClearTarget();
                return;
            }    
            
            CaptureTarget();
            ClearTarget();
        }
    }
    
    #endregion
    
    public void CaptureTarget()
    {
        // The target must still be set, its cached KnockOut must belong to it, and it must still
        // be down; otherwise no cage is made.
        if (myTarget == null || targetKo == null)
            return;
        
        if (targetKo.behaviourControl != myTarget)
            return;

        if (!targetKo.isDown)
            return;
        
        // The cage prefab is created at the target's position and needs a CaptureCage component.
        GameObject cageObject = (GameObject)Instantiate(
            cage, myTarget.position, Quaternion.identity);
        CaptureCage captureCage = cageObject.GetComponent<CaptureCage>();
        captureCage.CaptureIt(myTarget);
        Inventory.AddItem(ItemType.Monkey);
        _captureList.TrackCapture(myTarget.characterType);
        
        // Cancels Z-targeting if it is locked on the captured character.
        if (ZTargeting.CheckTarget(myTarget.transform))
        {
            ZTargeting.CancelTargeting();
        }
    }
    
    public void ClearTarget()
    {
        myTarget = null;
        targetKo = null;
        InputContext.RemoveContextOption(changeId);
    }
    
    public void OnTriggerExit(Collider other)
    {
        if (myTarget == null)
            return;
        
        if (other.gameObject == myTarget.gameObject)
        {
            ClearTarget();
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        if (isActive) {
            // On entering the trigger, a valid character replaces any current target.
            // OnTriggerStay only fills an empty target.
            BehaviourControl bc = other.gameObject
                .GetComponent<BehaviourControl>();
            if (bc == null)
                return;
            
            AskToCapture(bc);
        }
    }
    
    public void OnTriggerStay(Collider other)
    {
        if (isActive) {
            if (myTarget != null)
                return;
            
            BehaviourControl bc = other.gameObject.GetComponent<BehaviourControl>();
            if (bc == null)
                return;
            
            AskToCapture(bc);
        }
    }
    
    public void AskToCapture(BehaviourControl victim)
    {
        if (victim == behaviourControl) // Cannot capture self
            return;
        if (behaviourControl.state == CharacterState.Capture) // Keeps the target being caged
            return;
        
        // CheckKnockOut caches the victim's KnockOut in targetKo as it checks.
        if (CheckType(victim.characterType) && CheckKnockOut(victim))
        {
            myTarget = victim;
            InputContext.ChangeContextOption(ContextButtonType.Capture, this, changeId);
        }
    }
    
    public void ContextButtonMessage(ContextButtonType pressed)
    {
        if (pressed != ContextButtonType.Capture)
            return;
        if (myTarget == null)
            return;
        
        // The KnockOut is fetched again if it is missing or belongs to another character.
        if (targetKo == null || targetKo.behaviourControl != myTarget)
        {
            targetKo = (KnockOut)myTarget.GetAction(typeof(KnockOut));
        }
        if (targetKo == null)
            return;
        
        behaviourControl.ChangeState(CharacterState.Capture, false);
        captureSpawnTime = GamePauser.time + captureAnimLength;
        targetKo.LockForBlackOut();
        
        // audioSource must be assigned, or this call throws.
        audioSource.Play();
    }
    
    private bool CheckType(CharacterType charType)
    {
        for (int i = 0; i < canCapture.Length; i++)
        {
            if (canCapture[i] == charType)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Overwrites targetKo for any character it checks, even one that isn't made the target. That
    /// is why ContextButtonMessage and CaptureTarget check which character targetKo belongs to.
    /// </summary>
    private bool CheckKnockOut(BehaviourControl character)
    {
        targetKo = (KnockOut)character.GetAction(typeof(KnockOut));
        return targetKo != null && targetKo.isDown;
    }
}
