/*
 * Moves a flying character through its CharacterController. Input is speed-scaled and blended into
 * the current motion by GetIceSkid, unless a pending throw replaces the motion. Gravity
 * accumulates in y, and repelForce is applied once and then cleared. The character turns toward
 * its flat motion, or toward the Z-target when targeting.
 */
using UnityEngine;

public class FlyController:MoveController
{
	
	public override void MoveCharacter(Vector3 input, bool run = false, bool normalizeInput = true, bool dodge = false)
	{
		_didMove = true;
		
		if(normalizeInput)
		{
			input.Normalize();
		}
		
		_lastInput = input;
		
		if(doThrow)
		{
			doThrow = false;
			_isThrown = true;
			_moveDirection = throwDirec;
		}
		else
		{
			_moveDirection = GetIceSkid(_moveDirection, input*(run?runSpeed:walkSpeed));
			_isDodging = dodge;
			if(!dodge)
			{
				// A false run keeps the previous value, so this method can set running but never
				// clears it.
				_isRunning = run?run:_isRunning;
			}
		}
		
		_moveDirection.y -= gravity*Time.deltaTime;
		
		behaviourControl.controller.Move((_moveDirection+repelForce)*Time.deltaTime);
		repelForce = Vector3.zero;
		
		Vector3 rotDirec = new Vector3(_moveDirection.x, 0, _moveDirection.z);
		if(ZTargeting.CompareControl(behaviourControl) && ZTargeting.CheckTargeting())
		{
			rotDirec = ZTargeting.GetTargetPos()-behaviourControl.position;
			rotDirec.y = 0;
		}
		
		MathBits.SmoothLookAt (behaviourControl.transform, rotDirec, 10.0f);
	}
}
