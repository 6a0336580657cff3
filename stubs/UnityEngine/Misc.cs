// Stand-in for the Unity engine: Application, scenes, Debug, renderers, animation, particles, audio, legacy GUI and attributes. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class Application {
		internal static string dataPath = Path.Combine (Path.GetTempPath (), "unity-standin-data");
		/// <summary>
		/// The path is one folder under the system temp path, shared by every run, and it is
		/// created on each read. Unity gives a per-application folder.
		/// </summary>
		public static string persistentDataPath { get { Directory.CreateDirectory (dataPath); return dataPath; } }
		/// <summary>
		/// This is always Android, whatever machine the host runs on. Unity reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		// Loads at the end of the frame.
		public static void LoadLevel (string name) { Engine.pendingScene = name; }
		public static void OpenURL (string url) { EngineHost.LastOpenedURL = url; }
		public static void Quit () { EngineHost.QuitRequested = true; }
		/// <summary>
		/// The mode is ignored, nothing is asked or granted, and a fresh AsyncOperation is
		/// returned. Unity shows a permission prompt.
		/// </summary>
		public static AsyncOperation RequestUserAuthorization (UserAuthorization mode) { return new AsyncOperation (); }
	}

	public class Logger { public bool logEnabled = true; }

	// Writes to EngineHost.LogWriter (none by default); errors and exceptions also go to EngineHost.Errors.
	public static class Debug {
		public static Logger logger { get; } = new Logger ();
		static void Write (string kind, object m) {
			var w = EngineHost.LogWriter;
			if (w != null && logger.logEnabled) w.WriteLine (kind + m);
		}
		public static void Log (object message) { Write ("", message); }
		public static void Log (object message, Object context) { Write ("", message); }
		public static void LogError (object message) { EngineHost.Errors.Add (Convert.ToString (message)); Write ("Error: ", message); }
		public static void LogException (Exception exception) { EngineHost.Errors.Add (exception.ToString ()); Write ("Exception: ", exception); }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
		Material shared;
		[NonSerialized] bool own;
		[NonSerialized] internal bool seen;
		// The first read makes this renderer its own copy of the shared material, as Unity does.
		public Material material {
			get { if (!own && shared != null) { shared = new Material (shared); own = true; } return shared; }
			set { shared = value; own = true; }
		}
		public Material[] materials { get { var m = material; return m == null ? new Material[0] : new[] { m }; } set { material = value.Length > 0 ? value[0] : null; } }
		// No culling: visible while enabled on an active object (OnBecameVisible/Invisible follow it each frame).
		public bool isVisible { get { return enabled && go.Live; } }
	}
	public class MeshRenderer : Renderer {}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	// No animation is played: Play records the state, parameters are kept.
	public class Animator : Behaviour {
		Dictionary<string, object> p = new Dictionary<string, object> ();
		public string CurrentState { get; private set; }
		public void Play (string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; }
		public void SetBool (string name, bool value) { p[name] = value; }
		public bool GetBool (string name) { object v; return p.TryGetValue (name, out v) && v is bool b && b; }
	}
	public class Animation : Behaviour {
		public bool isPlaying { get; private set; }
		public bool Play () { isPlaying = true; return true; }
		public bool Play (string animation) { return Play (); }
		public void Stop () { isPlaying = false; }
	}
	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play (bool withChildren = true) { isPlaying = true; }
		public void Stop (bool withChildren = true) { isPlaying = false; }
		public void Pause (bool withChildren = true) { isPlaying = false; }
	}

	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}
	// Plays nothing; isPlaying lasts the clip's length in game time (forever when looping).
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool mute, loop;
		[NonSerialized] double end = -1;
		public bool isPlaying { get { return end >= 0 && isActiveAndEnabled && (loop || Time.now < end); } }
		public void Play () { if (isActiveAndEnabled) end = Time.now + (clip != null ? clip.length / Mathf.Max (pitch, 0.01f) : 0); }
		public void Stop () { end = -1; }
		public void Pause () { end = -1; }
	}

	public class GUIElement : Behaviour {}
	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = Color.gray;
		public Rect pixelInset;
	}
	public class GUIText : GUIElement {
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
	[AttributeUsage (AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute (string header) {} }
	[AttributeUsage (AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute (float min, float max) {} }
	[AttributeUsage (AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute {}
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent (Type requiredComponent, Type requiredComponent2) : this (requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent (Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this (requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }
	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		/// <summary>
		/// This is always true, even for a default Scene. In Unity, a scene that is not loaded or
		/// not valid gives false.
		/// </summary>
		public bool isLoaded { get { return true; } }
	}
	public static class SceneManager {
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static void LoadScene (string sceneName) { Application.LoadLevel (sceneName); }
		public static Scene GetActiveScene () { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
		internal static void Raise () {
			var h = sceneLoaded;
			if (h == null) return;
			var s = GetActiveScene ();
			foreach (Events.UnityAction<Scene, LoadSceneMode> a in h.GetInvocationList ()) Engine.Guard (() => a (s, LoadSceneMode.Single));
		}
		internal static void Clear () { sceneLoaded = null; }
	}
}
