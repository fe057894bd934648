// Stand-in for UnityEngine.Camera: a perspective camera looking along +z of its transform over the whole screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fov = 60f, nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.comps)
					if (c is Camera cam && !c.destroyed && cam.on && c.go.tag == "MainCamera" && c.go.activeInHierarchy && !c.go.IsAsset) return cam;
				return null;
			}
		}

		float TanHalf { get { return (float)Math.Tan(fov * Math.PI / 360); } }

		// z of the point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			float t = TanHalf;
			Vector3 local = new Vector3((2 * (p.x - r.x) / r.width - 1) * t * aspect * p.z, (2 * (p.y - r.y) / r.height - 1) * t * p.z, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			float t = TanHalf;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(r.x + (l.x / (l.z * t * aspect) + 1) / 2 * r.width, r.y + (l.y / (l.z * t) + 1) / 2 * r.height, l.z);
		}
		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(o, o - transform.position);
		}
	}
}
