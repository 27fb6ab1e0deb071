/*
 * Each LateUpdate, slerps this object's rotation toward facing the follow camera's target by
 * Time.deltaTime times rotateSmooth.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Camera/CameraLookAt")]
public class CameraLookAt : Action
{	
	public FollowCamera followCamera;
	public float rotateSmooth = 10f;
	
	
	public void LateUpdate()
	{
		if(!CanDoAction())
			return;
			
		Vector3 camDirc = followCamera.target.position - transform.position;
		
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(camDirc),Time.deltaTime*rotateSmooth);
	}
}
