/*
 * Tests drive the game through EngineHost: they load scenes, step frames or game time, click
 * buttons and send string messages in the form the native side uses. They then check component
 * state, saved PlayerPrefs, the calls made to Android and any logged errors. Most tests begin with
 * Start, which loads the first scene and runs a frame before moving to the scene under test.
 * Results are read from static state shared across scenes, such as NailsGameManager lists,
 * ZenvirixCMS flags and CrossPromotion flags. Cross-promotion tests serve content from a local
 * HttpListener. Reflection reads private fields such as nativeAd and disposed, and picks public
 * fields by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Purchases, CMS, native ads, daily reward, cross promotion, sound, fake loading, menus, helpers.
public class PlatformTests : Salon {
	/// <summary>
	/// GameObject.Find returns only active objects, and null when none matches, so a disabled or
	/// destroyed object reads as null.
	/// </summary>
	static GameObject G (string n) { return GameObject.Find (n); }
	/// <summary>
	/// The Canvas is looked up on every use, so after a scene load this returns the new scene's
	/// MenuManager rather than a stale one.
	/// </summary>
	static MenuManager Menu { get { return G ("Canvas").GetComponent<MenuManager> (); } }
	static GameObject Ad { get { return Menu.nativeAd; } }

	// The intro's persistent objects, then `scene` as the game moves on to it.
	static void Start (string scene) {
		// A fixed 1920x1080 screen gives size-dependent layout the same input on every run.
		EngineHost.ScreenWidth = 1920;
		EngineHost.ScreenHeight = 1080;
		EngineHost.LoadScene (Scenes.First);
		EngineHost.Frame ();
		// Passing null stops on the first scene, so a test can set prefs, prices or flags before
		// it loads a later scene itself.
		if (scene == null) return;
		EngineHost.LoadScene (scene);
		// Two frames let the new scene's components start before any assertion reads them.
		EngineHost.Frames (2);
	}
	// The shop popup of the loaded scene, opened by its button.
	static InAppMenu OpenShop () {
		EngineHost.Click (Find<Button> ("ButtonShop"));
		// The popup is fetched after one frame, once the click has had a frame to open it.
		EngineHost.Frame ();
		return G ("PopUpShop").GetComponent<InAppMenu> ();
	}
	/// <summary>
	/// Lets a Theory name the button as a string; a misspelled name makes GetField return null and
	/// the call throws.
	/// </summary>
	static Button Btn (InAppMenu m, string field) { return (Button)typeof (InAppMenu).GetField (field).GetValue (m); }
	/// <summary>
	/// True when any item in the list has the given type; the tests check types 2 and 3 as stored
	/// in the state lists.
	/// </summary>
	static bool Locked (List<Item> l, int type) { return l.Exists (i => i.type == type); }

	// ---- in-app purchases ----
	[Fact]
	public void SpecialOfferBoughtUnlocksAllAndRemovesAds () {
		// Prices are sent before MainScene loads, so the shop in the freshly loaded scene has to
		// show them.
		Start (null);
		// Items are separated by '!' and each one reads id#price#flag; special_offer is priced
		// "$3" here.
		Send ("ZenvirixAndroidInApps", "PriceForAllInApps", "remove_ads#$1#false!unlock_all_items#$2#false!special_offer#$3#false!customized_salon#$4#false");
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frames (2);
		var shop = OpenShop ();
		Assert.Equal ("$3", shop.priceSpecialOffer.text);
		EngineHost.Click (shop.specialOffer);
		// A trailing 0 is the paid answer: the later theory asserts status 0 after the same
		// message.
		Send ("ZenvirixAndroidInApps", "InAppBought", "special_offer#0");
		EngineHost.Run (0.5f);
		Assert.Equal (1, Calls ("BuyInApp", "special_offer"));
		// After the special offer, none of the three purchase buttons can be pressed.
		Assert.False (shop.specialOffer.interactable || shop.unlockAll.interactable || shop.removeAds.interactable);
		// Type 3 disappears from all three lists, while type 2 stickers remain, so the offer
		// clears only type 3.
		Assert.False (Locked (NailsGameManager.stickerStates, 3) || Locked (NailsGameManager.patternStates, 3) || Locked (NailsGameManager.nailStates, 3));
		Assert.True (Locked (NailsGameManager.stickerStates, 2));
		// Sticker 7, which has type 3 before any purchase, is saved as "7,0".
		Assert.Contains ("7,0", PlayerPrefs.GetString ("nail_u_stickers"));
		Assert.True (NailsGameManager.removeAds);
		Assert.False (Ad.activeSelf);
		Assert.True (Calls ("RemoveAds") > 0 && Calls ("HideBanner") > 0 && Calls ("HideStickeeAds", "5") > 0);
		Assert.Equal ("1", PlayerPrefs.GetString ("nail_flags4"));
		Assert.Empty (EngineHost.Errors);
	}

	// The Android stand-in's billing answers every purchase unpaid; without a store nothing is asked.
	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void UnpaidOrUnavailablePurchaseUnlocksNothing (bool storeLoaded) {
		Start ("MainScene");
		// Setting canBuyInApp to false makes the store count as not loaded, so no BuyInApp call
		// may be made.
		if (!storeLoaded) ZenvirixAndroidInApps.canBuyInApp = false;
		var shop = OpenShop ();
		EngineHost.Click (shop.unlockAll);
		EngineHost.Run (0.5f);
		Assert.Equal (storeLoaded ? 1 : 0, Calls ("BuyInApp", "unlock_all_items"));
		// In both cases the busy flag is cleared again within half a second.
		Assert.False (ZenvirixAndroidInApps.Instance.doingWork);
		// The status must differ from 0, the value a paid answer sets.
		Assert.NotEqual (0, ZenvirixAndroidInApps.unlockAllStatus);
		Assert.Equal (3, NailsGameManager.stickerStates[7].type);
		Assert.False (PlayerPrefs.HasKey ("nail_flags3"));
		Assert.True (shop.unlockAll.interactable);
		// The message popup appears only when the store is unavailable.
		Assert.Equal (!storeLoaded, Menu.popUpMessage.activeSelf);
		if (!storeLoaded) Assert.Equal ("InApp Currently Not Available", Menu.popUpTitleText.text);
	}

	// A paid answer takes effect at once and is read back from prefs by the next session.
	[Theory]
	[InlineData ("remove_ads", "removeAds", "removeAdsStatus", true)]
	[InlineData ("unlock_all_items", "unlockAll", "unlockAllStatus", false)]
	[InlineData ("special_offer", "specialOffer", "specialOfferStatus", true)]
	[InlineData ("customized_salon", "costumizeSalon", "costumizedSalonStatus", false)]
	public void PaidAnswerIsKeptAcrossARestart (string id, string button, string status, bool noAds) {
		Start ("MainScene");
		// The purchase message arrives without any click, so the state below comes from the
		// message alone.
		Send ("ZenvirixAndroidInApps", "InAppBought", id + "#0");
		// Only remove_ads and special_offer call RemoveAds, which matches the noAds column.
		Assert.Equal (noAds ? 1 : 0, Calls ("RemoveAds"));
		// On pass 0 the state is checked in this session. On pass 1 it is checked after Restart,
		// so it must come back from prefs.
		for (int run = 0; run < 2; run++) {
			if (run == 1) { Restart (); Start ("MainScene"); }
			// The status fields are static, hence GetValue(null).
			Assert.Equal (0, (int)typeof (ZenvirixAndroidInApps).GetField (status).GetValue (null));
			Assert.Equal (noAds, NailsGameManager.removeAds);
			Assert.Equal (noAds, !Ad.activeSelf);
		}
		var shop = OpenShop ();
		// The bought product's button stays disabled after the restart. Customize salon is still
		// enabled unless it was the product bought.
		Assert.False (Btn (shop, button).interactable);
		Assert.Equal (id != "customized_salon", shop.costumizeSalon.interactable);
		// Type 3 stickers survive remove_ads and customized_salon, so only unlock_all_items and
		// special_offer clear them.
		Assert.Equal (id == "remove_ads" || id == "customized_salon", Locked (NailsGameManager.stickerStates, 3));
	}

	[Fact]
	public void RestoreAnsweredByTheStoreUnlocksOwnedItemsAndShowsPrices () {
		Start ("MainScene");
		// Restore asks the native side once; the answers below are sent as its replies.
		EngineHost.Click (OpenShop ().restore);
		Assert.Equal (1, Calls ("RestoreInApps"));
		Send ("ZenvirixAndroidInApps", "OnInAppLoad", "1#0");
		// The third field is true for unlock_all_items and customized_salon. These owned items
		// unlock, while remove_ads and special_offer stay buyable.
		Send ("ZenvirixAndroidInApps", "PriceForAllInApps", "remove_ads#$1#false!unlock_all_items#$2#true!special_offer#$3#false!customized_salon#$4#true");
		Assert.False (Locked (NailsGameManager.stickerStates, 3) || Locked (NailsGameManager.patternStates, 3) || Locked (NailsGameManager.nailStates, 3));
		// nail_flags3 is stored as a string while nail_flags2 is read as an int.
		Assert.Equal ("1", PlayerPrefs.GetString ("nail_flags3"));
		Assert.Equal (1, PlayerPrefs.GetInt ("nail_flags2"));
		Assert.False (NailsGameManager.removeAds);
		// Reloading the scene makes a new shop read the prices that were received.
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frames (2);
		var shop = OpenShop ();
		Assert.Equal ("$1", shop.priceRemoveAds.text);
		Assert.True (shop.removeAds.interactable && shop.specialOffer.interactable);
		Assert.False (shop.unlockAll.interactable || shop.costumizeSalon.interactable);
	}

	// ---- CMS ----
	[Fact]
	public void PermissionRequestIsAnsweredByTheNativeSide () {
		Start (null);
		// permissionCheck is set as soon as the request is made, and one frame later the answer
		// grants the camera and clears the flag.
		ZenvirixCMS.Instance.CheckAndRequestPermission ("CAMERA");
		Assert.True (ZenvirixCMS.permissionCheck);
		EngineHost.Frame ();
		Assert.True (ZenvirixCMS.cameraGranted);
		Assert.False (ZenvirixCMS.permissionCheck);
		// Messages read status#permission, and a later DENIED revokes the camera.
		Send ("ZenvirixCMS", "OnPermissionStatus", "DENIED#CAMERA");
		Assert.False (ZenvirixCMS.cameraGranted);
	}

	/// <summary>
	/// Only MainScene with ads shown calls ShowBanner for "Avaliable" (spelled as the native side
	/// sends it). Splash or removed ads make no call, and "Unavaliable" hides the banner.
	/// </summary>
	[Theory]
	[InlineData ("MainScene", false, "Avaliable", "ShowBanner")]
	[InlineData ("MainScene", true, "Avaliable", "")]
	[InlineData ("Splash", false, "Avaliable", "")]
	[InlineData ("MainScene", false, "Unavaliable", "HideBanner")]
	public void BannerAvailabilityShowsTheBannerOnlyInMenus (string scene, bool noAds, string msg, string call) {
		Start (scene);
		NailsGameManager.removeAds = noAds;
		ZenvirixCMS.bannerVisible = true;
		// Earlier calls are cleared, so only the calls caused by this one message are compared; an
		// empty string means none.
		EngineHost.AndroidCalls.Clear ();
		Send ("ZenvirixCMS", "OnBannerAvailability", msg);
		Assert.Equal (call, string.Join (",", EngineHost.AndroidCalls.Select (c => c.Method)));
		// bannerVisible was set to true beforehand and becomes false only when the banner is
		// hidden.
		Assert.Equal (call != "HideBanner", ZenvirixCMS.bannerVisible);
	}

	/// <summary>
	/// Messages read status#id. Only id 6 marks a response. Only "Ready" keeps readiness, and
	/// "NotReady" with id 3 requests quit.
	/// </summary>
	[Theory]
	[InlineData ("Ready#6", true, true, false)]
	[InlineData ("NotReady#3", false, false, true)]
	[InlineData ("NotReady#2", false, false, false)]
	[InlineData ("Odd#6", true, false, false)]
	public void InterstitialStatusAnswersId6AndQuitsOnId3 (string msg, bool responded, bool ready, bool quit) {
		Start (null);
		ZenvirixCMS.Instance.ShowInterstitial (6);
		Assert.Equal (1, Calls ("ShowInterstitial", "6"));
		Assert.False (ZenvirixCMS.interstitialResponded);
		// Readiness is set to true first, so a false afterwards proves the message cleared it;
		// "Odd#6" responds but still clears it.
		NailsGameManager.interstitialReady = true;
		Send ("ZenvirixCMS", "InterstitialStatus", msg);
		Assert.Equal (responded, ZenvirixCMS.interstitialResponded);
		Assert.Equal (ready, NailsGameManager.interstitialReady);
		Assert.Equal (quit, EngineHost.QuitRequested);
	}

	[Fact]
	public void CmsMessagesSetBannerVideoAndStartAdState () {
		Start ("MainScene");
		// The banner height arrives as the message text.
		Send ("ZenvirixCMS", "OnBannerShown", "50");
		Assert.True (ZenvirixCMS.bannerVisible);
		Assert.Equal (50f, ZenvirixCMS.bannerHeight);
		Send ("ZenvirixCMS", "BannerStatus", "Ready");
		Assert.True (ZenvirixCMS.bannerReady);
		Send ("ZenvirixCMS", "BannerStatus", "NotReady");
		Assert.False (ZenvirixCMS.bannerReady);
		// A 0 clears readiness but keeps the earlier id 4.
		Send ("ZenvirixCMS", "SetStartInterstitialAvailability", "4");
		Send ("ZenvirixCMS", "SetStartInterstitialAvailability", "0");
		Assert.Equal (4, ZenvirixCMS.START_INTERSTITIAL_ID);
		Assert.False (ZenvirixCMS.startInterstitialReady);
		// The method names are spelled "Interstirial", as the messages are sent.
		Send ("ZenvirixCMS", "OnStartInterstirialShown");
		Send ("ZenvirixCMS", "OnStartInterstirialClosed");
		Assert.True (ZenvirixCMS.startInterstitialShown);
		Assert.False (ZenvirixCMS.startInterstitialVisible);
		// "Ended#2" leaves the status word before '#', "Ended".
		foreach (var s in new[] { "NotReady#2", "Ended#2" }) Send ("ZenvirixCMS", "VideoRewardStatus", s);
		Assert.Equal ("Ended", NailsGameManager.videoRewardStatus);
		ZenvirixCMS.Instance.ShowStickeeAds (5);
		// Asking for video reward 2 turns the status to "Reward" within one frame.
		ZenvirixCMS.Instance.ShowVideoReward (2);
		EngineHost.Frame ();
		Assert.Equal ("Reward", NailsGameManager.videoRewardStatus);
		Assert.Equal (1, Calls ("ShowStickeeAds", "5"));
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void CmsReadyAndServerValuesAreLoggedUntilLogIsDisabled () {
		Start (null);
		var log = new StringWriter ();
		// Log output is captured into the writer. The finally block detaches it, so later tests do
		// not write into it.
		EngineHost.LogWriter = log;
		try {
			Send ("ZenvirixCMS", "OnCMSReady", "true");
			// Two server values arrive, the same 42 with option ids 10 and 11; the log must name
			// option 10.
			Send ("ZenvirixCMS", "ReturnedValueFromServer", "42#10#83");
			Send ("ZenvirixCMS", "ReturnedValueFromServer", "42#11#83");
			var cms = ZenvirixCMS.Instance;
			// The server is asked once before option 10 and field 83 are set and once after.
			// Exactly one getValueFromServer call carries "10".
			cms.GetValueFromServerByButton ();
			cms.SetOptionIDByButton (10);
			cms.SetFieldIDByButton (83);
			cms.GetValueFromServerByButton ();
			// After DisableLog, the readiness message with "false" must leave no "greske" text in
			// the log.
			cms.DisableLog ();
			Send ("ZenvirixCMS", "OnCMSReady", "false");
		} finally { EngineHost.LogWriter = null; }
		string s = log.ToString ();
		Assert.Contains ("CMS je inicijalizovan", s);
		Assert.Contains ("sa servera je: 42 , za optionID: 10", s);
		Assert.Contains ("option_ID", s);
		Assert.DoesNotContain ("greske", s);
		Assert.Equal (1, Calls ("getValueFromServer", "10"));
	}

	// ---- native ads ----
	// The ad a panel holds now, and whether the ad stand-in was told to dispose of it.
	static NativeAd AdOf (Component panel) { return (NativeAd)panel.GetType ().GetField ("nativeAd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (panel); }
	/// <summary>
	/// Reads NativeAd's private disposed flag, so a test can check that a replaced or destroyed ad
	/// was released.
	/// </summary>
	static bool Disposed (NativeAd ad) { return (bool)typeof (NativeAd).GetField ("disposed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (ad); }

	[Fact]
	public void NativeAdLoadsRefreshesEvery15sAndStopsAfterNoFill () {
		// The ad's title and call to action are queued before the scene loads, so the first load
		// receives them.
		NativeAd.ServeNext ("Salon Pro", "Install");
		Start ("MainScene");
		var fb = Ad.GetComponent<FacebookNativeAd> ();
		var view = Ad.transform.GetChild (0).gameObject;
		Assert.True (view.activeSelf);
		Assert.Equal ("Salon Pro", fb.title.text);
		Assert.Equal ("Install", fb.callToAction.text);
		// The first ad is kept so the test can check it is disposed once the refresh replaces it.
		var first = AdOf (fb);
		NativeAd.ServeNext ("Nails 2", "Play");
		// After 15 s the panel reloads: the new title shows, the old ad is disposed and the new
		// one is not.
		EngineHost.Run (15.5f, .25f);
		Assert.Equal ("Nails 2", fb.title.text);
		Assert.True (Disposed (first));
		Assert.False (Disposed (AdOf (fb)));
		// With nothing queued, the next refresh gets no fill and the view is hidden.
		EngineHost.Run (15, .25f);
		Assert.False (view.activeSelf);
		// One NativeAdHandler is counted per load, three so far. A further 31 s adds none, so
		// loading has stopped.
		int loads = Ad.GetComponents<NativeAdHandler> ().Length;
		EngineHost.Run (31, .25f);
		Assert.Equal (3, loads);
		Assert.Equal (loads, Ad.GetComponents<NativeAdHandler> ().Length);
	}

	// The decorate popup's ad item (FacebookNativeAdMask, FacebookNativeAd and NativeAdScrollItemHelper) loads
	// only while it lies inside the popup's borders; scrolled out it shows the placeholder and stops loading.
	[Fact]
	public void ScrolledNativeAdLoadsOnlyInsideTheBorders () {
		Start ("WaitingRoom");
		var w = G ("Canvas").GetComponent<WaitingRoomController> ();
		w.OpenDecorateSalon ();
		var items = w.decorateSalonItemsHolder.GetComponent<RectTransform> ();
		// 24 items plus one ad, placed as child 3; the test after next shows 24 without ads.
		Assert.Equal (25, items.childCount);
		var ad = items.GetChild (3);
		var mask = ad.GetComponent<FacebookNativeAdMask> ();
		var fb = ad.GetComponent<FacebookNativeAd> ();
		var h = ad.GetComponent<NativeAdScrollItemHelper> ();
		GameObject view = ad.GetChild (0).gameObject, placeholder = ad.GetChild (1).gameObject;
		// The ad's vertical distance from the popup's centre. Moving the content by it brings the
		// ad inside the borders.
		float y = ad.position.y - w.decorateSalonPopup.transform.position.y;
		NativeAd shown = null;
		// The first pass starts with the ad out of view. The second pass starts after scrolling it
		// 500 away and brings it back by the same 500.
		for (int pass = 0; pass < 2; pass++) {
			EngineHost.Run (1, .1f);
			// While out of view, the view, the ad component and the helper are all inactive and
			// the placeholder is shown.
			Assert.False (view.activeSelf || fb.enabled || h.visible);
			Assert.True (placeholder.activeSelf);
			NativeAd.ServeNext ("Chairs", "Get");
			NativeAd.ServeNext ("Chairs", "Get");
			items.anchoredPosition -= new Vector2 (0, y);
			EngineHost.Run (.5f, .1f);
			Assert.True (view.activeSelf && fb.enabled && h.visible);
			Assert.False (placeholder.activeSelf);
			Assert.Equal ("Chairs", mask.title.text);
			// On the second pass, the ad shown in the first pass must have been disposed when the
			// item loaded again.
			if (shown != null) Assert.True (Disposed (shown));
			shown = AdOf (mask);
			NativeAd.ServeNext ("Later", "Get");
			// While visible, the item refreshes after 15 s like the menu panel.
			EngineHost.Run (15, .25f);
			Assert.Equal ("Later", mask.title.text);
			// Assigning y = 500 scrolls the ad out now and sets the distance used to scroll it
			// back in on the next pass.
			items.anchoredPosition += new Vector2 (0, y = 500);
		}
		Assert.Empty (EngineHost.Errors);
		// Destroying the item must dispose the ad it currently holds.
		UnityEngine.Object.Destroy (ad.gameObject);
		EngineHost.Frame ();
		Assert.True (Disposed (AdOf (mask)));
	}

	[Fact]
	public void ScrollManagerWithoutRoomForASpacingAddsOneAd () {
		Start ("WaitingRoom");
		var w = G ("Canvas").GetComponent<WaitingRoomController> ();
		// With zero spacing the ad is still added: the count stays at 25 and nothing is logged as
		// an error.
		w.decorateSalonPopup.GetComponent<NativeAdsScrollManager> ().spacing = 0;
		w.OpenDecorateSalon ();
		Assert.Equal (25, w.decorateSalonItemsHolder.transform.childCount);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void ScrollManagerAddsNoAdAfterAdsRemoved () {
		Start ("WaitingRoom");
		// Ads are removed before the popup opens, so only the 24 items are created.
		NailsGameManager.removeAds = true;
		var w = G ("Canvas").GetComponent<WaitingRoomController> ();
		w.OpenDecorateSalon ();
		Assert.Equal (24, w.decorateSalonItemsHolder.transform.childCount);
	}

	[Fact]
	public void NativeAdScrollLoadsWhenVisibleAndShowsPlaceholderWhenNot () {
		Start (null);
		// The object is built inactive, so the component and its child view exist before it first
		// enables.
		var g = Art.Ui ("AdScroll", Art.Canvas (false).transform, active: false);
		var ad = g.AddComponent<FacebookNativeAdScroll> ();
		Art.AdView (g.transform, ad);
		Art.Ui ("Placeholder", g.transform);
		NativeAd.ServeNext ("Seen", "Open");
		g.SetActive (true);
		EngineHost.Frames (2);
		Assert.True (g.transform.GetChild (0).gameObject.activeSelf);
		Assert.False (g.transform.GetChild (1).gameObject.activeSelf);
		Assert.Equal ("Seen", ad.title.text);
		// Disabling the SpriteRenderer makes the ad count as not visible: the view hides and the
		// placeholder shows.
		g.GetComponent<SpriteRenderer> ().enabled = false;
		EngineHost.Frame ();
		Assert.False (g.transform.GetChild (0).gameObject.activeSelf);
		Assert.True (g.transform.GetChild (1).gameObject.activeSelf);
		var seen = AdOf (ad);
		// Becoming visible again loads a new ad and disposes the one shown before.
		g.GetComponent<SpriteRenderer> ().enabled = true;
		EngineHost.Frame ();
		Assert.True (Disposed (seen));
		// Destroying the object disposes the ad it holds last.
		UnityEngine.Object.Destroy (g);
		EngineHost.Frame ();
		Assert.True (Disposed (AdOf (ad)));
	}

	// ---- daily reward ----
	static DateTime OtherDay (int months = 0, int years = 0) {
		// Goes back the given months and years, then moves one day inside the same month: one day
		// forward on the 1st, otherwise one back. For example, 15 March gives 14 March, and 1
		// March gives 2 March.
		var d = DateTime.Now.AddMonths (-months).AddYears (-years);
		return d.AddDays (d.Day == 1 ? 1 : -1);
	}
	static string Notice () {
		// The text of the last scheduled notification is its second argument; Last throws if none
		// was sent.
		return (string)EngineHost.AndroidCalls.Last (c => c.Method == "SendNotification").Args[1];
	}

	// A new day unlocks the first reward item: stickers first, then patterns, then shapes.
	[Theory]
	[InlineData (0, 6, "nail_u_stickers")]
	[InlineData (1, 6, "nail_u_patterns")]
	[InlineData (2, 5, "nail_u_shapes")]
	public void NewDayUnlocksOneRewardItemAndCollectCountsIt (int kind, int index, string key) {
		Start (null);
		var lists = new[] { NailsGameManager.stickerStates, NailsGameManager.patternStates, NailsGameManager.nailStates };
		var gm = NailsGameManager.instance;
		var art = new[] { gm.stickers, gm.patterns, gm.nailShapes };
		// Type 2 items in the earlier lists are set to 0, so they are used up and the reward must
		// come from the list under test.
		for (int k = 0; k < kind; k++) lists[k].ForEach (i => { if (i.type == 2) i.type = 0; });
		// A quit time on another day of this month makes the scene load take the new-day path.
		PlayerPrefs.SetString ("VremeQuit", OtherDay ().ToString ());
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frame ();
		var d = Find<DailyRewardItem> ("DailyRewardItem");
		// The first type 2 item becomes 0: index 6 for stickers and patterns, index 5 for shapes.
		Assert.Equal (0, lists[kind][index].type);
		// When shapes are rewarded, no type 2 shape is left, so index 5 was the only one.
		Assert.Equal (kind < 2, Locked (NailsGameManager.nailStates, 2));
		// The popup shows that item's own sprite instance.
		Assert.Same (art[kind][index], d.item.overrideSprite);
		Assert.Contains (index + ",0", PlayerPrefs.GetString (key));
		Assert.True (d.isVisible);
		Assert.Equal ("DailyRewardArrival", d.GetComponent<Animator> ().CurrentState);
		// The native ad is disabled while the reward is shown and enabled again after collecting.
		Assert.False (Ad.GetComponent<FacebookNativeAd> ().enabled);
		Assert.Equal (1, Calls ("CancelNotification"));
		Assert.Equal ("New item unlocked, enter now to get it!", Notice ());
		var collect = Find<Button> ("Collect");
		// Two clicks still count one awarded item.
		EngineHost.Click (collect);
		EngineHost.Click (collect);
		EngineHost.Run (.5f);
		Assert.Equal ("1", PlayerPrefs.GetString ("nail_numberOfAwardedItems"));
		Assert.Equal ("DailyRewardDeparting", d.GetComponent<Animator> ().CurrentState);
		Assert.True (Ad.GetComponent<FacebookNativeAd> ().enabled);
		Assert.False (d.isVisible);
	}

	// Only another day of the same month and year unlocks, and only while fewer than ten were awarded.
	[Theory]
	[InlineData (false, 0, 0, 0)]
	[InlineData (true, 1, 0, 0)]
	[InlineData (true, 0, 1, 0)]
	[InlineData (true, 0, 0, 10)]
	public void DailyRewardDayRule (bool otherDay, int months, int years, int awarded) {
		Start (null);
		// The rows are: same day, other month, other year, and other day with ten already awarded.
		// None of them may unlock.
		var q = otherDay ? OtherDay (months, years) : DateTime.Now;
		PlayerPrefs.SetString ("VremeQuit", q.ToString ());
		PlayerPrefs.SetString ("nail_numberOfAwardedItems", awarded.ToString ());
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frame ();
		Assert.Equal (2, NailsGameManager.stickerStates[6].type);
		Assert.False (Find<DailyRewardItem> ("DailyRewardItem").isVisible);
		// The quit time is rewritten to today in every row.
		Assert.Equal (DateTime.Now.Date, DateTime.Parse (PlayerPrefs.GetString ("VremeQuit")).Date);
		// The next notice depends only on the count: fewer than ten gives the unlock text even
		// when nothing was unlocked now.
		Assert.Equal (awarded < 10 ? "New item unlocked, enter now to get it!" : "Your nails waits you!", Notice ());
	}

	// ---- cross promotion, served by a local HTTP server ----
	const string P = "/content/CrossPromotionUnity/Android/";
	static string App (string id) { return "https://play.google.com/store/apps/details?id=" + id; }
	/// <summary>
	/// Height is w/2+1, and tests tell pictures apart by their texture width.
	/// </summary>
	static byte[] Png (int w) { return Art.Texture (w, w / 2 + 1).EncodeToPNG (); }

	sealed class PromoServer : IDisposable {
		readonly HttpListener l = new HttpListener ();
		/// <summary>
		/// The earlier value is kept so Dispose can restore it.
		/// </summary>
		readonly string old = Environment.GetEnvironmentVariable ("NAILSALON_HOSTS");
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]> ();
		/// <summary>
		/// The gate starts open. After Reset, each response waits on it for up to 5 s and then
		/// proceeds even if it is still closed.
		/// </summary>
		public readonly ManualResetEventSlim Open = new ManualResetEventSlim (true);
		/// <summary>
		/// Increased from pool threads, hence Interlocked.
		/// </summary>
		public int Served;
		public PromoServer () {
			// Port 0 makes the system pick a free loopback port, and the listener then binds that
			// port.
			var t = new TcpListener (IPAddress.Loopback, 0);
			t.Start ();
			int port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop ();
			l.Prefixes.Add ("http://127.0.0.1:" + port + "/");
			l.Start ();
			Environment.SetEnvironmentVariable ("NAILSALON_HOSTS", "www.google.com=127.0.0.1:" + port + ",www.promo-host.example=127.0.0.1:" + port);
			// The root path answers "ok"; any path not in Files gets a 404.
			Files["/"] = Encoding.UTF8.GetBytes ("ok");
			Task.Run (Serve);
		}
		/// <summary>
		/// Wraps the content in an &lt;xml&gt; root and stores it as P + name + ".xml".
		/// </summary>
		public void Xml (string name, string xml) { Files[P + name + ".xml"] = Encoding.UTF8.GetBytes ("<xml>" + xml + "</xml>"); }
		async Task Serve () {
			while (l.IsListening) {
				HttpListenerContext c;
				// GetContextAsync throws once the listener is closed, which ends the loop.
				try { c = await l.GetContextAsync (); } catch (Exception) { return; }
				// Each request runs on its own task, so a request held at the gate does not block
				// the next one; exceptions are swallowed.
				_ = Task.Run (async () => {
					try {
						Open.Wait (5000);
						byte[] b;
						if (Files.TryGetValue (c.Request.Url.AbsolutePath, out b)) c.Response.OutputStream.Write (b, 0, b.Length);
						else c.Response.StatusCode = 404;
						c.Response.Close ();
						Interlocked.Increment (ref Served);
					} catch (Exception) { }
				});
			}
		}
		/// <summary>
		/// Restores the variable, releases held responses, then closes the listener.
		/// </summary>
		public void Dispose () {
			Environment.SetEnvironmentVariable ("NAILSALON_HOSTS", old);
			Open.Set ();
			l.Close ();
		}
	}

	// Frames without game time until the downloads are done (bounded in real time).
	static void AwaitDownloads () {
		var sw = Stopwatch.StartNew ();
		while (!(CrossPromotion.offerwallInitialized && CrossPromotion.interstitialInitialized) && sw.ElapsedMilliseconds < 10000) {
			// Frame(0) advances frames without game time, so game timers do not run out while
			// waiting. After 10 s of real time it returns anyway and the assertions then fail.
			EngineHost.Frame (0);
			Thread.Sleep (1);
		}
	}
	static Transform Picture { get { return G ("Canvas").transform.Find ("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture"); } }

	[Fact]
	public void CrossPromotionShowsTheServersGamesAndPictures () {
		using (var s = new PromoServer ()) {
			string app (string n, string id, string icon) { return "<app><name>" + n + "</name><link>" + App (id) + "</link><icon>" + icon + "</icon></app>"; }
			// Four apps are served. Self uses this game's id and NoIcon names an icon that gets a
			// 404. Only Alpha and Gamma are kept.
			s.Xml ("offerwall", app ("Alpha", "com.a", "a") + app ("Self", NailsGameManager.applicationID, "a") + app ("NoIcon", "com.b", "none") + app ("Gamma", "com.c", "c"));
			s.Xml ("interstitial", "<appStart><link>" + App ("com.s") + "</link><interstitial>s</interstitial></appStart><appExit><link>" + App ("com.e") + "</link><interstitial>e</interstitial></appExit>");
			s.Files[P + "icons/a.png"] = Png (8);
			s.Files[P + "icons/c.png"] = Png (16);
			s.Files[P + "interstitial/Landscape/s.png"] = Png (32);
			s.Files[P + "interstitial/Landscape/e.png"] = Png (48);
			// Start runs inside the using block so the server is up during downloading. The later
			// assertions use the data the game already fetched.
			Start (null);
			AwaitDownloads ();
		}
		Assert.True (CrossPromotion.internetOn && CrossPromotion.hasData && CrossPromotion.hasDataInterstitial);
		Assert.Equal (new[] { "Alpha", "Gamma" }, CrossPromotion.ListGamesOfferWall.Select (g => g.appName));
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frames (2);
		var icon = Find<RawImage> ("OfferWallIcon");
		// The icon starts on Alpha's 8-wide texture and shows Gamma's 16-wide one after 3.1 s.
		Assert.Equal (8, icon.texture.width);
		EngineHost.Run (3.1f, .25f);
		Assert.Equal (16, icon.texture.width);
		var c = G ("Canvas").transform;
		CrossPromotion.Instance.InitializeOfferWall (c);
		var wall = c.Find ("PopUps/PopUpCrossPromotionOfferWall");
		wall.gameObject.SetActive (true);
		// Game1 holds Gamma, with its name at child 2 and its icon at child 1.
		var game1 = wall.Find ("AnimationHolder/Body/ContentHolder/ContentBg/ScrollView/Game1");
		Assert.Equal ("Gamma", game1.GetChild (2).GetComponent<Text> ().text);
		Assert.Equal (16, game1.GetChild (1).GetComponent<RawImage> ().texture.width);
		EngineHost.Click (game1.GetComponent<Button> ());
		Assert.Equal ("market://details?id=com.c", EngineHost.LastOpenedURL);
		// Activates the interstitial popup four levels above the picture.
		Picture.parent.parent.parent.parent.gameObject.SetActive (true);
		CrossPromotion.Instance.InitializeStartInterstitial ();
		// The start picture is 32 wide and the exit picture 48; clicking opens the exit app's
		// link.
		Assert.Equal (32, Picture.GetComponent<RawImage> ().texture.width);
		CrossPromotion.Instance.InitializeExitInterstitial ();
		Assert.Equal (48, Picture.GetComponent<RawImage> ().texture.width);
		EngineHost.Click (Picture.GetComponent<Button> ());
		Assert.Equal ("market://details?id=com.e", EngineHost.LastOpenedURL);
	}

	// Offline, promoting this game itself, or a missing exit picture: the built-in pictures are shown;
	// a missing offer wall leaves the built-in icons cycling.
	[Theory]
	[InlineData (false, "com.s", true, false)]
	[InlineData (true, "com.nails2d.magicspa", true, false)]
	[InlineData (true, "com.s", false, true)]
	public void CrossPromotionFallsBackToBuiltInPictures (bool online, string startApp, bool exitPicture, bool popupOwn) {
		using (var s = new PromoServer ()) {
			// With the host mapping cleared, the game has no connection and no downloads are
			// awaited.
			if (!online) Environment.SetEnvironmentVariable ("NAILSALON_HOSTS", null);
			s.Xml ("interstitial", "<appStart><link>" + App (startApp) + "</link><interstitial>s</interstitial></appStart><appExit><link>" + App ("com.e") + "</link><interstitial>e</interstitial></appExit>");
			s.Files[P + "interstitial/Landscape/s.png"] = Png (32);
			if (exitPicture) s.Files[P + "interstitial/Landscape/e.png"] = Png (48);
			Start (null);
			if (online) AwaitDownloads ();
		}
		Assert.Equal (online, CrossPromotion.internetOn);
		// No offerwall XML is served in any row, so hasData stays false and the built-in icons
		// cycle from index 0 to 1.
		Assert.False (CrossPromotion.hasData);
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frames (2);
		var oc = Find<OfferWallIconChanger> ("OfferWallIcon");
		Assert.Same (oc.listOfIcons[0], oc.iconHolder.texture);
		EngineHost.Run (3.1f, .25f);
		Assert.Same (oc.listOfIcons[1], oc.iconHolder.texture);
		var cp = CrossPromotion.Instance;
		var link = Picture.GetComponent<InterstitialLink> ();
		cp.InitializeStartInterstitial ();
		// When the exit picture is missing, the popup's own start picture and link are used.
		// Otherwise CrossPromotion's first built-in picture and link are used.
		Assert.Same (popupOwn ? link.startInterstitial : cp.startInterstitials[0], Picture.GetComponent<RawImage> ().texture);
		Assert.Equal (popupOwn ? link.startInterstitialLink : cp.startAppLinks[0], link.appLink);
	}

	[Fact]
	public void CrossPromotionGivesUpWhenTheConnectionCheckTimesOut () {
		using (var s = new PromoServer ()) {
			// The gate is closed so the first answer is held past 5.5 s of game time.
			s.Open.Reset ();
			Start (null);
			EngineHost.Run (5.5f, .25f);
			s.Open.Set ();
			// Waits up to about 5 s of real time for the held answer, then 50 ms and three frames
			// for it to reach the game.
			for (int i = 0; i < 500 && s.Served == 0; i++) Thread.Sleep (10);
			Thread.Sleep (50);
			EngineHost.Frames (3);
			// Exactly one request was ever answered. The late reply leaves internetOn false and no
			// download starts.
			Assert.Equal (1, s.Served);
		}
		Assert.False (CrossPromotion.internetOn);
		Assert.False (CrossPromotion.offerwallInitialized);
	}

	// ---- sound ----
	const string Sounds = "MG2Music miniGame2_theme,MG1Music miniGame1_theme,MGT1_Time miniGame1_time,MG1_Wrong miniGame1_wrong,MG1_correct miniGame1_correct,SavePicture savePicture,TakePicture takePicture,DryLamp dryLamp,ClipperApply clipperApply,StickerApply stickerApply,CopyDesign copyDesign,DeleteDesign deleteDesign,Brush brushSound,Error errorSound,UnlockedItems unlockedItems,PopUpClose popupHide,PopupShow popupShow,ButtonClick buttonClick,MenuMusic menuMusic,GameplayMusic gameplayMusic";
	static AudioSource Src (string f) { return (AudioSource)typeof (SoundManager).GetField (f).GetValue (SoundManager.Instance); }
	/// <summary>
	/// Every public AudioSource field of SoundManager.
	/// </summary>
	static IEnumerable<string> SourceNames { get { return typeof (SoundManager).GetFields ().Where (f => f.FieldType == typeof (AudioSource)).Select (f => f.Name); } }

	[Fact]
	public void EveryPlayMethodPlaysItsOwnSourceAndStopsFadeAndMute () {
		Start (null);
		var sm = SoundManager.Instance;
		// Gameplay music plays from the start and the screen is kept awake.
		Assert.True (sm.gameplayMusic.isPlaying);
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// Each pair stops every source and then calls Play_ by name; exactly the named source may
		// be playing.
		foreach (var p in Sounds.Split (',').Select (x => x.Split (' '))) {
			foreach (var n in SourceNames) Src (n).Stop ();
			typeof (SoundManager).GetMethod ("Play_" + p[0]).Invoke (sm, null);
			Assert.Equal (new[] { p[1] }, SourceNames.Where (n => Src (n).isPlaying));
		}
		sm.Stop_GameplayMusic ();
		Assert.False (sm.gameplayMusic.isPlaying);
		// Looping makes the fade, not the clip's end, the thing that stops the music.
		sm.miniGame2_theme.loop = true;
		sm.Play_MG2Music ();
		// Stopping fades out: after 10 frames the volume is about 0.95 and the clip still plays.
		// After 200 more it has stopped and the volume is back at 1.
		sm.Stop_MG2Music ();
		EngineHost.Frames (10);
		Assert.InRange (sm.miniGame2_theme.volume, .94f, .96f);
		Assert.True (sm.miniGame2_theme.isPlaying);
		EngineHost.Frames (200);
		Assert.False (sm.miniGame2_theme.isPlaying);
		Assert.Equal (1f, sm.miniGame2_theme.volume);
		// Mute and Unmute apply to every source.
		Send ("SoundManager", "Mute");
		Assert.All (SourceNames, n => Assert.True (Src (n).mute));
		Send ("SoundManager", "Unmute");
		Assert.All (SourceNames, n => Assert.False (Src (n).mute));
	}

	// "SoundOn" saved: both settings are read (a missing "MusicOn" then reads as off).
	[Theory]
	[InlineData (null, null, true, true)]
	[InlineData (0, 1, true, false)]
	[InlineData (1, null, false, true)]
	public void SoundSettingsFromPrefs (int? sound, int? music, bool musicPlays, bool clickPlays) {
		if (sound != null) PlayerPrefs.SetInt ("SoundOn", sound.Value);
		if (music != null) PlayerPrefs.SetInt ("MusicOn", music.Value);
		Start (null);
		var sm = SoundManager.Instance;
		Assert.Equal (musicPlays, sm.gameplayMusic.isPlaying);
		sm.Play_MenuMusic ();
		sm.Play_ButtonClick ();
		Assert.Equal (musicPlays, sm.menuMusic.isPlaying);
		Assert.Equal (clickPlays, sm.buttonClick.isPlaying);
	}

	// ---- fake loading ----
	[Fact]
	public void FakeLoadingShowsOnResumeUntilTimerOrCallback () {
		Start ("MainScene");
		var fl = G ("FakeLoading").transform;
		var pop = fl.GetChild (0).gameObject;
		// Both children of the popup sit at z = -9.
		Assert.Equal (-9f, fl.GetChild (0).GetChild (0).position.z);
		Assert.Equal (-9f, fl.GetChild (0).GetChild (1).position.z);
		// Pausing before HideFakeLoadingCallback has set the flag shows nothing.
		EngineHost.Pause (true);
		Assert.False (pop.activeSelf);
		Send ("ZenvirixCMS", "HideFakeLoadingCallback");
		Assert.True (FakeLoading.showFakeLoading);
		// Once the flag is set, the next pause shows the popup and reports CMSLoadingStarted.
		EngineHost.Pause (true);
		Assert.True (pop.activeSelf);
		Assert.Equal (1, Calls ("CMSLoadingStarted"));
		EngineHost.Pause (false);
		// After resuming, the popup is still up at 7.5 s and gone by 8.5 s, and CMSLoadingHidden
		// has been reported once.
		EngineHost.Run (7.5f, .25f);
		Assert.True (pop.activeSelf);
		EngineHost.Run (1, .25f);
		Assert.False (pop.activeSelf);
		Assert.Equal (1, Calls ("CMSLoadingHidden"));
		EngineHost.Pause (true);
		EngineHost.Run (1, .25f);
		// On the second pause the callback hides the popup before its timer; by the end
		// CMSLoadingHidden has been reported twice.
		Send ("ZenvirixCMS", "HideFakeLoadingCallback");
		Assert.False (pop.activeSelf);
		EngineHost.Run (9, .25f);
		Assert.Equal (2, Calls ("CMSLoadingHidden"));
	}

	// ---- menus ----
	[Fact]
	public void MenuManagerOpensAndClosesTheMessagePopup () {
		Start ("MainScene");
		var m = Menu;
		m.ShowPopUpDialogTitleText ("Title");
		// ShowMessage leaves the title as a single space, replacing "Title".
		m.ShowMessage ("Hello");
		var pop = m.popUpMessage.GetComponent<Menu> ();
		Assert.True (pop.gameObject.activeSelf && pop.IsOpen);
		Assert.Equal (" ", m.popUpTitleText.text);
		Assert.Equal ("Hello", m.popUpMessageText.text);
		EngineHost.Click (pop.transform.Find ("AnimationHolder/Ok").GetComponent<Button> ());
		Assert.False (pop.gameObject.activeSelf || pop.IsOpen);
		// A second DisableObject on the same name logs no error, and the object can no longer be
		// found.
		m.DisableObject ("ButtonShop");
		m.DisableObject ("ButtonShop");
		Assert.Null (G ("ButtonShop"));
		var panel = Art.Ui ("Panel", m.transform, 30, 40, 0);
		panel.GetComponent<RectTransform> ().offsetMax = new Vector2 (-50, -50);
		// Adding Menu zeroes both offsets, so the panel stretches to its anchors.
		panel.AddComponent<Menu> ();
		Assert.Equal (Vector2.zero, panel.GetComponent<RectTransform> ().offsetMin);
		Assert.Equal (Vector2.zero, panel.GetComponent<RectTransform> ().offsetMax);
		Assert.Empty (EngineHost.Errors);
	}

	[Fact]
	public void BackKeyCancelsTheSavePictureDialog () {
		OpenLevel ();
		var s = PaintLevelScene.Scene;
		s.menuManager.ShowPopUpDialogSavePicture ();
		// Both dialog flags are set first, so the test can see the back key clear them.
		s.SetDialogState (true);
		s.SetDialogResult (true);
		var pop = s.menuManager.popUpSavePicture;
		Assert.True (pop.activeSelf && pop.GetComponent<Menu> ().IsOpen);
		EngineHost.PressKey (KeyCode.Escape);
		EngineHost.Frame ();
		Assert.False (pop.activeSelf);
		Assert.False (s.dialogVisible || s.dialogResult);
		Assert.Empty (EngineHost.Errors);
	}

	// ---- helpers ----
	[Fact]
	public void HelpersFormatClampScaleAndRotate () {
		// Each wrapper encloses the previous result, so the last call, Bold, is outermost.
		Assert.Equal ("<b><i><size=3><color=red>x</color></size></i></b>", "x".Colored (Colors.red).Sized (3).Italics ().Bold ());
		Assert.Equal ("<color=#fff>y</color>", "y".Colored ("#fff"));
		// 3 rises to 5 and 12 drops to 10.
		Assert.Equal (new[] { 5, 10, 7 }, new[] { 3, 12, 7 }.Select (v => ixbeZa.PaintTools.ClampBrushInt (v, 5, 10)));
		// Returns the third value's place between the first two, scaled to 0–255 and clamped. For
		// example, 50 between 0 and 100 gives 127, between 100 and 0 gives 128, and equal ends
		// give 0.
		Assert.Equal (new byte[] { 0, 127, 255, 255, 128, 0, 0 }, new[] { (0, 100, -1), (0, 100, 50), (0, 100, 101), (100, 0, -5), (100, 0, 50), (100, 0, 150), (5, 5, 5) }
			.Select (t => ixbeZa.PaintTools.LerpByte ((byte)t.Item1, t.Item2, t.Item3)));

		// Each scaler takes the screen height when it is added: 960 doubles the texture inset, and
		// 720 scales text by 1.5 (15 to 22, 5 to 7.5).
		EngineHost.ScreenWidth = 1920;
		EngineHost.ScreenHeight = 960;
		var gt = new GameObject ("T").AddComponent<GUITexture> ();
		gt.pixelInset = new Rect (10, 20, 30, 40);
		gt.gameObject.AddComponent<quaraVan.GUIScaler> ();
		var tx = new GameObject ("X").AddComponent<GUIText> ();
		tx.fontSize = 15;
		tx.pixelOffset = new Vector2 (4, 5);
		EngineHost.ScreenHeight = 720;
		tx.gameObject.AddComponent<quaraVan.GUIScaler> ();
		var rot = new GameObject ("R").AddComponent<quaraVan.ObjectRotator> ();
		var cam = new GameObject ("C").AddComponent<Camera> ();
		cam.gameObject.AddComponent<TestScript> ();
		var canvas = Art.Canvas (false);
		var fit = new GameObject ("F").AddComponent<PowerFitter> ();
		fit.canvas = canvas.gameObject;
		EngineHost.Frame (.5f);
		Assert.Equal (new Rect (20, 40, 60, 80), gt.pixelInset);
		Assert.Equal (22, tx.fontSize);
		Assert.Equal (7.5f, tx.pixelOffset.y, 4);
		// The texture's scaler removes itself after scaling.
		Assert.Null (gt.GetComponent<quaraVan.GUIScaler> ());
		// After one 0.5 s frame, the rotator has turned y to 5 degrees.
		Assert.Equal (5f, rot.transform.eulerAngles.y, 3);
		// TestScript disables the camera on the first frame, and it is enabled again on the next.
		Assert.False (cam.enabled);
		// The screen width cancels out, leaving 10000 / 720², about 0.0193.
		Assert.Equal (1920f / 720 * 10000 / (720 * 1920), fit.transform.localScale.x, 6);
		EngineHost.Frame ();
		Assert.True (cam.enabled);
	}
}
