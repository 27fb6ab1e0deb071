/*
 * Logs its own name, its root object's name, the calling method and customMessage, then pauses the
 * editor through Debug.Break, on activation and on deactivation as the two flags allow.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DebugBreak")]
public class DebugBreak : Response {
	
	public bool stopActivate = true;
	public bool stopDeactivate = true;
	
	public string customMessage = string.Empty;
	
	public override void DoThings() {
		if(!stopActivate)
			return;
		
		Log("DoThings");
	}
	
	public override void StopThings() {
		if(!stopDeactivate)
			return;
		
		Log("StopThings");
	}
	
	public void Log(string func) {
		Debug.Log("Me: " + transform.name + 
		" root: " + transform.root.name + 
		" func: " + func + 
		" cust: " + customMessage);
		
		Debug.Break();
	}
}
