// Stand-in for the Android side (native activity, ad CMS, billing, notifications, gallery) reached through AndroidJavaClass/AndroidJavaObject. Not Android: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public delegate void AndroidJavaRunnable ();

	public class AndroidCall {
		public string Target, Method;
		public object[] Args;
		public override string ToString () { return Target + "." + Method + "(" + string.Join (", ", Args) + ")"; }
	}

	// Every Call/CallStatic is recorded in Calls. Answers come through UnitySendMessage, on the next frame,
	// only where the game waits for one; billing always answers unpaid. As a device's store does, the first
	// call also has the store say once that it is there and that nothing is owned.
	public class AndroidJavaObject : IDisposable {
		public static List<AndroidCall> Calls = new List<AndroidCall> ();
		internal static bool storeLoaded;
		const string Utils = "com.zenvirix.androidutils.Utils";
		internal string target;

		public AndroidJavaObject (string className, params object[] args) { target = className; }
		public void Dispose () {}

		public void Call (string methodName, params object[] args) { Handle (methodName, args); }
		public T Call<T> (string methodName, params object[] args) { return As<T> (Handle (methodName, args)); }
		public void CallStatic (string methodName, params object[] args) { Handle (methodName, args); }
		public T CallStatic<T> (string methodName, params object[] args) { return As<T> (Handle (methodName, args)); }
		public T GetStatic<T> (string fieldName) {
			return As<T> (fieldName == "currentActivity" ? new AndroidJavaObject ("currentActivity") : null);
		}
		static T As<T> (object o) { return o is T t ? t : default (T); }

		object Handle (string method, object[] args) {
			args = args ?? new object[0];
			Calls.Add (new AndroidCall { Target = target, Method = method, Args = args });
			if (!storeLoaded) { storeLoaded = true; Send ("ZenvirixAndroidInApps", "OnInAppLoad", "1#-1"); }
			string a0 = args.Length > 0 ? Convert.ToString (args[0]) : "";
			switch (method) {
			case "CheckPermission": case "CheckAndRequestPermission": Send ("ZenvirixCMS", "OnPermissionStatus", "GRANTED#" + a0); break;
			case "IsVideoRewardAvailable": Send ("ZenvirixCMS", "VideoRewardStatus", "Ready#" + a0); break;
			case "ShowVideoReward": Send ("ZenvirixCMS", "VideoRewardStatus", "Reward#" + a0); break;
			case "BuyInApp": Send ("ZenvirixAndroidInApps", "InAppBought", a0 + "#-1"); break;
			case "CreateInstance": if (target == Utils) return new AndroidJavaObject (Utils); break;
			case "returnGalleryFolder":
				string dir = Application.persistentDataPath + "/Gallery/";
				Directory.CreateDirectory (dir);
				return dir;
			case "runOnUiThread": var r = args.Length > 0 ? args[0] as AndroidJavaRunnable : null; if (r != null) r (); break;
			}
			return null;
		}

		static void Send (string obj, string method, string text) {
			EngineHost.Post (() => { var go = GameObject.Find (obj); if (go) go.SendMessage (method, text); });
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {}
	}
}
