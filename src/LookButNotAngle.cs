/*
 * While playing, each LateUpdate zeroes the object's pitch and roll and keeps only its yaw.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Camera/LookButNotAngle")]
public class LookButNotAngle : MonoBehaviour
{	
	public void LateUpdate()
	{
		if(!GamePauser.isPlaying)
			return;
			
		Vector3 newAngle = transform.eulerAngles;
		newAngle.x = newAngle.z = 0f;
		
		transform.eulerAngles = newAngle;
	}
}
