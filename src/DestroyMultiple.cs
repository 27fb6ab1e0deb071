/*
 * Schedules destruction of a list of GameObjects: activation sets a deadline delay seconds ahead
 * on GamePauser.time, and Update, while the game is playing, destroys the non-null entries once
 * that deadline passes.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DestroyMultiple")]
public class DestroyMultiple : Response {
	
	public GameObject[] objects = new GameObject[0];
	public float delay = 0f;
	
	private bool doDestroy = false;
	private float destroyTime = -1f;
	
	//Schedules the objects to be destroyed once the delay has passed.
	public override void DoThings() {
		doDestroy = true;
		destroyTime = GamePauser.time + delay;
	}
	
	private void DestroyThings() {
		for(int i = 0; i < objects.Length; i++) {
			if(objects[i] != null)
				Destroy(objects[i]);
		}
		// This component is removed as well once its objects are gone.
		Destroy(this);
	}
	
	public void Update() {
		if(!GamePauser.isPlaying)
			return;
		
		if(!doDestroy)
			return;
		
		if(GamePauser.time >= destroyTime) {
			doDestroy = false;
			DestroyThings();
		}
	}
}
