/*
 * Downloads cross-promotion content once per run and fills offer-wall and interstitial pop-ups
 * from it. Awake keeps the object across scenes and starts a reachability check. Only if that
 * check succeeds in time do the offer-wall and interstitial coroutines start, in parallel. Each
 * parses an XML list, skips entries whose link contains NailsGameManager.applicationID, and
 * downloads one image per entry into the static lists. All waits share one countdown driven by
 * Update, and each Initialized flag marks a finished attempt while hasData and hasDataInterstitial
 * tell whether content was stored. The Initialize methods later copy list contents, or built-in
 * fallbacks, into UI found by hierarchy path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System;

public class CrossPromotion : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the Instance getter searches the scene only while this is still null.
	/// </summary>
	private static CrossPromotion instance;

	public static bool internetOn = false;
	public static bool offerwallInitialized = false;
	public static bool interstitialInitialized=false;

	/// <summary>
	/// Set only once the offer-wall attempt finishes, and it can be true with ListGamesOfferWall
	/// empty when no icon downloaded.
	/// </summary>
	public static bool hasData = false;
	public static bool hasDataInterstitial = false;
	private string workAsset;

	#region attributes
	public struct GameOfferWall
	{
		public string appName;
		public string appLink;
		public Texture appIcon;
	}

	public struct GameInterstitial
	{
		public string appLink;
		public Texture appInterstitial;
	}
	#endregion

	public static List<GameOfferWall> ListGamesOfferWall = new List<GameOfferWall>();
	public static List<GameInterstitial> ListGamesInterstitial = new List<GameInterstitial>();

	/// <summary>
	/// Paired by index with startAppLinks: the no-data paths pick one random index in
	/// startInterstitials and read the link at the same index, so startAppLinks must be at least as
	/// long.
	/// </summary>
	public Texture[] startInterstitials;
	public string[]startAppLinks;

	public static CrossPromotion Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(CrossPromotion)) as CrossPromotion;
			}
			return instance;
		}
	}


	/// <summary>
	/// One countdown shared by every wait in this class; each SetTimer call restarts it at
	/// timeToWait seconds for whichever download is waiting at that moment.
	/// </summary>
	float timerTime = 0f;
	public float timeToWait = 5f;
	bool timerExpired = true;


	public void SetTimer()
	{
		timerExpired = false;
		timerTime = timeToWait;
	}

	void TimerTick()
	{
		//if we're not in a time out
		if (!timerExpired)
		{
			//is there any time left?
			if (timerTime > 0)
			{
				//take the elapsed frame time away
				timerTime -= Time.deltaTime;
			}
			// Checked separately so the frame that brings the time to zero or below also marks
			// expiry; with timeToWait 0 it expires on the first tick.
			if (timerTime <= 0)
			{
				// ended in timeout
				timerExpired = true;
			}
		}
	}
	void Update()
	{
		TimerTick();
	}

	void Awake () {
		instance = this;
		transform.name = "CrossPromotion";
		// Keeps this object, and the coroutines it runs, alive across scene loads.
		DontDestroyOnLoad (gameObject);

		StartCoroutine (checkInternetConnection ());
	}

	public IEnumerator checkInternetConnection()
	{
		SetTimer ();
		WWW www = new WWW("https://www.google.com");
		// Waits until the request finishes or about timeToWait seconds pass, yielding one frame at
		// a time.
		while (!timerExpired && !www.isDone){
			yield return new WaitForEndOfFrame();
		}

		// A request error or a timeout both count as offline; then neither download coroutine
		// starts and their Initialized flags stay false.
		if (!string.IsNullOrEmpty (www.error) || timerExpired == true) 
		{
			internetOn = false;
		}
		else 
		{
			internetOn = true;
			StartCoroutine (GetDataForCrossPromotionOfferWall ());
			StartCoroutine (GetDataForCrossPromotionInterstitial ());
		}

		SetTimer ();
	}

	private IEnumerator GetDataForCrossPromotionOfferWall(){
		if (internetOn) {
			WWW www = new WWW ("http://www.promo-host.example/content/CrossPromotionUnity/Android/offerwall.xml");
			SetTimer ();
			while (www.isDone == false && !timerExpired) {
				yield return new WaitForEndOfFrame ();
			}

			if (www.isDone && www.error == null && !timerExpired) {

				workAsset = www.data;
			
				XmlDocument xml = new XmlDocument ();
				// With no resolver the parser does not fetch external entities or DTDs named in
				// the downloaded text.
				xml.XmlResolver = null;
				xml.LoadXml (workAsset);

				XElement xmlNov = XElement.Parse (workAsset);

				IEnumerable<XElement> xmls = xmlNov.Elements ();
				int numberOfApps = xmls.Count ();
				XmlNodeList appNodes = xml.SelectNodes ("/xml/app");
				foreach (XmlNode node in appNodes) {
					// Entries whose link contains this app's applicationID are skipped.
					if (node.SelectSingleNode ("link").InnerText.Contains (NailsGameManager.applicationID) == false) {

						GameOfferWall AppForPromotion = new GameOfferWall ();
						AppForPromotion.appName = node.SelectSingleNode ("name").InnerText;
						AppForPromotion.appLink = node.SelectSingleNode ("link").InnerText;
						string putanja = "http://www.promo-host.example/content/CrossPromotionUnity/Android/icons/" + node.SelectSingleNode ("icon").InnerText + ".png";
						// Icons download one after another, each with a fresh timeout;
						// EscapeUriString percent-encodes characters such as spaces in the icon
						// name.
						WWW iconTex = new WWW (System.Uri.EscapeUriString (putanja));
						SetTimer ();
						while (!iconTex.isDone && !timerExpired) {
							yield return new WaitForEndOfFrame ();
						}

						// An app is added only when its icon arrived, so the list can hold fewer
						// apps than the XML names.
						if (iconTex.error==null && iconTex.isDone && !timerExpired && iconTex.texture!=null) {
							AppForPromotion.appIcon = iconTex.texture;
							ListGamesOfferWall.Add (AppForPromotion);
						}
					}
				}
				offerwallInitialized = true;
				Debug.Log ("ListGamesOfferWall " + ListGamesOfferWall.Count);
				hasData = true;
			} else {
				Debug.Log ("Lokalna podesavanja".Colored (Colors.red) + www.error);
				// A failed or timed-out download still marks the offer wall as initialized, with
				// hasData false, so the attempt counts as finished.
				offerwallInitialized = true;
				hasData = false;
			}
		} else {
			Debug.Log ("Nema net".Colored (Colors.red));
			offerwallInitialized = true;
			hasData = false;
		}
	}

	/// <summary>
	/// Expects one appStart and one appExit node under the root. If either link contains
	/// applicationID, no interstitial is stored. Otherwise both images download in turn and each is
	/// added only on success, so ListGamesInterstitial ends with zero, one or two entries while
	/// hasDataInterstitial is still set true.
	/// </summary>
	private IEnumerator GetDataForCrossPromotionInterstitial(){
		if (internetOn) {
			WWW www = new WWW ("http://www.promo-host.example/content/CrossPromotionUnity/Android/interstitial.xml");
			SetTimer ();
			while (www.isDone == false && !timerExpired) {
				yield return new WaitForEndOfFrame ();
			}

			if (www.error == null && www.isDone && !timerExpired) {
				workAsset = www.text;
				XmlDocument xml = new XmlDocument ();
				xml.XmlResolver = null;
				xml.LoadXml (workAsset);

				XmlNode appStartNode = xml.SelectSingleNode ("xml/appStart");
				XmlNode appExitNode = xml.SelectSingleNode ("xml/appExit");
				if (appStartNode.SelectSingleNode ("link").InnerText.Contains (NailsGameManager.applicationID)) {
				
					hasDataInterstitial = false;
					interstitialInitialized = true;
				} else if (appExitNode.SelectSingleNode ("link").InnerText.Contains (NailsGameManager.applicationID)) {
					hasDataInterstitial = false;
					interstitialInitialized = true;
				} else {

					GameInterstitial appStartInterstitial = new GameInterstitial ();
					appStartInterstitial.appLink = appStartNode.SelectSingleNode ("link").InnerText;
					string putanjaStartInterstitial = "http://www.promo-host.example/content/CrossPromotionUnity/Android/interstitial/Landscape/" + appStartNode.SelectSingleNode ("interstitial").InnerText + ".png";
					WWW interstitialTexStart = new WWW (System.Uri.EscapeUriString (putanjaStartInterstitial));
					SetTimer ();
					while (!interstitialTexStart.isDone && !timerExpired) {
						yield return new WaitForEndOfFrame ();
					}
					if (interstitialTexStart.error==null && interstitialTexStart.isDone && !timerExpired && interstitialTexStart.texture!=null) {
						appStartInterstitial.appInterstitial = interstitialTexStart.texture;
						// The start entry is added before the exit entry, so with both images
						// present index 0 is start and index 1 is exit, as the Initialize methods
						// read them.
						ListGamesInterstitial.Add (appStartInterstitial);
					}
					GameInterstitial appExitInterstitial = new GameInterstitial ();
					appExitInterstitial.appLink = appExitNode.SelectSingleNode ("link").InnerText;
					string putanjaExitInterstitial = "http://www.promo-host.example/content/CrossPromotionUnity/Android/interstitial/Landscape/" + appExitNode.SelectSingleNode ("interstitial").InnerText + ".png";
					WWW interstitialTexExit = new WWW (System.Uri.EscapeUriString (putanjaExitInterstitial));
					SetTimer ();
					while (!interstitialTexExit.isDone && !timerExpired) {
						yield return new WaitForEndOfFrame ();
					}
					if (interstitialTexExit.error==null && interstitialTexExit.isDone && !timerExpired  && interstitialTexExit.texture!=null) {
						appExitInterstitial.appInterstitial = interstitialTexExit.texture;
						ListGamesInterstitial.Add (appExitInterstitial);
					}

					interstitialInitialized = true;
					hasDataInterstitial = true;
				}
			} else {
				hasDataInterstitial = false;
				interstitialInitialized = true;
			}
		} else {
			hasDataInterstitial = false;
			interstitialInitialized = true;
		}

	}


	/// <summary>
	/// Fills the i-th child of the ScrollView under obj for each offer-wall entry: child 1's
	/// RawImage gets the icon, child 2's Text the name, and the child's OfferWallLink the link. The
	/// ScrollView needs at least as many children as there are entries, and nothing changes when
	/// hasData is false.
	/// </summary>
	public void InitializeOfferWall(Transform obj)
	{
		if (hasData == true) {
		
			for (int i = 0; i < ListGamesOfferWall.Count; i++) {
			
				Debug.Log ("Ima " + obj.Find ("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").transform.GetChild (i).GetChild(1).name);
				obj.Find ("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").transform.GetChild (i).GetChild(1).GetComponent<RawImage> ().texture = ListGamesOfferWall [i].appIcon;
				obj.Find ("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").transform.GetChild (i).GetChild(2).GetComponent<Text> ().text = ListGamesOfferWall [i].appName;
			
				obj.Find ("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").transform.GetChild (i).GetComponent<OfferWallLink> ().appLink = ListGamesOfferWall [i].appLink;
			}
		}
	}

	/// <summary>
	/// Covers three cases. With both images downloaded it uses entry 0. With data but fewer than
	/// two images it falls back to the startInterstitial and startInterstitialLink fields on the
	/// picture's InterstitialLink. With no data it picks a random built-in pair. Random.Range with
	/// ints excludes the upper bound, so three textures give index 0, 1 or 2.
	/// </summary>
	public void InitializeStartInterstitial(){
		if (hasDataInterstitial == true) {
			if (ListGamesInterstitial.Count == 2) {
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = ListGamesInterstitial [0].appInterstitial;
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = ListGamesInterstitial [0].appLink;
			} else {
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().startInterstitial;
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().startInterstitialLink;
			}
		}
		else
		{
			int randomIndex = UnityEngine.Random.Range(0,startInterstitials.Length);
			GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = startInterstitials[randomIndex];
			GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = startAppLinks[randomIndex];
		}
	}

	/// <summary>
	/// Mirrors InitializeStartInterstitial using entry 1 and the exit fields; the no-data path
	/// still draws from startInterstitials and startAppLinks.
	/// </summary>
	public void InitializeExitInterstitial(){
		if (hasDataInterstitial == true) {
			if (ListGamesInterstitial.Count == 2) {
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = ListGamesInterstitial [1].appInterstitial;
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = ListGamesInterstitial [1].appLink;
			} else {
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().exitInterstitial;
				GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().exitInterstitialLink;
			}
		}
		else
		{
			int randomIndex = UnityEngine.Random.Range(0,startInterstitials.Length);
			GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage> ().texture = startInterstitials[randomIndex];
			GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink> ().appLink = startAppLinks[randomIndex];
		}
	}
}
