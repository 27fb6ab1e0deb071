/*
 * Activates response1 and response2 in turn on successive calls.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ToggleActivation")]
public class ToggleActivation : Response
{
	public Response response1;
	public Response response2;
	private bool doOne = true;
	
	override public void DoThings()
	{
		// If response1 is missing on its turn, response2 fires instead; doOne flips either way.
		if (doOne && response1!=null) 
			response1.Activate();
		else if (response2!=null) 
			response2.Activate();
		
		doOne = !doOne;
	}
		
}
