/*
 * Tests that AnimationControl, AudioControl, LadderClimb, FootSteps and KnockOut turn the
 * character's state, surface and hits into Animation clips and AudioSource sounds. Scenes are
 * built with the movement helpers from P. The assertions read the play state, clip time, layer and
 * one-shot count that the test Animation and AudioSource expose.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J12_AnimationSoundTests {
	/// <summary>
	/// The clips are empty and are compared only by reference.
	/// </summary>
	static AudioClip Clip() { return new AudioClip(); }

	[Fact]
	public void StateChangesPlayTheirClipAndSound() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = P.Player(Vector3.zero);
		var anim = bc.gameObject.AddComponent<Animation>();
		foreach(var n in new[] { "Idle", "Walk", "Run" }) anim.AddClip(n, 1f).wrapMode = WrapMode.Loop;
		var ac = bc.gameObject.AddComponent<AnimationControl>();
		ac.behaviourControl = bc; ac.anim = anim;
		var src = bc.gameObject.AddComponent<AudioSource>();
		AudioClip walk = Clip(), idle = Clip();
		var au = bc.gameObject.AddComponent<AudioControl>();
		au.behaviourControl = bc; au.audioSource = src;
		// Only Walk and Idle have entries. Walk loops and Idle does not, so Run has no sound.
		au.audioStates = new[] { new AudioState { state = CharacterState.Walk, clip = walk, loop = true }, new AudioState { state = CharacterState.Idle, clip = idle } };
		World.Run(3);
		Assert.True(anim.IsPlaying("Idle"));
		P.Drive(bc, Vector3.forward, 5);
		Assert.True(anim.IsPlaying("Walk") && !anim.IsPlaying("Idle"));
		Assert.True(src.isPlaying && src.clip == walk && src.loop);
		// Passing true as the second argument makes the next frame Run. Two frames without input
		// then return the character to Idle, which starts the idle clip.
		bc.moveController.MoveCharacter(Vector3.forward, true);
		World.Run(1);
		Assert.True(anim.IsPlaying("Run"));
		Assert.False(src.isPlaying);
		World.Run(2);
		Assert.True(anim.IsPlaying("Idle") && src.clip == idle && src.isPlaying);
	}

	[Fact]
	public void LadderClipTimeFollowsClimbedHeightInLoops() {
		World.New();
		var bc = P.Player(new Vector3(0, 3, 0));
		var anim = bc.gameObject.AddComponent<Animation>();
		anim.AddClip("Idle", 1f);
		var clip = anim.AddClip("ClimbLadder", 0.5f);
		var lc = bc.gameObject.AddComponent<LadderClimb>();
		lc.behaviourControl = bc;
		var ac = bc.gameObject.AddComponent<AnimationControl>();
		ac.behaviourControl = bc; ac.anim = anim; ac.ladderClimbControl = lc; ac.ladderDistToLoop = 2f;
		World.Run(2);
		// The ladder transform sits at y 1 and the player at y 3, so the player starts 2 units
		// above it.
		lc.GetOnLadder(Vector3.back, World.Make("Ladder", new Vector3(0, 1, 0)).transform);
		World.Run(1);
		// One 0.5 s clip loop per 2 units above the ladder.
		Assert.Equal((bc.position.y - 1) / 4, clip.time, 3);
		// A speed of 0 shows that the clip is posed from the height, not played forward in time.
		Assert.Equal(0f, clip.speed);
	}

	[Fact]
	public void FootStepsPlayOncePerSurfaceBySurfaceType() {
		World.New();
		// Dirt covers x -4 to 0, stone covers 0 to 4, and an unmarked box covers 4 to 8. The
		// player starts on the dirt at x -1.
		var dirt = P.Box(new Vector3(-2, -0.5f, 0), new Vector3(4, 1, 4));
		dirt.AddComponent<GroundMarker>().groundType = GroundType.Dirt;
		var stone = P.Box(new Vector3(2, -0.5f, 0), new Vector3(4, 1, 4));
		stone.AddComponent<GroundMarker>().groundType = GroundType.Stone;
		P.Box(new Vector3(6, -0.5f, 0), new Vector3(4, 1, 4));
		var bc = P.Player(new Vector3(-1, 0, 0));
		var src = bc.gameObject.AddComponent<AudioSource>();
		AudioClip dirtClip = Clip(), other = Clip();
		var fs = bc.gameObject.AddComponent<FootSteps>();
		fs.behaviourControl = bc; fs.audioSource = src; fs.defaultClip = other;
		fs.stepSounds = new[] { new StepSound { groundType = GroundType.Dirt, clips = new[] { dirtClip } } };
		World.Run(5);
		// One step sound plays when the player first stands on the dirt.
		Assert.Equal(1, src.oneShotCount);
		Assert.Same(dirtClip, src.lastOneShot);
		P.Drive(bc, Vector3.right, 40);
		// Stone has no StepSound entry, so crossing onto it plays defaultClip.
		Assert.Equal(2, src.oneShotCount);
		Assert.Same(other, src.lastOneShot);
		P.Drive(bc, Vector3.right, 60);
		Assert.True(bc.position.x > 4.5f);
		// Reaching the unmarked box past x 4.5 adds no further sound.
		Assert.Equal(2, src.oneShotCount);
	}

	[Fact]
	public void AHitWhileWalkingPlaysOnItsMixLayerOverTheWalk() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = P.Player(Vector3.zero);
		var anim = bc.gameObject.AddComponent<Animation>();
		foreach(var n in new[] { "Idle", "Walk", "Hit" }) anim.AddClip(n, 1f);
		// Setting bc.animControl lets components holding only bc reach the animation control.
		var ac = bc.animControl = bc.gameObject.AddComponent<AnimationControl>();
		ac.behaviourControl = bc; ac.anim = anim;
		var spine = World.Make("Spine", Vector3.up).transform;
		spine.parent = bc.transform;
		// Naming the spine as Hit's mix transform is what lets the hit play over the walk instead
		// of replacing it.
		ac.oneShotMixTrans = new[] { new MixTransform { name = "Hit", mixTransforms = new[] { spine } } };
		var ko = bc.gameObject.AddComponent<KnockOut>();
		ko.behaviourControl = bc;
		ko.knockOutItems = new[] { new KnockOutItem { characterType = CharacterType.Chimp } };
		World.Run(3);
		P.Drive(bc, Vector3.forward, 5);
		bc.gameObject.BroadcastMessage("CharacterAttack", new CharacterAttackInfo(CharacterType.Chimp, 10, bc.position));
		// One more walking frame keeps Walk current while the hit plays.
		P.Drive(bc, Vector3.forward, 1);
		Assert.True(anim.IsPlaying("Hit") && anim.IsPlaying("Walk"));
		Assert.Equal(10, anim["Hit"].layer);
	}
}
