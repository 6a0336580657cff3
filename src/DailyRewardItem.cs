/*
 * Awake grants one item per new day: it compares today's date with the time saved under VremeQuit,
 * unlocks the first matching sticker, pattern or nail shape, shows it, and hides the native ad.
 * Collect and TakeReward run moneyCounter, which counts the reward toward a cap of ten, saves
 * progress, plays the departing animation and reloads the ad. Each Awake also stores the current
 * time and reschedules an Android notification.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class DailyRewardItem : MonoBehaviour {

	public Image item; //prizeImage

	string enterDay;
	string enterMonth;
	string enterYear;

	string quitDay;
	string quitMonth;
	string quitYear;
	
	DateTime quitTime;
	public string lastPlayDate;
	public string timeQuitString;
	/// <summary>
	/// Shared across instances and saved as a string under nail_numberOfAwardedItems. Only
	/// moneyCounter increases it, and no item is offered once it reaches 10.
	/// </summary>
	public static int numberOfAwardedItems = 0;
	/// <summary>
	/// Keeps TakeReward from starting moneyCounter more than once per instance.
	/// </summary>
	bool rewardCompleted;

	public bool isVisible = false;

	void Awake()
	{
		DateTime nowTime = DateTime.Now;
		enterDay = nowTime.Day.ToString ();
		enterMonth = nowTime.Month.ToString ();
		enterYear = nowTime.Year.ToString ();
		
		if (PlayerPrefs.HasKey ("nail_numberOfAwardedItems")) {
			numberOfAwardedItems = int.Parse (PlayerPrefs.GetString ("nail_numberOfAwardedItems"));
		} else {
			numberOfAwardedItems = 0;
		}

		if (PlayerPrefs.HasKey ("VremeQuit")) {
			lastPlayDate = PlayerPrefs.GetString ("VremeQuit");
		
			quitTime = DateTime.Parse (lastPlayDate);
		
			quitDay = quitTime.Day.ToString ();
			quitMonth = quitTime.Month.ToString ();
			quitYear = quitTime.Year.ToString ();

			if (numberOfAwardedItems < 10) {
				// Passes only when enter year minus quit year is below one, the months match and
				// the day numbers differ. Quitting on the 3rd and entering on the 4th gives |4-3|
				// = 1 >= 0.9, while the same day gives 0 and no reward.
				if (int.Parse (enterYear) - int.Parse (quitYear) < 1 && int.Parse(enterMonth) - 
					int.Parse (quitMonth) == 0 && Mathf.Abs (int.Parse (enterDay) - int.Parse (quitDay)) >= 0.9f) {
					bool found = false;

					// Stickers are searched first, then patterns, then nail shapes. The first
					// entry with type 2 is set to type 0 and its sprite is shown, so at most one
					// item is granted per launch.
					for (int i = 0; i < NailsGameManager.stickerStates.Count; i++) {
						if (NailsGameManager.stickerStates [i].type == 2) {
							NailsGameManager.stickerStates [i].type = 0;
							item.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.stickers [i];
							found = true;
							Debug.Log ("sticker unlocked" + i);
							break;
						}
					}

					if (!found) {
						for (int i = 0; i < NailsGameManager.patternStates.Count; i++) {
							if (NailsGameManager.patternStates [i].type == 2) {
								NailsGameManager.patternStates [i].type = 0;
								item.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.patterns [i];
								found = true;
								break;
							}
						}
					}

					if (!found) {
						for (int i = 0; i < NailsGameManager.nailStates.Count; i++) {
						
							if (NailsGameManager.nailStates [i].type == 2) { 
								NailsGameManager.nailStates [i].type = 0;
								item.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.nailShapes [i];
								found = true;
								break;
							}
						}
					}
				
					if (found) {
						GameObject.Find ("DailyRewardItem").GetComponent<Animator> ().Play ("DailyRewardArrival");
						GameObject.Find ("Day1").GetComponent<Animator> ().Play ("DailyRewardDay");
						NailsGameManager.SaveProgress ();
						PlayerPrefs.Save ();
						isVisible = true;

						// Stops and hides the native ad while the reward is on screen;
						// moneyCounter enables and reloads it after collection.
						if (!NailsGameManager.removeAds) {
							Debug.Log ("REWARD ITEM CANCEL LOAD AD!");
							GameObject canvas = GameObject.Find ("Canvas");
							canvas.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().CancelLoading ();
							canvas.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = false;
							canvas.GetComponent<MenuManager> ().nativeAd.transform.GetChild (0).gameObject.SetActive (false);
						}
					}
				}
			}
			// The notification with id 11223310 is cancelled and set again. SetNottifications also
			// overwrites VremeQuit with the current time, so the next launch compares against this
			// launch.
			CancelNotiffications ();
			SetNottifications ();
		} else {
			SetNottifications ();
		} 
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnApplicationPause(bool pauseStatus)
	{ // Monitoring on minimize and maximize


		if (pauseStatus == true)  // app is minimized
		{
			PlayerPrefs.Save ();
		}

		else // app is again set to be maximized
		{
		}
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Save ();
	}

	public void Collect()
	{
		TakeReward ();
	}

	public void TakeReward()
	{
		if (!rewardCompleted) {
			StartCoroutine ("moneyCounter");

			rewardCompleted = true;
		}
	}

	public IEnumerator moneyCounter()
	{

		// The count and progress are saved before the 0.2 second wait, so the award is stored
		// before the departing animation plays.
		numberOfAwardedItems++;
		PlayerPrefs.SetString ("nail_numberOfAwardedItems", numberOfAwardedItems.ToString ());
		NailsGameManager.SaveProgress ();
		PlayerPrefs.Save ();

		yield return new WaitForSeconds (.2f);
		GameObject.Find ("DailyRewardItem").GetComponent<Animator> ().Play ("DailyRewardDeparting");

		if (!NailsGameManager.removeAds) {
			Debug.Log ("REWARD ITEM LOAD AD!");
			GameObject canvas = GameObject.Find ("Canvas");
			canvas.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = true;
			canvas.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();
		}
		isVisible = false;

	}

	/// <summary>
	/// Plays the same departing animation as collection but counts no reward.
	/// </summary>
	void HideAfterSixtDay()
	{
		GameObject.Find ("DailyRewardItem").GetComponent<Animator> ().Play ("DailyRewardDeparting");
	}

	public static void SetNottifications()
	{
		string stringTime = System.DateTime.Now.ToString();
		PlayerPrefs.SetString ("VremeQuit", stringTime);
		PlayerPrefs.Save ();

		using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity")) {
			// The message depends on whether ten items have been awarded. Both calls use the id
			// that CancelNotiffications cancels.
			if (numberOfAwardedItems < 10) {
				activity.Call ("SendNotification", new object[]{ "86400", "New item unlocked, enter now to get it!", 11223310 });
			} else {
				activity.Call ("SendNotification", new object[]{ "86400", "Your nails waits you!", 11223310 });
			}
		}
		Debug.Log ("Nottification set");
	}

	public static void CancelNotiffications()
	{		
		using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity")) {
			activity.Call ("CancelNotification", 11223310);
		}
	}
}
