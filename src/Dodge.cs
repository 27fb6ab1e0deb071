/*
 * Sidesteps incoming bullets. A BulletApproach message starts a dodge unless one is already
 * running. The direction points from the character toward the bullet, flattened, and is rotated by
 * dodgeAngle to a random side; with 90° this is a pure sideways step. Update moves along it until
 * dodgeLength ends, which returns the character to Idle, or ends it at once if the character
 * falls, is knocked out or stunned.
 */
using UnityEngine;

public class Dodge : Action 
{
    private bool doDodge = false;
    
    public float dodgeAngle = 90f;
    public float dodgeLength = 2f;
    
    private Vector3 dodgeDirc = Vector3.forward;
    private float dodgeTime = -1f;
    
    public void BulletApproach(Ammo ammo)
    {
        if (doDodge) {
            return;
        }
        
        StartDodging(ammo.transform.position);
    }
    
    private void StartDodging(Vector3 pos)
    {
        doDodge = true;
        dodgeTime = GamePauser.time + dodgeLength;
        dodgeDirc = pos - behaviourControl.position;
        dodgeDirc.y = 0f;
        
        int side = Random.value > 0.5f ? 1 : -1;
        dodgeDirc = MathBits.RotateVector(dodgeDirc, dodgeAngle * side);
    }
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        if (!doDodge)
            return;
        
        if (StopDodge()) {
            doDodge = false;
            return;
        }
        
        if (dodgeTime < GamePauser.time)
        {
            doDodge = false;
            behaviourControl.ChangeState(CharacterState.Idle, false);
            return;
        }
        
        behaviourControl.moveController.MoveCharacter(dodgeDirc, true, true, true);
    }
    
    /// <summary>
    /// These states end the dodge without changing state, so the state that interrupted it stays in
    /// control.
    /// </summary>
    private bool StopDodge()
    {
        return (behaviourControl.state == CharacterState.Fall ||
                behaviourControl.state == CharacterState.KnockOut ||
                behaviourControl.state == CharacterState.KnockOutFall ||
                behaviourControl.state == CharacterState.KnockOutLand ||
                behaviourControl.state == CharacterState.KnockOutIdle ||
                behaviourControl.state == CharacterState.KnockOutGetUp ||
                behaviourControl.state == CharacterState.KnockOutBlackOut ||
                behaviourControl.state == CharacterState.BlackOut ||
                behaviourControl.state == CharacterState.Stun);
    }
}
