/*
 * Plays the nail paint level through its buttons and finger taps. Tests open a level with
 * OpenLevel, click named buttons through Buttons, tap a finger's screen point, and read the level
 * state through Scene, Paint, Tutorial and Undo. Design chains the usual sequence: pick a finger,
 * optionally choose the wished shape and pattern, paint a stroke, dry under the lamp and save. A
 * finger's tasks sit at fingerTasksCompleted[f * 4 + k], with k = 0 for drying, 1 for pattern, 2
 * for sticker and 3 for shape; finger 2 uses 8 to 11 and finger 7 uses 28 to 31. Native answers
 * come back automatically unless Mute redirects them, in which case a test sends them itself.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PaintLevelScene;

// Save, back, demands, copy, leave and score, tutorials, item buttons, video unlock, pictures, filming, back key.
public class LevelTests : Salon {

	/// <summary>
	/// The level's customer is the first booked one, whose demands and happiness the scoring tests
	/// set and read.
	/// </summary>
	static Customer Cust { get { return NailsGameManager.customers[0]; } }
	static void Press (string b) { EngineHost.Click (Buttons[b]); }
	static void TapFinger (int f) { EngineHost.Tap (FingerPoint (f)); }
	/// <summary>
	/// Runs 7.5 s so drying completes; SaveWaitsForTheLamp shows that 1 s is not enough.
	/// </summary>
	static void Lamp () { Press ("Lamp"); EngineHost.Run (7.5f, .25f); }
	/// <summary>
	/// Twenty frames let the save's return to finger selection happen before the asserts.
	/// </summary>
	static void Save () { Press ("Save"); EngineHost.Frames (20); }
	// Finger f: the wished shape 0 and pattern 0 (wish), a stroke, the lamp (dry), saved.
	static void Design (int f, bool dry = true, bool wish = false) {
		TapFinger (f);
		if (wish) { Choose ("Shape", Paint.shapesItemsHolder, 0); Choose ("Pattern", Paint.patternsItemsHolder, 0); }
		Stroke ();
		if (dry) Lamp ();
		Save ();
	}
	/// <summary>
	/// Reads the private "steps" collection of the UndoController by reflection and counts it; 0
	/// means the undo history is empty.
	/// </summary>
	static int Steps () { return ((ICollection)typeof (UndoController).GetField ("steps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Undo)).Count; }
	static MenuManager Menus { get { return Paint.GetComponent<MenuManager> (); } }
	/// <summary>
	/// A missing folder gives an empty array, so tests can assert that nothing was saved.
	/// </summary>
	static string[] Pngs (string dir) { dir = Path.Combine (Application.persistentDataPath, dir); return Directory.Exists (dir) ? Directory.GetFiles (dir, "*.png") : new string[0]; }
	static string Anim (GameObject g) { return g.GetComponent<Animator> ().CurrentState; }
	// The stand-in's native answers then find no "ZenvirixCMS": the test gives the native answer itself.
	static void Mute () { ZenvirixCMS.Instance.gameObject.name = "Muted"; }

	// dry: the wished shape and pattern, dried → tasks 0 (dry), 1 (pattern), 3 (shape); else none. Sticker (2): not wished, not set.
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void SaveStoresTheFingerItsTasksAndClearsUndo (bool dry) {
		// Uses finger 2. Dried with its wishes, tasks 0, 1 and 3 are done and the unwished sticker
		// task is not; undried, no task is done and the shape stays 2. The saved texture is 1080
		// wide and painted at (128, 128).
		OpenLevel ();
		Design (2, dry, dry);
		Assert.Equal (1, Scene.fingerStates[2]);
		for (int k = 0; k < 4; k++) Assert.Equal (dry && k != 2, Scene.fingerTasksCompleted[8 + k]);
		var c = Paint.nailsConfiguration[2];
		Assert.Equal (dry ? 0 : 2, c.shapeIndex);
		Assert.Empty (c.stickerIndexes);
		Assert.Equal (1080, Scene.fingerNails[2].GetComponent<Renderer> ().material.mainTexture.width);
		if (dry) Assert.True (c.paintTexture.GetPixel (128, 128).a > 0);
		// Save clears the undo history and returns to finger selection with the fingers camera,
		// state 0 and no finger selected. The hint reappears within 1.1 s at a finger other than
		// the saved one.
		Assert.Equal (0, Steps ());
		Assert.True (Scene.panelFingerSelection.activeSelf && Camera.main == FingersCam && Scene.state == 0);
		Assert.Equal (-1, Scene.selectedFinger);
		Scene.hintHolder.SetActive (false);
		EngineHost.Run (1.1f, .1f);
		Assert.True (Scene.hintHolder.activeSelf);
		Assert.NotEqual (Scene.fingerNails[2].transform.position, Scene.hintHolder.transform.position);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void SaveWaitsForTheLamp () {
		// The lamp is pressed but only 1 s passes, so Save is refused: the finger is not saved and
		// the right tool panel stays open.
		OpenLevel ();
		TapFinger (1);
		Stroke ();
		Press ("Lamp");
		EngineHost.Run (1);
		Save ();
		Assert.Equal (0, Scene.fingerStates[1]);
		Assert.True (Scene.toolPanelRight.activeSelf);
	}

	[Fact]
	public void BackDropsTheUnsavedFinger () {
		// Back drops the unsaved stroke. After 3.5 s finger 4 is unsaved, undo is empty, the
		// selection and fingers camera are back, and drawing is off. Back also requests
		// interstitial 6 and ShowStickeeAds 5.
		OpenLevel ();
		TapFinger (4);
		Stroke ();
		Press ("Back");
		EngineHost.Run (3.5f, .1f);
		Assert.Equal (0, Scene.fingerStates[4]);
		Assert.Equal (0, Steps ());
		Assert.True (Scene.panelFingerSelection.activeSelf && FingersCam.gameObject.activeSelf);
		Assert.False (Scene.toolPanelLeft.activeSelf || Engine.drawEnabled);
		Assert.True (Called ("ShowInterstitial", "6") && Called ("ShowStickeeAds", "5"));
		Assert.Equal ("TransitionClose", Anim (Scene.transitionImage));
		TapFinger (4);
		// Reopening finger 4 must give an empty buffer: every fourth byte of the RGBA pixel
		// buffer, its alpha, is 0.
		Assert.DoesNotContain (Engine.pixels.Where ((b, i) => i % 4 == 3), b => b > 0);
		Assert.Empty (EngineHost.Errors);
	}

	// Shown icons and their x: shape holder, sticker, pattern (two icons split around the sticker's spot, one takes it).
	[Theory]
	[InlineData (0, 0, 0, 180, 0, -180)]
	[InlineData (0, 0, -1, 90, -90, -180)]
	[InlineData (0, -1, 0, 90, 0, -90)]
	[InlineData (-1, 0, 0, 180, 90, -90)]
	[InlineData (0, -1, -1, 0, 0, -180)]
	[InlineData (-1, -1, 0, 180, 0, 0)]
	public void DemandsPopupLaysOutTheWishesAndCloses (int shape, int sticker, int pattern, float x1, float x2, float x3) {
		// Layout examples from the rows: with all three wishes the icons sit at 180, 0 and -180.
		// With no sticker the shape and pattern split to 90 and -90 and the hidden sticker stays
		// at 0. A hidden icon keeps its default x. Opening the popup lifts cantInteract and
		// closing it sets it again.
		OpenLevel ();
		Cust.demands = new[] { shape, sticker, pattern };
		TapFinger (0);
		Press ("Demand");
		var p = Scene.demandPanel.GetComponent<PopUpDemands> ();
		Assert.True (Scene.demandPanel.activeSelf);
		Assert.Equal ("ShowPopUpDemands", Anim (Scene.demandPanel));
		Assert.False (Paint.cantInteract);
		// Positions are read after one frame. The shape icon is checked through its parent holder,
		// because the holder is what moves and toggles.
		EngineHost.Frame ();
		var icons = new[] { p.demandIcon1.transform.parent.gameObject, p.demandIcon2, p.demandIcon3 };
		int[] d = { shape, sticker, pattern };
		float[] x = { x1, x2, x3 };
		for (int i = 0; i < 3; i++) {
			Assert.Equal (d[i] >= 0, icons[i].activeSelf);
			Assert.Equal (new Vector2 (x[i], 0), icons[i].GetComponent<RectTransform> ().anchoredPosition);
		}
		if (shape >= 0) Assert.Same (NailsGameManager.instance.nailShapes[0], p.demandIcon1.GetComponent<Image> ().overrideSprite);
		Press ("DemandClose");
		Assert.False (Scene.demandPanel.activeSelf);
		Assert.True (Paint.cantInteract);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void CopyWritesTheSourceDesignOnTheTappedFingers () {
		// Finger 2 is designed with its wishes, then Copy enters state 1. Tapping 2 picks it as
		// source and tapping 7 writes it there: 7 gets its own texture with equal pixels, shape 0,
		// the same four task flags and a separate material texture.
		OpenLevel ();
		Design (2, wish: true);
		Press ("Copy");
		Assert.Equal (1, Scene.state);
		TapFinger (2);
		TapFinger (7);
		var c = Paint.nailsConfiguration;
		Assert.Equal (1, Scene.fingerStates[7]);
		Assert.NotSame (c[2].paintTexture, c[7].paintTexture);
		Assert.Equal (c[2].paintTexture.GetPixels (), c[7].paintTexture.GetPixels ());
		Assert.Equal (0, c[7].shapeIndex);
		Assert.Equal (Scene.fingerTasksCompleted.Skip (8).Take (4), Scene.fingerTasksCompleted.Skip (28).Take (4));
		Assert.NotSame (Scene.fingerNails[2].GetComponent<Renderer> ().material.mainTexture, Scene.fingerNails[7].GetComponent<Renderer> ().material.mainTexture);
		// Copy again leaves state 1. Opening finger 7 loads its design into the 256-wide RGBA
		// buffer, so the alpha of pixel (128, 128) is painted.
		Press ("Copy");
		Assert.Equal (0, Scene.state);
		TapFinger (7);
		Assert.True (Engine.pixels[(128 * 256 + 128) * 4 + 3] > 0);
		Assert.Empty (EngineHost.Errors);
	}

	// Finger 2 designed. A source must be designed (an empty one overwrites nothing); it is not its own destination;
	// each destination is written once per source pick.
	[Theory]
	[InlineData (5, 2, 3, 0)]
	[InlineData (2, 2, 2, 0)]
	[InlineData (2, 3, 3, 1)]
	[InlineData (2, 3, 4, 2)]
	public void CopyRules (int source, int to1, int to2, int written) {
		// Row examples: an undesigned finger 5 as source writes nothing; finger 2 tapped again
		// writes nothing; finger 3 tapped twice is written once; fingers 3 and 4 are both written.
		// The sum of fingerStates counts the designed source plus every written finger.
		OpenLevel ();
		Design (2);
		Press ("Copy");
		foreach (int f in new[] { source, to1, to2 }) TapFinger (f);
		Assert.Equal (written, Scene.numberOfFinishedFingers);
		Assert.Equal (written + 1, Scene.fingerStates.Sum ());
	}

	[Fact]
	public void LeavingScoresTheCustomerAndOpensTheWaitingRoom () {
		// One finished finger scores happiness 0 (1 to 4 fingers give 0). The customer is set to
		// state 1, nail_ret is saved, TransitionOpen plays, and the waiting room loads within 4.5
		// s with interstitial 6.
		OpenLevel ();
		Design (0, wish: true);
		Press ("Exit");
		Assert.Equal (1, Cust.state);
		Assert.Equal (0, Cust.happines);
		Assert.Equal (1, PlayerPrefs.GetInt ("nail_ret"));
		Assert.Equal ("TransitionOpen", Anim (Scene.transitionImage));
		EngineHost.Run (4.5f, .25f);
		Assert.True (Called ("ShowInterstitial", "6"));
		Assert.Equal ("WaitingRoom", Application.loadedLevelName);
		Assert.Empty (EngineHost.Errors);
	}

	// Happiness by finished fingers (0 → 2, 1-4 → 0, 5+ → 1); a finger is finished with all four tasks, where an unwished
	// shape/sticker/pattern (demand -1) waives task 3/2/1 and drying (task 0) is never waived.
	[Theory]
	[InlineData (-1, -1, -1, 5, "", 2)]
	[InlineData (-1, -1, -1, 4, "0", 0)]
	[InlineData (-1, -1, -1, 5, "0", 1)]
	[InlineData (0, -1, -1, 5, "0", 2)]
	[InlineData (0, -1, -1, 5, "03", 1)]
	[InlineData (-1, 0, -1, 5, "02", 1)]
	[InlineData (-1, 0, -1, 5, "03", 2)]
	[InlineData (-1, -1, 0, 5, "01", 1)]
	[InlineData (0, 0, 0, 2, "0123", 0)]
	public void HappinessScoring (int shape, int sticker, int pattern, int fingers, string tasks, int happy) {
		OpenLevel ();
		Cust.demands = new[] { shape, sticker, pattern };
		// The stored count is set to 9 on purpose. The rows show that Exit recounts from the task
		// flags, for example two fully done fingers still score 0.
		Scene.numberOfFinishedFingers = 9;
		for (int f = 0; f < fingers; f++)
			foreach (char k in tasks) Scene.fingerTasksCompleted[f * 4 + k - '0'] = true;
		Press ("Exit");
		Assert.Equal (happy, Cust.happines);
		Assert.Equal (1, Cust.state);
	}

	[Fact]
	public void TutorialLevelLeavesTheCustomerUnscored () {
		// In the tutorial level Exit still loads the waiting room but leaves the customer at state
		// 0.
		OpenLevel (0, true);
		Press ("Exit");
		EngineHost.Run (4.5f, .25f);
		Assert.Equal (0, Cust.state);
		Assert.Equal ("WaitingRoom", Application.loadedLevelName);
	}

	// First game (customer 0 wishes shape 0 and pattern 0): the design tutorial unlocks one tool per step, then the copy tutorial.
	[Fact]
	public void TutorialsLeadThroughDesignAndCopy () {
		OpenLevel (0, true);
		var t = Tutorial;
		// Picking finger 3 starts the design tutorial with the demand pointer, while Shape, Save
		// and Back are disabled. Opening and closing the demands unlocks only Shape and plays
		// ShapesHint.
		TapFinger (3);
		EngineHost.Frame ();
		Assert.True (t.isDesignTutorial && t.demandPointer.activeSelf);
		Assert.False (Buttons["Shape"].interactable || Buttons["Save"].interactable || Buttons["Back"].interactable);
		Press ("Demand");
		Press ("DemandClose");
		EngineHost.Frames (4);
		Assert.True (t.firstObjectPointer.activeSelf && Buttons["Shape"].interactable);
		Assert.Equal ("ShapesHint", Anim (Paint.leftPanel));
		// Each chosen wish unlocks the next tool and disables the previous one. After the pattern,
		// the paint demo runs and the lamp stays disabled until a stroke is made.
		Choose ("Shape", Paint.shapesItemsHolder, 0);
		EngineHost.Frames (2);
		Assert.True (t.secondActionPointer.activeSelf && Buttons["Pattern"].interactable);
		Assert.False (Buttons["Shape"].interactable);
		Choose ("Pattern", Paint.patternsItemsHolder, 0);
		EngineHost.Frames (2);
		Assert.True (Paint.demonstratingPaint && Scene.hintHolder.activeSelf);
		Assert.False (Buttons["Lamp"].interactable);
		Stroke ();
		EngineHost.Frames (2);
		Assert.False (Paint.demonstratingPaint);
		Assert.True (Buttons["Lamp"].interactable);
		Lamp ();
		EngineHost.Frames (2);
		Assert.True (Buttons["Save"].interactable);
		// Saving ends the design tutorial, restores the tools including the eraser's collider, and
		// marks all four of finger 3's tasks done.
		Save ();
		Assert.False (t.isDesignTutorial);
		Assert.True (Buttons["Shape"].interactable && Buttons["Back"].interactable && Eraser.GetComponent<BoxCollider2D> ().enabled);
		Assert.Equal (new[] { true, true, true, true }, Scene.fingerTasksCompleted.Skip (12).Take (4));
		EngineHost.Frames (2);
		// The copy tutorial disables Picture, and finger 5 cannot be opened.
		Assert.True (t.isCopyTutorial && t.firstFingerDone && t.copyPointer.activeSelf);
		Assert.False (Buttons["Picture"].interactable);
		TapFinger (5);
		Assert.Equal (-1, Scene.selectedFinger);
		// In copy state, finger 5 is refused as a source and the designed finger 3 is accepted,
		// which moves the hint to finger 2. Tapping 2 writes it. The next Copy ends both
		// tutorials, saves nails_tut 1, and enables Picture.
		Press ("Copy");
		EngineHost.Run (.3f);
		TapFinger (5);
		Assert.Equal (-1, Scene.selectedFinger);
		TapFinger (3);
		EngineHost.Run (.3f);
		Assert.Equal (Scene.fingerNails[2].transform.position, Scene.hintHolder.transform.position);
		TapFinger (2);
		Assert.Equal (1, Scene.fingerStates[2]);
		Press ("Copy");
		EngineHost.Run (.3f);
		Assert.False (t.isCopyTutorial || NailsGameManager.isTutorial);
		Assert.Equal (1, PlayerPrefs.GetInt ("nails_tut"));
		Assert.True (Buttons["Picture"].interactable);
		Assert.Empty (EngineHost.Errors);
	}

	// The tutorial's hints: cancel a panel → the first unmet wish; a cleared design → its wishes again; all met → the lamp.
	[Fact]
	public void TutorialHintsPointAtTheNextWish () {
		OpenLevel (0, true);
		TapFinger (0);
		Press ("Demand");
		Press ("DemandClose");
		EngineHost.Frames (4);
		Press ("Shape");
		Assert.Equal ("ShapesOpen", Anim (Paint.leftPanel));
		// Cancelling the shapes panel closes it and goes back to ShapesHint, the first unmet wish.
		Press ("CancelSelection");
		Assert.Equal ("ShapesHint", Anim (Paint.leftPanel));
		Assert.False (Paint.shapesPanelHolder.activeSelf);
		Choose ("Shape", Paint.shapesItemsHolder, 0);
		Choose ("Pattern", Paint.patternsItemsHolder, 0);
		Stroke ();
		// With shape, pattern and a stroke done, SaveHint points at the lamp. ResetTutorial then
		// clears the pattern's use and the painted flag, returning to PatternsHint with the right
		// panel idle.
		Paint.SaveHint ();
		Assert.Equal ("HintLamp", Anim (Paint.rightPanel));
		Paint.ResetTutorial ();
		Assert.Equal ("PatternsHint", Anim (Paint.leftPanel));
		Assert.False (Paint.rightPatternUsed || Engine.usedTexture);
		Assert.True (Paint.rightShapeUsed && Paint.rightStickerUsed);
		Assert.Equal ("Idle", Anim (Paint.rightPanel));
	}

	// Nail shapes lock only in pedicure, tools never; a click applies the item. A palette button picks its shade.
	[Fact]
	public void ItemAndPaletteButtonsApplyTheirItem () {
		OpenLevel ();
		TapFinger (0);
		Press ("Shape");
		// On this level shapes 4 and 6 and brush 7 are not locked, and clicking shape 4 applies
		// it.
		var s = Item (Paint.shapesItemsHolder, 4).GetComponent<ItemButtonController> ();
		Assert.False (s.locked || s.lockIcon.activeSelf || Item (Paint.shapesItemsHolder, 6).GetComponent<ItemButtonController> ().locked);
		EngineHost.Click (s.GetComponent<Button> ());
		Assert.Equal (4, Paint.shapeIndex);
		Press ("Brush");
		Assert.False (Item (Paint.brushesItemsHolder, 7).GetComponent<ItemButtonController> ().locked);
		Choose ("Color", Paint.colorItemsHolder, 2);
		// Builds a palette button at runtime and hooks its OnClick to onClick by hand. Clicking it
		// sets the paint colour to palette entry 23 and closes the colours panel.
		var pb = Art.Btn ("Shade", Paint.transform).gameObject.AddComponent<PalleteButton> ();
		pb.paletteController = Paint;
		pb.index = 23;
		pb.GetComponent<Button> ().onClick.AddListener (pb.OnClick);
		EngineHost.Click (pb.GetComponent<Button> ());
		Assert.Equal (Paint.palette[23], Engine.paintColor);
		Assert.False (Paint.colorsPanelHolder.activeSelf);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void VideoUnlocksAndSelectsTheItem () {
		// Pattern 5 is type 1 in a fresh save, so choosing it checks and shows video 4. After the
		// reward its type is 0, the pattern brush uses item 5, and nails_videoCount is 1.
		OpenLevel ();
		TapFinger (0);
		Choose ("Pattern", Paint.patternsItemsHolder, 5);
		EngineHost.Run (.5f);
		Assert.True (Called ("IsVideoRewardAvailable", "4") && Called ("ShowVideoReward", "4"));
		Assert.Equal (0, NailsGameManager.patternStates[5].type);
		Assert.Equal (ixbeZa.BrushProperties.Pattern, Engine.brushMode);
		Assert.Equal (5, Engine.patternIndex);
		Assert.Equal (1, PlayerPrefs.GetInt ("nails_videoCount"));
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void VideoNotReadyKeepsTheItemLocked () {
		OpenLevel ();
		TapFinger (0);
		// Mute makes the automatic answer go nowhere, so the test answers NotReady for placement 4
		// itself. Nothing is shown, the item stays type 1, and the message popup shows the
		// not-available text.
		Choose ("Pattern", Paint.patternsItemsHolder, 5);
		Mute ();
		EngineHost.Run (.2f);
		ZenvirixCMS.Instance.SendMessage ("VideoRewardStatus", "NotReady#4");
		EngineHost.Run (.2f);
		Assert.False (Called ("ShowVideoReward"));
		Assert.Equal (1, NailsGameManager.patternStates[5].type);
		Assert.True (Menus.popUpMessage.activeSelf);
		Assert.Equal ("Video is not available at this moment. Thank you for understanding.", Menus.popUpMessageText.text);
		Assert.Empty (EngineHost.Errors);
	}

	// A picture from the finger selection (or the editor's camera button): capture, save dialog, PNG and gallery copy.
	[Theory]
	[InlineData ("Picture", true)]
	[InlineData ("Camera", true)]
	[InlineData ("Camera", false)]
	public void PictureIsSavedWhenTheDialogSaysYes (string button, bool yes) {
		// A picture starts either from finger selection or from the editor's Camera button after
		// opening finger 0. After 1 s the save dialog shows a capture as wide as the 1920 screen.
		OpenLevel ();
		if (button == "Camera") TapFinger (0);
		Press (button);
		EngineHost.Run (1);
		Assert.True (Menus.popUpSavePicture.activeSelf && Scene.dialogVisible);
		Assert.Equal (1920, Scene.scDialogTexture.texture.width);
		// Yes writes one PNG to the app folder and one to the gallery, 1080 high, then shows the
		// saved message and refreshes the gallery; No writes none. Either way control returns to
		// where the picture was started.
		Press (yes ? "SaveYes" : "SaveNo");
		EngineHost.Run (1.5f, .1f);
		Assert.False (Scene.takingScreenShot || Menus.popUpSavePicture.activeSelf);
		var saved = Pngs ("NailSalonManicureforGirls");
		Assert.Equal (yes ? 1 : 0, saved.Length);
		Assert.Equal (yes ? 1 : 0, Pngs ("Gallery/NailSalonManicureforGirls").Length);
		if (yes) {
			var t = new Texture2D (2, 2);
			Assert.True (t.LoadImage (File.ReadAllBytes (saved[0])));
			Assert.Equal (1080, t.height);
			Assert.Equal ("Picture saved. ", Menus.popUpMessageText.text);
			Assert.True (Called ("RefreshGallery"));
		}
		Assert.True (button == "Camera" ? Scene.toolPanelRight.activeSelf && Paint.HasControl : Scene.panelFingerSelection.activeSelf && Scene.hasControl);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void PictureNeedsTheStoragePermission () {
		// With storage not granted, the permission is requested and the test denies it by hand. No
		// dialog opens, nothing is captured and no file is written.
		OpenLevel ();
		ZenvirixCMS.storageGranted = false;
		Mute ();
		Press ("Picture");
		EngineHost.Frames (2);
		Assert.True (Called ("CheckAndRequestPermission", "STORAGE"));
		ZenvirixCMS.Instance.SendMessage ("OnPermissionStatus", "DENIED#STORAGE");
		EngineHost.Run (1);
		Assert.False (Menus.popUpSavePicture.activeSelf || Scene.takingScreenShot);
		Assert.Empty (Pngs ("NailSalonManicureforGirls"));
	}

	[Fact]
	public void ScreenshotPopupSavesAndDeletesTheShot () {
		OpenLevel ();
		var ts = Paint.GetComponent<TakeScreenShotAndSave> ();
		// The picture button's image is hidden during the capture and restored by 0.6 s, when the
		// popup opens with the file written and a 360-wide preview.
		ts.TakeShot ();
		EngineHost.Frames (2);
		Assert.False (Buttons["Picture"].GetComponent<Image> ().enabled);
		EngineHost.Run (.6f);
		Assert.True (ts.CameraScreenshotPopUp.activeSelf && Buttons["Picture"].GetComponent<Image> ().enabled);
		Assert.True (File.Exists (ts.lastImageName));
		Assert.Equal (360, ts.screenShotImage.rectTransform.sizeDelta.x);
		// ShotSave copies the file to the gallery, ShotDelete removes it, and ShotClose hides the
		// popup.
		Press ("ShotSave");
		Assert.Single (Pngs ("Gallery/NailSalonManicureforGirls"));
		Press ("ShotDelete");
		Assert.False (File.Exists (ts.lastImageName));
		Press ("ShotClose");
		Assert.False (ts.CameraScreenshotPopUp.activeSelf);
		var first = ts.screenShotImage.sprite;
		var firstTexture = first.texture;
		// A second shot destroys the previous sprite and texture, which then compare equal to
		// null.
		ts.TakeShot ();
		EngineHost.Run (.7f);
		Assert.True (first == null && firstTexture == null);
		Assert.NotNull (ts.screenShotImage.sprite);
		var path = Path.Combine (Application.persistentDataPath, "d.png");
		// SavePicture writes any texture as PNG at the given path; an 8×4 texture reloads 8 wide.
		Menus.popUpSavePicture.GetComponent<DialogSavePictureManager> ().SavePicture (Art.Texture (8, 4), path);
		var t = new Texture2D (2, 2);
		Assert.True (t.LoadImage (File.ReadAllBytes (path)) && t.width == 8);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void FilmedHandIsShotPosedAndSaved () {
		// After finger 1 is designed, Film1 opens the camera panel with the left hand, hides
		// finger selection and starts the webcam. The camera finger shares the designed nail's
		// texture.
		OpenLevel ();
		Design (1);
		Press ("Film1");
		Assert.True (Scene.cameraPanel.activeSelf && Scene.cameraLeftHand.activeSelf && !Scene.panelFingerSelection.activeSelf);
		Assert.True (Scene.webcamTexture.isPlaying);
		Assert.Same (Scene.fingerNails[1].GetComponent<Renderer> ().material.mainTexture, Scene.cameraFingerNails[1].GetComponent<Renderer> ().material.mainTexture);
		// Toggle alternates filming: on, off (the webcam stops), on again.
		Press ("Toggle");
		Assert.True (Scene.isFilming);
		Press ("Toggle");
		Assert.False (Scene.webcamTexture.isPlaying);
		Press ("Toggle");
		Assert.True (Scene.isFilming && Scene.webcamTexture.isPlaying);
		// Shoot freezes the frame into a Texture2D, stops the webcam, and leaves the finger
		// controllers enabled for posing.
		Press ("Shoot");
		Assert.False (Scene.isFilming || Scene.webcamTexture.isPlaying);
		Assert.IsType<Texture2D> (Scene.cameraTexture.GetComponent<Renderer> ().material.mainTexture);
		var nail = Scene.cameraFingerNails[2].transform;
		var at = nail.position;
		var cf = nail.GetComponent<CameraFingerController> ();
		Assert.True (cf.enabled);
		// Pointer down over nail 2 selects it. A moved touch with +40 x moves it right, and
		// releasing deselects it.
		EngineHost.SetPointer (FingersCam.WorldToScreenPoint (at));
		EngineHost.PointerDown ();
		EngineHost.Frame ();
		Assert.True (cf.selected);
		EngineHost.SetTouches (new Touch { position = new Vector2 (500, 500), deltaPosition = new Vector2 (40, 0), phase = TouchPhase.Moved });
		EngineHost.Frame ();
		EngineHost.SetTouches ();
		EngineHost.PointerUp ();
		EngineHost.Frame ();
		Assert.False (cf.selected);
		Assert.True (nail.position.x > at.x);
		// A second Shoot opens the save dialog. After Yes, one PNG is saved and finger selection
		// returns with the fingers camera back at y -100.
		Press ("Shoot");
		EngineHost.Run (1);
		Assert.True (Menus.popUpSavePicture.activeSelf);
		Press ("SaveYes");
		EngineHost.Run (1.5f, .1f);
		Assert.Single (Pngs ("NailSalonManicureforGirls"));
		Assert.True (Scene.panelFingerSelection.activeSelf && !Scene.cameraPanel.activeSelf);
		Assert.Equal (-100f, FingersCam.transform.position.y, 2);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void CameraNailTwistsPinchesAndDiscardResetsIt () {
		OpenLevel ();
		// A denied camera still films and plays, and the camera permission is requested.
		ZenvirixCMS.cameraGranted = false;
		Press ("Film2");
		EngineHost.Frames (2);
		Assert.True (Scene.isFilming && Scene.webcamTexture.isPlaying && Called ("CheckAndRequestPermission", "CAMERA"));
		Press ("Shoot");
		Assert.False (Scene.isFilming);
		var nail = Scene.cameraFingerNails[6].transform;
		var scale = nail.localScale;
		EngineHost.SetPointer (FingersCam.WorldToScreenPoint (nail.position));
		EngineHost.PointerDown ();
		EngineHost.Frame ();
		// Two touches moving apart, each by 50 in x, scale the nail up and rotate it. Ending both
		// touches deselects it.
		EngineHost.SetTouches (new Touch { position = new Vector2 (400, 500), deltaPosition = new Vector2 (-50, 0), phase = TouchPhase.Moved },
			new Touch { fingerId = 1, position = new Vector2 (600, 550), deltaPosition = new Vector2 (50, 0), phase = TouchPhase.Moved });
		EngineHost.Frame ();
		Assert.True (nail.localScale.x > scale.x && nail.rotation != Quaternion.identity);
		EngineHost.SetTouches (new Touch { phase = TouchPhase.Ended }, new Touch { fingerId = 1, phase = TouchPhase.Ended });
		EngineHost.Frame ();
		Assert.False (nail.GetComponent<CameraFingerController> ().selected);
		EngineHost.SetTouches ();
		EngineHost.PointerUp ();
		EngineHost.Frame ();
		// Discard restores the nail's scale and returns to selection with the webcam stopped;
		// PlayCamera starts it again.
		Press ("Discard");
		Assert.Equal (scale, nail.localScale);
		Assert.True (Scene.panelFingerSelection.activeSelf && !Scene.webcamTexture.isPlaying);
		Scene.PlayCamera ();
		Assert.True (Scene.webcamTexture.isPlaying);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void TestWebcamPlaysStopsAndReloads () {
		OpenLevel ();
		var w = Scene.cameraTexture.GetComponent<TestWebcam> ();
		// A second Play keeps the webcam playing and Stop halts it. Reload loads a new scene
		// instance of the same level.
		w.Play ();
		Assert.True (w.tex.isPlaying);
		Assert.Same (w.tex, w.GetComponent<Renderer> ().material.mainTexture);
		w.Play ();
		Assert.True (w.tex.isPlaying);
		w.Stop ();
		Assert.False (w.tex.isPlaying);
		var old = Scene;
		w.Reload ();
		EngineHost.Frames (2);
		Assert.NotSame (old, Scene);
		Assert.Equal ("NailPaintLevel", Application.loadedLevelName);
		Assert.Empty (EngineHost.Errors);
	}

	// Back key: leaves the level from the finger selection, stops filming, leaves the camera panel and the copy state;
	// in the editor closes the demands popup, then an open panel, then goes back unsaved.
	[Theory]
	[InlineData ("selection")]
	[InlineData ("filming")]
	[InlineData ("camera")]
	[InlineData ("copy")]
	[InlineData ("demands")]
	[InlineData ("panel")]
	[InlineData ("editor")]
	public void BackKey (string where) {
		// Each row sets up one state, presses Escape, and checks that it goes back one step.
		OpenLevel ();
		if (where == "filming" || where == "camera") Press ("Film1");
		if (where == "filming") Press ("Toggle");
		if (where == "copy") Press ("Copy");
		if (where == "demands" || where == "panel" || where == "editor") TapFinger (0);
		if (where == "demands") Press ("Demand");
		if (where == "panel") Press ("Brush");
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Frame ();
		switch (where) {
		// From finger selection Escape leaves the level, and the waiting room loads within 4.5 s.
		case "selection": EngineHost.Run (4.5f, .25f); Assert.Equal ("WaitingRoom", Application.loadedLevelName); break;
		case "filming": Assert.False (Scene.isFilming); Assert.True (Scene.cameraPanel.activeSelf); break;
		case "camera": Assert.True (Scene.panelFingerSelection.activeSelf && !Scene.cameraPanel.activeSelf); break;
		case "copy": Assert.Equal (0, Scene.state); Assert.False (Scene.copyButton.GetComponent<CopyButton> ().isInCopyState); break;
		case "demands": Assert.False (Scene.demandPanel.activeSelf); Assert.True (Paint.HasControl); break;
		case "panel": Assert.False (Paint.brushesPanelHolder.activeSelf); Assert.True (Paint.HasControl); break;
		case "editor": EngineHost.Run (3.5f, .25f); Assert.True (Scene.panelFingerSelection.activeSelf && Scene.hasControl); break;
		}
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void BackKeyIsIgnoredInTheTutorials () {
		// During the tutorial Escape is ignored, and the editor stays open after 3.5 s.
		OpenLevel (0, true);
		TapFinger (0);
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Run (3.5f, .25f);
		Assert.True (Paint.HasControl && Scene.toolPanelLeft.activeSelf);
	}
}
