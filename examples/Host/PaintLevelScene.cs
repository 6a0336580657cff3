// Scene builder for "NailPaintLevel" (mode 0, hands) and "FeetNailPaintLevel" (mode 1, feet): the Unity scene's objects made in code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ixbeZa;

// World: the nail being edited sits at the origin (mainCamera, stickerCamera), the hands at y -100
// (fingersCamera) and the filmed hands at y -116.32 (fingersCamera while filming). UI on "Canvas".
public static class PaintLevelScene {
	/// <summary>
	/// Build fills these statics and replaces them on each call, so the driver reaches the newest
	/// scene's parts through them; Buttons maps each name passed to B to its button.
	/// </summary>
	public static SceneManager Scene;
	public static NailPaintController Paint;
	public static MobilePaint Engine;
	public static UndoController Undo;
	public static TutorialController Tutorial;
	public static EraserController Eraser;
	public static Camera MainCam, FingersCam;
	public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button> ();
	/// <summary>
	/// Side of every nail texture; NailPoint's 0..1 range and NailShape's centre at 128 both assume
	/// 256.
	/// </summary>
	const int Tex = 256;

	// Screen point of finger nail i (finger selection and copy state).
	public static Vector3 FingerPoint (int i) {
		// Valid only after Build and for i 0..9, the indices the hand loop fills; the nail's world
		// position is projected through the fingers camera, which films the hands at y -100.
		return FingersCam.WorldToScreenPoint (Scene.fingerNails[i].transform.position);
	}

	// Screen point of the nail canvas point (u, v), 0..1 over its 256x256 texture.
	public static Vector3 NailPoint (float u, float v) {
		// u and v are shifted to -0.5..0.5 in the quad's local space, then TransformPoint applies
		// PaintQuad's scale of 7. For example, u = 0.1 gives local x -0.4, which becomes world x
		// -2.8, and (0.5, 0.5) lands on the quad's centre in the main camera's view.
		return MainCam.WorldToScreenPoint (Engine.transform.TransformPoint (new Vector3 (u - 0.5f, v - 0.5f, 0)));
	}

	public static Vector3 EraserPoint () {
		// The eraser sprite sits at (-4, 1, -8), nearer the main camera than any nail layer.
		return MainCam.WorldToScreenPoint (Eraser.transform.position);
	}

	// The button of item `index` in an open panel (its items holder: Paint.shapesItemsHolder, ...).
	public static Button Item (GameObject holder, int index) {
		// Only direct children are scanned; children without an ItemButtonController fail the
		// check and are skipped, and the first child with a matching index wins.
		for (int i = 0; i < holder.transform.childCount; i++) {
			var c = holder.transform.GetChild (i).GetComponent<ItemButtonController> ();
			if (c && c.index == index) return c.GetComponent<Button> ();
		}
		// Null when the panel holds no such item, for instance before it was filled; Program's
		// Pick reports that case.
		return null;
	}

	/// <summary>
	/// Needs NailsGameManager.instance, whose nailShapes length sizes every shape array. The
	/// Buttons lookups in the tutorial and popup steps require those buttons to be made earlier, or
	/// the dictionary throws.
	/// </summary>
	public static void Build (int mode) {
		Buttons.Clear ();
		var gm = NailsGameManager.instance;
		int shapes = gm.nailShapes.Length;
		var s = Scene = new GameObject ("SceneManager").AddComponent<SceneManager> ();
		s.mode = mode;

		// Cameras: fingersCamera is the deepest, so it takes taps and is Camera.main whenever it is on.
		FingersCam = Cam ("FingersCamera", -100f, 5);
		MainCam = Cam ("Main Camera", 0, 0);
		s.fingersCamera = FingersCam.gameObject;
		s.mainCamera = MainCam.gameObject;
		s.stickerCamera = Cam ("StickerCamera", 0, 1).gameObject;
		s.stickerCamera.tag = "Untagged";
		s.mainCamera.SetActive (false);
		s.stickerCamera.SetActive (false);

		// The nail editor.
		s.background = Spr ("Background", null, new Vector3 (0, 0, 10), 20, Art.Sprite ()).gameObject;
		var finger = Spr ("Finger", null, new Vector3 (0, -4, 4.5f), 4, null);
		s.finger = finger.gameObject;
		// All quads are stacked along z in front of the background at 10: SubFinger 0.6, PaintQuad
		// 0.5, NailEdge 0.47, NailMask 0.46, SmudgeQuad 0.45, StickerMask 0.44. Smaller z is
		// nearer the camera at -10.
		var sub = Quad ("SubFinger", null, 0.6f, null, false);
		// Of the editor quads, only PaintQuad gets a texture and a collider, so taps on the nail
		// hit it.
		var eng = Engine = Quad ("PaintQuad", null, 0.5f, new Texture2D (Tex, Tex), true).AddComponent<MobilePaint> ();
		s.paintEngine = eng;
		var brushes = new Texture2D[9];
		eng.customBrushes = new Texture2D[9];
		// The 128-pixel brushes go to NailPaintController. The engine's brushes cycle through
		// three sizes via 32 >> (i % 3): i = 0 gives 32, i = 1 gives 16, i = 2 gives 8, then i = 3
		// gives 32 again.
		for (int i = 0; i < 9; i++) {
			brushes[i] = Art.Texture (128, 128);
			eng.customBrushes[i] = Art.Texture (32 >> (i % 3), 32 >> (i % 3));
		}
		// One empty pattern slot.
		eng.customPatterns = new Texture2D[1];
		s.smudgeQuad = Quad ("SmudgeQuad", null, 0.45f, null, false);
		s.smudgeQuad.GetComponent<Renderer> ().enabled = false;
		var edge = Quad ("NailEdge", null, 0.47f, null, false);
		var mask = Quad ("NailMask", null, 0.46f, null, false);
		var stMask = Quad ("StickerMask", null, 0.44f, null, false);
		var sampler = Spr ("PatternSampler", null, new Vector3 (0, 0, 20), 1, null);

		// The holder stays inactive until a sticker is used; its BoxCollider takes the taps on the
		// sticker.
		var holder = new GameObject ("StickerHolder");
		holder.transform.position = new Vector3 (0, 1.2f, 0);
		holder.AddComponent<BoxCollider> ();
		var sc = holder.AddComponent<StickerController> ();
		sc.stickerSprite = Spr ("Sticker", holder.transform, Vector3.zero, 1.5f, null);
		sc.sticker = sc.stickerSprite.gameObject;
		sc.stickerCollider = Art.Go ("StickerCollider", holder.transform);
		holder.SetActive (false);

		// Made after PaintQuad: MobilePaint's Update then records an erase stroke before the eraser restores the brush.
		var er = Spr ("Eraser", null, new Vector3 (-4, 1, -8), 1.5f, Art.Sprite ());
		er.gameObject.AddComponent<BoxCollider2D> ();
		var ec = Eraser = er.gameObject.AddComponent<EraserController> ();
		s.eraser = er.gameObject;
		// The lamp is inactive until used; its Animator plays the drying light.
		var lamp = Spr ("LampLight", null, new Vector3 (0, 4, -1), 3, Art.Sprite ()).gameObject;
		lamp.AddComponent<Animator> ();
		lamp.SetActive (false);
		s.hintHolder = Art.Go ("HintHolder");
		Spr ("Hint", s.hintHolder.transform, Vector3.zero, 1, Art.Sprite ()).gameObject.AddComponent<Animation> ();
		s.hintHolder.SetActive (false);

		// Hands (feet in mode 1) with their nails 0-4 and 5-9, and the filmed copies.
		s.handSprites = Art.Sprites (Art.BodyTypes, 128, 128);
		s.fingerSprites = Art.Sprites (Art.BodyTypes, 128, 128);
		s.footSprites = Art.Sprites (Art.BodyTypes, 128, 128);
		s.fingerNails = new GameObject[10];
		s.cameraFingerNails = new GameObject[10];
		s.paintFingerNails = new GameObject[10];
		GameObject[] hands = new GameObject[4];
		// h 0 and 1 are the live left and right hands at y -100.44; h 2 and 3 are the filmed
		// copies at y -116.32. Even h goes to x -5, odd h to x 5. The nail index is i = h % 2 * 5
		// + k, so h = 3, k = 2 gives 7. Left hands own nails 0-4, right hands 5-9.
		for (int h = 0; h < 4; h++) {
			var hand = hands[h] = Spr ((h > 1 ? "Camera" : "") + (h % 2 == 0 ? "LeftHand" : "RightHand"), null, new Vector3 (h % 2 == 0 ? -5 : 5, h > 1 ? -116.32f : -100.44f, -0.5f), 4, null).gameObject;
			for (int k = 0; k < 5; k++) {
				int i = h % 2 * 5 + k;
				var n = Quad ("Nail" + i, hand.transform, -0.1f, Art.Texture (Tex, Tex), true);
				// Five nails spaced 0.45 apart, from local x -0.9 to 0.9 across the hand.
				n.transform.localPosition = new Vector3 (-0.9f + 0.45f * k, 0.9f, -0.1f);
				n.transform.localScale = new Vector3 (0.3f, 0.3f, 1);
				// Live nails get FingerController in fingerNails, and filmed ones
				// CameraFingerController in cameraFingerNails, both under the same index.
				if (h < 2) {
					var f = n.AddComponent<FingerController> ();
					f.sceneManager = s;
					f.index = i;
					s.fingerNails[i] = n;
				} else {
					var f = n.AddComponent<CameraFingerController> ();
					f.sceneManager = s;
					f.index = i;
					s.cameraFingerNails[i] = n;
				}
			}
		}
		// Each hand object doubles as its skin.
		s.leftHand = s.leftHandSkin = hands[0];
		s.rightHand = s.rightHandSkin = hands[1];
		s.cameraLeftHand = hands[2];
		s.camerRightHand = hands[3];
		// Ten small untextured quads on the editor's Finger sprite, from x -0.9 in steps of 0.2,
		// with no collider.
		for (int i = 0; i < 10; i++) {
			s.paintFingerNails[i] = Quad ("PaintNail" + i, finger.transform, -0.1f, null, false);
			s.paintFingerNails[i].transform.localPosition = new Vector3 (-0.9f + 0.2f * i, 0.9f, -0.1f);
			s.paintFingerNails[i].transform.localScale = new Vector3 (0.15f, 0.15f, 1);
		}
		// This backdrop sits just behind the filmed hands (z 1 vs -0.5), scaled 36 by 20 to span
		// the fingers camera's view.
		s.cameraTexture = Quad ("CameraTexture", null, 1, null, false);
		s.cameraTexture.transform.position = new Vector3 (0, -116.32f, 1);
		s.cameraTexture.transform.localScale = new Vector3 (36, 20, 1);
		s.cameraTexture.AddComponent<TestWebcam> ();

		// UI.
		var menu = s.menuManager = Art.Canvas ();
		var canvas = menu.gameObject;
		var ct = canvas.transform;
		var tr = s.transitionImage = Art.Img ("TransitionImage", ct, 0, 0, 1, 1).gameObject;
		// Sibling 0 draws first, so the transition image lies beneath the rest of the UI.
		tr.transform.SetSiblingIndex (0);
		tr.AddComponent<Animator> ();
		var p = Paint = canvas.AddComponent<NailPaintController> ();
		var undo = Undo = canvas.AddComponent<UndoController> ();
		var tut = Tutorial = canvas.AddComponent<TutorialController> ();
		s.nailPaintController = p;
		// One controller instance is shared by the engine, eraser, sticker and undo parts.
		eng.paintController = ec.paintController = sc.paintController = undo.paintController = p;
		eng.undoController = undo;
		undo.paintEngine = p.paintEngine = eng;
		p.sceneManager = s;
		p.stickerHolder = holder;
		p.stickerMask = stMask;
		p.maskObject = mask;
		p.subFinger = sub;
		p.nailEdge = edge;
		p.sr = sampler;
		p.lampLight = lamp;
		p.defaultTexture = new Texture2D (Tex, Tex);
		p.brushes = brushes;
		p.brushesIcons = Art.Sprites (3);
		p.brushesIconsMasks = Art.Sprites (3);
		p.lockIconInApp = Art.Sprite ();
		p.lockIconWatchVideo = Art.Sprite ();
		p.uiMaterials = Art.Sprites (4);
		p.paintMaterials = new Texture2D[4];
		for (int i = 0; i < 4; i++) p.paintMaterials[i] = Art.Texture (Tex, Tex);
		p.menuShapeSprites = Art.Sprites (shapes);
		p.nailShapes = new Texture2D[shapes];
		p.edgeTextures = new Texture2D[shapes];
		// The ellipse half-width grows 8 per shape: shape 0 gets 50, shape 3 gets 74.
		for (int i = 0; i < shapes; i++) {
			p.nailShapes[i] = NailShape (50 + 8 * i);
			p.edgeTextures[i] = Art.Texture (Tex, Tex);
		}

		// Left tool panel: children 0-5 are the six item panels, then the category buttons.
		var left = Panel ("LeftPanel", ct, -100, true);
		var right = Panel ("RightPanel", ct, 100, true);
		p.leftPanel = left;
		p.rightPanel = right;
		s.toolPanelLeft = left;
		s.toolPanelRight = right;
		// These are parallel arrays. Field names are built from kinds, except the colours holder,
		// which is "colorItemsHolder". A name with no matching field makes Art.Set's GetField
		// return null, so SetValue throws.
		string[] kinds = { "patterns", "colors", "shapes", "stickers", "brushes", "materials" };
		string[] pre = { "Pattern", "Color", "Shape", "Sticker", "Brush", "Material" };
		int[] type = { 1, 3, 2, 0, 3, 3 };
		var prefabs = Art.Go ("Prefabs", null, false).transform; // prefab assets: kept under an inactive root
		for (int i = 0; i < 6; i++) {
			// Each item panel starts hidden, offset 500 into the screen from the left column; its
			// grid's size follows its content.
			var pan = Art.Ui (kinds[i] + "Panel", left.transform, 500, 0, 600, 800, false);
			var items = Art.Ui ("Items", pan.transform, 0, 0, 600, 800);
			var g = items.AddComponent<GridLayoutGroup> ();
			g.spacing = new Vector2 (10, 10);
			items.AddComponent<DynamicContentSize> ();
			Art.Set (p, kinds[i] + "PanelHolder", pan);
			Art.Set (p, (i == 1 ? "color" : kinds[i]) + "ItemsHolder", items);
			Art.Set (p, "itemButton" + pre[i], ItemPrefab (prefabs, type[i]));
		}
		// Until a category is opened, the colours panel is the current one.
		p.panelHolder = p.colorItemsHolder.transform;
		p.panelPopup = p.colorsPanelHolder;
		var lt = left.transform;
		// Left column: the six categories from y 375 down to -375, 150 apart; "Selected" children
		// show the current choice.
		p.selectedShape = Art.Img ("Selected", B ("Shape", lt, 0, 375, p.OpenShapesPanel).transform);
		var brushB = B ("Brush", lt, 0, 225, p.OpenBrushesPanel);
		p.brushButtonShape = Art.Img ("BrushShape", brushB.transform);
		p.brushButtonColor = Art.Img ("BrushColor", brushB.transform);
		B ("Material", lt, 0, 75, p.OpenMaterialsPanel);
		p.selectedColorImage = Art.Img ("Selected", B ("Color", lt, 0, -75, p.OpenPaletePanel).transform);
		var patB = B ("Pattern", lt, 0, -225, p.OpenPatternPanel);
		p.selectedPattern = Art.Img ("Selected", patB.transform);
		Art.Img ("Selected2", patB.transform);
		p.selectedSticker = Art.Img ("Selected", B ("Sticker", lt, 0, -375, p.OpenStickerPanel).transform);
		var rt = right.transform;
		// Right column: eight buttons from y 420 down to -420, 120 apart.
		B ("Undo", rt, 0, 420, undo.UndoLastStep);
		B ("Redo", rt, 0, 300, undo.RedoLastStep);
		B ("Trash", rt, 0, 180, p.DeleteDesign);
		B ("Lamp", rt, 0, 60, p.StartLamp);
		B ("Save", rt, 0, -60, s.PaintBack);
		B ("Back", rt, 0, -180, s.GoBackWithoutSave);
		B ("Camera", rt, 0, -300, s.TakeScreenShotFinger);
		B ("Demand", rt, 0, -420, s.OpenDemandPanel);
		p.buttonCancelSellection = B ("CancelSelection", ct, -300, 450, p.CancelButtonClick);
		p.buttonCancelSellection.gameObject.SetActive (false);
		// Width 0 makes Art.Ui stretch the blocker over the whole canvas; it starts inactive.
		p.buttonBlockSelection = Art.Img ("BlockSelection", ct, 0, 0, 0, 0, false).gameObject;

		// Finger selection panel and the filming panel.
		var sel = Panel ("FingerSelection", ct, 0, false);
		s.panelFingerSelection = sel;
		var st = sel.transform;
		// No listener is passed here; CopyButton's handler is added once the component exists.
		var copy = s.copyButton = B ("Copy", st, -300, -470, null);
		copy.gameObject.AddComponent<Animator> ();
		var cb = copy.gameObject.AddComponent<CopyButton> ();
		cb.sceneManager = s;
		copy.onClick.AddListener (cb.ButtonClick);
		Art.Img ("Icon", copy.transform);
		B ("Picture", st, -150, -470, s.TakeScreenShot);
		B ("Film1", st, 0, -470, () => s.FilmHand (0));
		B ("Film2", st, 150, -470, () => s.FilmHand (1));
		B ("Exit", st, -600, 470, s.SceneExit);
		// The panel is built active, then switched off.
		var cam = s.cameraPanel = Panel ("CameraPanel", ct, 0, false);
		B ("Shoot", cam.transform, 0, -470, s.SaveFilmedHand);
		B ("Discard", cam.transform, -600, 470, s.DiscardFilmedHand);
		B ("Toggle", cam.transform, 600, 470, () => s.ToogleFilmingHand (0));
		cam.SetActive (false);

		// Tutorial.
		foreach (var n in new[] { "copy", "demand", "firstObject", "secondAction", "thirdAction" })
			Art.Set (tut, n + "Pointer", Art.Img ("Pointer", ct, 0, 0, 1, 1, false).gameObject);
		foreach (var n in new[] { "Shape", "Brush", "Material", "Color", "Pattern", "Sticker", "Back", "Camera", "Undo", "Redo", "Trash", "Save", "Lamp" })
			Art.Set (tut, "button" + n, Buttons[n].gameObject);
		tut.eraser = er.gameObject;
		tut.copyButton = copy.gameObject;
		tut.pictureButton = Buttons["Picture"].gameObject;
		tut.filmButton1 = Buttons["Film1"].gameObject;
		tut.filmButton2 = Buttons["Film2"].gameObject;

		// Popups (Canvas/PopUps), each with its AnimationHolder as child 0.
		var pops = ct.Find ("PopUps");
		var dem = s.demandPanel = Art.Popup ("PopUpDemands", pops);
		var dh = dem.transform.GetChild (0);
		var pd = dem.AddComponent<PopUpDemands> ();
		pd.demandIcon1 = Art.Img ("Shape", Art.Ui ("ShapeHolder", dh, 180).transform).gameObject;
		pd.demandIcon2 = Art.Img ("Sticker", dh).gameObject;
		pd.demandIcon3 = Art.Img ("Pattern", dh, -180).gameObject;
		B ("DemandClose", dh, 300, 200, pd.Close);
		var sav = menu.popUpSavePicture = Art.Popup ("PopUpSavePicture", pops);
		sav.AddComponent<DialogBackPressResult> ();
		var dsp = sav.AddComponent<DialogSavePictureManager> ();
		var sh = sav.transform.GetChild (0);
		s.scDialogTexture = Art.Add<RawImage> ("Picture", sh, 0, 100, 400, 400);
		// Both answers go through SaveAnswer, differing only in yes.
		B ("SaveYes", sh, -150, -300, () => SaveAnswer (s, dsp, menu, sav, true));
		B ("SaveNo", sh, 150, -300, () => SaveAnswer (s, dsp, menu, sav, false));
		var shot = Art.Popup ("PopUpScreenshot", pops);
		sh = shot.transform.GetChild (0);
		var ts = canvas.AddComponent<TakeScreenShotAndSave> ();
		ts.directoryName = "NailSalonManicureforGirls";
		ts.CameraScreenshotPopUp = shot;
		ts.screenShotImage = Art.Img ("Picture", sh, 0, 100, 360, 200);
		// Only the Picture button is listed here.
		ts.buttons = new[] { Buttons["Picture"].gameObject };
		B ("ShotSave", sh, -150, -300, ts.SaveScreenShot);
		B ("ShotDelete", sh, 150, -300, ts.DeleteScreenShot);
		B ("ShotClose", sh, 300, 300, () => menu.ClosePopUpMenu (shot));
		menu.disabledObjects = new[] { "PopUpMessage", "PopUpScreenshot" };
		// UI draws in sibling order, so moving PopUps last keeps popups above panels added after
		// it.
		pops.SetAsLastSibling ();
	}

	/// <summary>
	/// The answer reaches the dialog manager and then the scene manager, both leave dialog state,
	/// and only then the popup closes.
	/// </summary>
	static void SaveAnswer (SceneManager s, DialogSavePictureManager d, MenuManager m, GameObject popUp, bool yes) {
		d.SetDialogResult (yes);
		d.SetDialogState (false);
		s.SetDialogResult (yes);
		s.SetDialogState (false);
		m.ClosePopUpMenu (popUp);
	}

	static Camera Cam (string name, float y, float depth) {
		// Orthographic size 10 at x 0; only the height and depth differ between the cameras.
		var c = Art.Cam (name, 10, 0, y);
		c.depth = depth;
		return c;
	}

	// A unit quad (the engine's quad mesh) at z, scale 7 around the origin unless moved.
	static GameObject Quad (string name, Transform parent, float z, Texture tex, bool collider) {
		var g = Art.Go (name, parent);
		g.transform.localPosition = new Vector3 (0, 0, z);
		g.transform.localScale = new Vector3 (7, 7, 1);
		var m = new Material (Shader.Find ("Unlit/Transparent"));
		m.mainTexture = tex;
		g.AddComponent<MeshRenderer> ().material = m;
		if (collider) g.AddComponent<MeshCollider> ();
		return g;
	}

	static SpriteRenderer Spr (string name, Transform parent, Vector3 pos, float scale, Sprite sp) {
		// A null sprite leaves the renderer drawing nothing.
		var r = Art.Go (name, parent).AddComponent<SpriteRenderer> ();
		r.transform.localPosition = pos;
		r.transform.localScale = new Vector3 (scale, scale, 1);
		r.sprite = sp;
		return r;
	}

	// A nail outline: alpha 1 inside an ellipse of half-width a and half-height 100 around (128, 128).
	static Texture2D NailShape (int a) {
		var t = new Texture2D (Tex, Tex);
		for (int y = 0; y < Tex; y++)
			for (int x = 0; x < Tex; x++) {
				float dx = (x - 128f) / a, dy = (y - 128f) / 100;
				t.SetPixel (x, y, dx * dx + dy * dy <= 1 ? Color.white : Color.clear);
			}
		t.Apply ();
		return t;
	}

	// A full-screen panel (x 0), or a 200-pixel tool column at the left (x < 0) or right screen edge.
	static GameObject Panel (string name, Transform parent, float x, bool off) {
		// With x = 0, a width of 0 stretches the panel over its parent. Otherwise it is 200 wide:
		// x = -100 anchors at the left edge and places it at +100, spanning 0..200; x = 100
		// anchors at the right edge and places it at -100. The panel is active unless off is set.
		var g = Art.Ui (name, parent, -x, 0, x == 0 ? 0 : 200, 1080, !off);
		if (x == 0) return g;
		var r = g.GetComponent<RectTransform> ();
		r.anchorMin = r.anchorMax = new Vector2 (x < 0 ? 0 : 1, 0.5f);
		g.AddComponent<Animator> ();
		return g;
	}

	/// <summary>
	/// Every button made here is registered by name, and a later button with the same name replaces
	/// the earlier entry.
	/// </summary>
	static Button B (string name, Transform parent, float x, float y, UnityAction a) {
		return Buttons[name] = Art.Btn (name, parent, a, x, y);
	}

	static GameObject ItemPrefab (Transform parent, int type) {
		// Item templates live under the inactive Prefabs root, with their click handler already
		// attached.
		var b = Art.Btn ("ItemButton", parent);
		var c = b.gameObject.AddComponent<ItemButtonController> ();
		c.type = type;
		c.content = Art.Img ("Content", b.transform);
		c.lockIcon = Art.Img ("Lock", b.transform).gameObject;
		b.onClick.AddListener (c.OnClick);
		return b.gameObject;
	}
}
