/*
 * Pushes movers in the container away from a repel point each unpaused frame while active, the
 * point defaulting to this transform.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/RepelInContainer")]
public class RepelInContainer : InContainer 
{
	public Transform repelPoint = null;
	public float strength = 4f;
	
	public void Awake()
	{
		if (repelPoint == null)
		{
			repelPoint = transform;
		}
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		if (!isActive) return;
		
		for (int i = 0; i < targets.Length; i++)
		{
			MoveController mc = targets[i].GetComponentInChildren<MoveController>();
			
			if (mc != null)
			{
				RepelTarget(mc);
			}
		}
	}
	
	private void RepelTarget(MoveController mc)
	{
		Vector3 forceDir = mc.behaviourControl.position - repelPoint.position;
		
		// The push is only horizontal, and objects within 0.1 units of the point get none because
		// they have no usable direction.
		forceDir.y = 0f;
		
		if (forceDir.sqrMagnitude < 0.01f) 
		{
			return;
		}
		
		mc.AddRepelForce(forceDir.normalized*strength);
	}
}
