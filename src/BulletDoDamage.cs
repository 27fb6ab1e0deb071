/*
 * On collision while active, sends its damage to the hit object through DoDamage, then destroys
 * the bullet.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/BulletDoDamage")]
public class BulletDoDamage : Action {
	public int damage = 10;
	
	public void OnCollisionEnter(Collision colInfo) {
		if (!isActive) return;
		colInfo.gameObject.SendMessage("DoDamage", damage, SendMessageOptions.DontRequireReceiver);
		
		Destroy(gameObject);
	}
}
