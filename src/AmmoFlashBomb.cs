/*
 * Bomb projectile that flies like Ammo until it touches something, then rests just above the hit
 * point and drops straight down each physics step until a downward ray finds ground. A fuse starts
 * on Awake or on first contact. Once it has started, an extra material added to every child mesh
 * pulses between black and flashColor, and after fuseLength seconds SurpriseDeath triggers the
 * splat and any explosion. Dead handling in Update matches the base class.
 */
using UnityEngine;
using System.Collections.Generic; // For adding material to meshes

// Extensible class for FlashBomb type of projectiles

public class AmmoFlashBomb : Ammo
{
	private Material flashMaterial = null;
	
	public Color flashColor = Color.red;
	public float flashRate = 0.5f;
	public float fuseLength = 3f;
	public bool startOnHit;
	public bool startOnAwake = true;
	private bool didHit = false;
	private float startTime = -1f;

	public float gravity = 10f;

	public void Awake ()
	{
		if (startOnAwake)
			startTime = GamePauser.time;
	}

	public override void Update ()
	{
		if (!CanDoAction())
			return;
		
		if (dead)
		{
			if (didSplat && GamePauser.time > deathTime && !splatParticles.IsAlive(true))
				Destroy(this.gameObject);
			if (!didSplat && GamePauser.time > splatTime)
				GoSplat();
			return;
		}


		// The material is created on the first live frame, so flashing and the fuse check begin on
		// the next one.
		if (flashMaterial == null)
			flashMaterial = CreateFlashMat(this, "Custom/AditiveTint");
		else
		{
			if (startTime >= 0f)
			{
				FlashMaterial();
				if (GamePauser.time > startTime + this.fuseLength)
				{
					this.SurpriseDeath(Vector3.up);
				}
			}
		}
	}
	
	public override void DoMove ()
	{
		// Once I hit, I fall to the ground
		if (!didHit)
		{
			_distanceFrom = -1f;
			float amount = speed * Time.deltaTime;
			RaycastHit hit;
			if (Physics.SphereCast(transform.position, collisionRadius, transform.forward, out hit, amount + (this.collideLead * speed), layerMask))
			{
				GameObject point = hit.rigidbody != null ? hit.rigidbody.gameObject : hit.collider.gameObject;
				if (!CheckIgnore(point.transform))
				{
					_distanceFrom = hit.distance;
					if (hit.distance > amount)
						point.BroadcastMessage("BulletApproach", this, SendMessageOptions.DontRequireReceiver);
					else
					{
						// Lifted by collisionRadius so the bomb rests on the surface; unlike the
						// base class, contact neither kills the bomb nor notifies the target.
						transform.position = hit.point + Vector3.up * this.collisionRadius;
						this.splatParticles.transform.LookAt(splatParticles.transform.position + hit.normal);
						didHit = true;
						if (startOnHit)
							startTime = GamePauser.time;

						return;
					}
				}
			}
			
			transform.position += transform.forward * amount;
		}
		else
		{
			DoFall();
		}
	}

	public void DoFall ()
	{
		float amount = speed * Time.deltaTime;
		RaycastHit hit;
		// The ray reaches only this step's fall, so the bomb snaps onto ground within reach
		// instead of passing through it.
		if (Physics.Raycast(transform.position, -Vector3.up, out hit, amount, layerMask))
		{
			transform.position = hit.point + Vector3.up * this.collisionRadius;
			return;
		}

		transform.position -= Vector3.up * amount;

	}

	public void OnDestroy ()
	{
		// The flash material was made for this bomb alone, so it goes with it.
		if (flashMaterial != null)
			Destroy(flashMaterial);
	}

	private void ClearFlashMat ()
	{
		flashMaterial.color = Color.clear;
	}
	
	private void FlashMaterial ()
	{
		if (flashRate <= 0f)
			return;

		// PingPong runs from 0 up to flashRate and back; dividing gives 0..1, e.g. flashRate 0.5
		// at time 0.75 gives 0.25 / 0.5 = 0.5 brightness.
		float p = Mathf.PingPong(GamePauser.time, flashRate);
		p /= flashRate;
		Color c = Color.clear;
		c.r = p * flashColor.r;
		c.g = p * flashColor.g;
		c.b = p * flashColor.b;
		c.a = 1f;
		flashMaterial.color = c;
	}
	
	/// <summary>
	/// Appends the new material to each child MeshRenderer's shared material list, so every mesh
	/// draws an extra pass whose tint is set through the returned material.
	/// </summary>
	private static Material CreateFlashMat (AmmoFlashBomb bomb, string matName = "Custom/AditiveTint")
	{
		Material m = new Material(Shader.Find("Custom/AdditiveTint"));
		m.color = Color.clear;
		m.name = matName;
		Renderer[] meshes = bomb.gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshes.Length; i++)
		{
			List<Material> materials = new List<Material>(meshes[i].sharedMaterials);
			materials.Add(m);
			meshes[i].sharedMaterials = materials.ToArray();
		}
		return m;
	}
}
