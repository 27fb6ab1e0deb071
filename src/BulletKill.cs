/*
 * Destroys the object once it strays farther than killRange from its Start position, comparing
 * squared distances.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/BulletKill")]
public class BulletKill : Action {
	
	public float killRange = 100f;
	private float sqrKill;
	
	private Vector3 createPoint = Vector3.zero;
	
	// Use this for initialization
	public void Start () {
		createPoint = transform.position;
		
		// A range of 100 is compared as 10000.
		sqrKill = killRange*killRange;
	}
	
	// Update is called once per frame
	public void Update () {
		if (!CanDoAction()) return;
		
		float sqrDistance = (transform.position - createPoint).sqrMagnitude;
		
		if (sqrDistance > sqrKill) {
			Destroy(gameObject);
		}
	}
}
