// Stand-in for the Audience Network ad SDK: NativeAd, AdChoices and NativeAdHandler. No ad network is
// reached; a load fails on the next frame unless NativeAd.ServeNext gave an ad to serve.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork
{
	public class NativeAd : UnityEngine.Object, IDisposable
	{
		static readonly Queue<string[]> served = new Queue<string[]> ();

		public FBNativeAdBridgeCallback NativeAdDidLoad;
		public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError;
		public FBNativeAdBridgeCallback NativeAdWillLogImpression;
		public FBNativeAdBridgeCallback NativeAdDidClick;

		public string Title { get; private set; }
		public string CallToAction { get; private set; }
		public string IconImageURL { get; private set; }
		public string CoverImageURL { get; private set; }
		public string AdChoicesImageURL { get; private set; }
		public Sprite IconImage { get; private set; }
		public Sprite CoverImage { get; private set; }
		public Sprite AdChoicesImage { get; private set; }
		internal bool loaded, disposed;

		public NativeAd (string placementId) {}

		// The next LoadAd of any native ad gets this ad; each call serves one load.
		public static void ServeNext (string title, string callToAction)
		{
			served.Enqueue (new string[] { title, callToAction });
		}

		public void LoadAd ()
		{
			string[] ad = served.Count > 0 ? served.Dequeue () : null;
			EngineHost.Post (() => {
				if (disposed) return;
				if (ad == null) {
					if (NativeAdDidFailWithError != null) NativeAdDidFailWithError ("No fill");
					return;
				}
				Title = ad[0];
				CallToAction = ad[1];
				loaded = true;
				if (NativeAdDidLoad != null) NativeAdDidLoad ();
			});
		}

		public IEnumerator LoadIconImage (string url) { WWW www = new WWW (url); yield return www; IconImage = ToSprite (www); }
		public IEnumerator LoadCoverImage (string url) { WWW www = new WWW (url); yield return www; CoverImage = ToSprite (www); }
		public IEnumerator LoadAdChoicesImage (string url) { WWW www = new WWW (url); yield return www; AdChoicesImage = ToSprite (www); }

		static Sprite ToSprite (WWW www)
		{
			Texture2D t = www.texture;
			return t == null ? null : Sprite.Create (t, new Rect (0, 0, t.width, t.height), new Vector2 (0.5f, 0.5f));
		}

		// Adds a handler that logs the impression once the ad has loaded and reports clicks on the buttons.
		public void RegisterGameObjectForImpression (GameObject gameObject, Button[] clickableButtons)
		{
			gameObject.AddComponent<NativeAdHandler> ().nativeAd = this;
			foreach (Button b in clickableButtons)
				if (b != null) b.onClick.AddListener (() => { if (NativeAdDidClick != null) NativeAdDidClick (); });
		}

		public void Dispose () { disposed = true; }
	}

	public class NativeAdHandler : MonoBehaviour
	{
		internal NativeAd nativeAd;
		bool logged;

		void Update ()
		{
			if (logged || nativeAd == null || !nativeAd.loaded || nativeAd.disposed) return;
			logged = true;
			if (nativeAd.NativeAdWillLogImpression != null) nativeAd.NativeAdWillLogImpression ();
		}
	}

	// Shows the ad's AdChoices image on this object's Image, if it has one.
	public class AdChoices : MonoBehaviour
	{
		public void SetNativeAd (NativeAd nativeAd) { Show (nativeAd.AdChoicesImage); }

		public void ResetNativeAd () { Show (null); }

		void Show (Sprite sprite)
		{
			Image image = GetComponent<Image> ();
			if (image != null) image.sprite = sprite;
		}
	}
}
