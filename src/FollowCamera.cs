/*
 * Keeps the camera at distance from target along its current bearing, pulled in where a ray from
 * the target hits avoidLayers, with its height above the target clamped to minHeight..maxHeight.
 * Each LateUpdate it eases toward that goal by Time.deltaTime times speed and then looks straight
 * at the target. Other camera actions read target and distance from it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Camera/FollowCamera")]
public class FollowCamera : Action
{

	public Transform target;
	
	public float distance = 8f;
	public float speed = 10f;
	public float minHeight;
	public float maxHeight = 5f;
	public LayerMask avoidLayers = -1;
	
	
	public static FollowCamera use = null;

	Vector3 direction = Vector3.zero;
	Vector3 goal = Vector3.zero;
	
	Vector3 behind = Vector3.zero;

	public void Awake()
	{
		if(use != null && use != this)
		{
			Debug.LogError("There can be only one FollowCamera");
			Destroy(this);
			return;
		}
		
		use = this;
	}
	
	public void LateUpdate () {
		
		if(!CanDoAction())
			return;
		
		if(target == null || !isActive)
			return;
		
		direction = transform.position - target.position;
		
		direction.Normalize();
		
		goal = transform.position;
		
		float originDist = distance;
		
		RaycastHit hit;
		if(Physics.Raycast(target.position, direction, out hit, distance, avoidLayers)){
			originDist = hit.distance;
		}
		
		goal = target.position + direction * originDist;
		
		if(goal.y - target.position.y < minHeight) {
			goal.y = target.position.y + minHeight;
		} else if(goal.y - target.position.y > maxHeight) {
			goal.y = target.position.y + maxHeight;
		}
		
		
		// For example, speed 10 at 0.02 s covers 20% of the remaining gap each frame.
		transform.position = Vector3.Lerp(transform.position, goal, Time.deltaTime * speed);
		
		transform.LookAt(target.position);

	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawSphere(goal, 0.1f);
		if(target == null)
			return;
		
		Gizmos.color = Color.red;
		Gizmos.DrawRay(target.position, direction);
		
		Gizmos.color = Color.green;
		Gizmos.DrawRay(target.position, behind);
	}
}
