/*
 * Exercises animation, particle, sound, fade and explosion responses. Anim makes an Animation with
 * named clips of 1 s each. Elapsed times in the checks follow from 0.02 s per frame, so 13 frames
 * is 0.26 s and 25 frames is 0.5 s.
 */
using UnityEngine;
using Xunit;

public class J07_AnimationEffectsTests {
	static Animation Anim(params string[] clips) {
		var anim = World.Make("Monkey", Vector3.zero).AddComponent<Animation>();
		foreach(string c in clips) anim.AddClip(c, 1f);
		return anim;
	}

	[Fact]
	public void LeverPlaysClipsParticlesAndSound() {
		World.New();
		var anim = Anim("Open", "Idle", "Wave");
		var t = World.Add<Trigger>("Lever");
		// playSpeed -1 runs Open backward from its end. After one frame its time is still above
		// 0.9, and after 60 more frames (1.2 s) the clip has ended.
		var play = World.Add<PlayAnimation>("Play"); play.target = anim; play.animationName = "Open"; play.playSpeed = -1f;
		var fx = World.Make("Fx", Vector3.zero).AddComponent<ParticleSystem>();
		var pe = World.Add<PlayEmitter>("PE"); pe.target = fx; pe.toggleType = ToggleType.Toggle;
		var src = World.Make("Src", Vector3.zero).AddComponent<AudioSource>(); src.clip = new AudioClip();
		var sfx = World.Add<PlaySFX>("Sfx"); sfx.audioSource = src; sfx.toggle = true;
		// One has no audioSource set and is expected to play its own AudioSource's clip once.
		var one = World.Add<PlaySFX>("One"); one.oneShot = true; var own = one.gameObject.AddComponent<AudioSource>(); own.clip = src.clip;
		t.responses = new Response[] { play, pe, sfx, one };
		World.Run(1);
		t.Activate(); World.Run(1);
		Assert.True(anim.IsPlaying("Open")); Assert.True(anim["Open"].time > 0.9f);
		Assert.True(fx.isPlaying); Assert.True(src.isPlaying); Assert.Equal(1, own.oneShotCount);
		// Deactivating the toggling emitter and sound stops both of them.
		t.Deactivate(); World.Run(1);
		Assert.False(fx.isPlaying); Assert.False(src.isPlaying);
		World.Run(60);
		Assert.False(anim.IsPlaying("Open"));
	}

	[Fact]
	public void QueueStopRewindAndIdles() {
		World.New();
		var anim = Anim("Open", "Idle", "Wave");
		var pq = World.Add<PlayAndQueueAnimation>("PQ"); pq.target = anim; pq.animationName = "Open"; pq.queueAnimation = "Idle";
		World.Run(1);
		// Idle is expected 45 frames (0.9 s) after the second Activate, before a fresh 1 s Open
		// would end; only the 55 frames since the first Activate exceed the clip.
		pq.Activate(); World.Run(10); pq.Deactivate(); pq.Activate(); World.Run(45);
		Assert.True(anim.IsPlaying("Idle"));
		var rw = World.Add<RewindAnimation>("RW"); rw.target = anim;
		World.Run(5); rw.Activate();
		Assert.Equal(0f, anim["Idle"].time);
		var qp = World.Add<QueuePlayerAnimation>("QP"); qp.target = anim; qp.animationName = "Wave";
		var st = World.Add<StopAnimation>("St"); st.target = anim;
		// Queuing Wave on a stopped Animation is expected to start it at once; activating the
		// stopper again ends all playback.
		st.Activate(); qp.Activate();
		Assert.True(anim.IsPlaying("Wave"));
		st.Deactivate(); st.Activate();
		Assert.False(anim.isPlaying);
		// With both bounds at 1 s, Idle plays first and Wave starts after 51 frames (1.02 s). Idle
		// returns once the 1 s Wave ends.
		var ci = World.Add<PlayComplexIdle>("CI"); ci.target = anim; ci.minTimeBetween = ci.maxTimeBetween = 1f; ci.idleActions = new[] { "Wave" };
		ci.Activate();
		Assert.True(anim.IsPlaying("Idle"));
		World.Run(51);
		Assert.True(anim.IsPlaying("Wave"));
		World.Run(51);
		Assert.True(anim.IsPlaying("Idle"));
	}

	// FadeOut fades renderers from opaque down to the target alpha; FadeIn brings them back.
	[Fact]
	public void FadeOverTimeFadesRenderers() {
		World.New();
		var mat = new Material(null);
		var rend = World.Make("Tree", Vector3.zero).AddComponent<MeshRenderer>(); rend.sharedMaterial = mat;
		var f = World.Add<FadeOverTime>("F"); f.rends = new Renderer[] { rend, null }; f.target = 0.2f; f.time = 0.4f;
		World.Run(1);
		f.gameObject.SendMessage("FadeOut");
		// 10 frames is 0.2 s, half of the 0.4 s fade, so alpha is halfway from 1 to 0.2, which is
		// 0.6. After 15 more frames the fade has passed 0.4 s and alpha holds at 0.2; the null
		// renderer is skipped.
		World.Run(10);
		Assert.Equal(0.6f, mat.color.a, 2);
		World.Run(15);
		Assert.Equal(0.2f, mat.color.a, 3);
		f.gameObject.SendMessage("FadeIn");
		World.Run(25);
		Assert.Equal(1f, mat.color.a, 3);
	}

	// The camera overlay reaches full and stays there; audio fades to its target and stops.
	[Fact]
	public void ScreenAndAudioFadesEndAtTheirTarget() {
		World.New();
		var img = new Texture2D(4, 4);
		var fc = World.Add<FadeCamera>("FC"); fc.fadeImage = img; fc.fadeTime = 0.2f;
		var src = World.Make("Music", Vector3.zero).AddComponent<AudioSource>(); src.clip = new AudioClip();
		var fa = World.Add<FadeAudio>("FA"); fa.target = src; fa.targetVolume = 0.5f; fa.fadePerSecond = 1f;
		World.Run(1);
		// Volume falls by 1 per second from 1, so 0.2 s gives 0.8. By 40 frames it is held at 0.5,
		// still playing, and the fader has deactivated. The 0.2 s overlay is at full alpha by
		// then.
		fc.Activate(); fa.Activate(); World.Run(10);
		Assert.Equal(0.8f, src.volume, 3);
		World.Run(30);
		Assert.Equal(1f, GUI.drawn.Find(d => d.image == img).color.a);
		Assert.Equal(0.5f, src.volume); Assert.True(src.isPlaying); Assert.False(fa.isActive);
		// With fadeOut false the overlay is gone on the next frame. Deactivating with
		// displayWhenNotActive false and activating again restarts the fade, under 0.5 after one
		// frame.
		fc.fadeOut = false; World.Run(1);
		Assert.Null(GUI.drawn.Find(d => d.image == img));
		fc.displayWhenNotActive = false; fc.Deactivate(); fc.fadeOut = true; fc.Activate(); World.Run(1);
		Assert.True(GUI.drawn.Find(d => d.image == img).color.a < 0.5f);
		var fos = World.Add<FadeOnScreen>("FOS"); fos.image = img; fos.fadeTime = 0.5f; fos.fadeIn = true;
		// FadeOnScreen fades in over 0.5 s, so it reaches 0.52 after 13 frames (0.26 s) and is
		// done within 28 frames.
		fc.Deactivate(); fos.Activate(); World.Run(13);
		Assert.Equal(0.52f, GUI.drawn.Find(d => d.image == img).color.a, 2);
		World.Run(15);
		Assert.False(fos.isActive);
	}

	[Fact]
	public void FadeCameraTakesItsFadeTime() {
		World.New();
		var img = new Texture2D(4, 4);
		var fc = World.Add<FadeCamera>("FC"); fc.fadeImage = img;
		World.Run(1);
		// No fadeTime is set, yet 13 frames give 0.52 and 25 frames give full alpha, so the
		// default works out to 0.5 s.
		fc.Activate(); World.Run(13);
		Assert.Equal(0.52f, GUI.drawn.Find(d => d.image == img).color.a, 2);
		World.Run(12);
		Assert.Equal(1f, GUI.drawn.Find(d => d.image == img).color.a, 3);
	}

	[Fact]
	public void ExplosionEmitsAtTheHitPoint() {
		World.New();
		var ex = World.Add<ExplosionControl>("Boom"); ex.gameObject.AddComponent<ParticleSystem>();
		World.Run(1);
		// Explode moves the object to the given point and emits 50 particles there.
		ex.gameObject.SendMessage("Explode", new Vector3(1, 2, 3));
		Assert.Equal(new Vector3(1, 2, 3), ex.transform.position);
		Assert.Equal(50, ex.GetComponent<ParticleSystem>().emitted);
	}

	// With no target set, the clip plays on the player's own animation.
	[Fact]
	public void ForcedClipPlaysOnThePlayer() {
		World.New();
		var bc = J19_HealthKnockOutTests.Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		bc.animControl.anim.AddClip("Dance", 1f);
		var fa = World.Add<ForcePlayerAnimation>("FA"); fa.animationName = "Dance";
		World.Run(1);
		fa.Activate(); World.Run(1);
		Assert.True(bc.animControl.anim.IsPlaying("Dance"));
	}
}
