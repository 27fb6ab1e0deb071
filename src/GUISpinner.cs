/*
 * Draws a button rotated inside a group and turns it to face the pointer, returning the angle
 * wrapped to 0 to 360 degrees.
 */
using UnityEngine;

public class GUISpinner
{

	public static float Spinner(Rect displayBox, Rect spinnerBox, float angle, GUIStyle maskStyle, GUIStyle spinnerStyle)
	{
		Matrix4x4 origMat = GUI.matrix;
		Vector2 pivot = new Vector2(displayBox.x + spinnerBox.width / 2, displayBox.y + spinnerBox.height / 2);
		angle = DetermineAngle(displayBox, angle, pivot);

		GUI.Box(new Rect(0, 0, 25, 25), "B");
		GUI.BeginGroup(displayBox, maskStyle);
		GUI.Box(new Rect(0, 0, 25, 25), "BD");
		GUIUtility.RotateAroundPivot(angle, new Vector2(spinnerBox.width / 2, spinnerBox.height / 2));
		GUI.Button(spinnerBox, string.Empty, spinnerStyle);
		GUI.Box(new Rect(25, 0, 25, 25), "D");
		// The rotation is undone before leaving the group so later drawing is not rotated.
		GUI.matrix = origMat;
		GUI.Box(new Rect(50, 0, 25, 25), "AD");
		GUI.Box(new Rect(0, displayBox.height - 25, 50, 50), "Check");
		GUI.EndGroup();
		GUI.Box(new Rect(25, 0, 25, 25), "A");

		return Mathf.Repeat(angle, 360f);
	}

	static float DetermineAngle(Rect interact, float lastAngle, Vector2 pivot)
	{
		if (Input.touches.Length > 0 || Input.GetMouseButton(0))
		{
			// The first touch wins over the mouse; with y flipped to GUI space, a point straight
			// below the pivot gives 90 and one above gives -90, which Spinner wraps to 270.
			Vector2 p = Input.touches.Length > 0 ? Input.touches[0].position : (Vector2)Input.mousePosition;
			p.y = Screen.height - p.y;
			return interact.Contains(p) ? Mathf.Atan2(p.y - pivot.y, p.x - pivot.x) * Mathf.Rad2Deg : lastAngle;
		}

		return lastAngle;
	}
}
