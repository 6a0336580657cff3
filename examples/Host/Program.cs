// The start: plays the engine's part for one salon day, as a player's taps and drags would, and prints what each step
// produced from the game's own state. Usage: dotnet run --project examples/Host [data folder, default ./salon-data]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	static void Say (string s) { Console.WriteLine (s); }
	static string Scene { get { return Application.loadedLevelName; } }

	// Frames until cond holds (false if `seconds` of game time pass first).
	static bool Until (Func<bool> cond, float seconds) {
		double end = Time.time + seconds;
		while (!cond ()) { if (Time.time > end) return false; EngineHost.Frame (); }
		return true;
	}
	static void Await (string scene, float seconds = 15) {
		if (!Until (() => Scene == scene, seconds)) throw new Exception ("expected scene " + scene + ", still in " + Scene);
		EngineHost.Frames (2);
		Say ("== " + scene);
	}
	static string Wishes (Customer c) {
		string[] k = { "shape", "sticker", "pattern" };
		var w = Enumerable.Range (0, 3).Where (i => c.demands[i] >= 0).Select (i => k[i] + " " + c.demands[i]);
		return string.Join (", ", w);
	}

	public static void Main (string[] args) {
		EngineHost.ScreenWidth = 1920;
		EngineHost.ScreenHeight = 1080;
		EngineHost.PersistentDataPath = Path.GetFullPath (args.Length > 0 ? args[0] : "salon-data");
		Say ("Data folder: " + Application.persistentDataPath + (PlayerPrefs.HasKey ("nail_cycle") ? " (saved game found)" : " (new game)"));
		Scenes.RegisterAll ();

		EngineHost.LoadScene (Scenes.First);
		Say ("== " + Scene);
		var bar = StartInterstitialIntro.Instance.progressBar;
		EngineHost.Run (4);
		Say ("Intro bar after 4 s: " + bar.fillAmount.ToString ("0.00") + "; day " + NailsGameManager.cycle + ", " + NailsGameManager.customers.Count + " customers booked");
		Await ("Splash");
		// The splash's own script (not in this code) moves on to the main menu; its Play button opens the salon.
		EngineHost.Run (2);
		EngineHost.LoadScene ("MainScene");
		EngineHost.Frames (2);
		Say ("== MainScene: daily reward " + (GameObject.Find ("DailyRewardItem").GetComponent<DailyRewardItem> ().isVisible ? "shown" : "not due"));
		EngineHost.Run (1);
		EngineHost.LoadScene ("WaitingRoom");
		EngineHost.Frames (2);
		Say ("== WaitingRoom");
		SalonDay ();
		EngineHost.Quit ();
		PlayerPrefs.Save ();
		Say ("Saved. Engine errors: " + EngineHost.Errors.Count);
		foreach (var e in EngineHost.Errors) Say ("  " + e.Split ('\n')[0]);
	}

	static WaitingRoomController Room { get { return GameObject.Find ("Canvas").GetComponent<WaitingRoomController> (); } }

	static void PrintDay () {
		Say ("Day " + NailsGameManager.cycle + " (calendar " + Room.calendarFrontDate.text + "):");
		foreach (var c in NailsGameManager.customers)
			Say ("  customer " + c.index + (c.index < 3 ? " (hands)" : " (feet)") + " state " + c.state + ", wishes: " + Wishes (c) + (c.state > 0 ? ", happiness " + c.happines : ""));
	}

	static void SalonDay () {
		int day = NailsGameManager.cycle;
		PrintDay ();
		for (int n = NailsGameManager.customers.Count; n > 0; n--) {
			var wait = NailsGameManager.customers.Find (c => c.state == 0);
			if (wait == null) break;
			EngineHost.Run (5.5f);
			foreach (var w in Room.customers) if (w && (w.pointer.activeSelf || w.pointer2.activeSelf)) Say ("Customer " + w.index + " waves: pick me!");
			var cc = Room.customers[wait.index];
			var at = cc.button.transform.position;
			Say ("Tap customer " + wait.index + " at (" + at.x + ", " + at.y + ")");
			EngineHost.Tap (at);
			Say ("  wishes shown: " + (cc.demandBubble.activeSelf || cc.demandBubble2.activeSelf) + ", state " + cc.state);
			EngineHost.Tap (at);
			Say ("  selected: " + NailsGameManager.selectedCustomer + ", state " + cc.state);
			Await (wait.index < 3 ? "NailPaintLevel" : "FeetNailPaintLevel");
			PlayLevel ();
			Await ("WaitingRoom");
			var done = NailsGameManager.customers.Find (c => c.index == wait.index);
			Say ("Customer " + wait.index + ": state " + done.state + ", happiness " + done.happines + " (1 happy, 0 neutral, 2 angry)");
			if (Scene != "WaitingRoom") break;
			PrintDay ();
		}
		// Everyone served: the clock turns and the next day's customers come in; every fifth day a mini game comes first.
		Until (() => NailsGameManager.cycle != day || Scene.StartsWith ("MiniGame"), 10);
		if (Scene.StartsWith ("MiniGame")) {
			MiniGame ();
			Await ("WaitingRoom");
			Until (() => NailsGameManager.cycle != day, 10);
			EngineHost.Run (4);
			if (Room.rewardMenu.activeSelf) Say ("Mini-game reward shown");
		}
		EngineHost.Run (1);
		PrintDay ();
	}

	static void MiniGame () {
		Say ("== " + Scene + " (mini game day)");
		EngineHost.Frames (2);
		if (Scene == "MiniGame_2") {
			// Memory game: the player turns up the ten pairs (the host knows where they lie).
			var cards = MemoryGameManager.memoryGameManager.cards;
			for (int i = 0; i < 10; i++) {
				foreach (var c in cards.Where (c => c.index == i)) EngineHost.Tap (Camera.main.WorldToScreenPoint (c.transform.position));
				EngineHost.Run (1);
			}
			Say ("  pairs found: " + MemoryGameManager.hits + ", won: " + MemoryGameManager.memoryGameManager.youWonText.activeSelf);
			EngineHost.Tap (MemoryGameManager.memoryGameManager.homeButton.transform.position);
		} else {
			// The hidden-object kit's own scripts are not in this code: the host plays their end, reporting the game
			// done and won as the kit would (the keys the waiting room reads, as MemoryGameManager writes them).
			PlayerPrefs.SetInt ("nails_mgDone", 1);
			PlayerPrefs.SetInt ("nails_mgSucess", 1);
			Say ("  hidden-object game played to its end (kit stand-in)");
			EngineHost.Tap (GameObject.Find ("Canvas/Back").transform.position);
		}
	}

	// A player's visit in the level, through its buttons as the tutorial (first game) lets them be used.
	static void PlayLevel () {
		var s = PaintLevelScene.Scene;
		var p = PaintLevelScene.Paint;
		var d = NailsGameManager.customers.Find (c => c.index == NailsGameManager.selectedCustomer).demands;
		Say ("  " + (p.isTutorial ? "tutorial, " : "") + "wishes: " + Wishes (NailsGameManager.customers.Find (c => c.index == NailsGameManager.selectedCustomer)));
		int f = s.mode == 0 ? 1 : 6;
		EngineHost.Tap (PaintLevelScene.FingerPoint (f));
		Say ("  tap finger " + f + ": editing finger " + s.selectedFinger);
		if (p.isTutorial) { Press ("Demand"); Press ("DemandClose"); }
		if (Press ("Shape")) Pick (p.shapesItemsHolder, d[0] >= 0 ? d[0] : 1);
		Say ("  shape " + p.shapeIndex);
		if (Press ("Color")) {
			Pick (p.colorItemsHolder, 1);
			Pick (p.colorItemsHolder, 15);
			Say ("  colour " + PaintLevelScene.Engine.paintColor);
			Stroke (.1f, .5f, .9f, .5f);
		}
		if (Press ("Pattern")) Pick (p.patternsItemsHolder, d[2] >= 0 ? d[2] : 2);
		Say ("  brush mode " + PaintLevelScene.Engine.brushMode);
		Stroke (.5f, .15f, .5f, .85f);
		if (Press ("Sticker")) Pick (p.stickersItemsHolder, d[1] >= 0 ? d[1] : 1);
		Say ("  stickers placed: " + p.placedStickers.Count);
		Press ("Lamp");
		EngineHost.Run (7.5f);
		Say ("  lamp used: " + p.isDryLampUsed);
		Press ("Save");
		EngineHost.Run (2);
		Say ("  saved finger " + f + ": state " + s.fingerStates[f] + ", tasks (dried, pattern, sticker, shape) " + string.Join (" ", Enumerable.Range (f * 4, 4).Select (i => s.fingerTasksCompleted[i] ? 1 : 0)));
		var png = Path.Combine (Application.persistentDataPath, "nail.png");
		File.WriteAllBytes (png, p.nailsConfiguration[f].paintTexture.EncodeToPNG ());
		Say ("  painted nail written to " + png);
		Press ("Copy");
		EngineHost.Tap (PaintLevelScene.FingerPoint (f));
		for (int i = f / 5 * 5; i < f / 5 * 5 + 5; i++) if (i != f) EngineHost.Tap (PaintLevelScene.FingerPoint (i));
		Press ("Copy");
		Say ("  design copied, designed fingers: " + string.Join (" ", Enumerable.Range (0, 10).Where (i => s.fingerStates[i] > 0)));
		Press ("Exit");
	}

	// A finger dragged over the nail from (u0,v0) to (u1,v1) (0..1 over the nail's texture).
	static void Stroke (float u0, float v0, float u1, float v1) {
		EngineHost.Drag (PaintLevelScene.NailPoint (u0, v0), PaintLevelScene.NailPoint (u1, v1), 12);
		Say ("  stroke dragged: " + Painted (PaintLevelScene.Engine.pixels) + " nail pixels painted");
	}
	// A tap on the level's button; false when the game keeps it locked.
	static bool Press (string name) {
		var b = PaintLevelScene.Buttons[name];
		if (!b.interactable || !b.gameObject.activeInHierarchy) { Say ("  (" + name + " is locked now)"); return false; }
		EngineHost.Tap (b.transform.position);
		EngineHost.Frame ();
		return true;
	}
	// A tap on item k of the open panel.
	static void Pick (GameObject holder, int k) {
		var b = PaintLevelScene.Item (holder, k);
		if (b == null) { Say ("  (item " + k + " not offered)"); return; }
		bool locked = b.GetComponent<ItemButtonController> ().locked;
		EngineHost.Click (b);
		EngineHost.Frame ();
		// A locked item offers a rewarded video (the Android side answers it) or the "unlock all" purchase.
		if (!locked) return;
		EngineHost.Run (2);
		Say ("  item " + k + " was locked: " + (b.GetComponent<ItemButtonController> ().locked ? "still locked" : "unlocked by a rewarded video"));
		var m = PaintLevelScene.Scene.menuManager;
		if (!m.popUpMessage.activeSelf) return;
		Say ("  message: " + m.popUpMessageText.text);
		EngineHost.Tap (m.popUpMessage.transform.Find ("AnimationHolder/Ok").position);
	}
	static int Painted (byte[] px) { return Enumerable.Range (0, px.Length / 4).Count (i => px[i * 4 + 3] > 0); }
}
