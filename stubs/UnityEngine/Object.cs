// Stand-in for the Unity engine: Object (identity, destroy, instantiate, find). Not Unity: plain code that lets the game's scripts run in a console host.
using System;

namespace UnityEngine {
	public class Object {
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		internal string m_name = "";

		public Object () {}

		public string name {
			get { return this is Component c ? c.go.m_name : m_name; }
			set { if (this is Component c) c.go.m_name = value; else m_name = value; }
		}
		public override int GetHashCode () { return id; }
		public override bool Equals (object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		static bool Dead (Object o) { return (object)o == null || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			bool an = Dead (a), bn = Dead (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !Dead (o); }

		// Copies a non-scene object (Texture2D overrides this).
		internal virtual Object CloneAsset () { throw new NotSupportedException ("Instantiate of " + GetType ().Name); }

		public static void Destroy (Object obj, float t = 0f) { if (obj) Engine.kills.Add ((obj, Time.now + t)); }
		/// <summary>
		/// Unlike Unity, which only warns and keeps nothing when the target is not a root
		/// GameObject or a component on one, this stub sets keep on any GameObject, nested or not.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			var g = target is Component c ? c.go : target as GameObject;
			if (g) g.keep = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Clone (original, null, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Engine.Clone (original, position, rotation);
		}

		public static Object FindObjectOfType (Type type) {
			foreach (var c in Engine.Live<Component> ()) if (type.IsInstanceOfType (c)) return c;
			return null;
		}
		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }
	}
}
