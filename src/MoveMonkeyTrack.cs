/*
 * Pairs a character with position and progress values; speed is its MoveController's walk speed
 * when GetAction finds one, else 1.
 */
using UnityEngine;

public class MoveMonkeyTrack {
	public BehaviourControl behaviourControl;
	public int position = 0;
	public float progress = 0.0f;
	public float speed = 1.0f;
	public MoveMonkeyTrack(BehaviourControl bc) {
		behaviourControl = bc;
		MoveController moveCon = (MoveController)bc.GetAction(typeof(MoveController));
		if (moveCon != null) speed = moveCon.walkSpeed;
	}
}
