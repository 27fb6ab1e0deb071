/*
 * Fires ammo prefabs for a single instance reachable through the static use. Shoot maps an
 * AmmoType to an ammo slot and Fire routes by the prefab's Ammo.fireType to a ranged shot, a close
 * attack or a throw, each with its own cooldown on GamePauser.time. Ranged shots and throws aim at
 * a ZTargeting target when one is found and otherwise straight ahead; every success plays a sound
 * and a one-shot animation. The close attack is started by the Close Attack input or an on-screen
 * button.
 */
using UnityEngine;
/// <summary>
/// Shoot banana. This is our Old Man Pineapple's special ability.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/Actions/ShootBanana")]
public class ShootBanana : Action
{
	public ZTargeting zTargeting;
	public AudioSource shootAudioSource;
	public AudioSource throwAudioSource;
	public Transform firePoint;
	public Transform throwPoint;
	public static ShootBanana use;
	public float forwardDist = 1f;
	public LayerMask layerMask = ~0;
	
	public Vector3 targetingOffset = new Vector3(0f,1f,1f);
	public float targetingRange = 20f;
	public float[] targetingRadiuses = {1f, 2f};
	
	public float fireRate = 0.5f;
	private float nextFireTime = -1f;
	public float closeFireRate = 0.5f;
	private float nextCloseTime = -1f;
	public float throwRate = 1f;
	private float nextThrowTime = -1f;
	
	public GameObject[] ammo = new GameObject[0];
	
	public float shootForwardLead = 1f;
	public float throwForwardLead = 5f;
	
	public FloatingRect attackButtonRect = new FloatingRect();
	
	private int _lastFingerId = -1;
	public int lastFingerId {get {return _lastFingerId;}}
	
	public void Awake()
	{
		// A later instance removes only its own component and leaves use pointing at the first.
		if (use != null && use != this)
		{
			Debug.Log("There can be only one ShootBanana");
			Destroy(this);
			return;
		}
		use = this;
	}
	
	public void Start()
	{
		hideStates = new CharacterState[] 
		{  
			CharacterState.BlockIdle, 
			CharacterState.BlockPush, 
			CharacterState.BlockPull,
			CharacterState.DoorRight,
			CharacterState.DoorLeft,
			CharacterState.ClimbLadder,
			CharacterState.ClimbLadderOffTop,
			CharacterState.ClimbShort,
			CharacterState.ClimbMedium,
			CharacterState.ClimbTall,
			CharacterState.KnockOut,
			CharacterState.KnockOutIdle,
			CharacterState.KnockOutFall,
			CharacterState.KnockOutLand,
			CharacterState.KnockOutIdle,
			CharacterState.KnockOutGetUp,
			CharacterState.KnockOutBlackOut ,
			CharacterState.BlackOut,
			CharacterState.Stun
		};
	}
	
	public static bool Shoot(AmmoType aType)
	{
		if (use == null)
		{
			return false;
		}
		
		// The enum value is the index into ammo; values outside the array return false.
		int index = (int)aType;
		if (index < 0 || index >= use.ammo.Length)
		{
			return false;
		}
		
		return use.Fire(use.ammo[index]);
	}
	
	private bool Fire(GameObject shootThis)
	{
		if (shootThis == null)
		{
			return false;
		}
		
		Ammo ammoController = shootThis.GetComponent<Ammo>();
		
		// Fire types other than these three return false.
		switch (ammoController.fireType)
		{
		case FireType.CannonRanged:
			return use.RangeAttack(shootThis);
		case FireType.CannonClose:
			return use.CloseAttack(shootThis);
		case FireType.Throw:
			return use.ThrowAttack(shootThis);
		}
		return false;
	}
	
	private bool RangeAttack(GameObject shootThis)
	{
		if (GamePauser.time < nextFireTime)
		{
			return false;
		}
		
		// The cooldown starts as soon as the time check passes, before the null check and target
		// choice; with fireRate 0.5, a call at time 3 blocks further shots until 3.5.
		nextFireTime = GamePauser.time + fireRate;
		
		if (shootThis == null)
		{
			return false;
		}

		
		GameObject target = SelectTarget();
		
		if (target == null)
		{
			ShootForward(shootThis);
		}
		else
		{
			ShootAtTarget(target, shootThis);
		}

		shootAudioSource.PlayOneShot(shootAudioSource.clip);
		behaviourControl.animControl.PlayOneShot("Shoot");
		
		return true;
	}
	
	private bool CloseAttack(GameObject shootThis)
	{
		if (GamePauser.time < nextCloseTime)
		{
			return false;
		}
		
		nextCloseTime = GamePauser.time + closeFireRate;
		
		Vector3 shootPos = behaviourControl.position + behaviourControl.forward * forwardDist;
		// Close shots spawn forwardDist in front of the character with no rotation; a prefab
		// lacking Ammo is destroyed and reports false after the cooldown has already started.
		GameObject shotAmmo = Instantiate(shootThis, shootPos, Quaternion.identity) as GameObject;
		Ammo ammo = shotAmmo.GetComponent<Ammo>();
		if (ammo == null)
		{
			Destroy(shotAmmo);
			return false;
		}
		ammo.IgnoreMe(behaviourControl.transform);
		ammo.SurpriseDeath(Vector3.up);

		shootAudioSource.PlayOneShot(shootAudioSource.clip);
		behaviourControl.animControl.PlayOneShot("CloseAttack");
		return true;
	}
	
	private bool ThrowAttack(GameObject throwThis)
	{
		if (GamePauser.time < nextThrowTime)
		{
			return false;
		}
		
		nextThrowTime = GamePauser.time + throwRate;

		
		if (throwThis == null)
		{
			return false;
		}

		
		GameObject target = SelectTarget();
		
		if (target == null)
		{
			ThrowForward(throwThis);
		}
		else
		{
			ThrowAtTarget(target, throwThis);
		}

		throwAudioSource.PlayOneShot(throwAudioSource.clip);
		behaviourControl.animControl.PlayOneShot("Throw");
		
		return true;
	}
	
	private void ThrowForward(GameObject ammo)
	{
		ammo = SpawnAmmo(ammo, throwPoint);
		// Aims from throwPoint at a spot throwForwardLead ahead of the character's position rather
		// than of the throw point; unlike shots, throws are not passed to IgnoreMe.
		ammo.transform.LookAt(this.behaviourControl.position + behaviourControl.transform.forward * throwForwardLead);
	}
	
	private void ThrowAtTarget(GameObject target, GameObject ammo)
	{
		ammo = SpawnAmmo(ammo, throwPoint);
		
		Vector3 aimTarget = target.transform.position;
		// A TargetMarker on the target replaces its pivot with the marker's aim position.
		TargetMarker tm = target.GetComponent<TargetMarker>();
		if (tm != null)
		{
			aimTarget = tm.GetTargetPosition();
		}
		
		ammo.transform.LookAt(aimTarget);
	}
	
	private GameObject SelectTarget()
	{
		// A locked ZTargeting target wins; otherwise the high-priority target is used, and null
		// sends the ammo forward.
		if (ZTargeting.CheckTargeting() && ZTargeting.use.hasTarget)
		{
			return ZTargeting.GetTargetGameObject();
		}
		return ZTargeting.GetHighPriorityTarget();
	}
	
	public void ShootForward(GameObject ammo)
	{
		ammo = SpawnAmmo(ammo, firePoint);
		ammo.transform.LookAt(this.firePoint.position + behaviourControl.transform.forward * shootForwardLead);
		SetIgnore(ammo);
	}
	
	public void ShootAtTarget(GameObject target, GameObject ammo)
	{
		ammo = SpawnAmmo(ammo, firePoint);
		
		Vector3 aimTarget = target.transform.position;
		TargetMarker tm = target.GetComponent<TargetMarker>();
		if (tm != null)
		{
			aimTarget = tm.GetTargetPosition();
		}

		ammo.transform.LookAt(aimTarget);
		SetIgnore(ammo);
	}
	
	private void SetIgnore(GameObject go)
	{
		Ammo ag = go.GetComponent<Ammo>();
		if (ag != null)
		{
			ag.IgnoreMe(this.behaviourControl.transform);
		}
	}
	
	private GameObject SpawnAmmo(GameObject orig, Transform point)
	{
		// The spawn takes the point's rotation, which the callers' LookAt then replaces.
		return Instantiate(orig, point.position, point.rotation) as GameObject;
	}
	
	public void Update()
	{
		if (!CanDoAction()) return;
		// Shoot's result is ignored, so a press during the cooldown does nothing.
		if (Input.GetButtonDown("Close Attack"))
		{
			ShootBanana.Shoot(AmmoType.CloseBanana);
		}
	}
	
	public void OnGUI()
	{
		if (HideGUI.hide) return;
		if (!CanDoAction()) return;
		
		// The button fires on its down event with the same close attack as the input.
		if (GUIBits.Button(attackButtonRect.GetRect(),"",-1,GUISkinSetter.GetStyle("AmmoButtonCloseBanana")).down)
		{
			ShootBanana.Shoot(AmmoType.CloseBanana);
		}
	}
}
