/*
 * Fires the responses when a conversation ends with an exit code matching waitingForCode, at most
 * once if oneShot is set.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/ConversationEnded")]
public class ConversationEnded : Trigger
{
	public string waitingForCode = "0000";
	
	public void EndedConversation(ConversationTree tree)
	{
		if (oneShot && didFire) return;
		if (tree == null) return;
		
		// Empty and "0000" both count as no code, so a tree ending with "" matches a trigger
		// waiting for "0000".
		bool treeClean = tree.lastExitCode.Length <= 0 || tree.lastExitCode == "0000";
		bool myClean = waitingForCode.Length <= 0 || waitingForCode == "0000";
		
		if (treeClean && myClean)
		{
			ActivateResponses();
			isActive = didFire = true;
		}
		else if (waitingForCode == tree.lastExitCode)
		{
			ActivateResponses();
			isActive = didFire = true;
		}
	}
}
