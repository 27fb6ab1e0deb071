// Stand-in for the Unity engine (not the engine itself): Camera, a perspective projection from its transform onto its pixel rect.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		bool customRect;
		Rect rect;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.ActiveComponents<Camera>())
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// The whole screen unless a script sets a sub-rectangle.
		public Rect pixelRect
		{
			get { return customRect ? rect : new Rect(0, 0, Screen.width, Screen.height); }
			set { rect = value; customRect = true; }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } }

		float TanHalf { get { return MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f); } }

		// Direction in camera space (x right, y up, z forward) for a viewport point at depth 1.
		Vector3 ViewportDir(float vx, float vy)
		{
			float t = TanHalf;
			return new Vector3((vx * 2f - 1f) * t * aspect, (vy * 2f - 1f) * t, 1f);
		}

		Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = transform.InverseTransformDirection(position - transform.position);
			float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z, t = TanHalf;
			return new Vector3((l.x / (z * t * aspect) + 1f) * 0.5f, (l.y / (z * t) + 1f) * 0.5f, l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		// z is the distance along the camera's forward axis.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.TransformDirection(ViewportDir(position.x, position.y) * position.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		// A ray from the camera's position through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			return new Ray(transform.position, transform.TransformDirection(ViewportDir(v.x, v.y)));
		}
	}
}
