// Stand-in for UnityEngine.Transform: local position/rotation/scale under a parent, world values composed
// through the parents, the live child list.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return par == null ? q : par.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((par == null ? p : par.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return par; }
			set
			{
				if (ReferenceEquals(par, value)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				par?.kids.Remove(this);
				par = value;
				value?.kids.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = par == null ? Vector3.one : par.lossyScale;
				ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.SyncTree(go);
			}
		}

		// The old Unity overload: turns by angle RADIANS about a world axis through the object's pivot.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public int childCount { get { return kids.Count; } }
		public int GetChildCount() { return kids.Count; }
		public Transform GetChild(int index) { return kids[index]; }
		// By index over the live list, as Unity does: removing a child while enumerating skips the next one.
		public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
	}
}
