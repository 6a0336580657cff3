// The game's scenes, built in code: each builder creates the objects its Unity scene holds, wired as the scripts expect.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs with no arguments and fills the scene it is registered for; RegisterAll ties
/// every scene name to its builder through EngineHost.
/// </summary>
public static class Scenes {
	public const string First = "Intro";

	public static void RegisterAll () {
		EngineHost.RegisterScene (First, Intro);
		// The Splash scene gets only a camera and a canvas, with nothing on them.
		EngineHost.RegisterScene ("Splash", () => { Art.Cam (); Art.Canvas (); });
		EngineHost.RegisterScene ("MainScene", MainScene);
		EngineHost.RegisterScene ("WaitingRoom", WaitingRoom);
		// Both paint levels share one builder and differ only by the argument, 0 or 1.
		EngineHost.RegisterScene ("NailPaintLevel", () => PaintLevelScene.Build (0));
		EngineHost.RegisterScene ("FeetNailPaintLevel", () => PaintLevelScene.Build (1));
		EngineHost.RegisterScene ("MiniGame_2", MiniGame2);
		EngineHost.RegisterScene ("MiniGame_3", MiniGame3);
	}

	// Number of items in a "%KIND" section of the items configuration.
	static int Count (string config, string kind) {
		// on is true only inside the requested section, so lines before any "%" header are never
		// counted.
		int n = 0; bool on = false;
		foreach (var l in config.Split ('\n'))
			if (l.StartsWith ("%")) on = l.Trim () == "%" + kind;
			else if (on && l.Trim ().Length > 0 && !l.Contains ("#")) n++;
		return n;
	}

	// The first scene: the intro bar and the objects that stay for the whole game.
	public static void Intro () {
		// The camera is made before the canvas, in every builder here.
		Art.Cam ();
		var c = Art.Canvas ().transform;
		var intro = c.gameObject.AddComponent<StartInterstitialIntro> ();
		// The bar and the black background go on the canvas that carries StartInterstitialIntro.
		intro.progressBar = Art.Img ("ProgressBar", c, 0, -400, 800, 40);
		intro.blackBg = Art.Img ("BlackBg", c, w: 0);
		// The black background starts hidden.
		intro.blackBg.enabled = false;

		var gm = Art.Go ("NailsGameManager").AddComponent<NailsGameManager> ();
		// Loaded from Resources by name; if that asset is missing, Load returns null and reading
		// .text throws.
		string cfg = ((TextAsset)Resources.Load ("itemsConfiguration")).text;
		gm.itemsConfiguration = new TextAsset (cfg);
		// Sprite counts come from the same text given to the manager, so each array has one sprite
		// per configured item.
		gm.stickers = Art.Sprites (Count (cfg, "STICKER"));
		gm.patterns = Art.Sprites (Count (cfg, "PATTERN"), tint: true);
		gm.nailShapes = Art.Sprites (Count (cfg, "SHAPE"));
		// Feet shapes are sized from the hand shapes, not from the configuration.
		gm.feetNailShapes = Art.Sprites (gm.nailShapes.Length);

		var sm = Art.Go ("SoundManager").AddComponent<SoundManager> ();
		// Reflection fills every public SoundManager field of type AudioSource, so a field added
		// there gets its own child object with no change here.
		foreach (var f in typeof (SoundManager).GetFields ())
			if (f.FieldType == typeof (AudioSource)) {
				var a = Art.Go (f.Name, sm.transform).AddComponent<AudioSource> ();
				// Each clip is 4410 samples at 44100 Hz, mono: one tenth of a second.
				a.clip = AudioClip.Create (f.Name, 4410, 1, 44100, false);
				f.SetValue (sm, a);
			}
		// These two components get only their own objects; no fields are set on them.
		Art.Go ("ZenvirixCMS").AddComponent<ZenvirixCMS> ();
		Art.Go ("ZenvirixAndroidInApps").AddComponent<ZenvirixAndroidInApps> ();
		var cp = Art.Go ("CrossPromotion").AddComponent<CrossPromotion> ();
		// One texture and one link, so both start arrays hold a single entry.
		cp.startInterstitials = new Texture[] { Art.Texture (64, 36) };
		cp.startAppLinks = new[] { "https://play.google.com/store/apps/details?id=com.example.promo" };
		// FakeLoading: child 0 the popup canvas (shown on resume), its child 0 the popup, child 1 the backdrop.
		var fl = Art.Go ("FakeLoading");
		fl.AddComponent<FakeLoading> ();
		var pop = Art.Go ("FakeLoadingCanvas", fl.transform, false).transform;
		// PopUp is made before Background so the two take child indexes 0 and 1.
		Art.Go ("PopUp", pop);
		Art.Go ("Background", pop);
	}

	// The shop popup (InAppMenu) under PopUps; its buttons call the InAppMenu methods.
	static GameObject Shop (Transform popUps) {
		// Art.Popup's child 0 is the body that holds all the shop's buttons.
		var p = Art.Popup ("PopUpShop", popUps);
		var b = p.transform.GetChild (0);
		var m = p.AddComponent<InAppMenu> ();
		// A local helper: every shop button shares the parent b and the last two arguments, and
		// only name, handler and y differ.
		Button B (string n, UnityEngine.Events.UnityAction a, float y) { return Art.Btn (n, b, a, 0, y, 300, 80); }
		// The five buttons stand 150 apart, from y 300 down to -300.
		m.removeAds = B ("RemoveAds", m.RemoveAds, 300);
		m.unlockAll = B ("UnlockAll", m.UnlockAll, 150);
		m.specialOffer = B ("SpecialOffer", m.SpecialOffer, 0);
		m.costumizeSalon = B ("CustomizeSalon", m.CustomizeSalon, -150);
		m.restore = B ("Restore", m.Restore, -300);
		// Each of the four paid buttons gets a "Price" and a "Text" child; Restore gets only a
		// label. The field names are used exactly as InAppMenu spells them.
		m.priceRemoveAds = Art.Txt ("Price", m.removeAds.transform);
		m.priceUnlockAll = Art.Txt ("Price", m.unlockAll.transform);
		m.priceSpecialOffer = Art.Txt ("Price", m.specialOffer.transform);
		m.priceCotumizeSalon = Art.Txt ("Price", m.costumizeSalon.transform);
		m.restoreText = Art.Txt ("Text", m.restore.transform, "Restore");
		m.textRemoveAds = Art.Txt ("Text", m.removeAds.transform, "Remove ads");
		m.textUnlockAll = Art.Txt ("Text", m.unlockAll.transform, "Unlock all");
		m.textSpecialOffer = Art.Txt ("Text", m.specialOffer.transform, "Special offer");
		m.textCotumizeSalon = Art.Txt ("Text", m.costumizeSalon.transform, "Customize salon");
		// The Menu is looked up when Close is clicked, so it finds whatever Menu p carries by
		// then.
		Art.Btn ("Close", b, () => p.GetComponent<Menu> ().ResetObject (), 400, 400);
		return p;
	}

	// The main menu: its own scripts are not in this code; it holds what the scripts here reach there.
	public static void MainScene () {
		Art.Cam ();
		var m = Art.Canvas ();
		// Art.Canvas returns the canvas's MenuManager; its native ad object is set to load by
		// itself.
		m.nativeAd.GetComponent<FacebookNativeAd> ().loadOnAwake = true;
		var c = m.transform;
		// Art.Canvas must already have made a "PopUps" child; Find returns null otherwise, and
		// Shop fails.
		var pu = c.Find ("PopUps");
		// The shop is built once; the shop button only activates that same object again.
		var shop = Shop (pu);
		Art.Btn ("ButtonShop", c, () => shop.SetActive (true), -800, 400);
		// Daily reward: "DailyRewardItem" and "Day1" are found by name and animated.
		var d = Art.Ui ("DailyRewardItem", c, 0, 0, 600, 400);
		// The Animator goes on before DailyRewardItem, so it is there when that script runs.
		d.AddComponent<Animator> ();
		var dr = d.AddComponent<DailyRewardItem> ();
		dr.item = Art.Img ("Item", d.transform);
		Art.Ui ("Day1", d.transform, 0, 150).AddComponent<Animator> ();
		// Collect is bound to this DailyRewardItem's method.
		Art.Btn ("Collect", d.transform, dr.Collect, 0, -150);
		// Cross promotion: offer wall entries (child 1 icon, child 2 name) and the interstitial picture.
		var sv = Art.Popup ("PopUpCrossPromotionOfferWall", pu).transform.GetChild (0);
		// Each new object goes inside the one before it, so sv ends as the ScrollView at the
		// bottom of a Body/ContentHolder/ContentBg/ScrollView chain.
		foreach (var n in new[] { "Body", "ContentHolder", "ContentBg", "ScrollView" }) sv = Art.Ui (n, sv, w: 0).transform;
		for (int i = 0; i < 6; i++) {
			// Six entries, 100 apart, from y 250 down to -250.
			var e = Art.Ui ("Game" + i, sv, 0, 250 - i * 100, 600, 90);
			e.AddComponent<OfferWallLink> ();
			// Bg is made first so Icon and Name land at child indexes 1 and 2.
			Art.Img ("Bg", e.transform);
			Art.Add<RawImage> ("Icon", e.transform);
			Art.Txt ("Name", e.transform);
			// The click goes to the OfferWallLink on this same entry.
			e.AddComponent<Button> ().onClick.AddListener (e.GetComponent<OfferWallLink> ().GetApp);
		}
		var ip = Art.Popup ("PopUpInterstitial", pu).transform.GetChild (0);
		// Same chain as the offer wall, two levels deep.
		foreach (var n in new[] { "Body", "ContentHolder" }) ip = Art.Ui (n, ip, w: 0).transform;
		var pic = Art.Add<RawImage> ("InterstitialPicture", ip, w: 0).gameObject;
		var il = pic.AddComponent<InterstitialLink> ();
		// Start and exit share one texture and one link.
		il.startInterstitial = il.exitInterstitial = Art.Texture (64, 36);
		il.startInterstitialLink = il.exitInterstitialLink = "https://play.google.com/store/apps/details?id=com.example.promo";
		pic.AddComponent<Button> ().onClick.AddListener (il.GetApp);
		var ow = Art.Add<RawImage> ("OfferWallIcon", c, 800, 400);
		var oc = ow.gameObject.AddComponent<OfferWallIconChanger> ();
		oc.iconHolder = ow;
		// Two icons for the changer to show; the second is grey.
		oc.listOfIcons = new Texture[] { Art.Texture (64, 64), Art.Texture (64, 64, Color.gray) };
	}

	// A customer prefab as SetUpCustomers instantiates it (tag "Customer"; the tap button is moved out at Start).
	static GameObject Customer (Transform prefabs, int k) {
		// Made under the Prefabs holder and given to the room as a template.
		var g = Art.Ui ("Customer" + k, prefabs, 0, 0, 200, 400);
		g.tag = "Customer";
		g.AddComponent<Animator> ();
		var cc = g.AddComponent<CustomerController> ();
		var t = g.transform;
		cc.body = Art.Img ("Body", t, w: 0);
		cc.clothes = Art.Img ("Clothes", t, w: 0);
		cc.face = Art.Img ("Face", t, 0, 120);
		cc.hairHolders = new GameObject[Art.Hairs];
		// One holder per hair style, all inactive; cc.hair starts as the first holder's image.
		for (int i = 0; i < Art.Hairs; i++) cc.hairHolders[i] = Art.Img ("Hair" + i, t, 0, 150, active: false).gameObject;
		cc.hair = cc.hairHolders[0].GetComponent<Image> ();
		cc.bodyTypes = Art.Sprites (Art.BodyTypes);
		cc.clothing = Art.Sprites (4);
		cc.faces = Art.Sprites (4);
		cc.hairStyles = Art.Sprites (Art.Hairs);
		cc.happySprite = Art.Sprite ();
		cc.angrySprite = Art.Sprite ();
		cc.neutralSprite = Art.Sprite ();
		// Two bubbles (right seats: demandBubble; left seats: demandBubble2), each: shape holder, sticker, pattern, mood.
		for (int s = 0; s < 2; s++) {
			var b = Art.Img (s == 0 ? "DemandBubble" : "DemandBubble2", t, 0, 300, 300, 150, false);
			// The shape sits inside its own holder, one level deeper than the sticker and pattern
			// icons.
			var sh = Art.Ui ("ShapeHolder", b.transform, 66.9f, -15f, 80, 80).transform;
			GameObject i1 = Art.Img ("Shape", sh, w: 0).gameObject, i2 = Art.Img ("Sticker", b.transform, -25.1f, -15f, 80, 80).gameObject,
				i3 = Art.Img ("Pattern", b.transform, 20, -15f, 80, 80).gameObject, mood = Art.Img ("Mood", b.transform, 0, 0, 80, 80, false).gameObject;
			var hp = Art.Img ("Happiness", b.transform, 0, 60, 80, 20);
			if (s == 0) { cc.demandBubble = b.gameObject; cc.demandIcon1 = i1; cc.demandIcon2 = i2; cc.demandIcon3 = i3; cc.happinesIcon = mood; cc.happines = hp; }
			else { cc.demandBubble2 = b.gameObject; cc.demandIcon1Left = i1; cc.demandIcon2Left = i2; cc.demandIcon3Left = i3; cc.happinesIconLeft = mood; cc.happines2 = hp; }
		}
		// The two pointers sit on opposite sides, at x 120 and -120.
		cc.pointer = Art.Img ("Pointer", t, 120, 200, 60, 60, false).gameObject;
		cc.pointer2 = Art.Img ("Pointer2", t, -120, 200, 60, 60, false).gameObject;
		// A full-size button made last, so it lies over all the customer's other children.
		cc.button = Art.Btn ("Button", t, cc.SelectCustomer, 0, 0, 200, 400).gameObject;
		return g;
	}

	// The salon: six seats (0-2 under "SeatsLeft" for hands, 3-5 under "SeatsRight" for feet), the decorate popup
	// with 24 items (groups 0-3 wall, 4-13 chairs, 14-23 floor; 1, 10, 18 unlocked by default), the reward popup.
	public static void WaitingRoom () {
		Art.Cam ();
		var m = Art.Canvas ();
		var c = m.transform;
		var w = c.gameObject.AddComponent<WaitingRoomController> ();
		var prefabs = Art.Go ("Prefabs", null, false).transform;
		var room = Art.Ui ("RoomSalon", c, w: 0).transform;
		// Moved to child index 0 so the room is drawn behind everything else on the canvas.
		room.SetSiblingIndex (0);
		w.waitingRoomAnimator = room.gameObject.AddComponent<Animator> ();
		var wall = Art.Img ("Wall", room, w: 0).gameObject;
		var floor = Art.Img ("Floor", room, 0, -450, 1920, 180).gameObject;
		var chairs = new GameObject[6];
		w.custumerPositions = new RectTransform[6];
		w.customers = new CustomerController[6];
		for (int i = 0; i < 6; i++) {
			// Left chairs stand at x -750, -530 and -310, right chairs at 310, 530 and 750, mirror
			// images about the centre.
			float x = i < 3 ? -750 + i * 220 : 310 + (i - 3) * 220;
			chairs[i] = Art.Img ("Chair" + i, room, x, -150, 200, 200).gameObject;
		}
		var cal = Art.Ui ("Calendar", room, 0, 350, 200, 200);
		w.calendarFrontDateHolder = cal;
		w.calendarFrontDate = Art.Txt ("FrontDate", cal.transform);
		w.calendarBackDate = Art.Txt ("BackDate", cal.transform);
		Art.Img ("Door", room, 0, 0, 300, 500).gameObject.AddComponent<Animator> ();
		for (int s = 0; s < 2; s++) {
			var side = Art.Ui (s == 0 ? "SeatsLeft" : "SeatsRight", room, w: 0).transform;
			for (int i = s * 3; i < s * 3 + 3; i++)
				w.custumerPositions[i] = Art.Ui ("Seat" + i, side, chairs[i].GetComponent<RectTransform> ().anchoredPosition.x, -50, 200, 400).GetComponent<RectTransform> ();
		}
		Art.Ui ("CustomersButtonHolder", room, w: 0);
		// Three customer templates, each made by Customer with its own index.
		w.customerPrefabs = new[] { Customer (prefabs, 0), Customer (prefabs, 1), Customer (prefabs, 2) };

		var pu = c.Find ("PopUps");
		var shop = Shop (pu);
		w.buttonBack = Art.Btn ("ButtonBack", c, w.BackToMainMenu, -860, -420).gameObject;
		w.buttonShop = Art.Btn ("ButtonShop", c, () => shop.SetActive (true), 860, -420).gameObject;
		Art.Btn ("ButtonDecorate", c, w.OpenDecorateSalon, 860, -280);

		var dp = Art.Ui ("DecorateSalonPopup", c, 0, 0, 1000, 800, false);
		w.decorateSalonPopup = dp;
		// The scroll manager and its borders live on the popup, while the items scroll inside it.
		var sc = dp.AddComponent<NativeAdsScrollManager> ();
		var items = Art.Ui ("Items", dp.transform, 0, 0, 900, 2000).transform;
		w.decorateSalonItemsHolder = items.gameObject;
		sc.itemsHolder = items;
		sc.firstIndex = 3;
		sc.spacing = -1;
		// The borders sit at ±400 and ±500, half of the popup's 800 height and 1000 width.
		sc.topBorder = Art.Ui ("TopBorder", dp.transform, 0, 400, 10, 10).transform;
		sc.bottomBorder = Art.Ui ("BottomBorder", dp.transform, 0, -400, 10, 10).transform;
		sc.leftBorder = Art.Ui ("LeftBorder", dp.transform, -500, 0, 10, 10).transform;
		sc.rightBorder = Art.Ui ("RightBorder", dp.transform, 500, 0, 10, 10).transform;
		var ad = Art.Ui ("NativeAdItem", prefabs, 0, 0, 900, 200);
		var mask = ad.AddComponent<FacebookNativeAdMask> ();
		Art.AdView (ad.transform, mask, ad.AddComponent<FacebookNativeAd> ());
		ad.AddComponent<NativeAdScrollItemHelper> ();
		Art.Ui ("Placeholder", ad.transform, w: 0);
		mask.vertical = true;
		// These two corners are half of the 900 x 200 ad item.
		mask.nativeTopLeftBorder = Art.Ui ("TopLeft", ad.transform, -450, 100, 1, 1).transform;
		mask.nativeBottomRightBorder = Art.Ui ("BottomRight", ad.transform, 450, -100, 1, 1).transform;
		sc.nativeAdprefab = ad;
		Art.Btn ("Close", dp.transform, w.CloseDecorateSalon, 450, 350);
		w.costumizationItems = new WaitingRoomItem[24];
		for (int i = 0; i < 24; i++) {
			// Made with no handler; the click is wired to the WaitingRoomItem once that component
			// exists.
			var it = Art.Btn ("Item" + i, items, null, 0, 950 - i * 80, 120, 70);
			var wi = it.gameObject.AddComponent<WaitingRoomItem> ();
			it.onClick.AddListener (wi.ItemClick);
			wi.index = i;
			wi.itemImage = it.GetComponent<Image> ();
			// Colour runs from (0, .5, 1) for item 0 to about (.96, .5, .04) for item 23, so every
			// item looks different.
			wi.itemSprite = Art.Sprite (64, 64, new Color (i / 24f, .5f, 1 - i / 24f));
			wi.lockIcon = Art.Img ("LockIcon", it.transform, 40, 20, 30, 30).gameObject;
			// Items 0-3 target the wall, 4-13 all six chairs, 14-23 the floor.
			wi.targetObjectSprite = i < 4 ? new[] { wall } : i < 14 ? chairs : new[] { floor };
			// Only the chair items may rotate.
			wi.doNotRotate = i < 4 || i > 13;
			wi.defaultUnlocked = i == 1 || i == 10 || i == 18;
			wi.waitingRoomController = w;
			w.costumizationItems[i] = wi;
		}

		var rm = Art.Ui ("RewardMenu", c, 0, 0, 600, 400, false);
		w.rewardMenu = rm;
		rm.AddComponent<Animator> ();
		// The holder has its own Animator, apart from the menu's.
		w.rewardItemHolder = Art.Ui ("RewardItemHolder", rm.transform);
		w.rewardItemHolder.AddComponent<Animator> ();
		w.rewardItem = Art.Img ("RewardItem", w.rewardItemHolder.transform);
		// Ok only hides the menu.
		Art.Btn ("Ok", rm.transform, () => rm.SetActive (false), 0, -150);
		// The transition curtain: animated only, no graphic, so it never catches a tap.
		w.transitionImage = Art.Ui ("TransitionImage", c, w: 0);
		w.transitionImage.AddComponent<Animator> ();
		// Moved after everything else, then PopUps after it, so popups lie on top of the native
		// ad.
		m.nativeAd.transform.SetAsLastSibling ();
		pu.SetAsLastSibling ();
	}

	// Memory game: 20 cards (5 x 4) in world space, each a SpriteRenderer with a collider and a particle child.
	public static void MiniGame2 () {
		Art.Cam ();
		var mg = Art.Go ("MemoryGameManager").AddComponent<MemoryGameManager> ();
		mg.size = 20;
		mg.cards = new CardScript[20];
		for (int i = 0; i < 20; i++) {
			var g = Art.Go ("Card" + i);
			// Column i % 5 and row i / 5: x from -4 to 4 and y from 3 to -3, 2 apart. Card 7 sits
			// at (0, 1).
			g.transform.position = new Vector3 (-4 + i % 5 * 2, 3 - i / 5 * 2, 0);
			g.AddComponent<SpriteRenderer> ();
			// 1.6 by 1.8 on a 2-unit grid leaves gaps between neighbouring colliders.
			g.AddComponent<BoxCollider> ().size = new Vector3 (1.6f, 1.8f, .2f);
			var cs = g.AddComponent<CardScript> ();
			cs.particle = Art.Go ("Particle", g.transform);
			cs.particle.AddComponent<ParticleSystem> ();
			mg.cards[i] = cs;
		}
		// Twenty sprites, one for each card slot.
		mg.listOfAllSprites = new List<Sprite> (Art.Sprites (20));
		mg.backImage = Art.Sprite ();
		var m = Art.Canvas ();
		var c = m.transform;
		mg.youWonText = Art.Txt ("YouWon", c, "You won!", 0, 300).gameObject;
		mg.youWonText.SetActive (false);
		// Home and Retry start hidden.
		mg.homeButton = Art.Btn ("Home", c, mg.BackButton, -150, -43, active: false).gameObject;
		mg.retryButton = Art.Btn ("Retry", c, mg.Restart, 150, -43, active: false).gameObject;
		Art.Btn ("Back", c, mg.BackButton, -860, 420);
		// The lambda stores the transition image in this game's own field.
		MiniGameEnd (m, x => mg.transitionImage = x);
	}

	// The hidden-object game ("GCEasy", the kit's controller) and its menu buttons.
	public static void MiniGame3 () {
		Art.Cam ();
		var gc = Art.Go ("GCEasy");
		gc.AddComponent<HOGGameController> ();
		gc.AddComponent<AudioSource> ();
		var m = Art.Canvas ();
		var c = m.transform;
		var a = c.gameObject.AddComponent<MiniGame3AuxController> ();
		a.gameController = gc;
		a.buttonRestart = Art.Btn ("Restart", c, a.RestartGame, 860, 420).gameObject;
		a.buttonMainMenu = Art.Btn ("MainMenu", c, a.GoBackToPrevoisScene, -860, 420).gameObject;
		// Back shares MainMenu's position and handler.
		a.buttonMenuAux = Art.Btn ("Back", c, a.GoBackToPrevoisScene, -860, 420).gameObject;
		MiniGameEnd (m, x => a.transitionImage = x);
	}
	static void MiniGameEnd (MenuManager m, System.Action<GameObject> transition) {
		// The helper gets the canvas's native ad object.
		m.gameObject.AddComponent<MiniGameHelper> ().nativeAd = m.nativeAd;
		// Made after all the game's own UI, so it covers that UI but not PopUps, which is moved
		// last below.
		var t = Art.Ui ("TransitionImage", m.transform, w: 0);
		t.AddComponent<Animator> ();
		// The caller's setter stores the image; this lets one helper fill a different field in
		// each game.
		transition (t);
		m.transform.Find ("PopUps").SetAsLastSibling ();
	}
}
