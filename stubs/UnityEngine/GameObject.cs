// Stand-in for the Unity engine: GameObject, Component, Behaviour. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component> ();
		internal Transform tr;
		internal bool self = true, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object") {}
		public GameObject (string name, params Type[] components) {
			m_name = name;
			tr = new Transform { go = this };
			comps.Add (tr);
			Engine.gos.Add (this);
			Engine.comps.Add (tr);
			foreach (var t in components) AddComponent (t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
		internal bool Live { get { return !destroyed && activeInHierarchy; } }
		public void SetActive (bool value) {
			if (self == value) return;
			self = value;
			Engine.Refresh (this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			if (typeof (Transform).IsAssignableFrom (type)) {
				if (type == typeof (RectTransform) && !(tr is RectTransform)) ToRect ();
				return tr;
			}
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				foreach (var q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (q != null && GetComponent (q) == null) AddComponent (q);
			var c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			comps.Add (c);
			Engine.Added (c);
			return c;
		}

		// A UI object's Transform is a RectTransform: the plain one is swapped in place.
		internal void ToRect () {
			var o = tr;
			var r = new RectTransform { go = this, parentT = o.parentT, children = o.children, lr = o.lr, ls = o.ls };
			if (o.parentT != null) o.parentT.children[o.parentT.children.FindIndex (x => ReferenceEquals (x, o))] = r;
			foreach (var ch in r.children) ch.parentT = r;
			r.LP = o.lp;
			tr = r;
			comps[0] = r;
			o.destroyed = true;
			Engine.comps.Add (r);
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }
		public Component GetComponent (Type type) {
			foreach (var c in comps) if (type.IsInstanceOfType (c)) return c;
			return null;
		}
		public T[] GetComponents<T> () {
			var l = new List<T> ();
			foreach (var c in comps) if (c is T t) l.Add (t);
			return l.ToArray ();
		}
		public T GetComponentInChildren<T> (bool includeInactive = false) {
			var a = GetComponentsInChildren<T> (includeInactive);
			return a.Length > 0 ? a[0] : default (T);
		}
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			var l = new List<T> ();
			Collect (this, l, includeInactive);
			return l.ToArray ();
		}
		static void Collect<T> (GameObject g, List<T> l, bool all) {
			if (!all && !g.activeInHierarchy) return;
			foreach (var c in g.comps) if (c is T t) l.Add (t);
			foreach (var ch in g.tr.children) Collect (ch.go, l, all);
		}

		// Calls the method on every script of this object, private ones included (not when inactive).
		public void SendMessage (string methodName, object value = null) {
			// If no script has the method, nothing happens here, whereas Unity's SendMessage logs
			// a no-receiver error by default.
			if (!Live) return;
			foreach (var c in comps.ToArray ()) if (c is MonoBehaviour b && !b.destroyed) Engine.Msg (b, methodName, value);
		}

		// Searches active objects, roots first; "A/B/C" is a path below an object named A ("/A/..." : A is a root).
		public static GameObject Find (string name) {
			bool rooted = name.StartsWith ("/");
			var parts = name.Trim ('/').Split ('/');
			var level = new List<Transform> ();
			foreach (var g in Engine.gos) if (!g.destroyed && g.tr.parentT == null) level.Add (g.tr);
			while (level.Count > 0) {
				var next = new List<Transform> ();
				foreach (var t in level) {
					if (t.go.m_name == parts[0]) {
						var f = Transform.Walk (t, parts, 1);
						if (f != null && f.go.activeInHierarchy) return f.go;
					}
					next.AddRange (t.children);
				}
				if (rooted) break;
				level = next;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			var l = new List<GameObject> ();
			// A tag that was never defined gives an empty array in this stub, unlike Unity, which
			// throws for an undefined tag.
			foreach (var g in Engine.gos) if (g.tag == tag && g.Live) l.Add (g);
			return l.ToArray ();
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public Component GetComponent (Type type) { return go.GetComponent (type); }
		public T[] GetComponents<T> () { return go.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
		public void SendMessage (string methodName, object value = null) { go.SendMessage (methodName, value); }
		internal virtual void OnAdded () {}
	}

	public class Behaviour : Component {
		internal bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour b) Engine.Sync (b);
			}
		}
		public bool isActiveAndEnabled { get { return on && go.Live; } }
	}
}
