/*
 * Drives the game's scene flow through EngineHost. Each test boots the first scene and advances
 * simulated time with Run, Frame or Frames. It feeds native answers in with Send and taps or
 * clicks UI through the pointer and button routing. It then checks the loaded scene,
 * NailsGameManager's static progress, PlayerPrefs and the recorded native calls. The helpers keep
 * the order the game needs: Boot before anything reads the manager, Day to rebuild a day's
 * bookings, Serve to mark them served, and Load to open a scene. Many tests end by requiring
 * EngineHost.Errors to be empty, so an error collected during the run fails the test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Intro, loading scenes, progress and its rules, the waiting room, customers, salon decoration, mini games.
public class FlowTests : Salon {
	/// <summary>
	/// Before any scene is loaded this is "", and the intro-loading and preload tests rely on that
	/// to show nothing has loaded yet.
	/// </summary>
	static string Scene { get { return Application.loadedLevelName; } }
	static NailsGameManager Gm { get { return NailsGameManager.instance; } }
	/// <summary>
	/// Looks up the WaitingRoomController on the "Canvas" object. Tests read it again after every
	/// Load, because a reload builds a new controller.
	/// </summary>
	static WaitingRoomController Room { get { return Find<WaitingRoomController> ("Canvas"); } }
	/// <summary>
	/// Runs one frame after loading so the first scene's scripts create NailsGameManager.instance
	/// and its fresh or saved progress before a test reads them.
	/// </summary>
	static void Boot () { EngineHost.LoadScene (Scenes.First); EngineHost.Frame (); }
	/// <summary>
	/// Sets the screen size before loading because canvases are fitted to Screen.width and
	/// Screen.height when added and on every frame. The two frames let the scene's start-up code
	/// run.
	/// </summary>
	static void Load (string scene) { EngineHost.ScreenWidth = 1920; EngineHost.ScreenHeight = 1080; EngineHost.LoadScene (scene); EngineHost.Frames (2); }
	/// <summary>
	/// Marks every booked customer of the day as served (state 1). The waiting room turns the day
	/// only when all of them are served.
	/// </summary>
	static void Serve () { foreach (var c in NailsGameManager.customers) c.state = 1; }
	/// <summary>
	/// The cycle is set before GenerateCycle so that the bookings are made for that day.
	/// </summary>
	static void Day (int cycle) { NailsGameManager.cycle = cycle; NailsGameManager.GenerateCycle (); }

	// intro
	[Fact]
	public void IntroFillsTheBarAndLoadsSplash () {
		// With no ad answer the bar fills slowly: after 4 s it is between 0.4 and 0.5, and by 10 s
		// Splash is loaded with the fake loading flagged.
		Boot ();
		EngineHost.Run (4);
		Assert.InRange (StartInterstitialIntro.Instance.progressBar.fillAmount, 0.4f, 0.5f);
		EngineHost.Run (6);
		Assert.Equal ("Splash", Scene);
		Assert.True (FakeLoading.showFakeLoading);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void LoadedStartAdSpeedsTheBarUpIsShownAndItsCloseLoadsSplash () {
		Boot ();
		// A loaded answer for placement 4 speeds the bar up to full within 2.2 s. The start
		// interstitial is then requested and the black background shown, and the scene stays put
		// until the ad is closed.
		Send ("ZenvirixCMS", "HandleOnAdLoaded", "4");
		EngineHost.Run (2.2f);
		Assert.Equal (1, StartInterstitialIntro.Instance.progressBar.fillAmount);
		Assert.True (Called ("ShowStartInterstitial", "4"));
		Assert.True (StartInterstitialIntro.Instance.blackBg.enabled);
		Assert.Equal (Scenes.First, Scene);
		// Only the close answer moves on, and Splash is loaded one frame later.
		Send ("ZenvirixCMS", "HandleOnAdClosed", "");
		EngineHost.Frame ();
		Assert.Equal ("Splash", Scene);
	}

	/// <summary>
	/// A failed load, or a loaded ad lost to a pause and resume, leaves nothing to show. The
	/// sped-up bar still loads Splash within 2.2 s, never asks to show the ad, and still reports
	/// AppStartFinished.
	/// </summary>
	[Theory]
	[InlineData ("HandleOnAdFailedToLoad", false)]
	[InlineData ("HandleOnAdLoaded", true)]
	public void WithoutAShowableStartAdTheSpedUpBarLoadsSplash (string answer, bool pauseAndResume) {
		Boot ();
		Send ("ZenvirixCMS", answer, "4");
		if (pauseAndResume) { EngineHost.Pause (true); EngineHost.Pause (false); }
		EngineHost.Run (2.2f);
		Assert.Equal ("Splash", Scene);
		Assert.False (Called ("ShowStartInterstitial", "4"));
		Assert.Contains (EngineHost.AndroidCalls, c => c.Method == "AppStartFinished");
	}

	// intro loading and preload
	[Fact]
	public void IntroLoadingLoadsSplashAfterItsTime () {
		// IntroLoading is created with no scene loaded, so the scene name stays "" until
		// timeToLoad 1.5 s has passed: nothing at 1.3 s, Splash by 1.7 s.
		var l = new GameObject ("IntroLoading").AddComponent<IntroLoading> ();
		l.loadOnStart = true;
		l.timeToLoad = 1.5f;
		EngineHost.Run (1.3f);
		Assert.Equal ("", Scene);
		EngineHost.Run (0.4f);
		Assert.Equal ("Splash", Scene);
	}

	[Theory]
	[InlineData (null, "Splash")]
	[InlineData (Scenes.First, Scenes.First)]
	public void PreloadLoadsItsNextSceneAfterTwoAndAHalfSeconds (string next, string scene) {
		// A null nextScene falls back to Splash. In both cases the load happens between 2.4 s and
		// 2.6 s.
		PreloadScript.nextScene = next;
		new GameObject ("Preload").AddComponent<PreloadScript> ();
		EngineHost.Run (2.4f);
		Assert.Equal ("", Scene);
		EngineHost.Run (0.2f);
		Assert.Equal (scene, Scene);
	}

	// progress
	[Fact]
	public void FreshStartBooksTheTutorialDayFromTheItemsConfiguration () {
		Boot ();
		// Fresh item types: nails have four type-0 items then types 1, 2 and 3; stickers and
		// patterns have five type-0 items then the same three.
		Assert.Equal (new[] { 0, 0, 0, 0, 1, 2, 3 }, NailsGameManager.nailStates.Select (i => i.type));
		Assert.Equal (new[] { 0, 0, 0, 0, 0, 1, 2, 3 }, NailsGameManager.stickerStates.Select (i => i.type));
		Assert.Equal (new[] { 0, 0, 0, 0, 0, 1, 2, 3 }, NailsGameManager.patternStates.Select (i => i.type));
		var cs = NailsGameManager.customers;
		// The tutorial day seats customers 0 and 2. Each has exactly one unwished demand (-1), the
		// other demands are item 0, and the two skip different wishes.
		Assert.Equal (new[] { 0, 2 }, cs.Select (c => c.index));
		foreach (var c in cs) {
			Assert.Single (c.demands, -1);
			Assert.All (c.demands, d => Assert.InRange (d, -1, 0));
		}
		Assert.NotEqual (Array.IndexOf (cs[0].demands, -1), Array.IndexOf (cs[1].demands, -1));
		// The waiting-room item flags are saved as 24 '#'-separated values, and the first cycle is
		// stored as 0.
		Assert.Equal ("1#0#1#1#1#1#1#1#1#1#0#1#1#1#1#1#1#1#0#1#1#1#1#1", PlayerPrefs.GetString ("nail_wroomitems"));
		Assert.Equal (0, PlayerPrefs.GetInt ("nail_cycle", -1));
		Assert.StartsWith ("2#0,", PlayerPrefs.GetString ("nail_customers"));
		// A second Boot must keep the same manager and the same customer list object rather than
		// rebuild them from the save.
		var gm = Gm;
		Boot ();
		Assert.Same (gm, Gm);
		Assert.Same (cs, NailsGameManager.customers);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void SavedGameComesBackAfterARestart (bool allServed) {
		// Quitting after all are served, or pausing otherwise, must both persist the game. All
		// served turns the day to cycle 1 with customers 1 and 5. Otherwise only customer 2 comes
		// back, with the same wishes.
		Boot ();
		var cs = NailsGameManager.customers;
		cs[0].state = 1;
		if (allServed) cs[1].state = 2;
		var waiting = cs[1].demands;
		// Changes one sticker and one room item. The asserts check that exactly these come back,
		// while their neighbours (sticker 5 of type 1, room item 6 of 1) stay unchanged.
		NailsGameManager.stickerStates[6].type = 0;
		NailsGameManager.waitingRoomIntems[5] = 0;
		if (allServed) EngineHost.Quit (); else EngineHost.Pause (true);
		Restart ();
		Boot ();
		Assert.Equal (allServed ? 1 : 0, NailsGameManager.cycle);
		Assert.Equal (allServed ? new[] { 1, 5 } : new[] { 2 }, NailsGameManager.customers.Select (c => c.index));
		if (!allServed) Assert.Equal (waiting, NailsGameManager.customers[0].demands);
		Assert.Equal (new[] { 0, 1 }, new[] { NailsGameManager.stickerStates[6].type, NailsGameManager.stickerStates[5].type });
		Assert.Equal (24, NailsGameManager.waitingRoomIntems.Count);
		Assert.Equal (new[] { 0, 1 }, NailsGameManager.waitingRoomIntems.GetRange (5, 2));
	}

	[Theory]
	[InlineData (0, "^0 2$")]
	[InlineData (1, "^1 5$")]
	[InlineData (2, "^1 2 3$")]
	[InlineData (3, "^0 1 3 5$")]
	[InlineData (5, "^0 [12] 5 [34]$")]
	[InlineData (8, "^2 [01] 3 [45]$")]
	[InlineData (12, "^(?!.*(\\d).*\\1)[0-5]( [0-5]){4}$")]
	[InlineData (25, "^0 1 2 3 4 5$")]
	public void EachDayBooksItsCustomersWithWishesAllowedForItsRange (int cycle, string seats) {
		// nails_tut 1 marks the tutorial done, so Day uses the regular booking instead of the
		// tutorial one.
		PlayerPrefs.SetInt ("nails_tut", 1);
		Boot ();
		// The highest item type a wish may use: 0 before day 10, 1 on days 10 to 19, and 3 from
		// day 20. Type 2 is never wished on any day.
		int maxType = cycle < 10 ? 0 : cycle < 20 ? 1 : 3;
		var states = new[] { NailsGameManager.nailStates, NailsGameManager.stickerStates, NailsGameManager.patternStates };
		// Booking is random, so each day is drawn 40 times and every draw is checked. For example,
		// day 5 must seat 0, then 1 or 2, then 5, then 3 or 4, and day 12 must seat five distinct
		// seats from 0 to 5.
		for (int n = 0; n < 40; n++) {
			Day (cycle);
			var cs = NailsGameManager.customers;
			Assert.Matches (seats, string.Join (" ", cs.Select (c => c.index)));
			foreach (var c in cs) {
				var d = c.demands;
				for (int k = 0; k < 3; k++)
					if (d[k] >= 0) Assert.True (states[k][d[k]].type <= maxType && states[k][d[k]].type != 2, "day " + cycle + " wish " + k + ": item " + d[k]);
				// Seats above 2 never wish a shape. Seats 0 to 2 skip exactly one wish before day
				// 20, and from day 20 they include item 3.
				if (c.index > 2) Assert.Equal (-1, d[0]);
				else if (cycle < 20) Assert.Single (d, -1);
				else Assert.Contains (3, d);
			}
			if (cycle == 0) Assert.NotEqual (Array.IndexOf (cs[0].demands, -1), Array.IndexOf (cs[1].demands, -1));
		}
	}

	// waiting room
	[Fact]
	public void SalonSeatsTheDayPromptsOneAndTurnsTheDayWhenAllAreServed () {
		// Tutorial day: the calendar shows "0" and customers sit at Seat0 and Seat2, with seat 1
		// empty. After 5.2 s exactly one seated customer shows pointer2 and plays CustomerPickMe.
		Boot ();
		Load ("WaitingRoom");
		var w = Room;
		Assert.True (NailsGameManager.isTutorial);
		Assert.Equal ("0", w.calendarFrontDate.text);
		Assert.Equal (new[] { "Seat0", null, "Seat2" }, w.customers.Take (3).Select (c => c ? c.transform.parent.name : null));
		EngineHost.Run (5.2f);
		var prompted = w.customers.Where (c => c && c.pointer2.activeSelf).ToList ();
		Assert.Single (prompted);
		Assert.Equal ("CustomerPickMe", prompted[0].GetComponent<Animator> ().CurrentState);
		// Once all are served, the reload shows the next day "1" at once. The cycle itself turns
		// to 1 within about 6 s, seating customers 1 and 5 and saving the cycle.
		Serve ();
		Load ("WaitingRoom");
		w = Room;
		Assert.Equal ("1", w.calendarFrontDate.text);
		EngineHost.Run (6.1f);
		Assert.Equal (1, NailsGameManager.cycle);
		Assert.Equal (new[] { 1, 5 }, NailsGameManager.customers.Select (c => c.index));
		Assert.True (w.customers[1] && w.customers[5]);
		Assert.Equal (1, PlayerPrefs.GetInt ("nail_cycle"));
		Assert.Empty (EngineHost.Errors);
	}

	[Theory]
	[InlineData (4, "MiniGame_3")]
	[InlineData (9, "MiniGame_2")]
	public void EveryFifthDayTheServedSalonSendsToAMiniGame (int cycle, string game) {
		// Days 4 and 9 send a fully served salon straight to a mini game on load: MiniGame_3 for
		// day 4 and MiniGame_2 for day 9. Mini-game mode is set and saved, and the saved cycle
		// stays unchanged.
		Boot ();
		Day (cycle);
		Serve ();
		Load ("WaitingRoom");
		Assert.Equal (game, Scene);
		Assert.True (NailsGameManager.miniGameMode);
		Assert.Equal (1, PlayerPrefs.GetInt ("mg_mode"));
		Assert.Equal (cycle, PlayerPrefs.GetInt ("nail_cycle"));
		Assert.Empty (EngineHost.Errors);
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void WonMiniGameRewardsTheFirstHiddenItem (bool stickersAndPatternsWon) {
		Boot ();
		Day (4);
		Serve ();
		if (stickersAndPatternsWon) NailsGameManager.stickerStates[6].type = NailsGameManager.patternStates[6].type = 0;
		// These two flags stand for a finished and won mini game, which the waiting room reads on
		// load.
		PlayerPrefs.SetInt ("nails_mgDone", 1);
		PlayerPrefs.SetInt ("nails_mgSucess", 1);
		Load ("WaitingRoom");
		var w = Room;
		// The reward is sticker 6 in a fresh save. When stickers and patterns have no hidden item
		// left, it is nail shape 5. Its index is appended to the matching saved unlock list, and
		// the done flag is cleared.
		Assert.Same (stickersAndPatternsWon ? Gm.nailShapes[5] : Gm.stickers[6], w.rewardItem.overrideSprite);
		Assert.Equal (stickersAndPatternsWon ? "0,0#1,0#2,0#3,0#5,0#" : "0,0#1,0#2,0#3,0#4,0#6,0#", PlayerPrefs.GetString (stickersAndPatternsWon ? "nail_u_shapes" : "nail_u_stickers"));
		Assert.Equal (0, PlayerPrefs.GetInt ("nails_mgDone"));
		// After 9.1 s the reward menu is open, the day has turned to 5, and mini-game mode is off.
		EngineHost.Run (9.1f);
		Assert.True (w.rewardMenu.activeSelf);
		Assert.Equal (5, NailsGameManager.cycle);
		Assert.False (NailsGameManager.miniGameMode);
	}

	[Fact]
	public void BackKeyClosesTheDecoratePopupThenLeavesTheSalonWithAnAd () {
		// With the tutorial done and customer 0 served, the first Escape only closes the decorate
		// popup. The second Escape leaves the salon: customer 0 goes to state 2, the back button
		// is made non-interactable, interstitial 6 is requested, and MainScene loads after 3.1 s.
		PlayerPrefs.SetInt ("nails_tut", 1);
		Boot ();
		NailsGameManager.customers[0].state = 1;
		Load ("WaitingRoom");
		var w = Room;
		Assert.False (NailsGameManager.isTutorial);
		EngineHost.Click (Find<Button> ("Canvas/ButtonDecorate"));
		Assert.True (w.decorateSalonPopup.activeSelf);
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Frame ();
		Assert.False (w.decorateSalonPopup.activeSelf);
		Assert.Equal ("WaitingRoom", Scene);
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Frame ();
		Assert.Equal (2, NailsGameManager.customers[0].state);
		Assert.False (w.buttonBack.GetComponent<Button> ().interactable);
		Assert.True (Called ("ShowInterstitial", "6"));
		EngineHost.Run (3.1f);
		Assert.Equal ("MainScene", Scene);
	}

	// customer
	[Theory]
	[InlineData (0, 0, "NailPaintLevel")]
	[InlineData (1, 5, "FeetNailPaintLevel")]
	public void CustomersFirstTapShowsHerWishesTheSecondOpensHerLevel (int cycle, int who, string level) {
		Boot ();
		if (cycle > 0) Day (cycle);
		Load ("WaitingRoom");
		var w = Room;
		var cc = w.customers[who];
		var other = w.customers.First (c => c && c != cc);
		// The first tap selects the other customer (state 1). Tapping cc moves the selection: the
		// other drops back to 0 and her bubbles close.
		EngineHost.Tap (other.button.transform.position);
		Assert.Equal (1, other.state);
		EngineHost.Tap (cc.button.transform.position);
		Assert.Equal (new[] { 0, 1 }, new[] { other.state, cc.state });
		Assert.False (other.demandBubble.activeSelf || other.demandBubble2.activeSelf);
		// Seats 0 to 2 show demandBubble2, with the left icons and the hand shapes. Seats 3 to 5
		// show demandBubble, with the foot shapes. An icon is visible only for a wish of 0 or
		// more, and then it shows that item's sprite.
		bool left = who < 3;
		Assert.True ((left ? cc.demandBubble2 : cc.demandBubble).activeSelf);
		var icons = left ? new[] { cc.demandIcon1Left, cc.demandIcon2Left, cc.demandIcon3Left } : new[] { cc.demandIcon1, cc.demandIcon2, cc.demandIcon3 };
		var art = new[] { left ? Gm.nailShapes : Gm.feetNailShapes, Gm.stickers, Gm.patterns };
		var d = NailsGameManager.customers.Find (c => c.index == who).demands;
		for (int k = 0; k < 3; k++) {
			Assert.Equal (d[k] >= 0, icons[k].activeInHierarchy);
			if (d[k] >= 0) Assert.Same (art[k][d[k]], icons[k].GetComponent<Image> ().overrideSprite);
		}
		// Once the pick-me prompt is up, a second tap picks her. This stores selectedCustomer,
		// makes the others non-interactable, opens the door, and loads her level within 4.3 s.
		cc.StartPickMe ();
		Assert.True ((left ? cc.pointer2 : cc.pointer).activeSelf);
		EngineHost.Tap (cc.button.transform.position);
		Assert.Equal (who, NailsGameManager.selectedCustomer);
		Assert.False (other.interactable);
		Assert.Equal ("DoorOpen", GameObject.Find ("Door").GetComponent<Animator> ().CurrentState);
		EngineHost.Run (4.3f);
		Assert.Equal (level, Scene);
	}

	// salon decoration
	[Fact]
	public void UnlockedDecorationsDressTheRoomAndComeBackOnTheNextVisit () {
		Boot ();
		Load ("WaitingRoom");
		var w = Room;
		// The popup is reopened before each item because clicking an unlocked item closes it, as
		// the next assert shows.
		foreach (int i in new[] { 1, 10 }) {
			EngineHost.Click (Find<Button> ("Canvas/ButtonDecorate"));
			EngineHost.Click (w.costumizationItems[i].GetComponent<Button> ());
		}
		Assert.False (w.decorateSalonPopup.activeSelf);
		// Items 1 and 10 are stored in the room config and come back on the next load: the wall
		// and Chair1 show their sprites, and Chair1 is turned 180° about y while Chair0 stays at
		// 0.
		Assert.Equal ("1#10#-1", PlayerPrefs.GetString ("_RoomConfig"));
		Load ("WaitingRoom");
		w = Room;
		var room = GameObject.Find ("Canvas/RoomSalon").transform;
		Assert.Same (w.costumizationItems[1].itemSprite, room.Find ("Wall").GetComponent<Image> ().overrideSprite);
		Assert.Same (w.costumizationItems[10].itemSprite, room.Find ("Chair1").GetComponent<Image> ().overrideSprite);
		// Rounding absorbs the float error of reading the angle back from the rotation.
		Assert.Equal (new[] { 0f, 180f }, new[] { room.Find ("Chair0").localEulerAngles.y, Mathf.Round (room.Find ("Chair1").localEulerAngles.y) });
		Assert.False (w.decorateSalonPopup.activeSelf);
	}

	[Fact]
	public void LockedDecorationAsksToBuyTheSalonAndStaysLockedWhenUnpaid () {
		// Item 5 is locked in a fresh save, so clicking it requests the salon purchase. With no
		// purchase answer in 0.5 s, the purchase object is no longer busy and nothing is unlocked
		// or saved.
		Boot ();
		Load ("WaitingRoom");
		var w = Room;
		var item = w.costumizationItems[5];
		EngineHost.Click (Find<Button> ("Canvas/ButtonDecorate"));
		EngineHost.Frame ();
		Assert.True (item.lockIcon.activeSelf);
		EngineHost.Click (item.GetComponent<Button> ());
		Assert.True (Called ("BuyInApp", "customized_salon"));
		EngineHost.Run (0.5f);
		Assert.False (ZenvirixAndroidInApps.Instance.doingWork);
		Assert.False (item.unlocked);
		Assert.True (item.lockIcon.activeSelf);
		Assert.True (w.decorateSalonPopup.activeSelf);
		Assert.False (PlayerPrefs.HasKey ("nail_flags2"));
		Assert.False (PlayerPrefs.HasKey ("_RoomConfig"));
	}

	[Fact]
	public void SalonBoughtBeforeARestartStaysBought () {
		Boot ();
		// A purchase answer before a restart must persist. After booting again every decoration is
		// unlocked and the shop's CustomizeSalon button is disabled.
		Send ("ZenvirixAndroidInApps", "InAppBought", "customized_salon#0");
		Restart ();
		Boot ();
		Load ("WaitingRoom");
		EngineHost.Click (Find<Button> ("Canvas/ButtonDecorate"));
		EngineHost.Frame ();
		Assert.All (Room.costumizationItems, i => Assert.False (i.lockIcon.activeSelf));
		EngineHost.Click (Find<Button> ("Canvas/DecorateSalonPopup/Close"));
		EngineHost.Click (Find<Button> ("Canvas/ButtonShop"));
		EngineHost.Frame ();
		Assert.False (Find<Button> ("Canvas/PopUps/PopUpShop/AnimationHolder/CustomizeSalon").interactable);
	}

	// memory game
	static void Flip (CardScript c) { EngineHost.Tap (Camera.main.WorldToScreenPoint (c.transform.position)); }
	/// <summary>
	/// Flips both cards of each pair, then runs 0.6 s so the match resolves before the next pair,
	/// which wins all ten pairs. Cards are tapped at their world position projected to the screen
	/// through Camera.main.
	/// </summary>
	static MemoryGameManager PlayMemory (bool salon) {
		NailsGameManager.miniGameMode = salon;
		Load ("MiniGame_2");
		var mg = MemoryGameManager.memoryGameManager;
		foreach (var pair in mg.cards.GroupBy (c => c.index)) {
			foreach (var c in pair) Flip (c);
			EngineHost.Run (0.6f);
		}
		return mg;
	}

	[Fact]
	public void MemoryGameDealsTenPairsAndWinningInTheSalonCountsAsDone () {
		// Entering in salon mode sets nails_mgDone at once. The board holds ten pairs of two
		// cards, each pair sharing an image, with ten distinct images in all.
		Boot ();
		NailsGameManager.miniGameMode = true;
		Load ("MiniGame_2");
		var mg = MemoryGameManager.memoryGameManager;
		Assert.Equal (1, PlayerPrefs.GetInt ("nails_mgDone"));
		var pairs = mg.cards.GroupBy (c => c.index).ToList ();
		Assert.Equal (10, pairs.Count);
		Assert.All (pairs, p => { Assert.Equal (2, p.Count ()); Assert.Single (p.Select (c => c.image).Distinct ()); });
		Assert.Equal (10, mg.cards.Select (c => c.image).Distinct ().Count ());
		var a = mg.cards[0];
		var b = mg.cards.First (c => c.index != a.index);
		// The third flip leaves a showing its face. After 0.6 s the mismatched cards turn back and
		// no hit is counted.
		Flip (a);
		Flip (b);
		Flip (mg.cards.First (c => c != a && c != b));
		Assert.Same (a.image, a.GetComponent<SpriteRenderer> ().sprite);
		EngineHost.Run (0.6f);
		Assert.All (mg.cards, c => Assert.Same (mg.backImage, c.GetComponent<SpriteRenderer> ().sprite));
		Assert.Equal (0, MemoryGameManager.hits);
		foreach (var c in mg.cards.Where (c => c.index == a.index)) Flip (c);
		EngineHost.Run (0.6f);
		// One matched pair counts a hit, but success is saved only after the whole board is won.
		Assert.Equal (1, MemoryGameManager.hits);
		Assert.Equal (0, PlayerPrefs.GetInt ("nails_mgSucess"));
		// A full win in the salon: matched cards show no sprite, "you won" shows, retry is hidden,
		// the home button moves to (0, -43), and success is saved. Home then returns to the
		// waiting room without an interstitial.
		PlayMemory (true);
		mg = MemoryGameManager.memoryGameManager;
		Assert.Equal (10, MemoryGameManager.hits);
		Assert.All (mg.cards, c => Assert.Null (c.GetComponent<SpriteRenderer> ().sprite));
		Assert.True (mg.youWonText.activeSelf);
		Assert.False (mg.retryButton.activeSelf);
		Assert.Equal (new Vector2 (0, -43), mg.homeButton.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal (1, PlayerPrefs.GetInt ("nails_mgSucess"));
		EngineHost.Click (mg.homeButton.GetComponent<Button> ());
		EngineHost.Run (2.6f);
		Assert.Equal ("WaitingRoom", Scene);
		Assert.False (Called ("ShowInterstitial", "6"));
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void MemoryGameOutsideTheSalonRetriesWithANewBoardAndBacksOutWithAnAd () {
		// Outside the salon the board is played without saving success. Retry reloads with a new
		// manager and zero hits, and Escape returns to MainScene with interstitial 6.
		Boot ();
		var mg = PlayMemory (false);
		Assert.True (mg.retryButton.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("nails_mgSucess"));
		EngineHost.Click (mg.retryButton.GetComponent<Button> ());
		EngineHost.Run (2.6f);
		Assert.NotSame (mg, MemoryGameManager.memoryGameManager);
		Assert.Equal (0, MemoryGameManager.hits);
		Assert.False (MemoryGameManager.memoryGameManager.youWonText.activeSelf);
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Run (2.6f);
		Assert.Equal ("MainScene", Scene);
		Assert.True (Called ("ShowInterstitial", "6"));
	}

	// hidden-object mini game
	[Theory]
	[InlineData (true, 5, "WaitingRoom")]
	[InlineData (false, 10000, "MainScene")]
	public void HiddenObjectGameSetsItsTimeAndMenuByMode (bool salon, int time, string back) {
		Boot ();
		NailsGameManager.miniGameMode = salon;
		Load ("MiniGame_3");
		var a = Find<MiniGame3AuxController> ("Canvas");
		// w is 5 in salon mode and 10000 outside it. The salon shows only the aux menu button,
		// which returns to the waiting room with no ad. Outside the salon, restart and main menu
		// show, and main menu returns to MainScene with interstitial 6.
		Assert.Equal (time, GameObject.Find ("GCEasy").GetComponent<HOGGameController> ().w);
		Assert.Equal (new[] { !salon, !salon, salon }, new[] { a.buttonRestart.activeSelf, a.buttonMainMenu.activeSelf, a.buttonMenuAux.activeSelf });
		EngineHost.Click ((salon ? a.buttonMenuAux : a.buttonMainMenu).GetComponent<Button> ());
		EngineHost.Run (2.6f);
		Assert.Equal (back, Scene);
		Assert.Equal (!salon, Called ("ShowInterstitial", "6"));
	}

	[Fact]
	public void HiddenObjectGameRestartsAndWaitsBehindTheFakeLoadingOnResume () {
		Boot ();
		Load ("MiniGame_3");
		var old = GameObject.Find ("GCEasy");
		// Restart destroys the old GCEasy, so it tests false, and builds a new one with w 10000.
		EngineHost.Click (Find<MiniGame3AuxController> ("Canvas").buttonRestart.GetComponent<Button> ());
		EngineHost.Frames (2);
		var hog = GameObject.Find ("GCEasy").GetComponent<HOGGameController> ();
		Assert.False (old);
		Assert.Equal (10000, hog.w);
		// After the hide-fake-loading answer, a pause pauses the game and shows the FakeLoading
		// popup. Both clear within 8.1 s of resuming.
		Send ("ZenvirixCMS", "HideFakeLoadingCallback", "");
		var popup = GameObject.Find ("FakeLoading").transform.GetChild (0).gameObject;
		EngineHost.Pause (true);
		Assert.True (hog.isPaused && popup.activeSelf);
		EngineHost.Pause (false);
		EngineHost.Run (8.1f);
		Assert.False (hog.isPaused || popup.activeSelf);
	}

	// mini-game native ad placement
	[Theory]
	[InlineData (1920, 1080, 1f, 143.8f, 215.91f)]
	[InlineData (2048, 1536, .7f, 100f, 153f)]
	public void MiniGameNativeAdIsPlacedForTheScreensAspect (int width, int height, float scale, float x, float y) {
		// The scene is loaded directly because Load would force 1920×1080. For example, 1920×1080
		// places the ad at (143.8, 215.91) at scale 1, and 2048×1536 places it at (100, 153) at
		// scale 0.7.
		Boot ();
		EngineHost.ScreenWidth = width;
		EngineHost.ScreenHeight = height;
		EngineHost.LoadScene ("MiniGame_2");
		EngineHost.Frame ();
		var ad = Find<MiniGameHelper> ("Canvas").nativeAd.GetComponent<RectTransform> ();
		Assert.Equal (new[] { x, y, scale }, new[] { ad.anchoredPosition.x, ad.anchoredPosition.y, ad.localScale.x });
	}
}
