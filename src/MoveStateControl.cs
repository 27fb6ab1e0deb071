/*
 * Chooses the character's state each frame from flags MoveController sets while moving and clears
 * in its LateUpdate. Nothing happens while the action can't act, the mover is inactive or in one
 * of its hide states, or a climb runs. On the ground it picks Land, Fall when thrown, DodgeFront
 * or a move state; in the air Jump gives way to Fall once vertical velocity turns negative.
 */
using UnityEngine;

public class MoveStateControl : Action
{
	public void Update()
	{
		if (!CanDoAction()) return;
		if (!moveController.isActive) return;
		if (moveController.StateHide()) return;
		UpdateMoveState();
	}
	
	private MoveController moveController {get{return behaviourControl.moveController;}}
	
	private void UpdateMoveState()
	{		
		// either idle or character falls to the ground
		if (moveController.isClimbing)
		{
			// no state change while climbing
		}
		else if (this.behaviourControl.controller.isGrounded)
		{
			if (this.behaviourControl.state == CharacterState.Fall)
			{
				this.behaviourControl.ChangeState(CharacterState.Land);
			}
			if (this.behaviourControl.state != CharacterState.Land)
			{
				if (moveController.isThrown)
				{
					this.behaviourControl.ChangeState(CharacterState.Fall);
				}
				else if (moveController.isDodging)
				{
					this.behaviourControl.ChangeState(CharacterState.DodgeFront);
				}
				else
				{
					SetMoveState();
				}
			}
		}
		else if (this.behaviourControl.state == CharacterState.Jump)
		{
			if (this.behaviourControl.controller.velocity.y < 0f)
			{
				this.behaviourControl.ChangeState(CharacterState.Fall);
			}
		}
		else if (moveController.didJump)
		{
			this.behaviourControl.ChangeState(CharacterState.Jump);
		}
	}
 
 	private void SetMoveState()
	{
		if (!ZTargeting.CompareControl(this.behaviourControl) ||
			!ZTargeting.CheckTargeting())
		{
			// Relies on enum order: no movement gives Idle, walking gives Idle + 1 and running
			// gives Idle + 2.
			this.behaviourControl.ChangeState(CharacterState.Idle + ((moveController.didMove) ? ((!moveController.isRunning) ? 1 : 2) : 0));
		}
		else
		{
			if (!moveController.didMove)
			{
				this.behaviourControl.ChangeState(CharacterState.StrafeIdle);
			}
			else
			{
				// Input is turned into the character's own axes and the larger axis wins; for
				// local (0.7, 0, 0.7) the tie goes to the front or back branch, here StrafeFront.
				Vector3 localInput = this.behaviourControl.transform.InverseTransformDirection(moveController.lastInput);
				
				if (Mathf.Abs(localInput.x) > Mathf.Abs(localInput.z))
				{
					this.behaviourControl.ChangeState((localInput.x > 0) ? CharacterState.StrafeRight : CharacterState.StrafeLeft);
				}
				else
				{
					this.behaviourControl.ChangeState((localInput.z > 0) ? CharacterState.StrafeFront : CharacterState.StrafeBack);
				}
			}
		}
	}
}
