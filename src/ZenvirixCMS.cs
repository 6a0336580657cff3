/*
 * Connects the game to a native Android layer for ads, permissions, loading screens and server
 * values. Each outgoing call gets the current Unity activity through AndroidJavaClass and invokes
 * a Java method of the same name with string arguments. Any exception from that call is logged and
 * swallowed. Incoming callbacks take one string, often several fields joined by '#'. They record
 * the result in public static flags for banner, interstitial and permission state, or forward it
 * to scene objects looked up by name, chosen by the name of the loaded scene. The object renames
 * itself after its class and survives scene loads, and Instance finds it lazily, so both the
 * receiver and the static state persist from scene to scene.
 */
using UnityEngine;
using System;

public class ZenvirixCMS : MonoBehaviour {

	// Uzimanje ID-jeva iz UnitySetup-a na startu Interstitial-a da bi se prikazao, znaci pre nego se ucitaju svi reklamni unit/ID-jevi
	public static int START_INTERSTITIAL_ID = (-1);

	// Option i field za server
	private string optionID;
	/// <summary>
	/// Set only by SetFieldIDByButton, as optionID is set only by SetOptionIDByButton. Both stay
	/// null until those are called, and GetValueFromServerByButton depends on them.
	/// </summary>
	private string fieldID;

	// Da se mogu prikazati banneri, interstitiali i stIntersticiali iz CMS-a.
	public static bool CMSinitialized = false;

	private static ZenvirixCMS instance = null;

	// Da se ispita da li je banerska reklama spremna da se prikaze
	public static bool bannerReady = false, bannerVisible = false;

	// Da se ispita da li je startInterstitial reklama prikazana i da ne bi opet trebalo da se prikazuje na sledecu primenu aplikacije
	public static bool startInterstitialShown = false;

	// Visina banera
	public static float bannerHeight = 0f;

	// Da se ispita da li je upravo trazena dozvola
	public static bool permissionCheck = false;

	// Da se ispita da li su dozvole odobrene
	public static bool cameraGranted = false;
	public static bool storageGranted = false;

	/// <summary>
	/// Set true by OnStartInterstirialShown and false by OnStartInterstirialClosed.
	/// startInterstitialShown, in contrast, stays true once set, because nothing in this class
	/// clears it.
	/// </summary>
	public static bool startInterstitialVisible = false;

	public static bool canShowInterstitial = false;
	/// <summary>
	/// Written only by SetStartInterstitialAvailability.
	/// </summary>
	public static bool startInterstitialReady = false;

	/// <summary>
	/// Tracks only ID 6. ShowInterstitial(6) clears it, and it is set again by an
	/// InterstitialStatus reply for ID "6" or by a failed native call.
	/// </summary>
	public static bool interstitialResponded = false;

	/// <summary>
	/// An instance field, unlike the static flags. Only HandleOnAdLoaded sets it, and nothing here
	/// clears it.
	/// </summary>
	public bool adLoaded = false;
	public static ZenvirixCMS Instance{ 
		get {
			// Lazily resolved by a scene search, so this stays null until a ZenvirixCMS object
			// exists in a loaded scene.
			if (instance == null)
				instance = FindObjectOfType (typeof(ZenvirixCMS)) as ZenvirixCMS;
			return instance;
		}
	}

	void Awake()
	{		
		// Renames the object to "ZenvirixCMS" so lookups by name find it whatever it was called in
		// the scene. DontDestroyOnLoad then keeps this one object alive across scene loads,
		// together with the callbacks that feed the static flags.
		gameObject.name = GetType().Name;
		DontDestroyOnLoad (gameObject);
	}

	void Start () {
	}


	/// <summary>
	/// Expects "STATUS#TYPE". For example, "DENIED#STORAGE" sets storageGranted to false and clears
	/// takingScreenShot on the SceneManager object if one exists. Unknown statuses or types change
	/// nothing except permissionCheck. A message without '#' throws IndexOutOfRangeException at
	/// msgSplit[1].
	/// </summary>
	public void OnPermissionStatus(string message) {
		// Split the message and check what permission is in question and what is status of it
		var msgSplit = message.Split ('#');
		var permissionStatus = msgSplit [0];
		var permissionType = msgSplit [1];

		// Not checking permissions anymore
		permissionCheck = false;

		if (permissionStatus == "GRANTED") {
			switch (permissionType) {
			case "CAMERA":
				cameraGranted = true;
				break;
			case "STORAGE":
				storageGranted = true;
				break;
			}
		} else if (permissionStatus == "DENIED") {
			switch (permissionType) {
			case "CAMERA":
				cameraGranted = false;
				break;
			case "STORAGE":
				// The null check skips the reset in scenes that have no object named SceneManager.
				if(GameObject.Find ("SceneManager") != null) {
					GameObject.Find ("SceneManager").GetComponent<SceneManager>().takingScreenShot = false;
				}
					
				storageGranted = false;
				break;
			}
		}
	}

	/// <summary>
	/// Reacts only to the exact strings "Avaliable" and "Unavaliable". Banner ID 1 is shown only
	/// when ads are not removed and the loaded scene is MainScene or WaitingRoom. Unavailability
	/// always hides the banner, which also clears bannerVisible.
	/// </summary>
	private void OnBannerAvailability(string message) {
		switch (message) {
			case "Avaliable": 
			if (!(NailsGameManager.removeAds)) {
				if (Application.loadedLevelName == "MainScene" || Application.loadedLevelName == "WaitingRoom") {
					ShowBanner (1);
				}
			}
					break;

			case "Unavaliable":	
					HideBanner();
					break;

			default:
						Debug.Log("UKNOWN MESSAGE !");
						break;
				
		}
	}

	// Showing startInterstitial
	public void OnStartInterstirialShown(string s) {
		startInterstitialVisible = true;
		startInterstitialShown = true;
	}

	// Showing startInterstitial
	public void OnStartInterstirialClosed(string s) {
		startInterstitialVisible = false;
	}

	/// <summary>
	/// Only logs the outcome; CMSinitialized is not changed here.
	/// </summary>
	private void OnCMSReady(string msg) {
		switch (msg) {
		case "true":
			Debug.Log("CMS je inicijalizovan :)");
			break;

		case "false":
			Debug.Log("Doslo je do greske, CMS jos uvek nije inicijalizovan!");
			break;

		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");
			break;
		}

	}
		
	private void ShowMessage(string msg) {
		Debug.Log ("showMessage " + msg);
	}

	/// <summary>
	/// Expects "VALUE#OPTION#FIELD". Only option "10" with field "83" is logged as a read value;
	/// any other pair logs an error. A message with fewer than three parts throws
	/// IndexOutOfRangeException.
	/// </summary>
	private void ReturnedValueFromServer(string msg) {

		var msgSplit = msg.Split ('#');

		var value = msgSplit [0];
		var option_ID = msgSplit [1];
		var field_ID = msgSplit [2];

		switch (option_ID) {

		case "10":
			switch (field_ID) {

			case "83":
				Debug.Log("Procitana vrednost sa servera je: " + value + " , za optionID: " + option_ID + " , za fieldID: " + field_ID);
				break;
			default:
				Debug.Log("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
				break;
			}	
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
			break;
		}

	}

	void OnBannerShown (string s) {

		bannerVisible = true;
		// Text that is not a number throws FormatException here, after bannerVisible has already
		// been set to true, so bannerHeight keeps its previous value.
		bannerHeight = float.Parse (s);

		if(Application.loadedLevelName == "MainScene" || Application.loadedLevelName == "WaitingRoom") {
			bannerHeight = float.Parse (s);
		}

	}
		
	/// <summary>
	/// Only flips bannerReady. Showing the banner is handled separately by OnBannerAvailability.
	/// </summary>
	void BannerStatus(string message) {
		switch (message) {
		case "Ready":
			Debug.Log ("BANNER READY");
			bannerReady = true;
			break;

		case "NotReady":
			Debug.Log("BANNER UNAVAILABLE");
			bannerReady = false;
			break;

		default:
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
			break;
		}
	}


	// SDKs for Video ADs and Interstitial ADs will be here:
	void VideoRewardStatus(string fullMessage){
		// Expects "MESSAGE#ID". "NotReady" and "Reward" call the controller on the Canvas object
		// that matches the scene: NailPaintController in NailPaintLevel or FeetNailPaintLevel, and
		// WaitingRoomController in WaitingRoom. In other scenes these messages are only logged.
		var msgSplit = fullMessage.Split ('#');

		var message = msgSplit[0];
		var ID = msgSplit[1];

		switch (message) {
		case "Ready":
			Debug.Log("VIDEO IS READY");
			break;
		case "NotReady":
			Debug.Log("VIDEO IS NOT READY");
			if (Application.loadedLevelName == "NailPaintLevel" || Application.loadedLevelName == "FeetNailPaintLevel") {
				// A Canvas object with this component must exist in these scenes; otherwise this
				// line throws.
				GameObject.Find ("Canvas").GetComponent<NailPaintController> ().WatchVideoFailed ();
			}
			if (Application.loadedLevelName == "WaitingRoom") {
				GameObject.Find ("Canvas").GetComponent<WaitingRoomController> ().UnlockItemOnVideoFailed ();
			}
			break;
		case "Started":
			Debug.Log("VIDEO AD STARTED");
			break;
		case "Ended":
			Debug.Log("VIDEO AD ENDED");
			break;
		case "Reward":
			Debug.Log("Dobio si nagradu od XXX coin-a");
					if (Application.loadedLevelName == "NailPaintLevel" || Application.loadedLevelName == "FeetNailPaintLevel") {
						GameObject.Find ("Canvas").GetComponent<NailPaintController> ().WatchVideoRewarded ();
					} else if (Application.loadedLevelName == "WaitingRoom") {
						GameObject.Find ("Canvas").GetComponent<WaitingRoomController> ().UnlockItemOnVideoReward ();
					}
			break;

		default:
			Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + ID);
			break;
		}
		// Stored for every message, including unknown ones, after the scene handlers above have
		// run.
		NailsGameManager.videoRewardStatus = message;
	}


	/// <summary>
	/// Only logs the reply; no flag changes for any ID.
	/// </summary>
	void ADstatus(string fullMessage){
		var msgSplit = fullMessage.Split ('#');

		var message = msgSplit[0];
		var ID = msgSplit[1];

		switch (message) {
		case "Ready":
			Debug.Log("AD WITH ID: " + ID + " IS READY");
			break;
		case "NotReady":
			Debug.Log("AD WITH ID: " + ID + " IS NOT READY");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
			break;
		}
	}


		void InterstitialStatus(string fullMessage){
		var msgSplit = fullMessage.Split ('#');

		var message = msgSplit[0];
		var ID = msgSplit[1];

		// Pairs with ShowInterstitial(6). Any reply for ID "6", whatever its message, marks the
		// interstitial as answered.
		if (ID == "6") {
			interstitialResponded = true;
		}

		switch (message) {
		case "Ready":
			// NailsGameManager.interstitialReady is shared by all IDs, so the most recent reply
			// for any ID decides its value. An unknown message counts as not ready.
			NailsGameManager.interstitialReady = true;
			Debug.Log ("INTERSTITIAL/VIDEO WITH ID: " + ID + " IS READY");
			break;
		case "NotReady":
			NailsGameManager.interstitialReady = false;
			Debug.Log ("INTERSTITIAL/VIDEO WITH ID: " + ID + " NOT READY");
			// A NotReady reply for ID "3" quits the application immediately.
			if (ID == "3") {
				Application.Quit ();
			}
			break;
		default:
			NailsGameManager.interstitialReady = false;
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;
		}
	}

	void StickeeStatus(string fullMessage){
		var msgSplit = fullMessage.Split ('#');

		var message = msgSplit[0];
		var ID = msgSplit[1];

		switch (message) {
		case "Ready":
			Debug.Log("Stickee WITH ID: " + ID + " IS READY");
			break;
		case "NotReady":
			Debug.Log("Stickee WITH ID: " + ID + " NOT READY");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;
		}
	}

	void CurrentTime(string date){
		Debug.Log ("Trenutno vreme na serveru je: " + date);
	}
	// End of SDKs

	public void IsBannerAvailable(int ID){
		// Every outgoing call follows this pattern. It gets the UnityPlayer class, reads its
		// static currentActivity, and calls the Java method with the given name, passing the ID as
		// a string. The using blocks dispose both Java references. Any exception, for example when
		// not running on Android, is only logged, and nothing is returned to the caller.
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("IsBannerAvailable", ID.ToString ());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void ShowBanner(int ID){
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowBanner", ID.ToString ());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void HideBanner() {
		// Cleared before the native call, so it reads false even when the call fails.
		bannerVisible = false;
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("HideBanner");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void IsInterstitialAvailable(int ID){
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("IsInterstitialAvailable", ID.ToString ());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void ShowInterstitial(int ID) {
		// Cleared before calling out so that a later InterstitialStatus reply for ID "6" can set
		// it again. The catch sets it back so it does not stay false when the call itself failed.
		if (ID == 6) {
			interstitialResponded = false;
		}
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowInterstitial", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
			interstitialResponded = true;
		}
	}

	public void ShowStartInterstitial(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowStartInterstitial", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void ShowExitInterstitial(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowExitInterstitial", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void IsVideoRewardAvailable(int ID){
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("IsVideoRewardAvailable", ID.ToString ());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void ShowVideoReward(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowVideoReward", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void ShowStickeeAds(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("ShowStickeeAds", ID.ToString());
				}	
			}
			// Logged only when the native call did not throw.
			Debug.Log("NAIL SHOW STICKEE!");
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void IsStickeeAdsAvailable(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("IsStickeeAdsAvailable", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void HideStickeeAds(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("HideStickeeAds", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void GetCurrentTimeFromServer() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("GetCurrentTimeFromServer");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}
	/**
	 * For testing
	 */
	public void GetValueFromServer(int serverOptionID, int serverFieldID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}
	/**
	 * For testing
	 */
	public void GetValueFromServerByButton() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					// Uses the strings stored by SetOptionIDByButton and SetFieldIDByButton. If
					// either was never set, ToString on null throws, and the catch logs the
					// generic Android error.
					activityObject.Call ("getValueFromServer", optionID.ToString(), fieldID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}
	/**
	 * For testing
	 */
	public void SetOptionIDByButton(int option_ID) {
		optionID = option_ID.ToString();
	}
	/**
	 * For testing
	 */
	public void SetFieldIDByButton(int field_ID) {
		fieldID = field_ID.ToString();
	}

	public void IsADreadyForActionForID(int ID) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("IsADreadyForActionForID", ID.ToString());
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}

	}

	public void CheckForPermission(string permission) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("CheckPermission", permission);
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}

	}

	public void CheckAndRequestPermission(string permission) {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("CheckAndRequestPermission", permission);
				}	
			}
			// Set only after the native call went through. OnPermissionStatus clears it again.
			permissionCheck = true;
		} catch {
			Debug.Log ("Error Contacting Android!");
		}

	}

	public void CMSLoadingStarted() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("CMSLoadingStarted");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void CMSLoadingHidden() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("CMSLoadingHidden");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void HideFakeLoadingCallback(string message) {
		// Ignores the message text and hands off to the FakeLoading singleton.
		FakeLoading.Instance.SetShowFakeLoading ();
	}

	public void SetStartInterstitialAvailability(string message) {
		// Positive text stores the ID and marks it ready; for example, "4" gives
		// START_INTERSTITIAL_ID 4. "0" or "-1" only clears the ready flag and keeps the previous
		// ID. Non-numeric text throws FormatException.
		if ((int.Parse (message)) > 0) {
			START_INTERSTITIAL_ID = int.Parse (message);
			startInterstitialReady = true;
		} else {
			startInterstitialReady = false;
		}
	}

	public void StartInterstitialBeforeSplashFinished() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("StartInterstitialBeforeSplashFinished");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void HandleOnAdLoaded(string message) {
		// Overwrites START_INTERSTITIAL_ID with the loaded ad's ID. Both the loaded and the failed
		// path speed up StartInterstitialIntro, so it is sped up either way. Only HandleOnAdClosed
		// starts fake loading and the splash.
		START_INTERSTITIAL_ID = int.Parse (message);
		adLoaded = true;
		StartInterstitialIntro.Instance.SpeedUp ();
	}

	public void HandleOnAdFailedToLoad(string message) {
		StartInterstitialIntro.Instance.SpeedUp ();
	}

	public void HandleOnAdClosed(string message) {
		StartInterstitialIntro.Instance.EnableFakeLoadingAndLoadSplash ();
	}

	public void AppStartFinished() {
		try {
			using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (var activityObject = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activityObject.Call ("AppStartFinished");
				}	
			}
		} catch {
			Debug.Log ("Error Contacting Android!");
		}
	}

	public void DisableLog() {
		// Turns off the shared Unity logger, so every later Debug.Log is dropped, including the
		// error lines in this class.
		Debug.logger.logEnabled = false;
	}


}
