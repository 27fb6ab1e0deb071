/*
 * While the game plays and the left button is held, fires at most once per fireRate seconds of
 * GamePauser time. A sphere cast from the mouse through the main camera explodes at the hit point
 * and sends DoDamage there, or explodes at maxRange on a miss. The crosshair shows only while the
 * button is held.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/ClickGun")]
public class ClickGun : MonoBehaviour {
	public ExplosionControl explosionControl;
	public ParticleSystem fireGunSystem;
	
	public Texture2D crosshair;
	private int halfSize = 32;
	
	public float maxRange = 200f;
	public int damage = 10;
	public float fireRate = 0.1f;
	private float nextFire = -1f;
	public float fireRadius = 0.5f;
	
	public bool isActive = true;
	
	public void Awake() {
		halfSize = crosshair.width/2;
	}
	
	public void Update() {
		if (!GamePauser.isPlaying) return;
		if (!isActive) return;
		
		if (GamePauser.time > nextFire && Input.GetMouseButton(0)) {
			nextFire = GamePauser.time + fireRate;
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit h;
			if (Physics.SphereCast(r, fireRadius, out h, maxRange)) {
				explosionControl.Explode(h.point);
				
				h.transform.gameObject.SendMessage("DoDamage", damage, SendMessageOptions.DontRequireReceiver);
			}
			else {
				explosionControl.Explode(r.origin + r.direction * maxRange);
			}
			
			if (fireGunSystem != null) {
				fireGunSystem.Emit(50);
			}
		}
	}
	
	public void OnGUI() {
		if (!GamePauser.isPlaying) return;
		
		if (crosshair == null) return;
		if (!isActive) return;
		
		if (!Input.GetMouseButton(0)) return;
		
		// GUI y runs downward, unlike mouse y, hence the flip before centring by halfSize.
		Rect r = new Rect(Input.mousePosition.x-halfSize, Screen.height-Input.mousePosition.y-halfSize, crosshair.width, crosshair.height);
		GUI.DrawTexture(r, crosshair);
	}
}
