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
			PrintDay ();
		}
		// Everyone served: the clock turns and the next day's customers come in.
		Until (() => NailsGameManager.cycle != day, 10);
		EngineHost.Run (1);
		PrintDay ();
	}

	static void PlayLevel () {
		EngineHost.Run (5);
		Say ("  (level: TODO)");
		PaintLevelScene.Scene.SceneExit ();
	}
}
