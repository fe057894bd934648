// Stand-in for Unity's colliders and ray casts: rays tested against the boxes and spheres of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		// Distance along the ray to where it enters the collider; a ray starting inside misses, as in Unity.
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			Transform t = transform;
			Vector3 s = t.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			// The ray in the box's local space keeps its parameter: local point = o + d * world distance.
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			o -= center;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float h = Math.Abs(i == 0 ? size.x : i == 1 ? size.y : size.z) / 2;
				if (Math.Abs(di) < 1e-12f) { if (Math.Abs(oi) > h) return false; continue; }
				float a = (-h - oi) / di, b = (h - oi) / di;
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (near > far || near < 0) return false;
			distance = near;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 s = transform.lossyScale, oc = ray.origin - transform.TransformPoint(center);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			RaycastHit[] all = RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
			hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
			return all.Length > 0;
		}
		// Nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Component c in Engine.comps)
			{
				float d;
				if (c is Collider col && !c.destroyed && col.enabled && ((1 << c.go.layer) & layerMask) != 0
					&& c.go.activeInHierarchy && !c.go.IsAsset && col.Hit(ray, out d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d });
			}
			// Unity's RaycastAll returns its hits in no particular order; this stub sorts them by
			// distance, so callers that take the first hit get the nearest.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
