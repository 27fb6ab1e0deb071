using UnityEngine;

///this response activates a random response in the responses array.
///
///Activates it on the start of this object. Deactivates it on
///the end of this object.
[AddComponentMenu("Elsatia/Interaction/Responses/ActivateRandom")]
public class ActivateRandom : Response {
	///responses the/a random response of this array will be activated.
	public Response[] responses = new Response[0];
	private int picked;
		
	/// <summary>
	/// A null slot chosen at random means nothing is activated this time.
	/// </summary>
	public override void DoThings() {
		if(responses.Length <= 0)
			return;
		
		int index = picked = GetRandom();
		
		if(responses[index] == null)
			return;
		
		responses[index].Activate();
	}
	
	/// <summary>
	/// Stops the response DoThings picked.
	/// </summary>
	public override void StopThings() {
		if(responses.Length <= 0)
			return;
		
		int index = picked;
		
		if(responses[index] == null)
			return;
		
		responses[index].Deactivate();
	}
	
	private int GetRandom() {
		// Spreads the range over length*1000 and takes the remainder, giving an index from 0 to
		// length-1. With 3 responses, Range gives 0..2999 and the result is 0..2.
		return UnityEngine.Random.Range(0, responses.Length * 1000) % responses.Length;
	}
}
