/*
 * Block-pushing tests. BlockGrabber on the player's hands grabs a PushBlock with Interact, and pad
 * input then pushes or pulls it one unit at a time. A BlockPad runs its responses while a block
 * covers it, and an unsupported block falls and knocks out what it lands on.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J16_BlockPushTests {
	static PushBlock Block(Vector3 pos) {
		var go = World.Make("Block", pos);
		go.layer = 14;
		var box = go.AddComponent<BoxCollider>();
		// The block is 3 units on a side, with its centre raised 1.5 so its base sits on the
		// object's origin.
		box.size = Vector3.one * 3; box.center = Vector3.up * 1.5f;
		var blocker = World.Make("Blocker", pos);
		blocker.transform.parent = go.transform;
		blocker.layer = 2;
		var pb = go.AddComponent<PushBlock>();
		// 4 is bit 2, so the mask is every layer except 2 and 8, the blocker's layer and the
		// player's.
		pb.blocksPush = ~(4 | 1 << 8);
		pb.moveBlocker = blocker.AddComponent<BoxCollider>();
		pb.moveBlocker.size = Vector3.zero;
		pb.dustParticles = go.AddComponent<ParticleSystem>();
		pb.audioSource = go.AddComponent<AudioSource>();
		return pb;
	}

	[Fact]
	public void GrabbedBlockMovesOneUnitPerPushAndPullAndCoversThePad() {
		World.New();
		LayerMask.SetLayerName(14, "PushBlock");
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var hands = new GameObject("Hands");
		// At z 0.95 the player is just in front of the block's face at z 1.5.
		var bc = P.Player(new Vector3(0, 0, 0.95f), hands);
		bc.gameObject.layer = 8;
		var bg = hands.AddComponent<BlockGrabber>();
		bg.behaviourControl = bc;
		var block = Block(new Vector3(0, 0, 3));
		var lit = World.Make("Light", Vector3.zero);
		var on = World.Add<ActivateGameObject>("On");
		on.target = lit; lit.SetActive(false);
		var pad = World.Add<BlockPad>("Pad", new Vector3(0, -0.2f, 5));
		// Only layer 14 counts for the pad, so the player standing near it does not press it.
		pad.blockLayer = 1 << 14; pad.responses = new Response[] { on };
		World.Run(3);
		Input.SetButton("Interact", true); World.Run(1); Input.SetButton("Interact", false);
		World.Run(1);
		Assert.Equal(CharacterState.BlockIdle, bc.state);
		P.Hold(0, 30);
		World.Run(8);
		Input.SetTouches();
		World.Run(40);
		Assert.Equal(new Vector3(0, 0, 4), block.transform.position);
		// A push moves the block from z 3 to 4 and the player from 0.95 to 1.95.
		Assert.Equal(1.95f, bc.position.z, 3);
		Assert.True(lit.activeSelf);
		P.Hold(0, -30);
		World.Run(8);
		Input.SetTouches();
		World.Run(40);
		Assert.Equal(new Vector3(0, 0, 3), block.transform.position);
		// Pulling the block back off the pad turns the pad off, even though the light stays as it
		// was.
		Assert.False(pad.isActive);
		Input.SetButton("Interact", true); World.Run(1); Input.SetButton("Interact", false);
		World.Run(1);
		Assert.Equal(CharacterState.Idle, bc.state);
	}

	[Fact]
	public void AnUnsupportedBlockFallsAndCrushesWhoItLandsOn() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var victim = World.Make("Monkey", Vector3.zero);
		var bc = victim.AddComponent<BehaviourControl>();
		bc.controller = victim.AddComponent<CharacterController>();
		bc.controller.center = Vector3.up;
		var ko = victim.AddComponent<KnockOut>();
		ko.behaviourControl = bc;
		var block = Block(new Vector3(0, 6, 0));
		World.Run(100);
		// The block comes to rest with its base near y 2, on top of the 2-unit victim, and the
		// victim's health reaches 0.
		Assert.InRange(block.transform.position.y, 1.9f, 2.1f);
		Assert.Equal(0, ko.health);
	}
}
