/*
 * Tracks the player's health, shows it in a box at the top right and handles being knocked out.
 * Thrown items from other characters go through CheckHealth, which at zero or below moves the
 * player and main camera to their reawake points and refills health at once. Bullets reduce health
 * too, but at zero they deactivate actionsToLock; Update then calls UnlockPlayer once GamePauser
 * time passes lockTime, which does the same move and refill before reactivating the actions.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/WhiteOut")]
public class WhiteOut : Action {
	#region fields
	public int maxHealth = 50;
	public int health = 50;
	public Action[] actionsToLock = new Action[0];
	public Transform positionTransform;
	public Transform reawakeTargetPlayer;
	public Transform reawakeTargetCamera;
	private float lockTime = -1.0f;
	private float getUpTime = -1.0f;
	private bool isLocked = false;
	private bool playedGetUp = false;
	#endregion
	
	public bool thrownLock { get { return isLocked; } }
	
	//#
	#region unity
	public void Update() {
		if (!CanDoAction()) return;
		
		if (isLocked) {
			// getUpTime and playedGetUp allow one PlayGetUp per lock; BulletCollision sets
			// playedGetUp right after locking, which skips it.
			if (!playedGetUp && GamePauser.time >= getUpTime) PlayGetUp();
			if (GamePauser.time > lockTime) UnlockPlayer();
		}
	}
	#endregion
	
	//#
	#region /game
	private void LockActions() {
		isLocked = true;
		playedGetUp = false;
		for(int i=0; i<actionsToLock.Length; i++) {
			actionsToLock[i].Deactivate();
		}
	}
	private void UnlockActions() {
		for(int i=0; i<actionsToLock.Length; i++) {
			actionsToLock[i].Activate();
		}
		isLocked = false;
	}
	
	private void PlayGetUp() {
		playedGetUp = true;
	}
	
	private void UnlockPlayer() {
		if (health <= 0) {
			//We don't know where the player is going to be when we lock them, but we should know where to restart them
			positionTransform.position = reawakeTargetPlayer.position;
			positionTransform.rotation = reawakeTargetPlayer.rotation;
			Camera.main.transform.position = reawakeTargetCamera.position;
			health = maxHealth;
		}
		
		UnlockActions();
	}
	
	public void ChargeHit(Charge hit) {
		if (!isActive) return;
	}
	
	public void ThrownItemHit(ThrownItem item) {
		if (!isActive) return;
		
		// Items this character threw never hurt it.
		if (item.chucker == behaviourControl) return;
		
		CheckHealth(item.damage);
	}
	
	public void BulletCollision(Ammo bullet) {
		if (!isActive) return;
		
		health -= bullet.damage;
		if (health <= 0) {
			LockActions();
			playedGetUp = true;
		}
	}
	
	public void CheckHealth(int damage) {
		if (!isActive) return;
		
		health -= damage;
		if (health <= 0) {
			//We don't know where the player is going to be when we lock them, but we should know where to restart them
			positionTransform.position = reawakeTargetPlayer.position;
			positionTransform.rotation = reawakeTargetPlayer.rotation;
			Camera.main.transform.position = reawakeTargetCamera.position;
			health = maxHealth;
		}
	}
	#endregion
	#region GUI
	//#
	#region GUI
	public Vector2 barSize = new Vector2(100, 25);
	
	public void OnGUI() {
		if (!CanDoAction()) return;
		// The box sits in the top right corner, barSize wide and tall, with health shown as text.
		GUI.Box(new Rect(Screen.width - barSize.x, 0, barSize.x, barSize.y), "" + health, GUISkinSetter.GetStyle("BarBlank"));
	}
	#endregion
	#endregion
}
