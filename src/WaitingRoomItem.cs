/*
 * Represents one selectable decoration in the salon popup. Its unlocked flag comes from the
 * purchase status, a saved PlayerPrefs flag or defaultUnlocked. Clicking an unlocked item paints
 * its sprite onto the room's target images, records its index in the controller's roomConfig and
 * closes the popup. Clicking a locked one starts the in-app purchase, waits until the purchase
 * call stops working, and unlocks every item in the holder if the status has become 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


// handles a single instance of a waiting room item
// all waiting room items bare the same script
// every object has this public values
public class WaitingRoomItem : MonoBehaviour {

	public bool unlocked;
	public Sprite itemSprite;
	public GameObject lockIcon;

	/// <summary>
	/// Images that receive itemSprite; targets at odd positions are mirrored unless doNotRotate is
	/// set.
	/// </summary>
	public GameObject[] targetObjectSprite; // roomPatterns
	public Image itemImage;
	/// <summary>
	/// Selects the roomConfig slot: below 4 is slot 0, 4–13 slot 1, above 13 slot 2.
	/// </summary>
	public int index = -1; // -1 default


	public bool doReverseSymetry;
	public bool doNotRotate;
	public bool defaultUnlocked;

	public WaitingRoomController waitingRoomController;

	/// <summary>
	/// Unlock order: a purchase status of 0 unlocks; otherwise a nail_flags2 value of 1 does;
	/// otherwise the item is locked. defaultUnlocked overrides all of these.
	/// </summary>
	void Awake () 
	{
		if(ZenvirixAndroidInApps.costumizedSalonStatus == 0)
		{
			unlocked = true;
		}
		else
		{
			if(PlayerPrefs.HasKey("nail_flags2") == true)
			{
				if(PlayerPrefs.GetInt("nail_flags2") == 1)
				{
					unlocked = true;
				}
				else
				{
					unlocked = false;
				}
			}
			else
			{
				unlocked = false;
			}
		}
		if(defaultUnlocked == true)
		{
			unlocked = true;
		}
	}

	void Start()
	{
		if(unlocked == true)
		{
			lockIcon.SetActive(false);
		}
		else
		{
			lockIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Applies the sprite with no lock check or saving. Each rotation is reset to identity first so
	/// repeated calls do not stack. Odd-indexed targets are then turned 180° about Y, and also
	/// about Z when doReverseSymetry is set; e.g. with four targets, 1 and 3 are mirrored.
	/// </summary>
	public void DecorateWaitingRoom()
	{
		for(int i = 0; i < targetObjectSprite.Length; i++)
		{
			targetObjectSprite[i].GetComponent<Image>().overrideSprite = itemSprite;
			if(doNotRotate == false)
			{
				targetObjectSprite[i].GetComponent<RectTransform>().localRotation = Quaternion.identity;
				if(i % 2 != 0)
				{
					if(doReverseSymetry)
					{
						targetObjectSprite [i].GetComponent<RectTransform> ().Rotate (0, 180, 180);
					}
					else
					{
						targetObjectSprite [i].GetComponent<RectTransform> ().Rotate (0, 180, 0);
					}
				}
			}
		}
	}

	public void ItemClick()
	{
		if(unlocked == true)
		{
			for(int i = 0; i < targetObjectSprite.Length; i++)
			{
				targetObjectSprite[i].GetComponent<Image>().overrideSprite = itemSprite;
				if(doNotRotate == false)
				{
					targetObjectSprite[i].GetComponent<RectTransform>().localRotation = Quaternion.identity;
					if(i % 2 != 0)
					{
						if(doReverseSymetry)
						{
							targetObjectSprite [i].GetComponent<RectTransform> ().Rotate (0, 180, 180);
						}
						else
						{
							targetObjectSprite [i].GetComponent<RectTransform> ().Rotate (0, 180, 0);
						}
					}
				}
			}

			// E.g. index 9 goes to slot 1; SaveRoomConfig then persists all three slots before the
			// popup closes.
			if(index < 4)
			{
				waitingRoomController.roomConfig[0] = index;
			}
			else if(index > 3 && index < 14)
			{
				waitingRoomController.roomConfig[1] = index;
			}
			else if(index > 13)
			{
				waitingRoomController.roomConfig[2] = index;
			}

			waitingRoomController.SaveRoomConfig();
			waitingRoomController.CloseDecorateSalon();
		}
		else
		{
			SoundManager.Instance.Play_ButtonClick();
			// A purchase starts only when the status is not 0, and the coroutine waits for its
			// result.
			if(ZenvirixAndroidInApps.costumizedSalonStatus != 0)
			{
				ZenvirixAndroidInApps.Instance.BuyInApp("customized_salon");
				StartCoroutine(WaitForTransaction(3));
			}
		}
	}

	/// <summary>
	/// Polls every 0.1 s until doingWork is false. Then, for caller 3 with a status of 0, it
	/// unlocks every WaitingRoomItem in the holder, skipping children without one; nothing is saved
	/// here.
	/// </summary>
	IEnumerator WaitForTransaction(int callerIndex)
	{
		while (ZenvirixAndroidInApps.Instance.doingWork) 
		{
			yield return new WaitForSeconds(0.1f);
		} 
		if(callerIndex == 3 && ZenvirixAndroidInApps.costumizedSalonStatus == 0)
		{
			SoundManager.Instance.Play_UnlockedItems();
			for(int i = 0; i < waitingRoomController.decorateSalonItemsHolder.transform.childCount; i++)
			{
				WaitingRoomItem wri = waitingRoomController.decorateSalonItemsHolder.transform.GetChild(i).gameObject.GetComponent<WaitingRoomItem>();
				if(wri != null)
				{
					wri.unlocked = true;
					wri.lockIcon.SetActive(false);
				}
			}
			
		}
	}
}
