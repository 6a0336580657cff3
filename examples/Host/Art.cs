// Blank placeholder art and small object helpers for the scene builders (they stand in for the Unity scenes' assets).
using System.Reflection;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Art {
	// Customer looks (CustomerController sprite arrays; SceneManager's hand/finger/foot sprites are indexed by typeBody).
	public const int BodyTypes = 4, Hairs = 9;

	// A texture of one colour (white by default); stripes: every 8th column pair darker, so patterns show in a PNG.
	public static Texture2D Texture (int w, int h, Color? c = null, bool stripes = false) {
		var t = new Texture2D (w, h, TextureFormat.RGBA32, false);
		var p = new Color[w * h];
		for (int i = 0; i < p.Length; i++) p[i] = stripes && i % w / 8 % 2 == 1 ? Color.black : c ?? Color.white;
		t.SetPixels (p);
		t.Apply ();
		return t;
	}
	public static Sprite Sprite (int w = 64, int h = 64, Color? c = null, bool stripes = false) {
		return UnityEngine.Sprite.Create (Texture (w, h, c, stripes), new Rect (0, 0, w, h), new Vector2 (0.5f, 0.5f));
	}
	public static Sprite[] Sprites (int n, int w = 64, int h = 64, bool tint = false) {
		var s = new Sprite[n];
		for (int i = 0; i < n; i++) s[i] = Sprite (w, h, tint ? new Color (1 - i * .11f, .3f + i * .09f, .6f) : Color.white, tint);
		return s;
	}

	// A GameObject under parent (null: a root).
	public static GameObject Go (string name, Transform parent = null, bool active = true) {
		var g = new GameObject (name);
		if (parent != null) g.transform.SetParent (parent, false);
		g.SetActive (active);
		return g;
	}
	// A UI object: GameObject with a RectTransform, at anchoredPosition pos, size (w,h); w = 0 stretches over the parent.
	public static GameObject Ui (string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true) {
		var g = Go (name, parent, active);
		var r = g.AddComponent<RectTransform> ();
		if (w == 0) { r.anchorMin = Vector2.zero; r.anchorMax = Vector2.one; r.sizeDelta = Vector2.zero; }
		else r.sizeDelta = new Vector2 (w, h);
		r.anchoredPosition = new Vector2 (x, y);
		return g;
	}
	public static T Add<T> (string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true) where T : Component {
		return Ui (name, parent, x, y, w, h, active).AddComponent<T> ();
	}
	public static Image Img (string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true) {
		var i = Add<Image> (name, parent, x, y, w, h, active);
		i.sprite = Sprite ();
		return i;
	}
	public static Text Txt (string name, Transform parent, string text = "", float x = 0, float y = 0) {
		var t = Add<Text> (name, parent, x, y, 200, 50);
		t.text = text;
		return t;
	}
	public static Button Btn (string name, Transform parent, UnityAction onClick = null, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true) {
		var b = Img (name, parent, x, y, w, h, active).gameObject.AddComponent<Button> ();
		if (onClick != null) b.onClick.AddListener (onClick);
		return b;
	}
	// Sets a field by name, private [SerializeField] ones included (as the scene file would).
	public static void Set (object o, string field, object v) {
		o.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (o, v);
	}

	// The scene's main camera: orthographic, tagged "MainCamera", looking down +z from z = -10.
	public static Camera Cam (string name = "Main Camera", float size = 5, float x = 0, float y = 0) {
		var g = Go (name);
		g.tag = "MainCamera";
		g.transform.position = new Vector3 (x, y, -10);
		var c = g.AddComponent<Camera> ();
		c.orthographic = true;
		c.orthographicSize = size;
		return c;
	}
	// Root "Canvas" and an "EventSystem" (screen-space: the stand-in fits it to the screen, 1 unit = 1 pixel). With menu: a MenuManager
	// with a native-ad panel and Canvas/PopUps/PopUpMessage (title, message, OK).
	public static Canvas Canvas (bool menu) {
		var c = Ui ("Canvas");
		var k = c.AddComponent<Canvas> ();
		Go ("EventSystem").AddComponent<EventSystem> ();
		if (menu) Menu (c.transform);
		return k;
	}
	public static MenuManager Canvas () { return Canvas (true).GetComponent<MenuManager> (); }
	static void Menu (Transform c) {
		var m = c.gameObject.AddComponent<MenuManager> ();
		m.nativeAd = NativeAd (c, 700, -300);
		var pm = Popup ("PopUpMessage", Ui ("PopUps", c, w: 0).transform);
		var body = pm.transform.GetChild (0);
		m.popUpMessage = pm;
		m.popUpTitleText = Txt ("Title", body, "", 0, 100);
		m.popUpMessageText = Txt ("Message", body);
		Btn ("Ok", body, () => m.ClosePopUpMenu (pm), 0, -150);
	}
	// An inactive popup (Menu + Animator) filling its parent, with child 0 "AnimationHolder"; its see-through
	// graphic catches the taps meant for what lies beneath.
	public static GameObject Popup (string name, Transform popUps) {
		var p = Ui (name, popUps, w: 0, active: false);
		p.AddComponent<Image> ().color = Color.clear;
		p.AddComponent<Animator> ();
		p.AddComponent<Menu> ();
		Ui ("AnimationHolder", p.transform, w: 0);
		return p;
	}
	// A native-ad panel (FacebookNativeAd; child 0 the ad view, inactive until an ad loads; child 1 a placeholder).
	public static GameObject NativeAd (Transform parent, float x, float y, bool loadOnAwake = false) {
		var g = Ui ("NativeAd", parent, x, y, 400, 300);
		var ad = g.AddComponent<FacebookNativeAd> ();
		ad.loadOnAwake = loadOnAwake;
		AdView (g.transform, ad);
		Ui ("Placeholder", g.transform, w: 0);
		return g;
	}
	// The ad view's parts (child "Ad"), wired to each FacebookNativeAd / FacebookNativeAdMask given (same field names).
	public static void AdView (Transform panel, params MonoBehaviour[] ads) {
		var v = Ui ("Ad", panel, w: 0, active: false).transform;
		var cta = Btn ("CallToAction", v, null, 0, -100);
		var f = new object[] { "title", Txt ("Title", v), "coverImage", Img ("Cover", v), "iconImage", Img ("Icon", v), "callToActionButton", cta,
			"callToAction", Txt ("Text", cta.transform), "adChoices", Img ("AdChoices", v).gameObject.AddComponent<AdChoices> (), "hasCoverImage", true };
		foreach (var ad in ads) for (int i = 0; i < f.Length; i += 2) Set (ad, (string)f[i], f[i + 1]);
	}
}
