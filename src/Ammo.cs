/*
 * Moves a projectile forward each physics step, sphere-casting ahead to warn objects it is
 * approaching or, on contact, to stop there, notify them and optionally hit everything within
 * explosionRadius. After impact the projectile is marked dead: Update waits splatPause before
 * playing the splat, then destroys the object once the longer of particle duration and clip length
 * has passed and the particles have finished. Projectiles farther than killRange from their spawn
 * point are destroyed. Targets are told through BroadcastMessage, so any component under the hit
 * object may answer BulletApproach or BulletCollision.
 */
using UnityEngine;
using System.Collections.Generic;

// Extensible component for projectiles

[AddComponentMenu("Elsatia/Behaviour/Actions/Ammo")]
public class Ammo : Action
{
	[Header("Setup")]
	public AmmoType ammoType = AmmoType.Banana;
	public AudioSource audioSource;
	public ParticleSystem splatParticles;
	public Transform bananaRotater;
	public MeshRenderer bananaRenderer;
	public float collisionRadius = 0.05f;
	public float speed = 10f;
	public float rotateSpeed = 360f;
	public float killRange = 1000f;
	/// <summary>
	/// Stays negative until the first FixedUpdate calls SetKillPos; the squared range lets the
	/// distance check skip a square root.
	/// </summary>
	protected float sqrKill = -1f;
	protected Vector3 spawnPos = Vector3.zero;
	
	[Header("Rules")]
	public int damage = 10;
	public float collideLead = 1f;
	/// <summary>
	/// Holds the distance to the nearest non-ignored hit found by the last DoMove, or -1 when
	/// nothing was ahead.
	/// </summary>
	protected float _distanceFrom = -1f;
	public LayerMask layerMask = -1;
	protected Transform[] ignore = new Transform[0];

	public FireType fireType;
	public float explosionRadius;
	protected bool dead = false;
	protected bool didSplat = false;
	public float splatPause;
	protected float deathTime = -1;
	protected float splatTime = -1;
	
	public float distanceFrom
	{
		get { return _distanceFrom; }
	}
	
	public void SetKillPos ()
	{
		sqrKill = killRange * killRange;
		spawnPos = transform.position;
	}
	
	public virtual void Update ()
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

		DoRotate();
	}
	
	public void GoSplat ()
	{
		this.splatParticles.Play();
		didSplat = true;
		audioSource.PlayOneShot(audioSource.clip);
	}

	public virtual void FixedUpdate ()
	{
		if (!CanDoAction())
			return;
		
		if (dead)
			return;
		
		if (sqrKill < 0f)
			SetKillPos();
		
		if ((transform.position - spawnPos).sqrMagnitude > sqrKill)
		{
			Destroy(this.gameObject);
			return;
		}

		DoMove();
	}
	
	public void DoRotate ()
	{
		bananaRotater.Rotate(Vector3.forward * Time.deltaTime * this.rotateSpeed);
	}

	public virtual void DoMove ()
	{
		_distanceFrom = -1f;
		float amount = speed * Time.deltaTime;
		RaycastHit hit;
		// The cast covers this step's travel plus collideLead seconds more at current speed; e.g.
		// speed 10, collideLead 1 and a 0.02 s step give 0.2 + 10 = 10.2 units.
		if (Physics.SphereCast(transform.position, collisionRadius, transform.forward, out hit, amount + (this.collideLead * speed), layerMask))
		{
			// The rigidbody's object is preferred, so a body made of several colliders is
			// addressed as one receiver.
			GameObject point = hit.rigidbody != null ? hit.rigidbody.gameObject : hit.collider.gameObject;
			if (!CheckIgnore(point.transform))
			{
				_distanceFrom = hit.distance;
				// Hits farther than this step's travel only get a warning; hits within it count as
				// impact.
				if (hit.distance > amount)
					point.BroadcastMessage("BulletApproach", this, SendMessageOptions.DontRequireReceiver);
				else
				{
					transform.position = hit.point;
					this.splatParticles.transform.LookAt(splatParticles.transform.position + hit.normal);
					this.bananaRenderer.enabled = false;
					this.dead = true;
					splatTime = GamePauser.time + splatPause;
					// Death comes after the longer of particle duration and clip length, counted
					// from when the splat starts.
					deathTime = splatTime + (splatParticles.duration > audioSource.clip.length ? splatParticles.duration : audioSource.clip.length);
					point.BroadcastMessage("BulletCollision", this, SendMessageOptions.DontRequireReceiver);
					if (explosionRadius > float.Epsilon)
					{
						// Ignoring the struck object keeps Explode from sending it a second
						// BulletCollision.
						IgnoreMe(point.transform);
						Explode();
					}
					return;
				}
			}
		}

		transform.position += transform.forward * amount;
	}

	void Explode ()
	{
		Collider[] hits = Physics.OverlapSphere(transform.position, explosionRadius, layerMask);
		for (int i = 0; i < hits.Length; i++)
		{
			if (!hits[i].enabled)
				continue;

			GameObject point = hits[i].attachedRigidbody != null ? hits[i].attachedRigidbody.gameObject : hits[i].gameObject;
			if (!CheckIgnore(point.transform))
				point.BroadcastMessage("BulletCollision", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected bool CheckIgnore (Transform check)
	{
		for (int i = 0; i < ignore.Length; i++)
			if (ignore[i] == check)
				return true;

		return false;
	}

	/// <summary>
	/// Rebuilds the array on each call and does not filter duplicates.
	/// </summary>
	public void IgnoreMe (Transform me)
	{
		List<Transform> l = new List<Transform>(ignore);
		l.Add(me);
		ignore = l.ToArray();
	}

	/// <summary>
	/// Clears the dead flag and shows the mesh again; the splat and death times are left as they
	/// were.
	/// </summary>
	public void DontDie ()
	{
		this.dead = false;
		this.bananaRenderer.enabled = true;
	}
	
	/// <summary>
	/// Sets up the same death as an impact in DoMove, but it neither moves the projectile nor
	/// notifies a struck object, so the caller supplies the splat normal.
	/// </summary>
	public void SurpriseDeath (Vector3 normal)
	{
		this.splatParticles.transform.LookAt(splatParticles.transform.position + normal);
		this.bananaRenderer.enabled = false;
		this.dead = true;
		splatTime = GamePauser.time + splatPause;
		deathTime = splatTime + (splatParticles.duration > audioSource.clip.length ? splatParticles.duration : audioSource.clip.length);
		if (explosionRadius > float.Epsilon)
			Explode();
	}
}
