/*
 * Spawns the ammo prefab at the fire point on trigger, ignoring triggers that come sooner than
 * fireRate after the last shot.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/FireAmmo")]
public class FireAmmo : Response 
{
	public Transform firePoint = null;
	public GameObject ammo = null;
	
	public float fireRate = 0.5f;
	private float nextFireTime = -1f;
	
	public override void DoThings()
	{
		if (GamePauser.time < nextFireTime) return;
		
		Instantiate(ammo, firePoint.position, firePoint.rotation);
		nextFireTime = GamePauser.time + fireRate;
	}
}
