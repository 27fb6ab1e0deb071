/*
 * Checks two dials. Radio sets its angle from a mouse press or a touch inside its display and
 * keeps that angle after release. RealSpinner turns its dial toward where a finger lands on a
 * plate seen from a top-down camera. Screen flips GUI y into screen y for both.
 */
using UnityEngine;
using Xunit;

public class J40_RadioDialTests {
	static Vector2 Screen(float guiX, float guiY) { return new Vector2(guiX, UnityEngine.Screen.height - guiY); }

	/// <summary>
	/// The three points that turn the dial fit a centre at GUI (250, 250), with 0° to the right and
	/// 270° straight up. For example, (350, 150) is up and right at 45°, giving 315. The point
	/// (600, 150) lies outside the display and leaves the starting 30°.
	/// </summary>
	[Theory]
	[InlineData(true, 350f, 150f, 315f)]
	[InlineData(false, 150f, 150f, 225f)]
	[InlineData(false, 250f, 120f, 270f)]
	[InlineData(true, 600f, 150f, 30f)]
	public void RadioDialTurnsToTheFingerInsideTheDisplay(bool mouse, float x, float y, float expected) {
		World.New();
		var radio = World.Add<Radio>("Radio");
		radio.angle = 30f;
		if(mouse) { Input.mousePosition = Screen(x, y); Input.SetMouseButton(0, true); }
		else Input.SetTouches(new Touch(0, Screen(x, y), TouchPhase.Moved));
		World.Run(1);
		Assert.Equal(expected, radio.angle, 2);
		Input.SetTouches(); Input.SetMouseButton(0, false);
		World.Run(1);
		Assert.Equal(expected, radio.angle, 2);
	}

	static GameObject Dial() {
		World.New();
		var plate = World.Make("Plate", new Vector3(0f, -0.05f, 0f));
		// The 0.1-thick box centred at y -0.05 has its top face at y 0, the dial's plane, where
		// the camera's rays land.
		plate.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
		var cam = World.Add<Camera>("SpinnerCam", new Vector3(0f, 10f, 0f));
		// Pitching the camera 90° makes it look straight down from 10 units above the spinner.
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		var spinner = World.Add<RealSpinner>("Spinner");
		spinner.spinnerCamera = cam;
		var dial = World.Make("Dial", Vector3.zero);
		dial.transform.parent = spinner.transform;
		spinner.dial = dial.transform;
		World.Run(1);
		return dial;
	}

	[Fact]
	public void RealSpinnerDialFollowsTheFingerAroundTheSpinner() {
		var dial = Dial();
		// The first touch only grabs the dial; it must not turn yet.
		Input.SetTouches(new Touch(0, new Vector2(390f, 150f), TouchPhase.Began));
		World.Run(1);
		Assert.Equal(0f, Quaternion.Angle(dial.transform.rotation, Quaternion.identity), 1);
		Input.SetTouches(new Touch(0, new Vector2(250f, 190f), TouchPhase.Moved));
		World.Run(1);
		Assert.Equal(270f, dial.transform.eulerAngles.y, 1);
		// A move to (500, 500) must leave the dial where it was.
		Input.SetTouches(new Touch(0, new Vector2(500f, 500f), TouchPhase.Moved));
		World.Run(1);
		Assert.Equal(270f, dial.transform.eulerAngles.y, 1);
	}

	/// <summary>
	/// Finger 0 lands away from the dial and finger 1 on it. Once finger 0 is gone, finger 1 alone
	/// must still drive the dial to the same 270°.
	/// </summary>
	[Fact]
	public void RealSpinnerFollowsASecondFingerAfterTheFirstLifts() {
		var dial = Dial();
		Input.SetTouches(new Touch(0, new Vector2(900f, 700f), TouchPhase.Began), new Touch(1, new Vector2(390f, 150f), TouchPhase.Began));
		World.Run(1);
		Input.SetTouches(new Touch(1, new Vector2(250f, 190f), TouchPhase.Moved));
		World.Run(1);
		Assert.Equal(270f, dial.transform.eulerAngles.y, 1);
	}
}
