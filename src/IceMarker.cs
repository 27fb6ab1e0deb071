using UnityEngine;

/// <summary>
/// An ice field: a trigger volume that makes characters inside it skid. A lower friction skids
/// longer.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/IceMarker")]
public class IceMarker : MonoBehaviour
{
	public float friction = 1f;
	
	public void OnTriggerEnter(Collider other)
	{
		MoveController mc = GetMover(other);
		if (mc != null) mc.EnterIceField(this);
	}
	
	public void OnTriggerExit(Collider other)
	{
		MoveController mc = GetMover(other);
		if (mc != null) mc.ExitIceField(this);
	}
	
	private static MoveController GetMover(Collider other)
	{
		BehaviourControl bc = other.GetComponent<BehaviourControl>();
		if (bc != null && bc.moveController != null) return bc.moveController;
		return other.GetComponent<MoveController>();
	}
}
