using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/Response")]
public class Response : MonoBehaviour {
	
	//is this response active one tick ago, 
	//literally "DID I RUN Activate()"
	public bool isActive = false;
	
	//List of triggers that need to be active
	//in, just, the, correct, order
	public Trigger[] triggers = new Trigger[0];
	
	/// <summary>
	/// Clears an array that holds only null entries, so later checks see an empty list.
	/// </summary>
	public bool hasTriggers {
		get {
			if(triggers.Length > 0) {
				for(int i = 0; i < triggers.Length; i++) {
					if(triggers[i] != null)
						return true;
				}
				triggers = new Trigger[0];
			}
			
			return false;
		}
	}
	
	//Activates or deactivates this response depending on whether
	//its triggers are active
	public virtual void FixedUpdate() {
		// Nothing activates or deactivates while the game is paused.
		if(!GamePauser.isPlaying)
			return;
		
		//if we have triggers, we have to do something about them
		if(hasTriggers) {
			//if we weren't time, and we should be, activate.
			if(!isActive && CheckTriggers()) {
				// Activates only on the rising edge, so DoThings runs once per trigger transition.
				Activate();
			}
			else if(isActive && !CheckTriggers()) {
				Deactivate();
			}
		}
	}
	
	//Runs DoThings, and sets the isActive flag to true.
	//Should be overridden by the inheriting class.
	public void Activate() {
		isActive = true;
		DoThings();
	}
	
	public void Activate(float value) {
		isActive = true;
		DoThings(value);
	}
	
	//stops all behaviour it rent
	public void Deactivate() {
		isActive = false;
		StopThings();
	}
	
	//override this to have the Response's Activate function do something
	public virtual void DoThings() { }
	
	public virtual void DoThings(float value) { }
	
	public virtual void StopThings() { }
	
	/// <summary>
	/// Null entries are skipped, but an empty array counts as not triggered.
	/// </summary>
	public virtual bool CheckTriggers() {
		//if we have none, return false
		if((triggers == null) || (triggers.Length <= 0))
			return false;
		
		//if any triggers aren't active, return false
		for(int i = 0; i < triggers.Length; i++) {
			if(triggers[i] != null)
				if(!triggers[i].isActive) {
					return false;
				}
		}
		
		//If we pass all the tests, return true
		return true;
	}
}
