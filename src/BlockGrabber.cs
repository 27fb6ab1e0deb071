/*
 * Lets a grounded character grab, push, pull and climb onto push blocks. Each frame Update first
 * runs PushBlock, which drives a block already held, then WantBlockGrab, which casts a ray ahead
 * while the character is idle, walking or running and offers a Grab or Climb context option
 * through InputContext. ContextButtonMessage handles the pressed option: it grabs, releases or
 * starts a climb. A push or pull moves block and character together by minBlockMove and then snaps
 * both to exact end positions. lastBlock, lastNormal and changeId are shared by all of these
 * steps.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/BlockGrabber")]
public class BlockGrabber : Action 
{
    /// <summary>
    /// The PushBlock under the latest ray hit, or null when nothing is ahead; PushBlock() and
    /// GetPushDirection dereference it without a null check.
    /// </summary>
    private PushBlock lastBlock;
    public float leadDistance = 0.6f;
    public float grabAngle = 40f;
    public float pushSpeed = 2f;
    
    /// <summary>
    /// Id from InputContext under which this component adds, replaces and removes its one context
    /// option.
    /// </summary>
    private int changeId = -1;
    
    /// <summary>
    /// None while the block is only held; Push or Pull while a one-step move is running. It also
    /// sets the sign returned by GetPushDirection.
    /// </summary>
    private BlockPushState pushState = BlockPushState.None;
    /// <summary>
    /// Normal of the block face that was hit last; the character turns to face its negation.
    /// </summary>
    private Vector3 _lastNormal = Vector3.zero;
    
    /// <summary>
    /// Block and character positions when a move starts, used to measure the distance moved and to
    /// snap the end positions.
    /// </summary>
    private Vector3 blockStart = Vector3.zero;
    private Vector3 charStart = Vector3.zero;
    
    public float cameraDistance = 4f;
    
    public LayerMask blocksClimb = -1;
    
    /// <summary>
    /// Static and shared by every instance; stays -1 until some Awake looks up the "PushBlock"
    /// layer.
    /// </summary>
    public static int blockLayer = -1;
    /// <summary>
    /// Block height in world units, added to the block's y to find its top surface for climbing.
    /// </summary>
    public static int blockSize = 3;
    
    /// <summary>
    /// Length of one push or pull step.
    /// </summary>
    public static float minBlockMove = 1f;
    public static float characterSize = 1.2f;
    
    public Vector3 lastNormal { get { return _lastNormal; } }
    
    public LayerMask blockGrabMask = -1;
    
    #region Monobehaviour functions
    
    public void Awake()
    {
        changeId = InputContext.GetChangeId();
        blockLayer = LayerMask.NameToLayer("PushBlock");
    }
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        // Each of these calls returns early unless the character is in its own group of states.
        PushBlock();
        WantBlockGrab();
    }
    
    #endregion
    
    #region Push block
    
    private void PushBlock()
    {
        if (behaviourControl.state != CharacterState.BlockIdle && 
            behaviourControl.state != CharacterState.BlockPush && 
            behaviourControl.state != CharacterState.BlockPull)
        {
            return;
        }
        
        // Keeps the character turning toward the held face while it holds, pushes or pulls.
        MathBits.SmoothLookAt(behaviourControl.transform, -lastNormal, 10f);
        
        if (pushState == BlockPushState.None)
        {
            Vector3 inp;
            InputMovePad.GetInput(out inp);
            // With grabAngle 40, input within 40° of forward starts a push, input more than 140°
            // away starts a pull, and anything in between does nothing.
            float angle = Vector3.Angle(inp, behaviourControl.forward);
            if (angle < grabAngle)
            {
                StartPush();
            }
            else if (angle > 180f-grabAngle)
            {
                StartPull();
            }
        }
        else
        {
            Vector3 move = GetPushDirection();
            Vector3 moveVector = move * pushSpeed * Time.deltaTime;
            
            // Distance still to go in this step. For example, with minBlockMove 1 and pushSpeed 2
            // at 60 fps each frame moves about 0.033, so after 0.98 only 0.02 is left and the move
            // finishes.
            float distMoveLeft = minBlockMove - Vector3.Distance(charStart, behaviourControl.position);
            // Squares are compared so that no square root is needed. While the distance left is
            // larger than this frame's step, block and character keep moving; otherwise the step
            // ends with a snap.
            if (distMoveLeft * distMoveLeft > moveVector.sqrMagnitude)
            {
                // The character moves only if the block accepted the move; a blocked block ends
                // the step.
                if (lastBlock.Move(moveVector))
                {
                    behaviourControl.transform.position += moveVector;
                }
                else
                {
                    StopPush();
                }
            }
            else
            {
                StopPush();
                // Snapping to an exact offset of minBlockMove stops per-frame error from adding
                // up. The character follows only if the block accepts the position.
                if (lastBlock.SetPosition(blockStart + move * minBlockMove))
                {
                    behaviourControl.transform.position = charStart + move * minBlockMove;
                }
            }
        }
        
        // Release is offered only between moves. While a move runs the option is removed, so a
        // move can't be interrupted by releasing.
        if (pushState == BlockPushState.None)
        {
            InputContext.ChangeContextOption(ContextButtonType.Release, this, changeId);
            // If there is no ground under the character, it lets go and falls.
            if (!behaviourControl.moveController.CheckBelow())
            {
                ReleaseBlock();
                behaviourControl.ChangeState(CharacterState.Fall, false);
            }
        }
        else {
            InputContext.RemoveContextOption(changeId);
        }
    }
    
	private void StartPush()
    {
        behaviourControl.ChangeState(CharacterState.BlockPush, false);
        pushState = BlockPushState.Push;
        StartMoveBlock();
    }
    
    private void StartPull()
    {
        behaviourControl.ChangeState(CharacterState.BlockPull, false);
        pushState = BlockPushState.Pull;
        StartMoveBlock();
    }
    
    private void StartMoveBlock()
    {
        // pushState has to be set before this runs, because GetPushDirection reads it for the
        // sign.
        blockStart = lastBlock.transform.position;
        charStart = behaviourControl.position;
        // If the block refuses to start, the state goes straight back to BlockIdle.
        if (!lastBlock.StartPushing(GetPushDirection(), minBlockMove))
        {
            StopPush();
        }
    }
    
    private void StopPush()
    {
        behaviourControl.ChangeState(CharacterState.BlockIdle, false);
        pushState = BlockPushState.None;
    }
    
    /// <summary>
    /// Snaps the character's flat forward to the nearest local axis of the block. For example, a
    /// local direction (0.8, 0, -0.3) has |x| &gt; |z|, so it becomes the block's +right in world
    /// space. The result is negated for a pull.
    /// </summary>
    public Vector3 GetPushDirection()
    {
        Vector3 move = behaviourControl.forward;
        move.y = 0f;
        move = lastBlock.transform.InverseTransformDirection(move);
        if (Mathf.Abs(move.x) > Mathf.Abs(move.z))
        {
            move = Vector3.right * Mathf.Sign(move.x);
        }
        else
        {
            move = Vector3.forward * Mathf.Sign(move.z);
        }
        move = lastBlock.transform.TransformDirection(move);
        return move * (pushState == BlockPushState.Push ? 1 : -1);
    }
    
    #endregion
    
    private void WantBlockGrab()
    {
        if (behaviourControl.state != CharacterState.Idle && 
            behaviourControl.state != CharacterState.Walk && 
            behaviourControl.state != CharacterState.Run)
        {
            return;
        }
        
        RaycastHit hit;
        // The ray starts at this transform, goes forward for leadDistance, is filtered by
        // blockGrabMask and is cast only while the controller is grounded.
        if (behaviourControl.controller.isGrounded && 
            Physics.Raycast(transform.position, transform.forward, out hit, leadDistance, blockGrabMask))
        {
            // GetComponent runs only when the hit object differs from the cached block.
            if (lastBlock == null || hit.transform != lastBlock.transform)
            {
                lastBlock = hit.transform.gameObject.GetComponent<PushBlock>();
                // An object hit without a PushBlock gives no option.
                if (lastBlock == null)
                {
                    InputContext.RemoveContextOption(changeId);
                    return;
                }
            }
            
            _lastNormal = hit.normal;
            
            // The hit must be on the block layer, and the face normal must be within grabAngle of
            // the character's backward direction, which means the character faces the face
            // squarely enough.
            if (hit.transform.gameObject.layer == blockLayer &&
                Vector3.Angle(hit.normal, -transform.forward) < grabAngle)
            {
                InteractWithBlock();
            }
        }
        else {
            // With nothing ahead, the option is cleared and the cached block is forgotten.
            InputContext.RemoveContextOption(changeId);
            lastBlock = null;
        }
    }
    
    /// <summary>
    /// Idle offers Grab. Walk or Run offers Climb when CanClimb passes, otherwise Grab.
    /// </summary>
    private void InteractWithBlock()
    {
        ContextButtonType newCont = ContextButtonType.Unknown;
        if (behaviourControl.state == CharacterState.Idle)
        {
            newCont = ContextButtonType.Grab;
        }
        else if (behaviourControl.state == CharacterState.Walk ||
                 behaviourControl.state == CharacterState.Run)
        {
            if (CanClimb())
            {
                newCont = ContextButtonType.Climb;
            }
            else {
                newCont = ContextButtonType.Grab;
            }
        }
        
        if (newCont != ContextButtonType.Unknown)
        {
            InputContext.ChangeContextOption(newCont, this, changeId);
        }
        else
        {
            InputContext.RemoveContextOption(changeId);    
        }
    }
    
    /// <summary>
    /// Fails if the block's base is more than 0.1 above the character's feet, if a blocksClimb ray
    /// straight up from the character reaches the block top plus cheight, or if a ray of cheight
    /// going up from the block top, one checkWallLead past the face, hits anything. Example: block
    /// and character at y 0 with blockSize 3 give a first ray of 5.3.
    /// </summary>
    public bool CanClimb()
    {
        if (lastBlock == null) {
            return false;
        }
        
        if ((lastBlock.transform.position.y - 0.1f) > behaviourControl.position.y)
        {
            return false;
        }
        
        float cheight = 2.3f;
        Vector3 pos = behaviourControl.position;
        
        if (Physics.Raycast(pos, Vector3.up, 
                            (lastBlock.transform.position.y + blockSize) - 
                                behaviourControl.position.y + cheight, 
                            blocksClimb))
        {
            return false;
        }
        
        pos = behaviourControl.position + -lastNormal * behaviourControl.moveController.checkWallLead;
        pos.y = lastBlock.transform.position.y + blockSize;
        // This ray takes no mask, so the default raycast layers apply.
        return !Physics.Raycast(pos, Vector3.up, cheight);
    }
    
    public void ContextButtonMessage(ContextButtonType but)
    {
        if (lastBlock == null)
            return;
        
        // Any pressed option cancels a push or pull that is under way.
        pushState = BlockPushState.None;
        if (but == ContextButtonType.Grab)
        {
            GrabBlock();
        }
        else if (but == ContextButtonType.Release)
        {
            ReleaseBlock();
        }
        else if (but == ContextButtonType.Climb)
        {
            // The climb target is one checkWallLead past the face and 0.1 above the block's top.
            Vector3 pos = behaviourControl.position + -lastNormal * 
                                behaviourControl.moveController.checkWallLead;
            pos.y = lastBlock.transform.position.y + blockSize + 0.1f;
            behaviourControl.moveController.StartClimb(pos, lastNormal);
            ZTargeting.CancelTargeting();
        }
    }
    
    public void GrabBlock()
    {
        if (lastBlock == null)
            return;
        
        lastBlock.StartGrabbing(this);
        behaviourControl.ChangeState(CharacterState.BlockIdle, false);
    }
    
    /// <summary>
    /// Always clears the option and returns the character to Idle, even when no block is held.
    /// </summary>
    public void ReleaseBlock()
    {
        if (lastBlock != null)
            lastBlock.StopGrabbing();
        InputContext.RemoveContextOption(changeId);
        
        behaviourControl.ChangeState(CharacterState.Idle, false);
    }
}
