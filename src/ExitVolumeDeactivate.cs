/*
 * When a collider leaves this volume, sends deactivation to the responses, or activation if
 * sendDeactivate is off. The tag is matched on the rigidbody first, then on the collider.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/ExitVolumeDeactivate")]
public class ExitVolumeDeactivate : Trigger 
{
	public string activateTag = string.Empty;
	public bool sendDeactivate = true;
	
	public void OnTriggerExit(Collider other)
	{
		// An empty tag matches everything. DeactivateResponses still does nothing when toggle is
		// off.
		if ((other.attachedRigidbody != null) && (other.attachedRigidbody.tag == activateTag)) 
			SendAction();
		else if (other.tag == activateTag)
			SendAction();
		else if (activateTag.Length == 0)
			SendAction();
	}
	
	private void SendAction()
	{
		if (sendDeactivate)
			DeactivateResponses();
		else
			ActivateResponses();
	}
}
