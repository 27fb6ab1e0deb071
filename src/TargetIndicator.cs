/*
 * Each LateUpdate, drops every listed bone onto the ground beneath it, raised by groundPadding, or
 * to this object's height when no ground is found.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/TargetIndicator")]
public class TargetIndicator : MonoBehaviour
{
	public Transform[] bones = new Transform[0];
	
	public float maxOffset = 5.0f;
	public float groundPadding = 0.2f;
	public LayerMask layerMask = -1;

	public void LateUpdate()
	{	
		if (!GamePauser.isPlaying) {return;}
		
		UpdateBones();
	}
	
	public void UpdateBones()
	{
		for (int i = 0; i < bones.Length; ++i)
		{
			if (bones[i] == null) {continue;}
			
			SetBonePosition(bones[i]);
		}
	}
	
	public void SetBonePosition(Transform bone)
	{
		Vector3 pos = bone.position;
		pos.y = transform.position.y + maxOffset;
		
		RaycastHit rh;
		// The ray starts maxOffset above this object and runs twice that far down, so a value of 5
		// covers from 5 above to 5 below.
		if (Physics.Raycast(pos, Vector3.up * -1, out rh, maxOffset * 2, layerMask.value))
		{
			bone.position = rh.point + Vector3.up * groundPadding;
		}
		else
		{
			pos.y = transform.position.y;
			bone.position = pos;
		}
	}
}
