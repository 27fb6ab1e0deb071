using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Sticky")]
public class Sticky : MonoBehaviour 
{
	private Vector3 moveDelta = Vector3.zero;
	private Vector3 lastPosition = Vector3.zero;
	
	public void Awake()
	{
		lastPosition = transform.position;
	}
	
	public void OnTriggerStay(Collider other)
	{
		// Non-kinematic bodies and PlatformSticky riders are carried by the platform's last movement.
		if ((other.attachedRigidbody!=null) && (!other.attachedRigidbody.isKinematic))
		{
			other.transform.position += moveDelta;
		}
		else
		{
			if (other.gameObject.GetComponent<PlatformSticky>() == null) return;
			other.transform.position += moveDelta;
		}
	}
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) return;
		
		// The delta is measured once per physics step, so each step's riders get only the motion
		// since the step before.
		moveDelta = transform.position-lastPosition;
		lastPosition = transform.position;
	}
}
