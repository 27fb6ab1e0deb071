/*
 * Exercises a touch button seen through its own GUI camera: pressing, holding and releasing,
 * sliding on and off, two fingers on two buttons, and deactivation. Each Touch call sets one
 * finger-0 touch and runs one frame, so it is one input frame. isDown is true only on the frame a
 * press starts, isHold lasts while the press does, and the button's bool conversion follows the
 * hold.
 */
using UnityEngine;
using Xunit;

public class J41_VirtButtonTests {
	/// <summary>
	/// On is the point the tests use to hit the button at the origin; Off misses it.
	/// </summary>
	static readonly Vector2 On = new Vector2(512f, 384f), Off = new Vector2(1000f, 700f);

	static VirtButton Button() {
		var cam = World.Add<Camera>("GuiCam", new Vector3(0f, 0f, -10f));
		var b = World.Make("Button", Vector3.zero);
		b.AddComponent<BoxCollider>();
		// The VirtJoyStick component is handed back as a VirtButton.
		var button = b.AddComponent<VirtJoyStick>();
		button.guiCam = cam;
		button.rends = new Renderer[] { b.AddComponent<MeshRenderer>() };
		return button;
	}
	static void Touch(Vector2 at, TouchPhase phase) { Input.SetTouches(new Touch(0, at, phase)); World.Run(1); }

	[Fact]
	public void TapPressesThenHoldsThenReleases() {
		World.New();
		var b = Button();
		Touch(On, TouchPhase.Began);
		Assert.True(b.isDown && b.isHold);
		Assert.Equal(0, b.fingerId);
		Touch(On, TouchPhase.Stationary);
		Assert.False(b.isDown);
		Assert.True(b.isHold && b);
		Touch(On, TouchPhase.Ended);
		Assert.False(b.isHold || b.isDown);
		// fingerId goes back to -1 once no finger holds the button.
		Assert.Equal(-1, b.fingerId);
		Touch(Off, TouchPhase.Began);
		Assert.True(!b);
	}

	/// <summary>
	/// A finger sliding onto the button counts as a press for one frame, and sliding off releases
	/// it.
	/// </summary>
	[Fact]
	public void SlideOnPressesOnceAndSlideOffReleases() {
		World.New();
		var b = Button();
		Touch(On, TouchPhase.Moved);
		Assert.True(b.isDown && b.isHold);
		Touch(On, TouchPhase.Moved);
		Assert.False(b.isDown);
		Touch(On, TouchPhase.Moved);
		Assert.False(b.isDown);
		Assert.True(b.isHold);
		Touch(Off, TouchPhase.Moved);
		Assert.False(b.isHold);
	}

	[Fact]
	public void ASecondThumbKeepsItsButtonWhenTheFirstLifts() {
		World.New();
		var left = Button();
		var fire = Button();
		// at is the screen point of fire's centre seen through the shared camera.
		fire.transform.position = new Vector3(3f, 0f, 0f);
		Vector2 at = fire.guiCam.WorldToScreenPoint(fire.transform.position);
		Input.SetTouches(new Touch(0, On, TouchPhase.Began), new Touch(1, at, TouchPhase.Began)); World.Run(1);
		// Finger 0 lifts while finger 1 holds; on the next frame only finger 1 is listed, and fire
		// must still be held by it.
		Input.SetTouches(new Touch(0, On, TouchPhase.Ended), new Touch(1, at, TouchPhase.Stationary)); World.Run(1);
		Input.SetTouches(new Touch(1, at, TouchPhase.Stationary)); World.Run(1);
		Assert.True(fire.isHold && !left.isHold);
		Input.SetTouches(new Touch(1, at, TouchPhase.Ended)); World.Run(1);
		Assert.False(fire.isHold);
	}

	[Fact]
	public void DeactivatedButtonHidesAndIgnoresTouches() {
		World.New();
		var b = Button();
		b.Deactivate();
		Assert.False(b.rends[0].enabled);
		Touch(On, TouchPhase.Began);
		Assert.False(b.isDown);
		b.Activate();
		Assert.True(b.rends[0].enabled);
		Touch(On, TouchPhase.Began);
		Assert.True(b.isDown);
	}

	[Fact]
	public void ButtonDeactivatedWhileHeldIsNoLongerPressed() {
		World.New();
		var b = Button();
		Touch(On, TouchPhase.Began);
		// Deactivating the button in mid-hold must end the press by the next frame, even though
		// the finger stays down.
		b.Deactivate();
		Touch(On, TouchPhase.Stationary);
		Assert.True(!b);
	}
}
