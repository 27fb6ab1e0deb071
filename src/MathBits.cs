using UnityEngine;

/// <summary>
/// Small math helpers. Angles around a circle are in GUI space (y down): 0 is screen-up and they
/// grow clockwise, so 90 is screen-right.
/// </summary>
public static class MathBits
{
	public static Rect ScaleRect(Rect r, float scale)
	{
		return new Rect(r.x * scale, r.y * scale, r.width * scale, r.height * scale);
	}
	
	/// <summary>
	/// Distance in the ground plane; height is ignored.
	/// </summary>
	public static float GetFlatDistance(Vector3 a, Vector3 b)
	{
		a.y = 0;
		b.y = 0;
		return Vector3.Distance(a, b);
	}
	
	/// <summary>
	/// Unit direction from one point to another in the ground plane.
	/// </summary>
	public static Vector3 GetFlatVector(Vector3 to, Vector3 from)
	{
		Vector3 v = to - from;
		v.y = 0;
		return v.normalized;
	}
	
	/// <summary>
	/// Turns v around world up; a positive angle turns forward toward left. Length is kept.
	/// </summary>
	public static Vector3 RotateVector(Vector3 v, float angle)
	{
		return Quaternion.AngleAxis(-angle, Vector3.up) * v;
	}
	
	/// <summary>
	/// Eases t to face along direction (a direction, not a point). Uses Time.deltaTime, so it still
	/// turns while the game is paused. A near-zero direction leaves the facing as it is.
	/// </summary>
	public static void SmoothLookAt(Transform t, Vector3 direction, float speed)
	{
		SmoothLookAt(t, direction, Vector3.up, speed);
	}
	
	public static void SmoothLookAt(Transform t, Vector3 direction, Vector3 up, float speed)
	{
		if (direction.sqrMagnitude < 0.0001f) return;
		t.rotation = Quaternion.Slerp(t.rotation, Quaternion.LookRotation(direction, up), Time.deltaTime * speed);
	}
	
	/// <summary>
	/// Point at t (0..1) on the cubic curve from p0 to p1. Each control is an offset from its own
	/// point; the end's control is mirrored, so chained segments join smoothly.
	/// </summary>
	public static Vector3 BezierPoint(Vector3 p0, Vector3 p1, Vector3 c0, Vector3 c1, float t)
	{
		float u = 1 - t;
		return p0 * (u * u * u) + (p0 + c0) * (3 * u * u * t) + (p1 - c1) * (3 * u * t * t) + p1 * (t * t * t);
	}
	
	/// <summary>
	/// Angle of point around center in [0,360): straight up the screen is 0, right is 90.
	/// </summary>
	public static float AngleAroundCircle(Vector2 point, Vector2 center)
	{
		Vector2 d = point - center;
		return Mathf.Repeat(Mathf.Atan2(d.x, -d.y) * Mathf.Rad2Deg, 360f);
	}
	
	/// <summary>
	/// True when angle lies from sliceStart clockwise to sliceEnd, so 300 to 60 holds 0.
	/// </summary>
	public static bool AngleIsBetweenSlices(float angle, float sliceStart, float sliceEnd)
	{
		if (sliceEnd - sliceStart >= 360f) return true;
		return Mathf.Repeat(angle - sliceStart, 360f) <= Mathf.Repeat(sliceEnd - sliceStart, 360f);
	}
	
	/// <summary>
	/// Unit ground direction of a pad press: screen-up is +z and screen-right is +x.
	/// </summary>
	public static Vector3 PadTouchToVector(ControlPad pad)
	{
		float a = pad.angle * Mathf.Deg2Rad;
		return new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a));
	}
}
