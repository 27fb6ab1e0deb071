/*
 * Destroys a target object once delay seconds of GamePauser.time have passed, checked each Update
 * while the game is playing.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DestroyItem")]
public class DestroyItem : Response {
	
	public Object target;
	public float delay = 0f;
	
	private bool doDestroy = false;
	private float destroyTime = -1f;
	// Use this for initialization
	public void Awake() {
		// Defaulting to this means an unset target removes just this component, not its
		// GameObject.
		if(target == null)
			target = this;
	}
	
	public override void DoThings() {
		if(target != null) {
			doDestroy = true;
			destroyTime = GamePauser.time + delay;
		}
	}
	
	public void Update() {
		if(!GamePauser.isPlaying)
			return;
		
		if(!doDestroy)
			return;
		
		if(GamePauser.time >= destroyTime) {
			doDestroy = false;
			Object.Destroy(target);
		}
	}
}
