using UnityEngine;

public partial class InputMovePad
{
	// The camera's flattened heading, held while the camera is too close to the player to trust.
	private Vector3 camForward = Vector3.forward;
	
	/// <summary>
	/// The pad press as a camera-relative ground direction; returns whether to run. The input
	/// grows to full length across walkZone (so a tap at the centre does not move) and runs past
	/// runZone, both as fractions of the pad radius. Each GUI press is used once.
	/// </summary>
	public bool GetPadInput(out Vector3 input)
	{
		input = Vector3.zero;
		if (!didTouchPad || !pad.pressed) return false;
		didTouchPad = false;
		
		if (!inDangerRange && Camera.main != null)
		{
			Vector3 f = Camera.main.transform.forward;
			f.y = 0;
			if (f.sqrMagnitude > 0.0001f) camForward = f.normalized;
		}
		
		float radius = usePercents ? Screen.width * padRadius : padRadius * GUIBits.guiScale;
		float press = radius > 0 ? pad.distance / radius : 1f;
		
		// Pad up is the camera's heading and pad right is to its right.
		input = Quaternion.LookRotation(camForward) * MathBits.PadTouchToVector(pad);
		if (walkZone > 0 && press < walkZone) input *= press / walkZone;
		return press > runZone;
	}
}
