/*
 * Sidesteps the camera when a sphere of comfortRadius, cast forward as far as the follow camera's
 * distance, hits dodgeLayer geometry. The step runs along the camera's right axis, away from the
 * side of the hit, at dodgeSpeed per second. When the hit lies within comfortRadius of the target
 * horizontally, the camera only moves if a ray toward the target is blocked.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Camera/DodgeCamera")]
public class DodgeCamera : Action
{
	public FollowCamera followCamera;
	public LayerMask dodgeLayer;
	public float comfortRadius = 1.5f;
	public float dodgeSpeed = 5f;
	
	
	/// <summary>
	/// Cast reach is the follow camera's distance.
	/// </summary>
	public float castDistance { get { return followCamera.distance; } }
	
	public void Update()
	{
		if(!CanDoAction())
			return;
			
		RaycastHit hit;
		if(CheckRaycast(out hit))
		{
			Debug.DrawLine(transform.position, hit.point);
			Dodge (hit);
		}
	}
	
	public bool CheckRaycast (out RaycastHit hit)
	{
		return (Physics.SphereCast(transform.position, comfortRadius, transform.forward, out hit, castDistance, dodgeLayer));
	}
	
	public void Dodge(RaycastHit hit)
	{
		// Sign of the hit's local x, where +1 means right of view (zero counts as right); the move
		// uses -side to step away from it.
		float side = Mathf.Sign(transform.InverseTransformPoint(hit.point).x);
		
		Vector3 targetPos = new Vector3(followCamera.target.position.x, transform.position.y, followCamera.target.position.z);
		Vector3 hitPos    = new Vector3(hit.point.x, transform.position.y, hit.point.z           );
		
		if(Vector3.Distance(hitPos, targetPos) > comfortRadius) {
			transform.position = transform.position + (transform.right * -side * dodgeSpeed * Time.deltaTime);
		} else {
			RaycastHit newHit;
			if(Physics.Raycast(transform.position, followCamera.target.position - transform.position, out newHit, castDistance, dodgeLayer))
			{
				transform.position = transform.position + (transform.right * -side * dodgeSpeed * Time.deltaTime);
			}
		}
	}
}
