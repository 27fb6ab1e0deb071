/*
 * Tracks a character's health as a float, shown rounded up, and reacts to hits, poison and
 * knock-outs. Character attacks and bullets are matched by type to a knockOutItems entry, which
 * scales the damage, throws the character, may stun it and may briefly show a toggle item. When
 * health runs out, DownForTheCount turns off the actions in deactivateList and sets a get-up time.
 * Update later calls GetUp, unless blackOutLock is held, and GetUp turns those actions back on
 * after knockOutGetUpLength. Update also drains poison each frame and pulses tint materials while
 * damage or poison is active.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Banonkey/Behaviour/Actions/KnockOut")]
public class KnockOut : Action
{
	public Action[] deactivateList = new Action[0];
	public KnockOutItem[] knockOutItems = new KnockOutItem[0];
	public int maxHealth = 100;
	/// <summary>
	/// Rounds up, so a stored 0.4 reads as 1 and the character is not yet down.
	/// </summary>
	public int health { get { return Mathf.CeilToInt(_health); } }
	private float _health = 100;
	
	public bool isFullHealth { get { return health >= maxHealth; } }

	// How many times longer `do` stuff takes in front of monkey
	public float blackOutMultiplier = 3;
	
	private GameObject curToggleItem = null;
	private float curToggleLength = 0;
	private float toggleStartTime = -1;
	private float _getUpTime = 0;
	public float getUpTime { get { return _getUpTime; } }

	public float knockOutLandLength = 1;
	public float knockOutGetUpLength = 1;

	private float actDelayTime = -1;
	private bool doActivateDelay = false;
	
	private float poison = 0;
	private float poisonTime = -1;
	private Material damageMat = null;
	private Material poisonMat = null;

	private bool didFlashDamage = false;
	private bool didFlashPoison = false;
	
	private Charge charge = null;
	
	/// <summary>
	/// Bullets that must not hurt this character; IgnoreBullet reuses null slots before it grows
	/// the array.
	/// </summary>
	private Ammo[] ignoreBullets = new Ammo[0];
	
	private bool _isDown = false;
	public bool isDown { 
		get { return _isDown; }
	}
	
	/// <summary>
	/// While set, Update neither gets the character up nor moves it from falling to landing, so it
	/// stays down past getUpTime.
	/// </summary>
	private bool blackOutLock = false;
	
	public float flashRate = 0.3f;
	public float damageFlashLength = 1;
	private float damageTime = -1;
	
	public void Awake()
	{
		ResetHealth();
	}

	public void Start()
	{
		charge = behaviourControl.GetAction(typeof(Charge)) as Charge;
		hideStates = new CharacterState[1] { CharacterState.Drink };
	}
		
	public void Update()
	{
		if (!CanDoAction())
			return;
		
		// Hides the toggle item once its length has run out.
		if (curToggleItem != null && GamePauser.time > toggleStartTime + curToggleLength)
			StopToggleItem();
		
		// Poison drains per second, so amt 10 over a 3 second length removes about 30 health.
		if (poisonTime > GamePauser.time) {
			_health -= poison * Time.deltaTime;
			// Only the poison path checks isDown here, so a character that is already down is not
			// knocked down again.
			if (health <= 0 && !isDown)
				DownForTheCount(2);
			FlashPoison();
		} else if (didFlashPoison)
			ClearFlashPoison();

		if (damageTime > GamePauser.time) {
			FlashDamage();
		} else if (didFlashDamage)
			ClearFlashDamage();
		
		// While down, the fall becomes a landing as soon as the controller is grounded, and
		// KnockOutIdle follows knockOutLandLength later.
		if (isDown && !blackOutLock) {
			
			// Do not do anything until we are
			// supposed to get up for good
			if (GamePauser.time > getUpTime) {
				GetUp();
			} else if (behaviourControl.state == CharacterState.KnockOutFall &&
				behaviourControl.controller.isGrounded) {
				behaviourControl.ChangeState(CharacterState.KnockOutLand, true);
				behaviourControl.DelayStateChange(CharacterState.KnockOutIdle, knockOutLandLength);
			}
		}
		
		// GetUp sets this delay, so the actions in deactivateList come back only once the get-up
		// animation length has passed.
		if (doActivateDelay && GamePauser.time > actDelayTime) {
			ActivateOthers();
			doActivateDelay = false;
		}
	}
	
	public void CharacterAttack(CharacterAttackInfo cai)
	{
		// A knocked-down or inactive character takes no further hits.
		if (!isActive || isDown)
			return;
		
		int dex = ItHurtsMe(cai.characterType);
		if (dex == -1)
			return;
		
		DoDamage(dex, cai.damage, behaviourControl.position - cai.position);

		if (cai.isPoisonous)
			Poison(cai.poisonStrength, cai.poisonLength);
	}
	public void BulletCollision(Ammo bullet)
	{
		if (!isActive || isDown)
			return;
		
		int dex = ItHurtsMe(bullet.ammoType);
		if (dex == -1)
			return;

		// Bullets listed through IgnoreBullet are dropped only after the type lookup has matched.
		if (CheckIgnore(bullet))
			return ;
		
		DoDamage(dex, bullet.damage, behaviourControl.position - bullet.transform.position);
	}
	private bool CheckIgnore(Ammo check)
	{
		for (int i=0; i<ignoreBullets.Length; i++) {
			if (check == ignoreBullets[i])
				return true;
		}
		
		return false;
	}
	public void IgnoreBullet(Ammo bullet)
	{
		for (int i=0; i<ignoreBullets.Length; i++) {
			if (ignoreBullets[i] == null) {
				ignoreBullets[i] = bullet ;
				return ;
			}
		}

		List<Ammo> bulletList = new List<Ammo>(ignoreBullets);
		bulletList.Add(bullet);
		ignoreBullets = bulletList.ToArray();
	}
	
	/// <summary>
	/// The dex argument must be a valid index into knockOutItems, as returned by ItHurtsMe. A
	/// damageScale of zero or less makes that item do nothing at all, not even flash.
	/// </summary>
	public void DoDamage(int dex, int damage, Vector3 away)
	{
		if (knockOutItems[dex].damageScale <= 0)
			return;

		damageTime = GamePauser.time + damageFlashLength;
		
		// Damage is scaled as a float, so 10 damage with a scale of 1.5 removes 15 health.
		_health -= damage * knockOutItems[dex].damageScale;
		
		StartToggleItem(knockOutItems[dex]);
		
		if (health <= 0)
			DownForTheCount(2);
		
		away.Normalize();
		away.x *= knockOutItems[dex].throwBack;
		away.z *= knockOutItems[dex].throwBack;
		// Worked example: away normalized to (0.6, 0, 0.8) with throwBack 5 and throwUp 3 becomes
		// (3, 3, 4). A flat or downward direction gets a lift of exactly throwUp; otherwise y is
		// scaled by throwUp.
		away.y = (away.y < 0.01f) ?
			knockOutItems[dex].throwUp :
			away.y *= knockOutItems[dex].throwUp;
		
		// Very small throws are skipped, and only a real throw switches a downed character to the
		// falling state that Update watches for landing.
		if (away.sqrMagnitude > 0.1f) {
			behaviourControl.moveController.Throw(away);
			if (health <= 0)
				behaviourControl.ChangeState(CharacterState.KnockOutFall, true);
		}
		
		if (charge != null && knockOutItems[dex].stopsCharge)
			charge.StopCharge();
		
		// A surviving character is stunned for stunLength and then returns to Idle, or it just
		// plays the hit animation.
		if (health > 0) {
			if (knockOutItems[dex].causeStun && knockOutItems[dex].stunLength > 0) {
				behaviourControl.ChangeState(CharacterState.Stun, true);
				behaviourControl.DelayStateChange(CharacterState.Idle, knockOutItems[dex].stunLength);
			} else
				behaviourControl.animControl.PlayOneShot("Hit");
		}
	}
	
	// For items that animate while they hit you
	private void StartToggleItem(KnockOutItem koi)
	{
		// If the item currently on toggles, turn it off
		if (curToggleItem != null)
			StopToggleItem();

		// Stays null when the item has no toggle object, so Update's expiry check does nothing.
		curToggleItem = koi.toggleItem;
		if (curToggleItem == null)
			return;
		
		curToggleItem.SetActive(true);
		toggleStartTime = GamePauser.time;
		curToggleLength = koi.toggleLength;
	}
	/// <summary>
	/// Stop the currently toggling item immediately.
	/// </summary>
	private void StopToggleItem()
	{
		if (curToggleItem == null)
			return;
		curToggleItem.SetActive(false);
		curToggleItem = null;
		toggleStartTime = -1;
		curToggleLength = 0;
	}
	
	
	/// <summary>
	/// Returns the index of the first knockOutItems entry whose characterType matches, or -1 when
	/// none matches or the type is Unknown.
	/// </summary>
	public int ItHurtsMe(CharacterType character)
	{
		if (character == CharacterType.Unknown)
			return -1;
		
		for (int i=0; i<knockOutItems.Length; i++) 
			if (knockOutItems[i].characterType == character)
				return i;
		
		return -1;
	}
	/// <summary>
	/// Same lookup as the character version, matched on ammoType.
	/// </summary>
	public int ItHurtsMe(AmmoType ammo)
	{
		if (ammo == AmmoType.Unknown)
			return -1;
		
		for (int i=0; i<knockOutItems.Length; i++) 
			if (knockOutItems[i].ammoType == ammo)
				return i;
		
		return -1;
	}
	
	public void DownForTheCount(float time)
	{
		// Does nothing while this action is inactive. Otherwise it records when to get up, turns
		// the other actions off and drops any Z-targeting lock on this character.
		if (isActive) {
			_getUpTime = GamePauser.time + time;
			DeactivateOthers();
			_isDown = true;
			behaviourControl.ChangeState(CharacterState.KnockOutIdle);
			
			if (ZTargeting.CheckTarget(behaviourControl.transform))
				ZTargeting.CancelTargeting();
		}
	}
	
	public void GetUp()
	{
		_isDown = false;
		doActivateDelay = true;
		actDelayTime = GamePauser.time + knockOutGetUpLength;
		
		// Health is refilled only if it ran out; a knock-down from some other cause keeps the
		// current health.
		if (health <= 0)
			ResetHealth();
		
		behaviourControl.ChangeState(CharacterState.KnockOutGetUp, true);
		behaviourControl.DelayStateChange(CharacterState.Idle, knockOutGetUpLength);
	}
	
	public void ResetHealth()
	{
		_health = maxHealth;
		// Refilling health also ends any running poison.
		StopPoison();
	}
	
	public void AddSomeHealth(float amt)
	{
		_health += amt;
		// Kept between 0 and maxHealth. A negative amount also starts the damage flash.
		_health = Mathf.Clamp(_health, 0, maxHealth);
		if (amt < 0)
			damageTime = GamePauser.time + damageFlashLength;
	}
	public void LockForBlackOut()
	{
		blackOutLock = true;
	}
	public void UnlockForBlackOut()
	{
		blackOutLock = false;
	}
	
	public void ActivateOthers()
	{
		for (int i=0; i<deactivateList.Length; i++)
			if (deactivateList[i] != null)
				deactivateList[i].Activate();
	}
	public void DeactivateOthers()
	{
		for (int i=0; i<deactivateList.Length; i++)
			if (deactivateList[i] != null)
				deactivateList[i].Deactivate();
	}
	
	public void Poison(float amt, float length)
	{
		poisonTime = GamePauser.time + length;
		poison = amt;
	}
	
	public void StopPoison()
	{
		poisonTime = -1;
		poison = 0;
	}
	
	public void FlashDamage()
	{
		didFlashDamage = true;
		
		if (damageMat == null)
			damageMat = CreateFlashMat(this, "Damage");
		
		// The time left until damageTime drives the pulse, and Vector3.right tints only the red
		// channel.
		FlashMaterial(damageMat, damageTime - GamePauser.time, Vector3.right);
	}
	
	public void FlashPoison()
	{
		didFlashPoison = true;
	
		if (poisonMat == null)
			poisonMat = CreateFlashMat(this, "Poison");
		
		// Vector3.up tints only the green channel for poison.
		FlashMaterial(poisonMat, poisonTime - GamePauser.time, Vector3.up);
	}
	
	private void FlashMaterial(Material mat, float t, Vector3 apply)
	{
		if (flashRate <= 0)
			return ;
		
		// Worked example: with flashRate 0.3 and 0.45 seconds left, PingPong gives 0.15, so q is
		// 0.5 and the tinted channel sits at half strength.
		float q = Mathf.PingPong(t, flashRate) ;
		q /= flashRate;
		
		Color tint = Color.clear;
		tint.r = q * apply.x;
		tint.g = q * apply.y;
		tint.b = q * apply.z;
		tint.a = 1;
		
		mat.color = tint;
	}
	public void ClearFlashDamage()
	{
		didFlashDamage = false;
		ClearFlashMat(damageMat);
	}
	public void ClearFlashPoison()
	{
		didFlashPoison = false;
		ClearFlashMat(poisonMat);
	}
	/// <summary>
	/// Called only after the matching Flash method has set its did-flag, so the material exists by
	/// then.
	/// </summary>
	private void ClearFlashMat(Material mat)
	{
		mat.color = Color.clear;
	}
	
	/// <summary>
	/// Builds an additive tint material and appends it to the materials of every renderer under the
	/// character, except particle renderers. The Flash methods call it once per material kind and
	/// cache the result.
	/// </summary>
	private static Material CreateFlashMat(KnockOut ko, string matName = "Custom/AditiveTint")
	{
		Material flashMat = new Material(Shader.Find("Custom/AdditiveTint"));
		flashMat.color = Color.clear;
		flashMat.name = matName;
		
		Renderer[] rends = ko.behaviourControl.gameObject.GetComponentsInChildren<Renderer>();
		for (int i=0; i<rends.Length; i++) {
			if (rends[i] == null)
				continue ;
			
			ParticleSystemRenderer pcr = rends[i] as ParticleSystemRenderer;
			if (pcr != null)
				continue ;
			
			List<Material> oldMats = new List<Material>(rends[i].sharedMaterials);
			oldMats.Add(flashMat);
			rends[i].sharedMaterials = oldMats.ToArray();
		}

		return flashMat;
	}
}
