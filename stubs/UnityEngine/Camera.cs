// Stand-in for the Unity engine: Camera, colliders, Physics/Physics2D raycasts and OnMouse* messages. Not Unity: plain code that lets the game's scripts run in a console host.
using System.Collections.Generic;

namespace UnityEngine {
	// Orthographic by default here (the game's cameras all are); looks down its local +z.
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f, fieldOfView = 60f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public RenderTexture targetTexture;

		// The active, enabled camera tagged "MainCamera" with the highest depth (first made on ties).
		public static Camera main {
			get {
				Camera m = null;
				foreach (var c in Engine.Live<Camera> ()) if (c.on && c.go.tag == "MainCamera" && (m == null || c.depth > m.depth)) m = c;
				return m;
			}
		}
		/// <summary>
		/// Always the whole target texture or screen; Unity scales this by the camera's viewport
		/// rect, which this stub has no field for. The same holds for pixelHeight and aspect.
		/// </summary>
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		/// <summary>
		/// Does nothing here, whereas Unity's Render draws the camera's view into its target
		/// texture or the screen.
		/// </summary>
		public void Render () {}

		float Half (float z) { return orthographic ? orthographicSize : z * Mathf.Tan (fieldOfView * Mathf.Deg2Rad / 2); }
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			float h = Half (p.z);
			var l = new Vector3 ((p.x / pixelWidth * 2 - 1) * h * aspect, (p.y / pixelHeight * 2 - 1) * h, p.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint (Vector3 p) {
			var l = Quaternion.Inverse (transform.rotation) * (p - transform.position);
			float h = Half (l.z);
			return new Vector3 ((l.x / (h * aspect) + 1) * pixelWidth / 2, (l.y / h + 1) * pixelHeight / 2, l.z);
		}
		public Ray ScreenPointToRay (Vector3 p) {
			if (orthographic) return new Ray (ScreenToWorldPoint (new Vector3 (p.x, p.y, nearClipPlane)), transform.forward);
			return new Ray (transform.position, ScreenToWorldPoint (new Vector3 (p.x, p.y, 1)) - transform.position);
		}
	}

	public struct Ray {
		Vector3 o, d;
		public Ray (Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint (float distance) { return o + d * distance; }
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Vector2 textureCoord { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool (RaycastHit2D h) { return h.collider != null; }
	}

	public class Collider : Component {
		public bool enabled = true;
		// Ray in world space; distance in world units; uv for quads.
		internal bool Hit (Ray r, out float dist, out Vector2 uv) {
			dist = 0; uv = Vector2.zero;
			var t = transform;
			var o = t.InverseTransformPoint (r.origin);
			var d = t.InverseTransformPoint (r.origin + r.direction) - o;
			if (!Local (o, d, out float s, ref uv)) return false;
			dist = (t.TransformPoint (o + d * s) - r.origin).magnitude;
			return true;
		}
		internal virtual bool Local (Vector3 o, Vector3 d, out float s, ref Vector2 uv) { s = 0; return false; }
		// Slab test of a ray against the box lo..hi over the first n axes.
		internal static bool Slab (Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, int n, out float s) {
			float a = 0, b = float.PositiveInfinity;
			float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, L = { lo.x, lo.y, lo.z }, H = { hi.x, hi.y, hi.z };
			for (int i = 0; i < n; i++) {
				if (Mathf.Abs (D[i]) < 1e-9f) { if (O[i] < L[i] || O[i] > H[i]) { s = 0; return false; } continue; }
				float t1 = (L[i] - O[i]) / D[i], t2 = (H[i] - O[i]) / D[i];
				a = Mathf.Max (a, Mathf.Min (t1, t2));
				b = Mathf.Min (b, Mathf.Max (t1, t2));
			}
			s = a;
			return a <= b;
		}
	}
	// A unit quad in the local XY plane, centred on the transform; textureCoord 0..1 from its bottom-left.
	public class MeshCollider : Collider {
		internal override bool Local (Vector3 o, Vector3 d, out float s, ref Vector2 uv) {
			s = Mathf.Abs (d.z) < 1e-9f ? -1 : -o.z / d.z;
			if (s < 0) return false;
			var p = o + d * s;
			uv = new Vector2 (p.x + .5f, p.y + .5f);
			return Mathf.Abs (p.x) <= .5f && Mathf.Abs (p.y) <= .5f;
		}
	}
	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override bool Local (Vector3 o, Vector3 d, out float s, ref Vector2 uv) { return Slab (o, d, center - size / 2, center + size / 2, 3, out s); }
	}

	public class Collider2D : Component {
		public bool enabled = true;
		public Vector2 offset;
		internal virtual bool Contains (Vector2 local) { return false; }
		public bool OverlapPoint (Vector2 point) { var l = transform.InverseTransformPoint (new Vector3 (point.x, point.y, transform.position.z)); return Contains (l); }
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override bool Contains (Vector2 l) { return Mathf.Abs (l.x - offset.x) <= size.x / 2 && Mathf.Abs (l.y - offset.y) <= size.y / 2; }
	}

	public static class Physics {
		/// <summary>
		/// The layerMask argument is ignored and every enabled collider is tested, while Unity
		/// skips colliders whose layer is not in the mask.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) {
			hitInfo = default (RaycastHit);
			bool any = false;
			foreach (var c in Engine.Live<Collider> ()) {
				if (!c.enabled || !c.Hit (ray, out float d, out Vector2 uv) || d > maxDistance || any && d >= hitInfo.distance) continue;
				any = true;
				hitInfo = new RaycastHit { point = ray.GetPoint (d), distance = d, textureCoord = uv, collider = c };
			}
			return any;
		}
		public static bool Raycast (Ray ray, float maxDistance = float.PositiveInfinity) { return Raycast (ray, out RaycastHit h, maxDistance); }
	}

	public static class Physics2D {
		// A zero direction tests the point; otherwise the ray against each box in its local plane.
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) {
			var hit = default (RaycastHit2D);
			float best = float.PositiveInfinity, bestZ = float.PositiveInfinity;
			foreach (var c in Engine.Live<Collider2D> ()) {
				if (!c.enabled) continue;
				float z = c.transform.position.z, s = 0;
				if (direction == Vector2.zero) { if (!c.OverlapPoint (origin) || z >= bestZ) continue; }
				else {
					var t = c.transform;
					var o = t.InverseTransformPoint (new Vector3 (origin.x, origin.y, z));
					var d = t.InverseTransformPoint (new Vector3 (origin.x + direction.x, origin.y + direction.y, z)) - o;
					var b = c as BoxCollider2D;
					if (b == null || !Collider.Slab (o, d, (Vector3)(b.offset - b.size / 2), (Vector3)(b.offset + b.size / 2), 2, out s)) continue;
					s *= direction.magnitude;
					if (s > distance || s >= best) continue;
				}
				best = s; bestZ = z;
				hit = new RaycastHit2D { collider = c, point = origin + direction.normalized * s, distance = s };
			}
			return hit;
		}
	}

	// Unity's mouse messages: the collider under the pointer, through every camera from the highest depth.
	internal static partial class Pointer {
		static GameObject Under () {
			var cams = new List<Camera> ();
			foreach (var c in Engine.Live<Camera> ()) if (c.on && c.targetTexture == null) cams.Add (c);
			cams.Sort ((a, b) => b.depth.CompareTo (a.depth));
			foreach (var cam in cams) {
				var ray = cam.ScreenPointToRay (Input.mousePosition);
				float max = cam.farClipPlane - cam.nearClipPlane, best = float.PositiveInfinity;
				GameObject g = null;
				if (Physics.Raycast (ray, out RaycastHit h, max)) { best = h.distance; g = h.collider.go; }
				foreach (var c in Engine.Live<Collider2D> ()) {
					if (!c.enabled || Mathf.Abs (ray.direction.z) < 1e-6f) continue;
					float s = (c.transform.position.z - ray.origin.z) / ray.direction.z;
					var p = ray.GetPoint (s);
					if (s >= 0 && s < best && s <= max && c.OverlapPoint (p)) { best = s; g = c.go; }
				}
				if (g != null) return g;
			}
			return null;
		}
		internal static void MouseEvents () {
			// Only OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton are sent, and only
			// while the button is pressed, held or released. Unity also sends OnMouseEnter,
			// OnMouseOver and OnMouseExit as the pointer moves.
			if (!Input.down && !Input.up && !Input.held) return;
			var g = Under ();
			if (Input.down) { Engine.mouseDown = g; if (g) g.SendMessage ("OnMouseDown"); }
			else if (Input.held && Engine.mouseDown) Engine.mouseDown.SendMessage ("OnMouseDrag");
			if (Input.up) {
				var d = Engine.mouseDown;
				Engine.mouseDown = null;
				if (d) { d.SendMessage ("OnMouseUp"); if (ReferenceEquals (d, g)) d.SendMessage ("OnMouseUpAsButton"); }
			}
		}
	}
}
