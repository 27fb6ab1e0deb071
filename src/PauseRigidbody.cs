/*
 * Freezes a rigidbody while paused by making it kinematic, then restores its saved velocities on
 * resume; OnResumeGame depends on wasFree being set by an earlier OnPauseGame.
 */
using UnityEngine;

public class PauseRigidbody : MonoBehaviour
{
	private bool wasFree;
	
    private Vector3 pauseVelocity = Vector3.zero;
    private Vector3 pauseAngular = Vector3.zero;
	
	public void OnPauseGame()
	{
        if (rigidbody == null) return;

        wasFree = !rigidbody.isKinematic;

        if (!rigidbody.isKinematic)
        {
            pauseVelocity = rigidbody.velocity;
            pauseAngular = rigidbody.angularVelocity;
            rigidbody.isKinematic = true;
        }
	}
	
	public void OnResumeGame()
	{
		if (rigidbody == null) return;
		
		// Bodies that were already kinematic at pause stay kinematic.
		if (wasFree) 
		{
	        rigidbody.isKinematic = false;
	        rigidbody.velocity = pauseVelocity;
	        rigidbody.angularVelocity = pauseAngular;
		}
	}
}
