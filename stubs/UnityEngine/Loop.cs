// Stand-in for the Unity engine: MonoBehaviour, lifecycle messages, coroutines, invokes and the player loop. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds (float seconds) { s = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction {}
	// Finished at once (authorization is always granted here).
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	/// <summary>
	/// Time advances only by the dt the host passes to each frame. There is no timeScale, unscaled
	/// time or fixed timestep as in Unity.
	/// </summary>
	public static class Time {
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, enabledSent, started, queued;

		public static void print (object message) { Debug.Log (message); }
		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCo (this, routine, null); }
		public Coroutine StartCoroutine (string methodName, object value = null) {
			var m = Engine.Find (GetType (), methodName, value);
			if (m == null || !typeof (IEnumerator).IsAssignableFrom (m.ReturnType)) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCo (this, (IEnumerator)m.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value }), methodName);
		}
		public void StopCoroutine (Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
		public void StopCoroutine (IEnumerator routine) { foreach (var c in Engine.cors) if (c.owner == this && c.root == routine) c.done = true; }
		public void StopCoroutine (string methodName) { foreach (var c in Engine.cors) if (c.owner == this && c.name == methodName) c.done = true; }

		public void Invoke (string methodName, float time) { Engine.invs.Add (new Engine.Inv { b = this, name = methodName, due = Time.now + time, rate = -1 }); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.invs.Add (new Engine.Inv { b = this, name = methodName, due = Time.now + time, rate = repeatRate });
		}
		public void CancelInvoke () { Engine.invs.RemoveAll (i => i.b == this); }
		public void CancelInvoke (string methodName) { Engine.invs.RemoveAll (i => i.b == this && i.name == methodName); }
	}

	// The engine's state and player loop; EngineHost drives it.
	internal static class Engine {
		internal class Inv { internal MonoBehaviour b; internal string name; internal double due; internal float rate; }

		internal static List<GameObject> gos = new List<GameObject> ();
		internal static List<Component> comps = new List<Component> ();
		internal static List<MonoBehaviour> pending = new List<MonoBehaviour> ();
		internal static List<Coroutine> cors = new List<Coroutine> ();
		internal static List<Inv> invs = new List<Inv> ();
		internal static List<(Object o, double due)> kills = new List<(Object, double)> ();
		internal static List<Action> posts = new List<Action> ();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static List<string> sceneOrder = new List<string> ();
		internal static int defer;
		internal static bool inEof;
		internal static string pendingScene;
		internal static GameObject mouseDown, uiDown;

		internal static void Drop<T> (List<T> l, T x) where T : class {
			int i = l.FindIndex (y => ReferenceEquals (y, x));
			if (i >= 0) l.RemoveAt (i);
		}
		internal static IEnumerable<T> Live<T> () where T : Component {
			for (int i = 0; i < comps.Count; i++) if (comps[i] is T t && !t.destroyed && t.go.Live) yield return t;
		}

		// ---- reflection messages ----
		static Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo> ();
		// A method named `name` with no parameter, or with one parameter that takes `arg`.
		internal static MethodInfo Find (Type t, string name, object arg) {
			var at = arg == null ? null : arg.GetType ();
			var key = (t, name, at);
			MethodInfo r;
			if (cache.TryGetValue (key, out r)) return r;
			MethodInfo zero = null, one = null;
			for (var k = t; k != null && k != typeof (Object); k = k.BaseType)
				foreach (var m in k.GetMethods (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters ();
					if (ps.Length == 0) zero = zero ?? m;
					else if (ps.Length == 1 && one == null && (at == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom (at))) one = m;
				}
			return cache[key] = at != null ? one ?? zero : zero ?? one;
		}
		internal static void Msg (MonoBehaviour b, string name, object arg = null) {
			var m = Find (b.GetType (), name, arg);
			if (m == null) return;
			try {
				var r = m.Invoke (b, m.GetParameters ().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) StartCo (b, e, null);
			} catch (Exception e) { Debug.LogException (e is TargetInvocationException t ? t.InnerException : e); }
		}
		internal static void Guard (Action a) {
			try { a (); } catch (Exception e) { Debug.LogException (e is TargetInvocationException t ? t.InnerException : e); }
		}

		// ---- lifecycle ----
		internal static void Added (Component c) {
			comps.Add (c);
			if (c is MonoBehaviour b) { Serial.Defaults (b); Sync (b); }
			c.OnAdded ();
		}
		// Brings a script's messages up to date with its object's state: Awake on first activation, OnEnable/OnDisable.
		internal static void Sync (MonoBehaviour b) {
			if (b.destroyed) return;
			bool live = b.go.Live;
			if (live && !b.awoken) {
				if (defer > 0) { if (!b.queued) { b.queued = true; pending.Add (b); } return; }
				b.awoken = true;
				Msg (b, "Awake");
				if (b.destroyed) return;
				live = b.go.Live;
			}
			bool on = live && b.awoken && b.on;
			if (on != b.enabledSent) { b.enabledSent = on; Msg (b, on ? "OnEnable" : "OnDisable"); }
			if (!live) StopAll (b);
		}
		internal static void Refresh (GameObject g) {
			foreach (var c in g.comps.ToArray ()) if (c is MonoBehaviour b) Sync (b);
			foreach (var t in g.tr.children.ToArray ()) Refresh (t.go);
		}
		internal static void Flush () {
			Canvas.FitAll ();
			while (pending.Count > 0) {
				var l = pending.ToArray ();
				pending.Clear ();
				foreach (var b in l) { b.queued = false; Sync (b); }
			}
		}

		// ---- destroy ----
		internal static void Kill (Object o) {
			if (!o) return;
			if (o is GameObject g) {
				KillGO (g);
				if (g.tr.parentT != null) Drop (g.tr.parentT.children, g.tr);
			} else if (o is Component c) {
				// Destroying a Transform does nothing here, without any message, whereas Unity
				// logs an error telling the caller to destroy the GameObject instead.
				if (c is Transform) return;
				if (c is MonoBehaviour b) Down (b);
				c.destroyed = true;
				Drop (c.go.comps, c);
			} else o.destroyed = true;
		}
		static void KillGO (GameObject g) {
			foreach (var c in g.comps.ToArray ()) if (c is MonoBehaviour b) Down (b);
			foreach (var t in g.tr.children.ToArray ()) KillGO (t.go);
			foreach (var c in g.comps) c.destroyed = true;
			g.destroyed = true;
		}
		static void Down (MonoBehaviour b) {
			if (b.destroyed) return;
			if (b.enabledSent) { b.enabledSent = false; Msg (b, "OnDisable"); }
			if (b.awoken) Msg (b, "OnDestroy");
			StopAll (b);
			invs.RemoveAll (i => ReferenceEquals (i.b, b));
		}
		internal static void Compact () {
			gos.RemoveAll (g => g.destroyed);
			comps.RemoveAll (c => c.destroyed);
			cors.RemoveAll (c => c.done);
		}
		internal static void KillDue () {
			var due = kills.FindAll (k => k.due <= Time.now + 1e-6);
			kills.RemoveAll (k => k.due <= Time.now + 1e-6);
			foreach (var k in due) Kill (k.o);
			Compact ();
		}

		// ---- coroutines ----
		internal static Coroutine StartCo (MonoBehaviour b, IEnumerator e, string name) {
			if (e == null) return null;
			if (!b.go.Live) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = b, name = name, root = e };
			c.stack.Push (e);
			cors.Add (c);
			Step (c);
			return c;
		}
		static void Step (Coroutine c) {
			while (!c.done) {
				var top = c.stack.Peek ();
				bool more;
				try { more = top.MoveNext (); } catch (Exception ex) { Debug.LogException (ex); c.done = true; return; }
				if (!more) {
					c.stack.Pop ();
					if (c.stack.Count > 0) continue;
					c.done = true;
					foreach (var p in cors.ToArray ()) if (ReferenceEquals (p.wait, c) && Ready (p)) Step (p);
					return;
				}
				var y = top.Current;
				if (y is IEnumerator n) { c.stack.Push (n); continue; }
				c.wait = y;
				c.frame = y is WaitForEndOfFrame && !inEof ? Time.frameCount : Time.frameCount + 1;
				if (y is WaitForSeconds w) c.until = Time.now + w.s;
				return;
			}
		}
		static bool Ready (Coroutine c) {
			if (c.done || Time.frameCount < c.frame) return false;
			switch (c.wait) {
			case WaitForEndOfFrame _: return inEof;
			case WaitForSeconds _: return !inEof && Time.now + 1e-6 >= c.until;
			case Coroutine d: return !inEof && d.done;
			default: return !inEof;
			}
		}
		static void RunCoroutines () {
			foreach (var c in cors.ToArray ()) if (Ready (c)) Step (c);
		}
		internal static void StopAll (MonoBehaviour b) { foreach (var c in cors) if (ReferenceEquals (c.owner, b)) c.done = true; }

		// ---- player loop ----
		static MonoBehaviour[] Scripts () {
			var l = new List<MonoBehaviour> ();
			foreach (var c in comps) if (c is MonoBehaviour b && !b.destroyed) l.Add (b);
			return l.ToArray ();
		}
		static void Each (string msg) {
			foreach (var b in Scripts ()) if (b.enabledSent && b.started && !b.destroyed) Msg (b, msg);
		}
		/// <summary>
		/// FixedUpdate is never sent here, unlike Unity, which calls it on a fixed timestep before
		/// Update.
		/// </summary>
		internal static void Frame (float dt) {
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.now += dt;
			Input.BeginFrame ();
			Canvas.FitAll ();
			var p = posts.ToArray ();
			posts.Clear ();
			foreach (var a in p) Guard (a);
			Pointer.MouseEvents ();
			Pointer.UiEvents ();
			for (bool any = true; any; ) {
				any = false;
				foreach (var b in Scripts ())
					if (b.enabledSent && !b.started && !b.destroyed) { b.started = any = true; Msg (b, "Start"); }
			}
			Each ("Update");
			RunCoroutines ();
			foreach (var i in invs.ToArray ()) {
				if (i.due > Time.now + 1e-6 || !invs.Contains (i)) continue;
				if (i.rate > 0) i.due += i.rate; else invs.Remove (i);
				var m = Find (i.b.GetType (), i.name, null);
				if (m == null) Debug.LogError ("Trying to Invoke method: " + i.b.GetType ().Name + "." + i.name + " couldn't be called.");
				else Msg (i.b, i.name);
			}
			Each ("LateUpdate");
			KillDue ();
			foreach (var r in comps.ToArray ()) {
				if (!(r is Renderer v) || v.destroyed) continue;
				bool vis = v.isVisible;
				if (vis == v.seen) continue;
				v.seen = vis;
				foreach (var c in v.go.comps.ToArray ()) if (c is MonoBehaviour b && b.awoken) Msg (b, vis ? "OnBecameVisible" : "OnBecameInvisible");
			}
			// OnGUI is sent once per frame here, while Unity calls it several times per frame,
			// once for layout and once for each GUI event such as a repaint or input.
			Each ("OnGUI");
			inEof = true;
			RunCoroutines ();
			inEof = false;
			KillDue ();
			if (pendingScene != null) {
				var s = pendingScene;
				pendingScene = null;
				EngineHost.LoadScene (s);
			}
			Input.EndFrame ();
		}

		// ---- instantiate ----
		internal static Object Clone (Object o, Vector3? pos, Quaternion? rot) {
			if (!(o is GameObject) && !(o is Component)) { var a = o.CloneAsset (); a.name = o.name + "(Clone)"; return a; }
			var src = o is Component k ? k.go : (GameObject)o;
			var map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			var made = new List<(Component s, Component n)> ();
			defer++;
			try {
				var g = CloneGO (src, null, map, made);
				g.m_name = src.m_name + "(Clone)";
				g.tr.rotation = rot ?? src.tr.rotation;
				g.tr.position = pos ?? src.tr.position;
				foreach (var c in made) { Serial.Copy (c.s, c.n, map); Added (c.n); }
				return map[o];
			} finally { if (--defer == 0) Flush (); }
		}
		static GameObject CloneGO (GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made) {
			var g = new GameObject (s.m_name) { tag = s.tag, layer = s.layer, self = s.self };
			if (s.tr is RectTransform sr) { g.ToRect (); ((RectTransform)g.tr).CopyRect (sr); }
			var t = g.tr;
			map[s] = g;
			map[s.tr] = t;
			if (parent != null) { t.parentT = parent; parent.children.Add (t); }
			t.lr = s.tr.lr;
			t.ls = s.tr.ls;
			t.lp = s.tr.lp;
			foreach (var c in s.comps) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance (c.GetType (), true);
				n.go = g;
				g.comps.Add (n);
				map[c] = n;
				made.Add ((c, n));
			}
			foreach (var ch in s.tr.children) CloneGO (ch.go, t, map, made);
			return g;
		}
	}
}
