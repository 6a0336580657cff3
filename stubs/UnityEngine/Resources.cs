// Stand-in for the Unity engine: Resources and TextAsset (text files in <build output>/Resources/). Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {

	public class TextAsset : Object {
		byte[] data;
		public TextAsset () : this ("") {}
		public TextAsset (string text) { data = Encoding.UTF8.GetBytes (text ?? ""); }
		public string text { get { return Encoding.UTF8.GetString (data).TrimStart ('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString () { return text; }
		internal static TextAsset FromFile (string path) { return new TextAsset { data = File.ReadAllBytes (path), name = Path.GetFileNameWithoutExtension (path) }; }
	}

	public static class Resources {
		// Only text assets exist: <AppContext.BaseDirectory>/Resources/<path>.txt; null when missing.
		public static Object Load (string path) {
			string f = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (f) ? TextAsset.FromFile (f) : null;
		}
		public static T Load<T> (string path) where T : Object { return Load (path) as T; }
		public static void UnloadUnusedAssets () {}
	}
}
