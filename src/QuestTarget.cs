/*
 * Complete once each assigned trigger and response is active, or at once if neither is set; the
 * result then stays latched.
 */
using UnityEngine;

[System.Serializable]
public class QuestTarget {
	private bool _isComplete;
	public bool isComplete { get { return CheckComplete(); } }
	
	public Trigger targetTrigger;
	public Response targetResponse;
	
	public bool CheckComplete() {
		if (_isComplete) return _isComplete;
		
		if (targetTrigger != null && !targetTrigger.isActive) return false;
		if (targetResponse != null && !targetResponse.isActive) return false;
		
		return _isComplete = true;
	}
}
