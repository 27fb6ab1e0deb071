/*
 * Checks the knock-out health cycle: damage from listed attackers, knock-down, throwing, poison,
 * getting up refilled, the player's blackout respawn and the older WhiteOut respawn. Char builds a
 * character from a BehaviourControl and its core actions. Act attaches an action and appends it to
 * the character's action list. KO adds a KnockOut whose items name the attacker or ammo types that
 * can hurt it. Hit broadcasts CharacterAttack as if struck from one unit in front. J18 and J20
 * import these helpers with using static.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J19_HealthKnockOutTests {
	/// <summary>
	/// A 200 by 200 box one unit thick centred at y -0.5, so its top is y 0.
	/// </summary>
	internal static void Ground() { World.Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(200, 1, 200); }
	/// <summary>
	/// bc.actions must not be null, because the List constructor throws on null. The array is
	/// rebuilt with the new action last, so earlier order is kept.
	/// </summary>
	internal static T Act<T>(BehaviourControl bc) where T : Action {
		var a = bc.gameObject.AddComponent<T>();
		a.behaviourControl = bc;
		var l = new List<Action>(bc.actions) { a };
		bc.actions = l.ToArray();
		return a;
	}
	/// <summary>
	/// Each character gets, in this order, a controller, move controller, move state control,
	/// animation and audio; only players also get PlayerMarker and ZTargeting.
	/// </summary>
	internal static BehaviourControl Char(string name, Vector3 pos, CharacterType type, bool player = false) {
		var go = World.Make(name, pos);
		var bc = go.AddComponent<BehaviourControl>();
		bc.characterType = type;
		bc.controller = go.AddComponent<CharacterController>();
		bc.moveController = Act<MoveController>(bc);
		Act<MoveStateControl>(bc);
		bc.animControl = Act<AnimationControl>(bc);
		bc.animControl.anim = go.AddComponent<Animation>();
		bc.audioControl = Act<AudioControl>(bc);
		if(player) { go.AddComponent<PlayerMarker>(); Act<ZTargeting>(bc); }
		return bc;
	}
	internal static KnockOut KO(BehaviourControl bc, params KnockOutItem[] items) {
		var ko = Act<KnockOut>(bc);
		ko.knockOutItems = items;
		return ko;
	}
	internal static void Hit(BehaviourControl bc, CharacterType from, int damage) {
		// The attack comes from one unit ahead on +z, so knock-backs push the character toward -z.
		bc.gameObject.BroadcastMessage("CharacterAttack", new CharacterAttackInfo(from, damage, bc.position + Vector3.forward));
	}

	[Fact]
	public void HitsDrainTheBarThenKnockOutAndGetUpRefilled() {
		World.New(); Ground();
		// The player is placed far away at (50, 50) so it does not get involved.
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		var bc = Char("Chimp", new Vector3(0, 1.05f, 0), CharacterType.Chimp);
		var wander = Act<Wander>(bc);
		var ko = KO(bc, new KnockOutItem { characterType = CharacterType.Main });
		ko.deactivateList = new Action[] { wander };
		var bar = Act<DisplayHealth>(bc);
		bar.knockOut = ko;
		World.Run(2);
		// The gorilla is not listed, so only the Main hit counts: 100 - 60 = 40.
		Hit(bc, CharacterType.Gorilla, 60);
		Hit(bc, CharacterType.Main, 60);
		World.Run(1);
		Assert.Equal(40, ko.health);
		var label = GUI.drawn.FindLast(d => d.kind == "Label");
		// The bar's clipped width is 40% of full, matching 40 of 100 health.
		Assert.Equal(label.rect.width * 0.4f, label.clip.width, 2);
		Hit(bc, CharacterType.Main, 60);
		World.Run(1);
		Assert.True(ko.isDown);
		Assert.Equal(CharacterState.KnockOutIdle, bc.state);
		Assert.False(wander.isActive);
		// The third hit took health to -20 and knocked the chimp down; this fourth hit while down
		// leaves it at -20.
		Hit(bc, CharacterType.Main, 60);
		Assert.Equal(-20, ko.health);
		// After 160 frames the chimp is up again, refilled to 100, and the deactivated Wander is
		// back on.
		World.Run(160);
		Assert.False(ko.isDown);
		Assert.Equal(100, ko.health);
		Assert.True(wander.isActive);
	}

	[Fact]
	public void ThrownKnockOutFallsLandsThenLiesIdle() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		var bc = Char("Chimp", new Vector3(0, 1.05f, 0), CharacterType.Chimp);
		var ko = KO(bc, new KnockOutItem { characterType = CharacterType.Main, throwUp = 5, throwBack = 3 });
		World.Run(2);
		Hit(bc, CharacterType.Main, 200);
		var seen = new List<CharacterState>();
		// Records each state the first time it appears, in order.
		for(int i = 0; i < 90; i++) { World.Run(1); if(!seen.Contains(bc.state)) seen.Add(bc.state); }
		// Falling frames are filtered out, so only the order land then idle is checked, however
		// long the fall lasts.
		Assert.Equal(new[] { CharacterState.KnockOutLand, CharacterState.KnockOutIdle }, seen.FindAll(x => x != CharacterState.KnockOutFall));
		Assert.True(bc.position.z < -0.5f, "thrown away from the hit: " + bc.position);
	}

	[Fact]
	public void PoisonDrainsToAKnockOutThenGetUpCuresIt() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		var bc = Char("Chimp", new Vector3(0, 1.05f, 0), CharacterType.Chimp);
		var ko = KO(bc, new KnockOutItem { characterType = CharacterType.Spider });
		World.Run(2);
		var cai = new CharacterAttackInfo(CharacterType.Spider, 0, bc.position);
		// With 0 direct damage, the poison alone brings health to between 60 and 75 after 30
		// frames and to a knock-out 80 frames later.
		cai.DoPoison(50, 5);
		bc.gameObject.BroadcastMessage("CharacterAttack", cai);
		World.Run(30);
		Assert.InRange(ko.health, 60, 75);
		World.Run(80);
		Assert.True(ko.isDown);
		Assert.Equal(CharacterState.KnockOutIdle, bc.state);
		World.Run(110);
		Assert.False(ko.isDown);
		Assert.Equal(100, ko.health);
		// After getting up, health stays at 100 for 20 more frames, so the poison is gone.
		World.Run(20);
		Assert.Equal(100, ko.health);
	}

	[Fact]
	public void PlayerBlacksOutAndRespawnsAtTheMarkerWhileBusy() {
		World.New(); Ground();
		var bc = Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		var ko = KO(bc, new KnockOutItem { characterType = CharacterType.Chimp });
		var bo = Act<BlackOut>(bc);
		bo.knockOut = ko;
		bo.fadeTexture = new Texture2D(4, 4);
		// The current respawn marker is 10 units along x.
		World.Make("Respawn", new Vector3(10, 1.05f, 0)).AddComponent<RespawnMarker>().SetCurMarker();
		World.Run(2);
		Hit(bc, CharacterType.Chimp, 150);
		// After 85 frames the player is in the blackout state, marked busy, and the fade texture
		// is drawn.
		World.Run(85);
		Assert.True(PlayerMarker.isBusy);
		Assert.Equal(CharacterState.KnockOutBlackOut, bc.state);
		Assert.Contains(GUI.drawn, d => d.image == bo.fadeTexture);
		World.Run(50);
		// 50 frames later the player is at the marker, refilled and lying idle but still busy; 70
		// more frames free them.
		Assert.Equal(10f, bc.position.x, 1);
		Assert.Equal(100, ko.health);
		Assert.Equal(CharacterState.KnockOutIdle, bc.state);
		Assert.True(PlayerMarker.isBusy);
		World.Run(70);
		Assert.False(PlayerMarker.isBusy);
		Assert.False(ko.isDown);
	}

	[Theory]
	[InlineData(10, true)]
	[InlineData(15, false)]
	public void OldWhiteOutRespawnsOnceABulletTakesHealthToZero(int health, bool respawned) {
		World.New(); Ground();
		// A camera tagged MainCamera is placed in the scene.
		World.Make("Camera", new Vector3(0, 5, -5)).AddComponent<Camera>().gameObject.tag = "MainCamera";
		var go = World.Make("Player", new Vector3(0, 1.05f, 0));
		var bc = go.AddComponent<PlayerBehaviour>();
		bc.controller = go.AddComponent<CharacterController>();
		var wo = bc.whiteOut = Act<WhiteOut>(bc);
		wo.positionTransform = go.transform;
		wo.reawakeTargetPlayer = World.Make("Wake", new Vector3(20, 1.05f, 0)).transform;
		wo.reawakeTargetCamera = World.Make("WakeCam", new Vector3(20, 5, -5)).transform;
		wo.health = health;
		// The bullet sits under an inactive holder so its own Update never runs; it only serves as
		// the message argument.
		var held = World.Make("Prefabs", Vector3.zero);
		held.SetActive(false);
		var bullet = World.Make("Bullet", Vector3.zero).AddComponent<Ammo>();
		bullet.transform.parent = held.transform;
		World.Run(2);
		go.BroadcastMessage("BulletCollision", bullet);
		World.Run(2);
		Assert.Equal(respawned ? 20f : 0f, go.transform.position.x, 1);
		// One default bullet takes 10: health 10 hits zero and respawns at x 20 with 50, while 15
		// drops to 5 and stays at x 0.
		Assert.Equal(respawned ? 50 : 5, wo.health);
		Assert.False(wo.thrownLock);
	}
}
