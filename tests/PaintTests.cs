/*
 * Tests of the paint level's nail editor. Each test opens the level, acts through the simulated
 * host with taps, drags, clicks, single frames and timed runs, then checks scene objects, the
 * paint engine's byte buffers and the recorded Android calls. The helpers at the top read the
 * engine's RGBA buffer, which is 256 pixels wide. A pixel counts as painted when its alpha byte is
 * nonzero, and as outside when the mask byte at the same index is also nonzero. The palette test
 * rewrites a resource file and restores it in a finally block, so anything reading that file
 * meanwhile sees the edited text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PaintLevelScene;

// The nail editor of the paint level, driven by taps, drags and button clicks.
public class PaintTests : Salon {

	/// <summary>
	/// Opens the level in the given mode and taps one finger. Mode 0 dresses the hand and mode 1
	/// the feet, as the setup theory shows. The tap selects that finger and opens the editor.
	/// </summary>
	static void Pick (int finger = 0, int mode = 0) {
		OpenLevel (mode);
		EngineHost.Tap (FingerPoint (finger));
	}

	/// <summary>
	/// Gives the byte offset of pixel (x, y), at four bytes per pixel. For example (128, 128) gives
	/// (128*256+128)*4 = 131584, and adding 3 to that reaches the alpha byte.
	/// </summary>
	static int At (int x, int y) { return (y * 256 + x) * 4; }
	/// <summary>
	/// Builds the colour from the four raw bytes so that comparisons with palette entries are
	/// byte-exact.
	/// </summary>
	static Color32 Pixel (int x, int y) { var p = Engine.pixels; int i = At (x, y); return new Color32 (p[i], p[i + 1], p[i + 2], p[i + 3]); }
	/// <summary>
	/// Starts at index 3 and steps by 4, so only alpha bytes are counted.
	/// </summary>
	static int Painted () { int n = 0; for (int i = 3; i < Engine.pixels.Length; i += 4) if (Engine.pixels[i] > 0) n++; return n; }
	/// <summary>
	/// Counts painted pixels whose mask byte at the same alpha index is nonzero. The tests treat
	/// these as paint beyond the nail outline and always expect zero.
	/// </summary>
	static int PaintedOutside () { int n = 0; for (int i = 3; i < Engine.pixels.Length; i += 4) if (Engine.pixels[i] > 0 && Engine.maskPixels[i] != 0) n++; return n; }

	/// <summary>
	/// Mode 0 expects default shape 2 and mode 1 expects shape 0. The setup must also check the
	/// camera permission and then storage, hide the banner, and show the hint only after a delay.
	/// </summary>
	[Theory]
	[InlineData (0, 2)]
	[InlineData (1, 0)]
	public void LevelSetupDressesTheCustomerAndTheDefaultNail (int mode, int shape) {
		OpenLevel (mode);
		Assert.Same ((mode == 0 ? Scene.handSprites : Scene.footSprites)[0], Scene.leftHandSkin.GetComponent<SpriteRenderer> ().sprite);
		Assert.Same ((mode == 0 ? Scene.fingerSprites : Scene.footSprites)[0], Scene.finger.GetComponent<SpriteRenderer> ().sprite);
		Assert.Equal (shape, Paint.shapeIndex);
		Assert.Same (Paint.nailShapes[shape], Paint.subFinger.GetComponent<Renderer> ().material.mainTexture);
		Assert.Equal (Paint.palette[0], Engine.paintColor);
		Assert.True (Scene.panelFingerSelection.activeInHierarchy);
		// The arguments are joined in call order, so a missing, repeated or reordered permission
		// check fails the test.
		Assert.Equal ("CAMERA STORAGE", string.Join (" ", EngineHost.AndroidCalls.Where (c => c.Method == "CheckPermission").Select (c => c.Args[0])));
		Assert.Contains (EngineHost.AndroidCalls, c => c.Method == "HideBanner");
		Assert.False (Scene.hintHolder.activeSelf);
		// The hint is hidden right after setup and must be visible after 2.1 simulated seconds.
		EngineHost.Run (2.1f);
		Assert.True (Scene.hintHolder.activeSelf);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void TappedFingerOpensTheEditorWithTheDefaultNail () {
		Pick (3);
		Assert.Equal (3, Scene.selectedFinger);
		Assert.Same (MainCam, Camera.main);
		Assert.False (Scene.panelFingerSelection.activeSelf);
		Assert.True (Scene.toolPanelLeft.activeSelf && Paint.HasControl && Engine.drawEnabled);
		Assert.Equal (0, Painted ());
		Assert.Equal (0, Engine.selectedBrush);
		// The mask must be its own texture, not the built-in black one, which the next line shows
		// is only 4 pixels wide.
		Assert.NotSame (Texture2D.blackTexture, Engine.maskTex);
		Assert.Equal (4, Texture2D.blackTexture.width);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void ReopenedFingerGetsItsSavedDesignBack () {
		Pick (4);
		// A stroke plus a sticker, followed by the lamp, gives the saved design something to
		// restore on each layer.
		Stroke ();
		Choose ("Sticker", Paint.stickersItemsHolder, 2);
		EngineHost.Click (Buttons["Lamp"]);
		// The lamp must finish before Save counts. The lamp test shows it is still working after
		// 5.5 s and done by 6.25 s, so 7.5 s covers it, run in quarter-second steps.
		EngineHost.Run (7.5f, .25f);
		EngineHost.Click (Buttons["Save"]);
		EngineHost.Run (2, .25f);
		EngineHost.Tap (FingerPoint (4));
		Assert.Equal (4, Scene.selectedFinger);
		// The pixel buffer, its mask and the sticker index all come back when finger 4 is tapped
		// again.
		Assert.Equal (255, Pixel (128, 128).a);
		Assert.Equal (0, PaintedOutside ());
		Assert.Equal (2, Paint.placedStickers.Single ().GetComponent<StickerController> ().stickerIndex);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void PedicureShowsOnlyTheTappedFootsNails () {
		// Tapping finger 7 in foot mode shows nails 5 to 9 except 7 itself. For example nail 6 is
		// shown, while nails 3 and 7 are hidden.
		Pick (7, 1);
		Assert.Equal (7, Scene.selectedFinger);
		for (int i = 0; i < 10; i++)
			Assert.Equal (i > 4 && i != 7, Scene.paintFingerNails[i].activeSelf);
		for (int i = 0; i < 6; i++)
			Assert.False (Paint.leftPanel.transform.GetChild (i).gameObject.activeSelf);
		Assert.Equal (new Vector3 (11f, 3.6f, -8f), Scene.eraser.transform.localPosition);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void FingerTapIsIgnoredWhileADialogIsVisible () {
		OpenLevel ();
		// The Picture button opens a dialog. A finger tap while it is visible must leave the
		// selection unchanged and the selection panel open.
		EngineHost.Click (Buttons["Picture"]);
		EngineHost.Run (1);
		Assert.True (Scene.dialogVisible);
		EngineHost.Tap (FingerPoint (2));
		Assert.NotEqual (2, Scene.selectedFinger);
		Assert.True (Scene.panelFingerSelection.activeSelf);
	}

	[Fact]
	public void StrokePaintsOnlyInsideTheNailAndIsOneUndoStep () {
		Pick ();
		// The rows checked across these tests, 128, 77 and 154, are 256 times the stroke arguments
		// .5, .3 and .6, rounded.
		Stroke (.5f);
		Stroke (.3f);
		Assert.Equal (new Color32 (255, 255, 255, 255), Pixel (128, 128));
		// The engine's texture holds the same paint as the byte buffer; GetPixel reports alpha as
		// a float, so full alpha reads 1.
		Assert.Equal (1f, Engine.tex.GetPixel (128, 128).a);
		// Column 30 lies beyond the default nail outline, so it stays clear.
		Assert.Equal (0, Pixel (30, 128).a);
		Assert.True (Painted () > 1000);
		Assert.Equal (0, PaintedOutside ());
		// A single Undo clears the whole second stroke (row 77) and leaves the first (row 128), so
		// each drag is one step.
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (0, Pixel (128, 77).a);
		Assert.Equal (255, Pixel (128, 128).a);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void ColourIsPickedByGroupThenShade () {
		Pick ();
		EngineHost.Click (Buttons["Color"]);
		// The palette is 16 groups of 10, and each group button shows that group's fifth shade.
		// For example group 3 shows index 34.
		for (int g = 0; g < 16; g++)
			Assert.Equal ((Color)Paint.palette[g * 10 + 4], Item (Paint.colorItemsHolder, g).GetComponent<ItemButtonController> ().content.color);
		// Group 3 then shade 32 picks palette index 32, which is the third shade of group 3, and
		// closes the colours panel.
		Choose ("Color", Paint.colorItemsHolder, 3, 32);
		Assert.Equal (Paint.palette[32], Engine.paintColor);
		Assert.False (Paint.colorsPanelHolder.activeSelf);
		Stroke ();
		Assert.Equal (Paint.palette[32], Pixel (128, 128));
	}

	[Fact]
	public void PatternPaintsThePatternsPixels () {
		Pick ();
		Choose ("Pattern", Paint.patternsItemsHolder, 2);
		Assert.Equal (ixbeZa.BrushProperties.Pattern, Engine.brushMode);
		Assert.Same (Paint.patterns[2], Paint.selectedPattern.overrideSprite);
		Stroke ();
		var t = Engine.customPatterns[0];
		// The expected colour is read from the engine's first custom pattern slot, with
		// coordinates wrapped by the texture size.
		Color32 want = t.GetPixel (128 % t.width, 128 % t.height);
		Assert.Equal (want, Pixel (128, 128));
		Assert.True (Engine.usedTexture);
	}

	[Fact]
	public void BrushSetsTheStrokeWidth () {
		Pick ();
		Choose ("Brush", Paint.brushesItemsHolder, 2);
		Assert.Equal (2, Engine.selectedBrush);
		Stroke ();
		Assert.Equal (255, Pixel (128, 128).a);
		// Brush 2 leaves row 136, eight rows from the stroke centre, unpainted.
		Assert.Equal (0, Pixel (128, 136).a);
		Assert.Equal (0, PaintedOutside ());
	}

	[Fact]
	public void ShapeCutsThePaintToTheNewOutlineAndLocksIt () {
		Pick ();
		Stroke ();
		Assert.Equal (255, Pixel (70, 128).a);
		// Changing the shape cuts existing paint to the new outline: column 70 clears while the
		// centre stays.
		Choose ("Shape", Paint.shapesItemsHolder, 0);
		Assert.Equal (0, Paint.shapeIndex);
		Assert.Same (Paint.nailShapes[0], Paint.subFinger.GetComponent<Renderer> ().material.mainTexture);
		Assert.Equal (0, Pixel (70, 128).a);
		Assert.Equal (255, Pixel (128, 128).a);
		Stroke (.6f);
		Assert.Equal (0, Pixel (70, 154).a);
		Assert.Equal (0, PaintedOutside ());
		// The first Undo removes the .6 stroke and the second undoes the shape change, which is
		// its own step. Redo and Undo then toggle the shape, and the last Undo removes the first
		// stroke.
		EngineHost.Click (Buttons["Undo"]);
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (2, Paint.shapeIndex);
		Assert.Same (Paint.nailShapes[2], Paint.subFinger.GetComponent<Renderer> ().material.mainTexture);
		EngineHost.Click (Buttons["Redo"]);
		Assert.Equal (0, Paint.shapeIndex);
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (2, Paint.shapeIndex);
		Assert.Equal (255, Pixel (128, 128).a);
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (0, Painted ());
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void MaterialShowsOnThePaintOnly () {
		Pick ();
		Stroke ();
		Choose ("Material", Paint.materialsItemsHolder, 3);
		Assert.Same (Paint.paintMaterials[3], Engine.paintMaterial);
		// The material texture's alpha follows the paint: it is full at the painted centre and
		// empty at row 60.
		Assert.Equal (255, Engine.targetMaterialTexturePixels[At (128, 128) + 3]);
		Assert.Equal (0, Engine.targetMaterialTexturePixels[At (128, 60) + 3]);
	}

	[Fact]
	public void StickersStackAndTwistAndPinchWithTwoTouches () {
		Pick ();
		Choose ("Sticker", Paint.stickersItemsHolder, 0);
		Choose ("Sticker", Paint.stickersItemsHolder, 1);
		var st = Paint.placedStickers;
		Assert.Equal (2, st.Count);
		Assert.Same (Paint.stickers[1], st[1].GetComponent<StickerController> ().stickerSprite.sprite);
		Assert.Equal (0f, st[0].transform.position.z);
		// Each new sticker is placed 0.2 nearer the camera in z than the one before it.
		Assert.Equal (-0.2f, st[1].transform.position.z, 4);
		var s = st[1].GetComponent<StickerController> ().sticker.transform;
		float scale = s.localScale.x;
		// Pointing at the second sticker and pressing selects it before the two-touch gesture.
		EngineHost.SetPointer (MainCam.WorldToScreenPoint (st[1].transform.position));
		EngineHost.PointerDown ();
		EngineHost.Frame ();
		Assert.True (st[1].GetComponent<StickerController> ().selected);
		// The second touch moved by (200, -300), so it started at (960, 840). The distance between
		// the touches falls from 300 to 200, giving a scale of 2/3. Their direction turns from (0,
		// 300) to (200, 0), a -90° turn that reads as 270.
		EngineHost.SetTouches (new Touch { position = new Vector2 (960, 540), phase = TouchPhase.Moved },
			new Touch { position = new Vector2 (1160, 540), deltaPosition = new Vector2 (200, -300), phase = TouchPhase.Moved });
		EngineHost.Frame ();
		EngineHost.SetTouches ();
		EngineHost.PointerUp ();
		EngineHost.Frame ();
		Assert.Equal (scale * 2 / 3, s.localScale.x, 3);
		Assert.Equal (270f, s.localEulerAngles.z, 1);
		// The gesture is one Undo step. The next Undo hides the sticker without destroying it, so
		// the same reference can be checked, and two Redos bring back both the sticker and its
		// transform.
		EngineHost.Click (Buttons["Undo"]);
		Assert.True (st[1].activeSelf);
		Assert.Equal (scale, s.localScale.x, 3);
		Assert.Equal (0f, s.localEulerAngles.z, 1);
		EngineHost.Click (Buttons["Undo"]);
		Assert.False (st[1].activeSelf);
		Assert.True (st[0].activeSelf);
		EngineHost.Click (Buttons["Redo"]);
		EngineHost.Click (Buttons["Redo"]);
		Assert.True (st[1].activeSelf);
		Assert.Equal (scale * 2 / 3, s.localScale.x, 3);
		Assert.Equal (270f, s.localEulerAngles.z, 1);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void EraserDraggedOntoTheNailErasesAndRestoresTheBrush () {
		Pick ();
		Choose ("Brush", Paint.brushesItemsHolder, 3);
		Stroke ();
		// Dragging the eraser onto the nail centre in 10 steps erases only around the drop point.
		// Column 100 keeps its brush-3 paint.
		EngineHost.Drag (EraserPoint (), NailPoint (.5f, .5f), 10);
		EngineHost.Frame ();
		Assert.Equal (0, Pixel (128, 128).a);
		Assert.Equal (255, Pixel (100, 128).a);
		// After erasing, the brush mode is back to default, the chosen brush is kept and the lock
		// area is on.
		Assert.Equal (ixbeZa.BrushProperties.Default, Engine.brushMode);
		Assert.Equal (3, Engine.selectedBrush);
		Assert.True (Engine.useLockArea);
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (255, Pixel (128, 128).a);
	}

	[Fact]
	public void UndoReplaysTheEarlierStrokesAndRedoRedrawsInOrder () {
		Pick ();
		Choose ("Color", Paint.colorItemsHolder, 1, 15);
		Stroke ();
		Choose ("Color", Paint.colorItemsHolder, 9, 95);
		Stroke ();
		Assert.Equal (Paint.palette[95], Pixel (128, 128));
		// Undo redraws the remaining stroke in its own colour (15) but leaves the current colour
		// at 95.
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (Paint.palette[15], Pixel (128, 128));
		Assert.Equal (Paint.palette[95], Engine.paintColor);
		EngineHost.Click (Buttons["Undo"]);
		Assert.Equal (0, Painted ());
		EngineHost.Click (Buttons["Redo"]);
		Assert.Equal (Paint.palette[15], Pixel (128, 128));
		EngineHost.Click (Buttons["Redo"]);
		Assert.Equal (Paint.palette[95], Pixel (128, 128));
		// A new stroke after Undo drops the redo step: the later Redo leaves the centre at colour
		// 15, and the new stroke stays at row 77.
		EngineHost.Click (Buttons["Undo"]);
		Stroke (.3f);
		EngineHost.Click (Buttons["Redo"]);
		Assert.Equal (Paint.palette[15], Pixel (128, 128));
		Assert.Equal (Paint.palette[95], Pixel (128, 77));
	}

	// The replay loads each step's own pattern; after undo or redo the next stroke paints the selected one.
	[Fact]
	public void UndoAndRedoLeaveTheSelectedPatternLoaded () {
		Pick ();
		var t = Paint.patterns[3].texture;
		// The expected colour is sampled from pattern 3's own texture.
		Color32 third = t.GetPixel (128 % t.width, 0);
		Choose ("Pattern", Paint.patternsItemsHolder, 2);
		Stroke (.5f);
		Choose ("Pattern", Paint.patternsItemsHolder, 3);
		Stroke (.3f);
		// After Undo replays the pattern-2 stroke, the next stroke must still paint with pattern
		// 3.
		EngineHost.Click (Buttons["Undo"]);
		Stroke (.3f);
		Assert.Equal (third, Pixel (128, 77));
		EngineHost.Click (Buttons["Undo"]);
		EngineHost.Click (Buttons["Undo"]);
		// Two Undos and a Redo leave the centre with pattern 2's stroke rather than pattern 3's.
		// The next stroke must still use pattern 3.
		EngineHost.Click (Buttons["Redo"]);
		Assert.NotEqual (third, Pixel (128, 128));
		Stroke (.6f);
		Assert.Equal (third, Pixel (128, 154));
	}

	[Fact]
	public void TrashDeletesPaintMaterialAndStickers () {
		Pick ();
		Stroke ();
		Choose ("Sticker", Paint.stickersItemsHolder, 0);
		var g = Paint.placedStickers[0];
		EngineHost.Click (Buttons["Trash"]);
		// The frame lets the sticker's destruction take effect. Unity's == then reports the
		// destroyed object as null.
		EngineHost.Frame ();
		Assert.Equal (0, Painted ());
		Assert.Equal (0, Engine.tex.GetPixel (128, 128).a);
		Assert.Equal (0, Engine.targetMaterialTexturePixels[At (128, 128) + 3]);
		Assert.Empty (Paint.placedStickers);
		Assert.True (g == null);
	}

	[Fact]
	public void PaletteSkipsCommentLines () {
		string f = Path.Combine (System.AppContext.BaseDirectory, "Resources", "colorsPalette.txt"), text = File.ReadAllText (f);
		OpenLevel ();
		var plain = Paint.palette;
		// 160 entries make 16 groups of 10. The two sampled entries fix the parse at the start and
		// end of the list.
		Assert.Equal (160, plain.Count);
		Assert.Equal (new Color32 (0xF2, 0x61, 0x61, 255), plain[13]);
		Assert.Equal (new Color32 (0x31, 0x1D, 0x0E, 255), plain[159]);
		try {
			// The file gets a leading comment line and a second one inserted before the line
			// starting xFCD9D9. The parsed palette must stay identical.
			File.WriteAllText (f, "# 16 groups of 10\n" + text.Replace ("\nxFCD9D9", "\n# reds #\nxFCD9D9"));
			OpenLevel ();
			Assert.Equal (plain, Paint.palette);
		} finally {
			File.WriteAllText (f, text);
		}
	}

	/// <summary>
	/// Any tool other than Pattern or Sticker maps to the shapes holder.
	/// </summary>
	static GameObject Holder (string tool) {
		return tool == "Pattern" ? Paint.patternsItemsHolder : tool == "Sticker" ? Paint.stickersItemsHolder : Paint.shapesItemsHolder;
	}

	static GameObject Lock (string tool, int k) { return Item (Holder (tool), k).GetComponent<ItemButtonController> ().lockIcon; }

	// The item the tool now uses (-1: none).
	static int Chosen (string tool) {
		// A pattern only counts as chosen while the brush is in Pattern mode; a sticker counts by
		// the first placed one.
		if (tool == "Pattern") return Engine.brushMode == ixbeZa.BrushProperties.Pattern ? Engine.patternIndex : -1;
		if (tool == "Sticker") return Paint.placedStickers.Count > 0 ? Paint.placedStickers[0].GetComponent<StickerController> ().stickerIndex : -1;
		return Paint.shapeIndex;
	}

	static int StateType (string tool, int k) {
		// Reads the unlock type of item k from the manager's state list for that tool.
		return (tool == "Pattern" ? NailsGameManager.patternStates : tool == "Sticker" ? NailsGameManager.stickerStates : NailsGameManager.nailStates)[k].type;
	}

	// Reward items (type 2) get no button; video (1) and unlock-all (3) items show their own lock icon.
	[Theory]
	[InlineData ("Pattern", 0, 5)]
	[InlineData ("Sticker", 0, 5)]
	[InlineData ("Shape", 1, 4)]
	public void PanelsLeaveOutRewardItemsAndMarkLockedOnes (string tool, int mode, int video) {
		Pick (0, mode);
		EngineHost.Click (Buttons[tool]);
		// The reward item right after the video item has no button. Item 0 is unlocked, the video
		// item shows the watch-video icon, and the item after the gap shows the in-app icon.
		Assert.Null (Item (Holder (tool), video + 1));
		Assert.False (Lock (tool, 0).activeSelf);
		Assert.True (Lock (tool, video).activeSelf && Lock (tool, video + 2).activeSelf);
		Assert.Same (Paint.lockIconWatchVideo, Lock (tool, video).GetComponent<Image> ().overrideSprite);
		Assert.Same (Paint.lockIconInApp, Lock (tool, video + 2).GetComponent<Image> ().overrideSprite);
	}

	// (The pattern case is in LevelTests.)
	[Theory]
	[InlineData ("Sticker", 0, 5)]
	[InlineData ("Shape", 1, 4)]
	public void VideoLockedItemIsUnlockedAndChosenAfterTheRewardedVideo (string tool, int mode, int k) {
		Pick (0, mode);
		Choose (tool, Holder (tool), k);
		// Choosing a video-locked item does not pick it at once; the pick happens only after the
		// rewarded video.
		Assert.NotEqual (k, Chosen (tool));
		EngineHost.Run (.5f);
		Assert.Contains (EngineHost.AndroidCalls, c => c.Method == "ShowVideoReward");
		// After the video the item's type becomes 0, it is chosen, and the stored video count is
		// 1.
		Assert.Equal (0, StateType (tool, k));
		Assert.Equal (k, Chosen (tool));
		Assert.Equal (1, PlayerPrefs.GetInt ("nails_videoCount"));
		Assert.Empty (EngineHost.Errors);
	}

	// billing: the store is there, as the native side says at start (else the game shows its can't-buy message).
	[Theory]
	[InlineData ("Pattern", 0, 7, true)]
	[InlineData ("Sticker", 0, 7, false)]
	[InlineData ("Shape", 1, 6, true)]
	public void UnlockAllItemStaysLockedWhenNotPaid (string tool, int mode, int k, bool billing) {
		Pick (0, mode);
		// This must be set before the choice, since the choice decides between a purchase call and
		// the pop-up message.
		if (!billing) ZenvirixAndroidInApps.canBuyInApp = false;
		Choose (tool, Holder (tool), k);
		EngineHost.Run (.5f);
		// With billing there is a purchase call for unlock_all_items and no pop-up; without
		// billing there is the pop-up and no call. Either way the item keeps type 3, stays
		// unchosen and keeps its lock.
		Assert.Equal (billing, EngineHost.AndroidCalls.Any (c => c.Method == "BuyInApp" && (string)c.Args[0] == "unlock_all_items"));
		Assert.Equal (!billing, GameObject.Find ("Canvas").GetComponent<MenuManager> ().popUpMessage.activeSelf);
		Assert.Equal (3, StateType (tool, k));
		Assert.NotEqual (k, Chosen (tool));
		Assert.True (Lock (tool, k).activeSelf);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void DryLampLocksEveryEditForSevenSeconds () {
		Pick ();
		Choose ("Sticker", Paint.stickersItemsHolder, 0);
		Stroke ();
		// The clone keeps a separate copy of the buffer, so the final comparison shows whether any
		// blocked action changed a byte.
		var before = (byte[])Engine.pixels.Clone ();
		var st = Paint.placedStickers[0];
		EngineHost.Click (Buttons["Lamp"]);
		Assert.True (Paint.isDryLampWorking && Paint.lampLight.activeSelf && Paint.buttonBlockSelection.activeSelf);
		Assert.False (Paint.canPressMaterial || Paint.canPressPattern || Paint.canPressSticker || Paint.canPaint || Paint.canErase);
		// Every blocked action is tried while the lamp runs: buttons, a stroke, the eraser and a
		// sticker press.
		foreach (var b in new[] { "Undo", "Trash", "Color", "Shape" })
			EngineHost.Click (Buttons[b]);
		Stroke (.3f);
		EngineHost.Drag (EraserPoint (), NailPoint (.5f, .5f), 10);
		EngineHost.SetPointer (MainCam.WorldToScreenPoint (st.transform.position));
		EngineHost.PointerDown ();
		EngineHost.Frame ();
		Assert.False (st.GetComponent<StickerController> ().selected || Paint.colorsPanelHolder.activeSelf || Paint.shapesPanelHolder.activeSelf);
		EngineHost.PointerUp ();
		EngineHost.Frame ();
		Assert.Equal (before, Engine.pixels);
		Assert.True (Paint.placedStickers.Count == 1 && st.activeSelf);
		Assert.Equal (ixbeZa.BrushProperties.Default, Engine.brushMode);
		// The lamp is still working at 5.5 s and finished by 6.25 s. Afterwards saving, patterns
		// and painting are enabled again.
		EngineHost.Run (5.5f, .25f);
		Assert.True (Paint.isDryLampWorking);
		EngineHost.Run (.75f, .25f);
		Assert.False (Paint.isDryLampWorking || Paint.lampLight.activeSelf || Paint.buttonBlockSelection.activeSelf);
		Assert.True (Paint.isDryLampUsed && Paint.canPressSave && Paint.canPressPattern && Paint.canPaint && Engine.drawEnabled);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void PaintNeverLeavesTheNailThroughShapeChangesUndoAndRedo () {
		Pick ();
		Choose ("Shape", Paint.shapesItemsHolder, 3);
		// Two strokes with a shape change between them give a history that mixes paint steps and
		// shape steps.
		Stroke (.5f, 0, 1);
		Choose ("Shape", Paint.shapesItemsHolder, 0);
		Stroke (.4f, 0, 1);
		// Before each click, some paint must remain and none may lie outside the current shape.
		// The seven clicks undo stroke two, undo the shape, redo both, undo both again and finally
		// undo stroke one, leaving the nail empty.
		foreach (var b in new[] { "Undo", "Undo", "Redo", "Redo", "Undo", "Undo", "Undo" }) {
			Assert.True (Painted () > 0);
			Assert.Equal (0, PaintedOutside ());
			EngineHost.Click (Buttons[b]);
		}
		Assert.Equal (0, Painted ());
	}
}
