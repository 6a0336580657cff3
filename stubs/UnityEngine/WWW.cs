// Stand-in for the Unity engine: WWW, a real HTTP GET. Not Unity: plain code that lets the game's scripts run in a console host.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	// NAILSALON_HOSTS="host=127.0.0.1:port,host2=..." sends requests for those hosts to a local address
	// (plain http, same path). A URL whose host is not mapped fails at once as it would offline.
	// Yield-able: a coroutine's `yield return www` waits until isDone.
	public class WWW : IDisposable, IEnumerator {
		static readonly HttpClient client = new HttpClient ();
		volatile bool done;
		byte[] body;
		string err;
		Texture2D tex;
		public string url { get; private set; }

		public WWW (string url) {
			this.url = url;
			string target = Map (url);
			if (target == null) { err = "Could not resolve host (offline): " + url; done = true; }
			else Task.Run (() => Fetch (target));
		}

		static string Map (string url) {
			Uri u;
			if (!Uri.TryCreate (url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return null;
			foreach (string e in (Environment.GetEnvironmentVariable ("NAILSALON_HOSTS") ?? "").Split (',')) {
				int i = e.IndexOf ('=');
				if (i > 0 && string.Equals (e.Substring (0, i).Trim (), u.Host, StringComparison.OrdinalIgnoreCase))
					return "http://" + e.Substring (i + 1).Trim () + u.PathAndQuery;
			}
			return null;
		}

		async Task Fetch (string target) {
			try {
				using (var r = await client.GetAsync (target)) {
					body = await r.Content.ReadAsByteArrayAsync ();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) { err = e.Message; }
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString (bytes); } }
		public string data { get { return text; } }
		// The downloaded PNG, or null while loading or when the data is not a PNG.
		public Texture2D texture {
			get {
				if (tex == null && done && body != null) { var t = new Texture2D (2, 2); if (t.LoadImage (body)) tex = t; }
				return tex;
			}
		}
		public void Dispose () {}
		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext () { return !done; }
		void IEnumerator.Reset () {}
	}
}
