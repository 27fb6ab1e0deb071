/*
 * On activation, starts the listed responses, then activates the conversation, then sends it a
 * context message with its own changeTo value.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/StartConversation")]
public class StartConversation : Response
{
	public ConversationTree conversation;
	public Response[] responsesToStart = new Response[0];
	
	override public void DoThings()
	{
		ActivateResponses();
		// Requires conversation to be assigned.
		conversation.Activate();
		conversation.ContextButtonMessage(conversation.changeTo);
	}
	
	/// <summary>
	/// Null entries in responsesToStart are skipped.
	/// </summary>
	private void ActivateResponses()
	{
		for (int i = 0; i < responsesToStart.Length; i++)
			if (responsesToStart[i]!=null)
				responsesToStart[i].Activate();
	}
}
