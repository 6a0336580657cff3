/*
 * Handles Android in-app purchases by calling Java methods on the current Unity activity and
 * handling '#'-delimited result strings in OnInAppLoad, InAppBought and PriceForAllInApps.
 * Ownership lives in static status fields, where 0 means owned, and is mirrored in PlayerPrefs
 * keys that Awake reads back at startup. BuyInApp sets doingWork, and InAppBought or a failed call
 * clears it. Remove-ads and special-offer grants also switch on NailsGameManager.removeAds and
 * hide native ads through RemoveAds.
 */
using UnityEngine;

public class ZenvirixAndroidInApps : MonoBehaviour
{
	private static ZenvirixAndroidInApps instance = null;
	/// <summary>
	/// Falls back to FindObjectOfType when the getter is read before Awake has stored the instance.
	/// </summary>
	public static ZenvirixAndroidInApps Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
			}
			return instance;
		}
	}

	/// <summary>
	/// -30000 means not owned and 0 means owned; nothing in this class sets a status back to
	/// -30000.
	/// </summary>
	public static int removeAdsStatus = -30000;
	public static int unlockAllStatus = -30000;
	public static int specialOfferStatus = -30000;
	public static int costumizedSalonStatus = -30000;
	/// <summary>
	/// Set only by a RESTORE result; it is never saved to or loaded from PlayerPrefs.
	/// </summary>
	public static int restoreStatus = -30000;

	void Awake()
	{
		instance = this;
		transform.name = "ZenvirixAndroidInApps";
		Object.DontDestroyOnLoad(gameObject);
		if (PlayerPrefs.HasKey("nail_flags"))
		{
			string data = PlayerPrefs.GetString("nail_flags");
			if (data == "1")
			{
				NailsGameManager.removeAds = true;
				removeAdsStatus = 0;
			}
		}
		// This key is written with SetInt while the other three are written as the string "1", so
		// each must be read with its matching getter.
		if (PlayerPrefs.HasKey("nail_flags2"))
		{
			int data2 = PlayerPrefs.GetInt("nail_flags2");
			if (data2 == 1)
			{
				costumizedSalonStatus = 0;
			}
		}
		// A saved special offer turns on ad removal even when nail_flags is absent.
		if (PlayerPrefs.HasKey("nail_flags3"))
		{
			string data3 = PlayerPrefs.GetString("nail_flags3");
			if (data3 == "1")
			{
				unlockAllStatus = 0;
			}
		}
		if (PlayerPrefs.HasKey("nail_flags4"))
		{
			string data4 = PlayerPrefs.GetString("nail_flags4");
			if (data4 == "1")
			{
				specialOfferStatus = 0;
				NailsGameManager.removeAds = true;
			}
		}



	}
	public static bool canBuyInApp = false;
	public const string REMOVE_ADS = "remove_ads";
	public const string UNLOCK_ALL = "unlock_all_items";
	public const string SPECIAL_OFFER = "special_offer";
	public const string COSTUMIZE_SALON = "customized_salon";
	public const string RESTORE = "REST";


	public static string removeAdsPrice;
	public static string unlockAllPrice;
	public static string specialOfferPrice;
	public static string costumizedSalonPrice;

	public bool doingWork = false;

	/// <summary>
	/// Expects "msg#ID", for example "1#-1", which allows buying and reapplies saved ad removal; a
	/// message without '#' throws on split[1]. Nothing here sets canBuyInApp back to false.
	/// </summary>
	void OnInAppLoad(string fullsg)
	{
		string[] split = fullsg.Split('#');
		string msg = split[0];
		string ID = split[1];

		if (msg.Equals("1"))
		{
			canBuyInApp = true;
		}
		if (ID == "-1")
		{

			if (PlayerPrefs.HasKey("nail_flags"))
			{
				string data = PlayerPrefs.GetString("nail_flags");
				if (data == "1")
				{
					NailsGameManager.removeAds = true;

				}
			}
		}

	}

	/// <summary>
	/// Expects "ID#resultCode". Code "0" grants the item, "-1" only reapplies saved ad removal, and
	/// any other code changes nothing except clearing doingWork.
	/// </summary>
	void InAppBought(string message)
	{
		string[] split = message.Split('#');
		string ID = split[0];
		string resultCode = split[1];
		if (resultCode == "0")
		{
			switch (ID)
			{
				case REMOVE_ADS:
					NailsGameManager.removeAds = true;
					PlayerPrefs.SetString("nail_flags", "1");
					removeAdsStatus = 0;
					PlayerPrefs.Save();

					// The flag is saved before RemoveAds touches the scene and the activity.
					RemoveAds();
					break;
				case UNLOCK_ALL:
					PlayerPrefs.SetString("nail_flags3", "1");
					PlayerPrefs.Save();
					unlockAllStatus = 0;
					break;
				// Writing nail_flags as well means that on the next start Awake also marks
				// remove-ads as owned.
				case SPECIAL_OFFER:
					NailsGameManager.removeAds = true;

					RemoveAds();
					PlayerPrefs.SetString("nail_flags", "1");

					PlayerPrefs.SetString("nail_flags4", "1");
					specialOfferStatus = 0;
					PlayerPrefs.Save();
					break;
				case COSTUMIZE_SALON:
					PlayerPrefs.SetInt("nail_flags2",1);
					PlayerPrefs.Save();
					costumizedSalonStatus = 0;
					break;
				// Only records that a restore finished and grants nothing by itself.
				case RESTORE:
					restoreStatus = 0;
					break;
				default:
					Debug.Log("UNKNOWN IN APP ID");
					break;
			}
		}
		else if (resultCode == "-1")
		{
			if (PlayerPrefs.HasKey("nail_flags"))
			{
				string data = PlayerPrefs.GetString("nail_flags");
				if (data == "1")
				{
					NailsGameManager.removeAds = true;

				}
			}
		}

		// Cleared for every result code, matching the doingWork = true set in BuyInApp.
		doingWork = false;

	}

	/// <summary>
	/// Entries are separated by '!' and each is "ID#price#done", for example
	/// "remove_ads#0.99#true!unlock_all_items#1.99#false" stores both prices and marks only
	/// remove-ads owned. bool.Parse accepts "true" or "false" in any case; a malformed entry throws
	/// and skips the entries after it. Unknown IDs are ignored.
	/// </summary>
	void PriceForAllInApps(string fullmsg)
	{
		string[] split = fullmsg.Split('!');

		for (int i = 0; i < split.Length; i++)
		{
			string[] smallSplit = split[i].Split('#');
			string ID = smallSplit[0], price = smallSplit[1];
			bool done = bool.Parse(smallSplit[2]);
			switch (ID)
			{
				case REMOVE_ADS:
					removeAdsPrice = price;
					if (done == true)
					{
						removeAdsStatus = 0;
						NailsGameManager.removeAds = true;

						RemoveAds();
						PlayerPrefs.SetString("nail_flags", "1");
						PlayerPrefs.Save();
					}
					break;
				case UNLOCK_ALL:
					unlockAllPrice = price;
					if (done == true)
					{
						unlockAllStatus = 0;
						// Unlock-all and the special offer also convert items in the
						// NailsGameManager lists via RestoreUnlockedItems.
						RestoreUnlockedItems();
						PlayerPrefs.SetString("nail_flags3", "1");
						PlayerPrefs.Save();
					}
					break;
				case SPECIAL_OFFER:
					specialOfferPrice = price;
					if (done == true)
					{
						specialOfferStatus = 0;
						RestoreUnlockedItems();
						NailsGameManager.removeAds = true;
						RemoveAds();
						PlayerPrefs.SetString("nail_flags", "1");

						PlayerPrefs.SetString("nail_flags4", "1");
						specialOfferStatus = 0;

						PlayerPrefs.Save();
					}
					break;
				case COSTUMIZE_SALON:
					costumizedSalonPrice = price;
					if(done == true)
					{
						costumizedSalonStatus = 0;
						// No Save here; the Save after the loop covers it.
						PlayerPrefs.SetInt("nail_flags2",1);
					}
					break;
			}
		}
		PlayerPrefs.Save();


	}
	/// <summary>
	/// In each of the four NailsGameManager state lists, entries with type 3 are changed to type 0.
	/// Lists that are null or empty are skipped, and other types are left alone.
	/// </summary>
	public void RestoreUnlockedItems()
	{
		if (NailsGameManager.stickerStates != null)
		{
			if (NailsGameManager.stickerStates.Count > 0)
			{
				for (int i = 0; i < NailsGameManager.stickerStates.Count; i++)
				{
					if (NailsGameManager.stickerStates[i].type == 3)
					{
						NailsGameManager.stickerStates[i].type = 0;
					}
				}
			}
		}

		if (NailsGameManager.colorStates != null)
		{
			if (NailsGameManager.colorStates.Count > 0)
			{
				for (int i = 0; i < NailsGameManager.colorStates.Count; i++)
				{
					if (NailsGameManager.colorStates[i].type == 3)
					{
						NailsGameManager.colorStates[i].type = 0;
					}
				}
			}
		}
		if (NailsGameManager.patternStates != null)
		{
			if (NailsGameManager.patternStates.Count > 0)
			{
				for (int i = 0; i < NailsGameManager.patternStates.Count; i++)
				{
					if (NailsGameManager.patternStates[i].type == 3)
					{
						NailsGameManager.patternStates[i].type = 0;
					}
				}
			}
		}

		if (NailsGameManager.nailStates != null)
		{
			if (NailsGameManager.nailStates.Count > 0)
			{
				for (int i = 0; i < NailsGameManager.nailStates.Count; i++)
				{
					if (NailsGameManager.nailStates[i].type == 3)
					{

						NailsGameManager.nailStates[i].type = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Both dialogs are shown through the MenuManager on the object named "Canvas".
	/// </summary>
	void CantBuyPopUp()
	{
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("InApp Currently Not Available");
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("This InApp purchase is not available at this moment. Thank you for understanding.");
	}
	void CantRestorePopUp()
	{
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("Restore Currently Not Available");
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("Restore is not available at this moment. Thank you for understanding.");
	}

	/// <summary>
	/// doingWork stays true until InAppBought answers; it is cleared here only when the call fails
	/// or buying is not allowed. canBuyInApp is false until OnInAppLoad receives "1", so before
	/// that only the popup appears.
	/// </summary>
	public void BuyInApp(string ID)
	{
		doingWork = true;
		if (canBuyInApp == true)
		{
			try
			{
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						jo.Call("BuyInApp", ID);
					}
				}
			}
			catch
			{
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
				CantBuyPopUp();
				doingWork = false;
			}
		}
		else
		{
			CantBuyPopUp();
			Debug.Log("Can't buy in-app! " + ID);
			doingWork = false;
		}

	}
	/// <summary>
	/// Unlike BuyInApp, Restore neither checks canBuyInApp nor sets doingWork.
	/// </summary>
	public void Restore()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("RestoreInApps");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android - RestoreInApp! ");
			CantRestorePopUp();
		}
	}

	/// <summary>
	/// Hides and disables the menu's native ad, notifies the decorate-salon popup when the
	/// WaitingRoom scene is loaded, and then asks the activity to remove its own ads.
	/// </summary>
	private void RemoveAds()
	{
		if (GameObject.Find("Canvas").GetComponent<MenuManager>() != null)
		{
			if (GameObject.Find("Canvas").GetComponent<MenuManager>().nativeAd != null)
			{
				GameObject nativeAdParent = GameObject.Find("Canvas").GetComponent<MenuManager>().nativeAd;
				// Stop refreshes.
				nativeAdParent.GetComponent<FacebookNativeAd>().CancelLoading();
				nativeAdParent.GetComponent<FacebookNativeAd>().enabled = false;

				// Remove the ad from view.
				nativeAdParent.SetActive(false);
			}
		}

		if (Application.loadedLevelName == "WaitingRoom")
		{
			GameObject.Find("Canvas").GetComponent<WaitingRoomController>().decorateSalonPopup.GetComponent<NativeAdsScrollManager>().OnRemoveAds();
		}
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("RemoveAds");
				}
			}
		}
		catch
		{
			// A failed Android call is only logged, so the local grant and saved flags still
			// stand.
			Debug.Log("Error Contacting Android - RemoveAds! ");
		}
	}




}
