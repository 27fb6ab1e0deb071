using UnityEngine;

/// <summary>
/// Marks something that can be locked onto. Parts of a multi-part target point at it through
/// parent, so the whole is listed once.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/TargetMarker")]
public class TargetMarker : MonoBehaviour
{
	public TargetMarker parent;
	public bool hasParent { get { return parent != null; } }
	
	// Targets sort by priority over distance, highest first.
	public float priority = 1f;
	// Offsets from the pivot in world axes: the aim point and the ground indicator.
	public Vector3 targetOffset = Vector3.up;
	public Vector3 indicatorOffset = Vector3.zero;
	// Which target info pages to show; Unknown falls back to the character's own type.
	public CharacterType infoType = CharacterType.Unknown;
	
	public virtual Vector3 GetTargetPosition()
	{
		return transform.position + targetOffset;
	}
	
	public virtual Vector3 GetIndicatorPosition()
	{
		return transform.position + indicatorOffset;
	}
	
	public float GetPriority()
	{
		return priority;
	}
	
	public CharacterType GetInfoType()
	{
		if (infoType != CharacterType.Unknown) return infoType;
		BehaviourControl bc = GetComponent<BehaviourControl>();
		return bc != null ? bc.characterType : CharacterType.Unknown;
	}
}
