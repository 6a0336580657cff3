// Stand-in for the Unity engine: Input (set by the host), Touch, Screen. Not Unity: plain code that lets the game's scripts run in a console host.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Mouse button 0 and keys: a press set by the host counts as "down" during the next frame only.
	public static class Input {
		internal static bool held, down, up, pDown, pUp;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> (), pKeys = new HashSet<KeyCode> ();
		internal static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone (); } }
		public static Touch GetTouch (int index) { return touchList[index]; }
		/// <summary>
		/// Only button 0 is tracked, so other buttons always give false; Unity also reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		/// <summary>
		/// This is true in the frame after PressKey, and there is no down or held state for keys;
		/// Unity reports it in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp (KeyCode key) { return keys.Contains (key); }

		internal static void BeginFrame () {
			down = pDown; up = pUp;
			if (pDown) held = true;
			if (pUp) held = false;
			pDown = pUp = false;
			var k = keys; keys = pKeys; pKeys = k;
		}
		internal static void EndFrame () { down = up = false; keys.Clear (); }
		internal static void Reset () {
			held = down = up = pDown = pUp = false;
			keys.Clear (); pKeys.Clear ();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
			deviceOrientation = DeviceOrientation.Portrait;
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen {
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
