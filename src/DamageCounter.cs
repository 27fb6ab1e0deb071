/*
 * Adds up damage from DoDamage messages while active. For anything but the player, each point also
 * goes to the shared static score. Once damage reaches health it shuts down itself, the listed
 * actions and colliders, and destroys the controlled object after deathTime. The player only
 * counts damage and shows the HUD boxes.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/DamageCounter")]
public class DamageCounter : Action {
	public static int score = 0;
	public int damage = 0;
	public int health = 100;
	
	public string deathAnimation = string.Empty;
	public float deathTime = 1f;
	
	public Action[] actionsToDeactivate = new Action[0];
	public Collider[] collidersToDeactivate = new Collider[0];
	
	private bool isPlayer {
		get {
			return PlayerMarker.player != null && transform.root == PlayerMarker.player.transform.root;
		}
	}
	
	public void DoDamage(int amount) {
		if (!isActive) return;
		
		damage += amount;
		
		if (!isPlayer) {
			score += amount;
			
			// With health 100, it dies on the tenth hit of 10.
			if (health - damage <= 0) {
				Deactivate();
				DeactivateOthers();
				DeactivateColliders();
				Destroy(behaviourControl.gameObject, deathTime);
			}
		}
	}
	
	public void OnGUI() {
		if (!CanDoAction()) return;
		
		if (isPlayer) {
			GUI.Box(new Rect(Screen.width-50, 0f, 50f, 30f), "S: "+score);
			GUI.Box(new Rect(Screen.width-50, 30f, 50f, 30f), "D: "+damage);
			GUI.Box(new Rect(Screen.width-50, 60f, 50f, 30f), "H: "+(health-damage));
		}
	}
	
	public void DeactivateOthers() {
		foreach (Action a in actionsToDeactivate) {
			a.Deactivate();
		}
	}
	
	public void DeactivateColliders() {
		foreach (Collider c in collidersToDeactivate) {
			c.enabled = false;
		}
	}
}
