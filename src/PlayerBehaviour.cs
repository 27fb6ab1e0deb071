/*
 * The player's BehaviourControl, adding a reference to its WhiteOut health action.
 */
using UnityEngine;
	
[AddComponentMenu("Banonkey/Behaviour/PlayerBehaviour")]
public class PlayerBehaviour : BehaviourControl {
	public WhiteOut whiteOut;
}
