/*
 * Exercises LoseHealthTrigger and TakeDamageTrigger. Damage adds up until it reaches health, heals
 * take it away, and ammo-type and charge filters decide which hits count. Hit sizes can also be
 * passed on as points. Each test starts from World.New, runs one frame, then delivers damage
 * either by direct call or by SendMessage with the method name, so both routes must reach the same
 * handlers.
 */
using UnityEngine;
using Xunit;

public class J04_DamageTriggerTests {
	/// <summary>
	/// Makes an Ammo on an inactive object that carries only a type and a damage value, ready to
	/// hand to BulletCollision as the hit.
	/// </summary>
	static Ammo Bullet(AmmoType type, int damage) {
		var a = World.Make("Bullet", Vector3.zero); a.SetActive(false);
		var ammo = a.AddComponent<Ammo>(); ammo.ammoType = type; ammo.damage = damage;
		return ammo;
	}

	[Fact]
	public void HitsFireOnceDamageReachesHealth() {
		World.New();
		var door = World.Make("Door", Vector3.zero); door.SetActive(false);
		var open = World.Add<ActivateGameObject>("Open"); open.target = door;
		var box = World.Add<LoseHealthTrigger>("Crate"); box.health = 100; box.responses = new Response[] { open };
		World.Run(1);
		// 60 damage against 100 health is not enough; the 40 carried in the attack info brings the
		// total to exactly 100, which must open the door.
		box.gameObject.SendMessage("DoDamage", 60);
		Assert.False(door.activeSelf);
		box.gameObject.SendMessage("CharacterAttack", new CharacterAttackInfo(0, 40, Vector3.zero));
		Assert.True(door.activeSelf);
	}

	// A heal larger than the damage taken leaves no damage, never a negative amount.
	[Fact]
	public void HealingResetsAndClampsDamage() {
		World.New();
		var box = World.Add<LoseHealthTrigger>("Crate"); box.health = 100;
		World.Run(1);
		// After 50 damage and a 70 heal the total is 0, so this 100 reaches the 100 health
		// exactly.
		box.DoDamage(50); box.RemoveDamage(70); box.DoDamage(100);
		Assert.True(box.isActive);
		// Healing an activated trigger is expected to switch it off, and 30 more damage is
		// expected to switch it back on.
		box.DoDamage(30); box.RemoveDamage(30);
		Assert.False(box.isActive);
		box.DoDamage(30);
		Assert.True(box.isActive);
		// After RemoveDamage(-1), 99 damage stays one short of the 100 health and must not
		// activate the trigger.
		box.RemoveDamage(-1); box.DoDamage(99);
		Assert.False(box.isActive);
	}

	[Fact]
	public void ChargeAndAmmoTypeFilters() {
		World.New();
		var box = World.Add<LoseHealthTrigger>("Crate"); box.health = 10; box.vulnerableToCharge = false;
		box.specificAmmoTypes = new[] { AmmoType.Coconut };
		World.Run(1);
		// With vulnerableToCharge off, a 50-damage attack does nothing against 10 health, and the
		// Banana bullet fails the Coconut-only list.
		box.CharacterAttack(new CharacterAttackInfo(0, 50, Vector3.zero));
		box.gameObject.SendMessage("BulletCollision", Bullet(AmmoType.Banana, 50));
		Assert.False(box.isActive);
		box.gameObject.SendMessage("BulletCollision", Bullet(AmmoType.Coconut, 50));
		Assert.True(box.isActive);
		// With specificTypesDoDamage false, the toggle target is expected on after the Coconut hit
		// and off after the Banana hit.
		var t = World.Add<TakeDamageTrigger>("T"); t.specificAmmoTypes = new[] { AmmoType.Coconut }; t.specificTypesDoDamage = false;
		var a = World.Add<ActivateGameObject>("A"); a.toggle = true; a.target = World.Make("X", Vector3.zero);
		t.responses = new Response[] { a };
		t.BulletCollision(Bullet(AmmoType.Coconut, 5));
		Assert.True(a.target.activeSelf);
		t.BulletCollision(Bullet(AmmoType.Banana, 5));
		Assert.False(a.target.activeSelf);
	}

	// Points: remaining health per hit from LoseHealthTrigger, damage dealt from TakeDamageTrigger.
	[Fact]
	public void DamageSendsPointsToResponses() {
		World.New();
		var pts = World.Add<DamageForPoints>("Pts"); pts.pointsPerDamage = 2;
		var box = World.Add<LoseHealthTrigger>("Crate"); box.health = 100; box.sendHealthAmount = true;
		box.responses = new Response[] { pts };
		var hit = World.Add<TakeDamageTrigger>("Hit"); hit.sendDamageAmount = true; hit.responses = new Response[] { pts };
		World.Run(1);
		// 70 damage against 100 health leaves 30, which is sent as points: 30 × 2 = 60. A second
		// 70 is expected to add nothing.
		box.DoDamage(70);
		Assert.Equal(60, DamageCounter.score);
		box.DoDamage(70);
		Assert.Equal(60, DamageCounter.score);
		// Two hits of 5, one by message and one by call, each send their damage: 10 × 2 = 20
		// points, and 60 + 20 = 80.
		hit.gameObject.SendMessage("DoDamage", 5); hit.DoDamage(5);
		Assert.Equal(80, DamageCounter.score);
		hit.oneShot = true; hit.sendDamageAmount = false;
		var c = World.Add<ArbitraryPercent>("C"); hit.responses = new Response[] { c };
		// With oneShot set, only the first of the two hits fires, so ArbitraryPercent is counted
		// once.
		hit.DoDamage(1); hit.DoDamage(1);
		Assert.Equal(1, GameSaver.GetPercentValue(GameSaver.profileName));
	}
}
