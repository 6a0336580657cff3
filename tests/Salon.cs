using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh game statics and an empty data folder.
public abstract class Salon : IDisposable {

	protected readonly string data = Path.Combine (Path.GetTempPath (), "salon-test-" + Guid.NewGuid ().ToString ("N"));

	protected Salon () {
		Directory.CreateDirectory (data);
		EngineHost.Reset ();
		ResetGameStatics ();
		EngineHost.PersistentDataPath = data;
		UnityEngine.Random.InitState (7);
		Scenes.RegisterAll ();
	}

	public void Dispose () {
		EngineHost.Reset ();
		try { Directory.Delete (data, true); } catch (IOException) { }
	}

	// The game keeps its state in statics, as a Unity session would: set them back as a new process has them.
	static void ResetGameStatics () {
		foreach (Type t in typeof (NailsGameManager).Assembly.GetTypes ()) {
			if (t.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : null);
			if (t.TypeInitializer == null)
				continue;
			// Reflection will not run a type initializer twice: call it from a dynamic method.
			var run = new DynamicMethod ("Init", null, Type.EmptyTypes, t.Module, true);
			var il = run.GetILGenerator ();
			il.Emit (OpCodes.Call, t.TypeInitializer);
			il.Emit (OpCodes.Ret);
			((Action)run.CreateDelegate (typeof (Action))) ();
		}
	}

	// Intro (game manager), then the paint level (mode 0 hands, 1 feet) for the day's first customer, dressed (types 0) as the
	// waiting room does; landscape screen; Start has run.
	protected static void OpenLevel (int mode = 0, bool tutorial = false) {
		EngineHost.ScreenWidth = 1920;
		EngineHost.ScreenHeight = 1080;
		EngineHost.LoadScene (Scenes.First);
		EngineHost.Frame ();
		NailsGameManager.isTutorial = tutorial;
		if (!tutorial) PlayerPrefs.SetInt ("nails_tut", 1); // tutorials done, as in a later game
		var c = NailsGameManager.customers[0];
		c.typeBody = c.typeHair = c.typeFace = c.typeCloth = 0; // dressed, so the WaitingRoom can seat her again
		NailsGameManager.selectedCustomer = NailsGameManager.customers[0].index;
		EngineHost.LoadScene (mode == 0 ? "NailPaintLevel" : "FeetNailPaintLevel");
		EngineHost.Frames (2);
	}

	// A new process on the same data folder: fresh engine and game statics, saved prefs kept.
	protected static void Restart () {
		EngineHost.Reset ();
		ResetGameStatics ();
	}

	// How often the game called the native side by that name (and first argument).
	protected static int Calls (string method, string arg = null) {
		return EngineHost.AndroidCalls.Count (c => c.Method == method && (arg == null || c.Args.Length > 0 && c.Args[0].ToString () == arg));
	}
	protected static bool Called (string method, string arg = null) { return Calls (method, arg) > 0; }
	// A message as the native side sends it, to the object of that name.
	protected static void Send (string go, string msg, string arg = "") { GameObject.Find (go).SendMessage (msg, arg); }

	// In the paint level: opens a tool's panel and clicks its items in turn.
	protected static void Choose (string tool, GameObject holder, params int[] items) {
		EngineHost.Click (PaintLevelScene.Buttons[tool]);
		foreach (int k in items) {
			EngineHost.Click (PaintLevelScene.Item (holder, k));
			EngineHost.Frame ();
		}
	}

	// In the paint level: drags a stroke across the nail at height v.
	protected static void Stroke (float v = .5f, float from = .1f, float to = .9f) {
		EngineHost.Drag (PaintLevelScene.NailPoint (from, v), PaintLevelScene.NailPoint (to, v), 10);
		EngineHost.Frame ();
	}

	protected static T Find<T> (string path) where T : Component {
		return GameObject.Find (path).GetComponent<T> ();
	}
}
