// Stand-in for the Unity engine: EngineHost, the host's handle on the engine (scenes, frames, input). Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class EngineHost {
		public static string LastOpenedURL;          // Application.OpenURL
		public static bool QuitRequested;            // Application.Quit
		public static List<string> Errors = new List<string> ();  // Debug.LogError and script exceptions
		public static TextWriter LogWriter;          // Debug output (null: none)

		// Runs `a` during the next frame (before Start/Update), as native callbacks arrive.
		public static void Post (Action a) { Engine.posts.Add (a); }

		// Destroys everything without messages and clears the engine's state; registered scenes stay.
		public static void Reset () {
			foreach (var g in Engine.gos) g.destroyed = true;
			foreach (var c in Engine.comps) c.destroyed = true;
			Engine.gos.Clear (); Engine.comps.Clear (); Engine.pending.Clear (); Engine.cors.Clear ();
			Engine.invs.Clear (); Engine.kills.Clear (); Engine.posts.Clear ();
			Engine.defer = 0; Engine.inEof = false; Engine.pendingScene = null; Engine.mouseDown = Engine.uiDown = null;
			Time.now = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Input.Reset ();
			Screen.width = 1080; Screen.height = 1920; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			SceneManager.Clear ();
			EventSystem.current = null;
			Debug.logger.logEnabled = true;
			LastOpenedURL = null; QuitRequested = false; Errors.Clear ();
			LeafState.Reset ();
		}

		public static void RegisterScene (string name, Action builder) {
			if (!Engine.scenes.ContainsKey (name)) Engine.sceneOrder.Add (name);
			Engine.scenes[name] = builder;
		}
		// Loads at once: destroys the roots not kept by DontDestroyOnLoad, runs the builder (Awake/OnEnable wait
		// until it returns), then raises SceneManager.sceneLoaded.
		public static void LoadScene (string name) {
			Action b;
			if (!Engine.scenes.TryGetValue (name, out b)) { Debug.LogError ("Scene '" + name + "' couldn't be loaded: no builder registered."); return; }
			foreach (var g in Engine.gos.ToArray ()) if (!g.destroyed && g.tr.parentT == null && !g.keep) Engine.Kill (g);
			Engine.Compact ();
			Engine.mouseDown = Engine.uiDown = null;
			Application.loadedLevelName = name;
			Application.loadedLevel = Engine.sceneOrder.IndexOf (name);
			Engine.defer++;
			try { b (); } finally { if (--Engine.defer == 0) Engine.Flush (); }
			Engine.KillDue ();
			SceneManager.Raise ();
		}

		public static void Frame (float dt = 1f / 30f) { Engine.Frame (dt); }
		public static void Frames (int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Engine.Frame (dt); }
		public static void Run (float seconds, float dt = 1f / 30f) {
			double end = Time.now + seconds - 1e-6;
			while (Time.now < end) Engine.Frame (dt);
		}

		public static int ScreenWidth { get { return Screen.width; } set { Screen.width = value; } }
		public static int ScreenHeight { get { return Screen.height; } set { Screen.height = value; } }
		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.dataPath = value; } }
		public static DeviceOrientation DeviceOrientation { get { return Input.deviceOrientation; } set { Input.deviceOrientation = value; } }

		public static void SetPointer (Vector3 screenPos) { Input.mousePosition = screenPos; }
		public static void PointerDown () { Input.pDown = true; }
		public static void PointerUp () { Input.pUp = true; }
		public static void Tap (Vector3 screenPos) {
			SetPointer (screenPos);
			PointerDown (); Frame ();
			PointerUp (); Frame ();
		}
		public static void Drag (Vector3 fromScreen, Vector3 toScreen, int steps) {
			SetPointer (fromScreen);
			PointerDown (); Frame ();
			for (int i = 1; i <= steps; i++) { SetPointer (Vector3.Lerp (fromScreen, toScreen, (float)i / steps)); Frame (); }
			PointerUp (); Frame ();
		}
		public static void SetTouches (params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void PressKey (KeyCode key) { Input.pKeys.Add (key); }

		// As a tap on the button: selects it and invokes onClick if it is interactable, enabled and active.
		public static void Click (UI.Button b) {
			if (!b.isActiveAndEnabled || !b.interactable) return;
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject (b.gameObject);
			Engine.Guard (b.Press);
		}
		public static void Pause (bool paused) { Tell ("OnApplicationPause", paused); }
		public static void Quit () { Tell ("OnApplicationQuit", null); }
		static void Tell (string msg, object arg) {
			foreach (var c in Engine.comps.ToArray ()) if (c is MonoBehaviour m && !m.destroyed && m.awoken && m.go.Live) Engine.Msg (m, msg, arg);
		}

		public static List<AndroidCall> AndroidCalls { get { return AndroidJavaObject.Calls; } }
	}
}
