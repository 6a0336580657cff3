// Stand-in for the Unity engine: Canvas, UnityEvent, EventSystem and the UI components (Image, RawImage, Text, Button, GridLayoutGroup). Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events {
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);
	public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase {
		internal List<Delegate> calls = new List<Delegate> ();
		// As Unity remaps persistent calls: a listener on an object inside the copied hierarchy moves to the copy.
		internal UnityEventBase Clone (Dictionary<Object, Object> map) {
			var e = (UnityEventBase)Activator.CreateInstance (GetType (), true);
			foreach (var d in calls) {
				Object n;
				e.calls.Add (d.Target is Object o && map.TryGetValue (o, out n) ? Delegate.CreateDelegate (d.GetType (), n, d.Method) : d);
			}
			return e;
		}
	}
	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener (UnityAction call) { calls.Add (call); }
		public void Invoke () { foreach (UnityAction a in calls.ToArray ()) a (); }
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		[NonSerialized] GameObject selected;
		public GameObject currentSelectedGameObject { get { return selected; } }
		public void SetSelectedGameObject (GameObject selected) { this.selected = selected; }
		void OnEnable () { current = this; }
		void OnDisable () { if (current == this) current = null; }
	}
}

namespace UnityEngine.UI {
	[RequireComponent (typeof (RectTransform))]
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	public class MaskableGraphic : Graphic {}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		Sprite over;
		float fill = 1f;
		public Sprite overrideSprite { get { return over != null ? over : sprite; } set { over = value; } }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01 (value); } }
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
	}
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
	}

	[RequireComponent (typeof (RectTransform))]
	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}
	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
		internal void Press () { if (isActiveAndEnabled && interactable) onClick.Invoke (); }
	}

	[RequireComponent (typeof (RectTransform))]
	public class LayoutGroup : UIBehaviour {}
	public class GridLayoutGroup : LayoutGroup {
		public Vector2 cellSize = new Vector2 (100, 100), spacing;
	}
}

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public sealed class CanvasRenderer : Component {}

	// A root screen-space canvas is fitted to the screen every frame: overlay canvas units are pixels / scaleFactor,
	// centred at (width/2, height/2), so world coordinates = screen pixels; a camera canvas sits planeDistance in front
	// of worldCamera, scaled to fill its view.
	[RequireComponent (typeof (RectTransform))]
	public sealed class Canvas : Behaviour {
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance = 100f, scaleFactor = 1f;
		public int sortingOrder;

		internal bool IsRoot { get { for (var t = transform.parentT; t != null; t = t.parentT) if (t.go.GetComponent<Canvas> () != null) return false; return true; } }
		internal override void OnAdded () { Fit (); }
		internal static void FitAll () { foreach (var c in Engine.Live<Canvas> ()) c.Fit (); }
		void Fit () {
			var r = transform as RectTransform;
			var cam = worldCamera;
			if (r == null || !IsRoot || renderMode == RenderMode.WorldSpace || renderMode == RenderMode.ScreenSpaceCamera && cam == null) return;
			float W = Screen.width, H = Screen.height, k = scaleFactor;
			r.aMin = r.aMax = r.pv = new Vector2 (.5f, .5f);
			r.sd = new Vector2 (W / k, H / k);
			if (renderMode == RenderMode.ScreenSpaceOverlay) {
				r.rotation = Quaternion.identity;
				r.position = new Vector3 (W / 2, H / 2, 0);
			} else {
				var ct = cam.transform;
				k *= (cam.orthographic ? 2 * cam.orthographicSize : 2 * planeDistance * Mathf.Tan (cam.fieldOfView * Mathf.Deg2Rad / 2)) / H;
				r.rotation = ct.rotation;
				r.position = ct.position + ct.forward * planeDistance;
			}
			var ps = r.parentT == null ? Vector3.one : r.parentT.lossyScale;
			r.ls = new Vector3 (k / ps.x, k / ps.y, k / ps.z);
		}
	}

	// The EventSystem's pointer part: the topmost raycast-target Graphic under the pointer on a root screen-space
	// canvas (later in the hierarchy = on top; higher sortingOrder wins); its nearest active, enabled Button (itself
	// or a parent) is selected on pointer-down and clicked on pointer-up over the same button.
	internal static partial class Pointer {
		static Button UiUnder () {
			Graphic top = null;
			int order = int.MinValue;
			foreach (var cv in Engine.Live<Canvas> ()) {
				if (!cv.on || !cv.IsRoot || cv.sortingOrder < order) continue;
				var cam = cv.renderMode == RenderMode.ScreenSpaceOverlay ? null : cv.worldCamera ?? Camera.main;
				var g = Walk (cv.transform, cam, null);
				if (g != null) { top = g; order = cv.sortingOrder; }
			}
			for (var t = top == null ? null : top.transform; t != null; t = t.parentT) {
				var b = t.go.GetComponent<Button> ();
				if (b != null && b.isActiveAndEnabled) return b;
			}
			return null;
		}
		static Graphic Walk (Transform t, Camera cam, Graphic top) {
			if (!t.go.activeInHierarchy) return top;
			foreach (var c in t.go.comps) if (c is Graphic g && g.on && g.raycastTarget && g.rectTransform != null && Inside (g.rectTransform, cam)) top = g;
			foreach (var ch in t.children) top = Walk (ch, cam, top);
			return top;
		}
		static bool Inside (RectTransform r, Camera cam) {
			var w = new Vector3[4];
			r.GetWorldCorners (w);
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (var p in w) {
				var s = cam == null ? p : cam.WorldToScreenPoint (p);
				x0 = Mathf.Min (x0, s.x); x1 = Mathf.Max (x1, s.x); y0 = Mathf.Min (y0, s.y); y1 = Mathf.Max (y1, s.y);
			}
			var m = Input.mousePosition;
			return m.x >= x0 && m.x <= x1 && m.y >= y0 && m.y <= y1;
		}
		internal static void UiEvents () {
			var es = EventSystem.current;
			if (es == null || !es.isActiveAndEnabled || !Input.down && !Input.up) return;
			var b = UiUnder ();
			if (Input.down) {
				Engine.uiDown = b == null ? null : b.go;
				es.SetSelectedGameObject (b != null && b.interactable ? b.go : null);
			}
			if (Input.up) {
				var d = Engine.uiDown;
				Engine.uiDown = null;
				if (d != null && b != null && ReferenceEquals (d, b.go)) Engine.Guard (b.Press);
			}
		}
	}
}
