/*
 * Makes the character bounce on each landing once pogo mode is started, checking each LateUpdate
 * while the game plays.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Equipment/PogoStick")]
public class PogoStick : MonoBehaviour
{
	public PlayerBehaviour playerBehaviour;
	public MoveController moveController;

	public int maxBounces = 5;
	public float initialBounce = 5.0f;
	
	private bool _isPogo = false;
	
	public bool isPogo
	{
		get{return _isPogo;}
	}
	
	public void LateUpdate()
	{
		if (!GamePauser.isPlaying) {return;}
		
		if (isPogo)
		{
			DoPogo();
		}
	}
	
	public void StartPogo()
	{
		if (!isPogo)
		{
			_isPogo = true;
		}
	}
	
	public void StopPogo()
	{
		_isPogo = false;
	}
	
	private int bounces = 0;
	
	// Each landing bounces again, lower each time, until maxBounces are spent.
	public void DoPogo()
	{
		if (!moveController.behaviourControl.controller.isGrounded) return;
		if (bounces >= maxBounces)
		{
			bounces = 0;
			StopPogo();
			return;
		}
		Vector3 bounce = moveController.moveDirection;
		// With initialBounce 5 and maxBounces 5 the heights run 5, 4, 3, 2, 1; the next landing
		// then ends pogo and resets the count.
		bounce.y = initialBounce * (maxBounces - bounces) / maxBounces;
		moveController.Throw(bounce);
		bounces++;
	}
}
