// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and TRS math). Not Unity: plain code that lets the game's scripts run in a console host.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform> ();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		internal Transform () {}
		internal virtual Vector3 LP { get { return lp; } set { lp = value; } }

		public Vector3 localPosition { get { return LP; } set { LP = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler (value); } }
		public Vector3 position {
			get { return parentT == null ? LP : parentT.TransformPoint (LP); }
			set { LP = parentT == null ? value : parentT.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse (parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		/// <summary>
		/// Multiplies the local scales down the parent chain axis by axis, ignoring rotation. Unity
		/// derives lossyScale from the world matrix, so under a rotated parent with non-uniform
		/// scale the two results differ.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale (parentT.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint (Vector3 p) {
			var v = LP + lr * Vector3.Scale (ls, p);
			return parentT == null ? v : parentT.TransformPoint (v);
		}
		public Vector3 InverseTransformPoint (Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint (p);
			var v = Quaternion.Inverse (lr) * (p - LP);
			return new Vector3 (Div (v.x, ls.x), Div (v.y, ls.y), Div (v.z, ls.z));
		}
		static float Div (float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate (Vector3 eulers, Space relativeTo = Space.Self) {
			if (relativeTo == Space.Self) lr = lr * Quaternion.Euler (eulers);
			else rotation = Quaternion.Euler (eulers) * rotation;
		}
		public void Rotate (float x, float y, float z, Space relativeTo = Space.Self) { Rotate (new Vector3 (x, y, z), relativeTo); }

		public Transform parent { get { return parentT; } set { SetParent (value, true); } }
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public void SetParent (Transform p) { SetParent (p, true); }
		public void SetParent (Transform p, bool worldPositionStays) {
			if (ReferenceEquals (p, parentT)) return;
			for (var q = p; q != null; q = q.parentT) if (ReferenceEquals (q, this)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parentT != null) Engine.Drop (parentT.children, this);
			parentT = p;
			if (p != null) p.children.Add (this);
			if (worldPositionStays) {
				rotation = wr;
				position = wp;
				var s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3 (Div (ws.x, s.x), Div (ws.y, s.y), Div (ws.z, s.z));
			}
			Engine.Refresh (go);
		}
		public void SetSiblingIndex (int index) {
			if (parentT == null) return;
			var l = parentT.children;
			Engine.Drop (l, this);
			l.Insert (Mathf.Clamp (index, 0, l.Count), this);
		}
		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

		// Path of child names ("A/B"), inactive children included.
		public Transform Find (string n) { return Walk (this, n.Split ('/'), 0); }
		internal static Transform Walk (Transform t, string[] parts, int i) {
			for (; t != null && i < parts.Length; i++) {
				Transform next = null;
				foreach (var c in t.children) if (c.go.m_name == parts[i]) { next = c; break; }
				t = next;
			}
			return t;
		}
	}

	// Rect model: rect size = sizeDelta + parent rect size * (anchorMax - anchorMin); the pivot sits at the anchor
	// reference point + anchoredPosition in the parent's local space.
	public sealed class RectTransform : Transform {
		internal Vector2 ap, aMin = new Vector2 (.5f, .5f), aMax = new Vector2 (.5f, .5f), pv = new Vector2 (.5f, .5f), sd = new Vector2 (100, 100);

		internal RectTransform () {}
		Vector2 Ref () {
			var p = parentT as RectTransform;
			if (p == null) return Vector2.zero;
			var r = p.rect;
			return new Vector2 (r.x + r.width * (aMin.x + (aMax.x - aMin.x) * pv.x), r.y + r.height * (aMin.y + (aMax.y - aMin.y) * pv.y));
		}
		internal override Vector3 LP {
			get { var r = Ref (); return new Vector3 (r.x + ap.x, r.y + ap.y, lp.z); }
			set { var r = Ref (); ap = new Vector2 (value.x - r.x, value.y - r.y); lp.z = value.z; }
		}
		public Vector2 anchoredPosition { get { return ap; } set { ap = value; } }
		public Vector2 sizeDelta { get { return sd; } set { sd = value; } }
		public Vector2 anchorMin { get { return aMin; } set { aMin = value; } }
		public Vector2 anchorMax { get { return aMax; } set { aMax = value; } }
		public Vector2 pivot { get { return pv; } set { pv = value; } }
		public Vector2 offsetMin {
			get { return new Vector2 (ap.x - sd.x * pv.x, ap.y - sd.y * pv.y); }
			set { var o = value - offsetMin; sd -= o; ap += new Vector2 (o.x * (1 - pv.x), o.y * (1 - pv.y)); }
		}
		public Vector2 offsetMax {
			get { return new Vector2 (ap.x + sd.x * (1 - pv.x), ap.y + sd.y * (1 - pv.y)); }
			set { var o = value - offsetMax; sd += o; ap += new Vector2 (o.x * pv.x, o.y * pv.y); }
		}
		public Rect rect {
			get {
				var p = parentT as RectTransform;
				var ps = p == null ? Vector2.zero : p.rect.size;
				float w = sd.x + ps.x * (aMax.x - aMin.x), h = sd.y + ps.y * (aMax.y - aMin.y);
				return new Rect (-pv.x * w, -pv.y * h, w, h);
			}
		}
		// Bottom-left, top-left, top-right, bottom-right, in world space.
		public void GetWorldCorners (Vector3[] corners) {
			var r = rect;
			corners[0] = TransformPoint (new Vector3 (r.xMin, r.yMin));
			corners[1] = TransformPoint (new Vector3 (r.xMin, r.yMax));
			corners[2] = TransformPoint (new Vector3 (r.xMax, r.yMax));
			corners[3] = TransformPoint (new Vector3 (r.xMax, r.yMin));
		}
		internal void CopyRect (RectTransform s) { ap = s.ap; aMin = s.aMin; aMax = s.aMax; pv = s.pv; sd = s.sd; }
	}
}
