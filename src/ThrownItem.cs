/*
 * Makes an object a throwable projectile. Throw records the thrower, turns the object along the
 * ray and applies an impulse and a spin. While the action is active, hitting a BehaviourControl
 * other than the thrower broadcasts ThrownItemHit to it, while hitting anything else splats the
 * item and sends DoDamage; falling below y -1000 also splats it.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/ThrownItem")]
public class ThrownItem : Action {
	#region fields
	//You can set this up to allow for larger / smaller throw ranges
	public static float maxRange = 30;
	private bool _isFlying = false;
	private BehaviourControl _chucker = null;
	public float splatTime = 0.5f;
	public float speed = 3;
	public float weight = 1.0f;
	public int damage = 10;
	#endregion
	
	//#
	#region monkey
	public bool isFlying { get { return _isFlying; } }
	
	public BehaviourControl chucker { get { return _chucker; } }
	
	public void Update() {
		if (!CanDoAction()) return;
		
		//Die outside of the area
		if (transform.position.y < -1000) GoSplat();
	}
	
	public void OnCollisionEnter(Collision other) {
		if (isActive) {
			BehaviourControl bc = other.gameObject.GetComponent<BehaviourControl>();
			if (bc != null) {
				// Hitting a character doesn't splat the item, and hitting the thrower does
				// nothing.
				HitSomething(bc);
			}
			else {
				GoSplat();
				other.gameObject.SendMessage("DoDamage", damage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void Throw(Ray ray, float strength, BehaviourControl source) {
		_isFlying = true;
		_chucker = source;
		
		transform.LookAt(transform.position + ray.direction);
		
		//Throw it
		rigidbody.AddForce(ray.direction * strength, ForceMode.Impulse);
		// Torque of half the strength about the negative right axis spins the object as it flies.
		rigidbody.AddTorque(transform.right * strength / -2, ForceMode.Impulse);
	}
	
	private void HitSomething(BehaviourControl bc) {
		if (bc != chucker) {
			bc.BroadcastMessage("ThrownItemHit", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void GoSplat() {
		_isFlying = false;
		rigidbody.Sleep();
		// Sleep stops the body; the object is then destroyed after splatTime seconds.
		Destroy(gameObject, splatTime);
	}
	#endregion
}
