// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	// File "PlayerPrefs.txt": one key a line, "<type i|f|s> TAB <key> TAB <value>", key and value URI-escaped.
	// Each key keeps its type: a getter of another type gives its default, as in Unity.
	public static class PlayerPrefs {
		static Dictionary<string, KeyValuePair<char, string>> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath ?? "", "PlayerPrefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Prefs {
			get {
				string f = FilePath;
				if (prefs != null && f == loadedFrom) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>> (); loadedFrom = f;
				if (File.Exists (f))
					foreach (string line in File.ReadAllLines (f)) {
						string[] p = line.Split ('\t');
						if (p.Length == 3 && p[0].Length == 1) prefs[Uri.UnescapeDataString (p[1])] = new KeyValuePair<char, string> (p[0][0], Uri.UnescapeDataString (p[2]));
					}
				return prefs;
			}
		}
		internal static void Reload () { prefs = null; }

		static string Get (string key, char type) { KeyValuePair<char, string> v; return Prefs.TryGetValue (key, out v) && v.Key == type ? v.Value : null; }
		static void Set (string key, char type, string value) { Prefs[key] = new KeyValuePair<char, string> (type, value); Save (); }

		public static int GetInt (string key, int defaultValue = 0) { string v = Get (key, 'i'); return v == null ? defaultValue : int.Parse (v, CultureInfo.InvariantCulture); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, 's') ?? defaultValue; }
		public static void SetInt (string key, int value) { Set (key, 'i', value.ToString (CultureInfo.InvariantCulture)); }
		public static void SetString (string key, string value) { Set (key, 's', value ?? ""); }
		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }

		public static void Save () {
			var sb = new StringBuilder ();
			foreach (var kv in Prefs) sb.Append (kv.Value.Key).Append ('\t').Append (Uri.EscapeDataString (kv.Key)).Append ('\t').Append (Uri.EscapeDataString (kv.Value.Value)).Append ('\n');
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (FilePath)));
			File.WriteAllText (FilePath, sb.ToString ());
		}
	}
}
