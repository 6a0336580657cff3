/*
 * Drives the salon waiting-room screen. On Awake it reads tutorial and decoration state from
 * PlayerPrefs and checks whether the current cycle is finished. If not, it rebuilds the customers
 * from NailsGameManager.customers; if so, it advances the cycle, and at every fifth cycle boundary
 * it sends the player to a mini-game scene and grants a locked item on return. One randomly chosen
 * customer calls for attention after a delay, through a coroutine that the popup, Escape and back
 * button stop or restart via cor and stopAnimationDelay. Decoration choices live in roomConfig,
 * are saved as a '#'-joined string and are reapplied in Start through WaitingRoomItem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class WaitingRoomController : MonoBehaviour
{

	/// <summary>
	/// Prefabs a new customer is drawn from; SetUpCustomers picks Random.Range(0, 3), so at least
	/// three entries are needed, and the chosen position is saved as prefabIndex so a rebuild
	/// reuses it.
	/// </summary>
	public GameObject[] customerPrefabs;	
	/// <summary>
	/// Slot parents indexed by each customer's index; customers in slots above 2 are rotated 180°
	/// about Y after parenting.
	/// </summary>
	public RectTransform[] custumerPositions;
	/// <summary>
	/// Live customer components by slot index, filled by SetUpCustomers; entries stay null for
	/// empty or departed slots, which is why loops here null-check.
	/// </summary>
	public CustomerController[] customers;	
	public Animator waitingRoomAnimator;
	public Text calendarFrontDate;
	public GameObject calendarFrontDateHolder;
	public Text calendarBackDate;
	public GameObject decorateSalonPopup;
	public GameObject transitionImage;
	public GameObject rewardMenu;
	public Image rewardItem;
	public GameObject rewardItemHolder;
	/// <summary>
	/// Set true by ShowReward so Escape also plays the reward panel's departing animation.
	/// </summary>
	bool rewardIsOpen;

	/// <summary>
	/// Handle of the latest WaitAndPlay coroutine, kept so StopWaitAndPlay can cancel it.
	/// </summary>
	Coroutine cor;
	/// <summary>
	/// When true, a WaitAndPlay that finishes its wait shows nothing; set by StopWaitAndPlay and
	/// cleared by CloseDecorateSalon.
	/// </summary>
	bool stopAnimationDelay;

	/// <summary>
	/// Last customer that played the call-for-attention animation; CloseDecorateSalon restarts the
	/// delay on it.
	/// </summary>
	GameObject targetCustomer;
	public GameObject buttonBack;
	public GameObject buttonShop;

	public GameObject decorateSalonItemsHolder;
	public WaitingRoomItem[] costumizationItems;

	public bool salonItemsUnlocked = true;
	/// <summary>
	/// Chosen item index per decoration group: slot 0 for item indices 0–3, slot 1 for 4–13, slot 2
	/// for 14 and above; -1 matches no item in Start, so nothing is applied.
	/// </summary>
	public int[] roomConfig = { -1, -1, -1 };
	/// <summary>
	/// Child position in decorateSalonItemsHolder of the item being unlocked by a rewarded video;
	/// -1 when none.
	/// </summary>
	public int decorateItemIndex = -1;

	void Awake () 
	{
		if(PlayerPrefs.HasKey("nail_ret"))
		{
			PlayerPrefs.SetInt("nail_ret", 0);
		}

		bool isTutorialPlayed = false;
		if(PlayerPrefs.HasKey("nails_tut"))
		{
			isTutorialPlayed = true;
		}

		// Tutorial mode is forced on for cycle 0, then forced off whenever the nails_tut key
		// exists, so the key wins even on cycle 0; for other cycles without the key the flag keeps
		// its previous value.
		if(NailsGameManager.cycle == 0)
		{
			NailsGameManager.isTutorial = true;
		}

		if(isTutorialPlayed == true)
		{
			NailsGameManager.isTutorial = false;
		}
		
		// Runs before Start, so the calendar and the customers or the cycle change are set up
		// before the saved decoration is applied.
		CheckForEndOfCycle();

		// Expects the format written by SaveRoomConfig, e.g. "2#7#15" gives roomConfig {2, 7, 15};
		// roomConfig has three slots, so the string must have at most three parts, each parsing as
		// an int.
		if(PlayerPrefs.HasKey("_RoomConfig"))
		{
			string[] splitRoomConfig = PlayerPrefs.GetString("_RoomConfig").Split('#');
			for(int i = 0; i < splitRoomConfig.Length; i++)
			{
				roomConfig[i] = int.Parse(splitRoomConfig[i]);
			}
		}
	}

	public void UnlockItemOnVideoReward()
	{
		// decorateItemIndex is used as a child position in the holder, so it must point at a valid
		// child before the rewarded video reports success.
		WaitingRoomItem wri = decorateSalonItemsHolder.transform.GetChild(decorateItemIndex).gameObject.GetComponent<WaitingRoomItem>();
		wri.unlocked = true;
		wri.lockIcon.SetActive(false);
		SoundManager.Instance.Play_UnlockedItems();
		// Marks the item unlocked in saved progress; SaveProgress persists it.
		NailsGameManager.waitingRoomIntems [decorateItemIndex] = 0;
		NailsGameManager.SaveProgress();
	}

	public void UnlockItemOnVideoFailed()
	{
		// Clears the pending item so a later reward cannot unlock it.
		decorateItemIndex = -1;
		GetComponent<MenuManager>().ShowMessage("Video currently unavailable. Please try again later");
	}

	public void SaveRoomConfig()
	{
		string cfgString = string.Empty;
		// Joined in slot order so Awake can split it back; e.g. {-1, 5, -1} becomes "-1#5#-1".
		cfgString = roomConfig[0].ToString() + "#" + roomConfig[1].ToString() + "#" + roomConfig[2].ToString();
		PlayerPrefs.SetString("_RoomConfig", cfgString);
		PlayerPrefs.Save();
	}

	// Use this for initialization
	void Start () 
	{
		// The banner is requested only when ads are not removed and it is not already showing.
		if (!NailsGameManager.removeAds) 
		{
			if(!ZenvirixCMS.bannerVisible)
			{
				ZenvirixCMS.Instance.ShowBanner(1);
			}
			else
			{
				print("Unity BANNER VISIBLE!");
			}
			
		}
		transitionImage.SetActive(true);
		// Plays the closing transition on entry; WaitAndLoadScene plays the opening one on exit.
		transitionImage.GetComponent<Animator>().Play("TransitionClose");
		if (NailsGameManager.removeAds == false && PlayerPrefs.GetInt ("nail_ret") == 1) 
		{
			if(!NailsGameManager.removeAds)
			{
				ZenvirixCMS.Instance.ShowStickeeAds(5);
			}
			PlayerPrefs.SetInt ("nail_ret", 0);
		}

		// With ads removed, the back and shop buttons are moved up by 139 units.
		if (NailsGameManager.removeAds == true) 
		{
			buttonBack.GetComponent<RectTransform> ().anchoredPosition += new Vector2 (0, 139);
			buttonShop.GetComponent<RectTransform> ().anchoredPosition += new Vector2 (0, 139);
		}

		// The popup is active only while the saved choices are reapplied, then hidden again.
		decorateSalonPopup.SetActive (true);
		for(int i = 0; i < decorateSalonItemsHolder.transform.childCount; i++)
		{
			WaitingRoomItem wri = decorateSalonItemsHolder.transform.GetChild(i).gameObject.GetComponent<WaitingRoomItem>();
			// The group is chosen by child position while the match uses the item's own index;
			// e.g. roomConfig {1, 6, 20} applies index 1 among children 0–3, index 6 among
			// children 4–13 and index 20 among children 14 onward.
			if(i < 4 && wri.index == roomConfig[0])
			{
				wri.DecorateWaitingRoom();
			}
			if(i > 3 && i < 14 && wri.index == roomConfig[1])
			{
				wri.DecorateWaitingRoom();
			}
			if(i > 13 && wri.index == roomConfig[2])
			{
				wri.DecorateWaitingRoom();
			}
		}
		decorateSalonPopup.SetActive (false);

		if(NailsGameManager.removeAds == false)
		{
			
			// The native ad's x position depends on the reduced screen ratio; only the five listed
			// ratios change it, and any other ratio keeps its layout position.
			Vector2 ratio = NailsGameManager.GetAspectRatio(Screen.width, Screen.height);
			if(ratio.x == 16f && ratio.y == 9f)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(367.7f, -234.7f);
			}
			if(ratio.x == 8f && ratio.y == 5f)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(334f, -234.7f);
			}
			if(ratio.x == 5f && ratio.y == 3f)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(344.9f, -234.7f);
			}
			if(ratio.x == 4f && ratio.y == 3f)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(272f, -234.7f);
			}
			if(ratio.x == 3f && ratio.y == 2f)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(311.4f, -234.7f);
			}
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Escape closes the decoration popup or reward panel when either is open; otherwise it
		// leaves for the main menu.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(decorateSalonPopup.activeInHierarchy || rewardIsOpen)
			{
				CloseDecorateSalon();
				if(rewardIsOpen)
				{
					rewardMenu.GetComponent<Animator>().Play("DailyRewardDeparting");
				}
			}
			else
			{
				BackToMainMenu();
			}
		}
	}
	
	public void BackToMainMenu()
	{
		SoundManager.Instance.Play_ButtonClick();

		// Progress is saved before the customers are reset and the scene load begins.
		NailsGameManager.SaveProgress();
		for (int i = 0; i < customers.Length; i++) 
		{
			if(customers[i] != null)
			{
				customers[i].demandBubble.SetActive(false);
				customers[i].demandBubble2.SetActive(false);
				customers[i].pointer.SetActive(false);
				customers[i].pointer2.SetActive(false);
				customers[i].gameObject.GetComponent<Animator>().Play("CustomerIdle");
			}
		}
		// Buttons are disabled while the 3-second delayed load runs.
		buttonBack.GetComponent<Button>().interactable = false;
		buttonShop.GetComponent<Button>().interactable = false;
		ZenvirixCMS.canShowInterstitial = true;
		StartCoroutine(WaitAndLoadScene(3.0f, "MainScene"));

		// Cancels the pending call-for-attention so no customer starts pointing during the
		// transition.
		StopWaitAndPlay();
		if(!NailsGameManager.removeAds)
		{
			ZenvirixCMS.Instance.ShowInterstitial(6);
		}
	}

	/// <summary>
	/// Writes the calendar and decides the cycle's outcome. If every entry in
	/// NailsGameManager.customers has state 1 or 2, the cycle is over; otherwise the customers are
	/// rebuilt. An empty list counts as finished, since 0 equals the count.
	/// </summary>
	void CheckForEndOfCycle()
	{
		int servedAndDeparted = 0;
		// Before any change, the front shows the current cycle and the back the next; e.g. cycle 3
		// gives "3" and "4".
		calendarFrontDate.text = NailsGameManager.cycle.ToString();
		int localFrontDate = NailsGameManager.cycle;
		localFrontDate++;
		calendarBackDate.text = localFrontDate.ToString();
		for (int i = 0; i < NailsGameManager.customers.Count; i++) 
		{
			if(NailsGameManager.customers[i].state == 1 || NailsGameManager.customers[i].state == 2)
			{
				servedAndDeparted++;
			}
		}
		if(servedAndDeparted == NailsGameManager.customers.Count)
		{
			// Every fifth boundary goes through the mini-game: cycle 4 gives 5 % 5 == 0, while
			// cycle 3 gives 4 % 5 != 0 and advances normally.
			if((NailsGameManager.cycle + 1) % 5 != 0)
			{
				// do change cycle
				calendarFrontDate.text = (NailsGameManager.cycle + 1).ToString();
				// The calendar shows the coming values during the clock animation; e.g. cycle 3
				// shows "4" and "5". WaitToChangeCycle increments the cycle after 6 seconds and
				// writes the same values again.
				localFrontDate = NailsGameManager.cycle;
				localFrontDate++;
				calendarBackDate.text = (localFrontDate + 1).ToString();
				waitingRoomAnimator.Play("ClockAnimation");
				StartCoroutine(WaitToChangeCycle(6));
			}
			else
			{
				// mini game check

				int miniGameDone = PlayerPrefs.GetInt("nails_mgDone");
				// Both flags count as true when positive; a missing key reads as 0, which sends
				// the player to the mini-game.
				int miniGameSucess = PlayerPrefs.GetInt("nails_mgSucess");
				bool minigameIsDone = false;
				if(miniGameDone > 0)
				{
					minigameIsDone = true;
				}
				bool minigameSucess = false;
				if(miniGameSucess > 0)
				{
					minigameSucess = true;
				}

				if(minigameIsDone == false)
				{
					// Flags are cleared and mg_mode set to 1 before the scene change; the cycle is
					// not advanced here but in the else branch on a later visit, once nails_mgDone
					// reads positive.
					PlayerPrefs.SetInt("nails_mgDone", 0);
					PlayerPrefs.SetInt("nails_mgSucess", 0);
					PlayerPrefs.SetInt("mg_mode", 1);
					NailsGameManager.SaveProgress();
					PlayerPrefs.Save();
					NailsGameManager.miniGameMode = true;

					// Parity picks the scene: an odd cycle loads MiniGame_2 and an even one
					// MiniGame_3; e.g. cycle 4 loads MiniGame_3 and cycle 9 loads MiniGame_2.
					if(NailsGameManager.cycle % 2 != 0)
					{
						Application.LoadLevel("MiniGame_2");
					}
					else
					{
						Application.LoadLevel("MiniGame_3");
					}

				}
				else
				{
					// mini game is done
					// check for success and give a reward
					// then do the normal change cycle script

					if(minigameSucess == true)
					{
						// On success, at most one entry with type 2 is changed to type 0,
						// searching stickers first, then patterns, then nail shapes, and its
						// sprite goes to the reward image; if none has type 2, no reward is shown.
						bool foundLockedItem = false;
						for(int i = 0; i < NailsGameManager.stickerStates.Count; i++)
						{
							if(NailsGameManager.stickerStates[i].type == 2)
							{
								NailsGameManager.stickerStates[i].type = 0;
								rewardItem.GetComponent<Image>().overrideSprite = NailsGameManager.instance.stickers[i];
								foundLockedItem = true;
								break;
							}
						}
						
						if(foundLockedItem == false)
						{
							for(int i = 0; i < NailsGameManager.patternStates.Count; i++)
							{
								if(NailsGameManager.patternStates[i].type == 2)
								{
									NailsGameManager.patternStates[i].type = 0;
									rewardItem.GetComponent<Image>().overrideSprite = NailsGameManager.instance.patterns[i];
									foundLockedItem = true;
									break;
								}
							}
						}
						
						if(foundLockedItem == false)
						{
							for(int i = 0; i < NailsGameManager.nailStates.Count; i++)
							{
								if(NailsGameManager.nailStates[i].type == 2)
								{
									NailsGameManager.nailStates[i].type = 0;
									rewardItem.GetComponent<Image>().overrideSprite = NailsGameManager.instance.nailShapes[i];
									foundLockedItem = true;
									break;
								}
							}
						}

						if(foundLockedItem == true)
						{
							// The reward panel appears 9 seconds later, after the 6-second cycle
							// change started below.
							Invoke("ShowReward", 9f);
							NailsGameManager.SaveProgress();
							PlayerPrefs.Save();
							if(!NailsGameManager.removeAds)
							{
								if(!ZenvirixCMS.bannerVisible)
								{
									ZenvirixCMS.Instance.ShowBanner(1);
								}
							}
						}
					}
					// Flags are reset whether or not the mini-game succeeded, so the next fifth
					// boundary triggers it again.
					PlayerPrefs.SetInt("nails_mgDone", 0);
					PlayerPrefs.SetInt("nails_mgSucess", 0);
					PlayerPrefs.SetInt("mg_mode", 0);
					PlayerPrefs.Save();
					NailsGameManager.miniGameMode = false;

					// Calendar values are as in the normal branch; e.g. cycle 4 shows "5" and "6"
					// before the increment.
					calendarFrontDate.text = (NailsGameManager.cycle + 1).ToString();
					localFrontDate = NailsGameManager.cycle + 1;
					localFrontDate++;
					calendarBackDate.text = localFrontDate.ToString();
					waitingRoomAnimator.Play("ClockAnimation");

					StartCoroutine(WaitToChangeCycle(6));
					if(!NailsGameManager.removeAds)
					{
						if(!ZenvirixCMS.bannerVisible)
						{
							ZenvirixCMS.Instance.ShowBanner(1);
						}
					}
				}

			}
		}
		else
		{
			// An unfinished cycle only rebuilds the customers from saved state.
			SetUpCustomers();

			if(NailsGameManager.removeAds == false)
			{
				GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().LoadAd();
			}
		}
	}

	/// <summary>
	/// Called through Invoke by name, so renaming it stops the reward from appearing.
	/// </summary>
	void ShowReward()
	{
		rewardMenu.SetActive(true);
		rewardMenu.GetComponent<Animator>().Play("DailyRewardArrival");
		rewardItemHolder.GetComponent<Animator>().Play("DailyRewardDay");
		rewardIsOpen = true;
	}

	/// <summary>
	/// After the delay, increments the cycle, generates and rebuilds its customers, refreshes the
	/// calendar to the new cycle and saves; the native ad reloads 4.5 seconds later.
	/// </summary>
	IEnumerator WaitToChangeCycle(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		NailsGameManager.cycle ++;
		NailsGameManager.GenerateCycle();
		SetUpCustomers();

		calendarFrontDate.text = NailsGameManager.cycle.ToString();
		int localFrontDate = NailsGameManager.cycle;
		localFrontDate++;
		calendarBackDate.text = localFrontDate.ToString();
		NailsGameManager.SaveProgress();
		yield return new WaitForSeconds(4.5f);
		if(NailsGameManager.removeAds == false)
		{
			
			gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().LoadAd();
		}
	}

	void ShowResultMenu()
	{

	}

	/// <summary>
	/// After five seconds, makes target call for attention only if its state is 0, no stop was
	/// requested meanwhile and no customer in its costumers list other than this object has state
	/// above 0. The pointer used depends on whether the target's grandparent name contains "Left".
	/// </summary>
	IEnumerator WaitAndPlay(GameObject target)
	{
		yield return new WaitForSeconds(5);
		bool someOneIsAlreadySelected = false;
		// check for some1 is already selected
		for (int i = 0; i < target.GetComponent<CustomerController>().costumers.Length; i++) 
		{
			if(target.GetComponent<CustomerController>().costumers[i].gameObject != gameObject)
			{
				if(target.GetComponent<CustomerController>().costumers[i].GetComponent<CustomerController>().state > 0)
				{
					// we have s.b selected
					someOneIsAlreadySelected = true;
				}
			}
		}
		if(target.GetComponent<CustomerController>().state == 0 && stopAnimationDelay == false && someOneIsAlreadySelected == false)
		{
			print("USO U CUSTOMER PICK ME");
			if(target.transform.parent.parent.name.Contains("Left"))
			{
				target.GetComponent<CustomerController>().pointer2.SetActive(true);
			}
			else
			{
				target.GetComponent<CustomerController>().pointer.SetActive(true);
			}
			target.GetComponent<Animator>().Play("CustomerPickMe");
			// Remembered so that closing the decoration popup can restart the delay on the same
			// customer.
			targetCustomer = target;
		}
	}

	/// <summary>
	/// Both steps matter: the flag also silences any earlier coroutine whose handle cor no longer
	/// holds, and StopCoroutine ends the current wait.
	/// </summary>
	public void StopWaitAndPlay()
	{
		stopAnimationDelay = true;
		if(cor != null)
		{
			StopCoroutine(cor);
		}
	}

	void StartAnimationDelay(GameObject target)
	{
		// Overwrites cor, so only the latest coroutine can be stopped through it.
		cor = StartCoroutine(WaitAndPlay(target));
	}

	/// <summary>
	/// Builds customer objects from NailsGameManager.customers. State -2 entries get a random new
	/// look that is written back, and they become state 0. State 2 entries are skipped, and all
	/// others are rebuilt from their saved look. One random list position may call for attention,
	/// but only if its entry is not in state 1 or 2.
	/// </summary>
	void SetUpCustomers()
	{
		// Drawn over all entries; e.g. in a list of 4, a value of 2 marks the third entry whatever
		// its state.
		int randIndex = Random.Range(0, NailsGameManager.customers.Count);
		for (int i = 0; i < NailsGameManager.customers.Count; i++) 
		{
			if(NailsGameManager.customers[i].state == -2) // gen not served
			{
				// int Random.Range excludes the upper bound, giving 0, 1 or 2.
				int rndPrefab = Random.Range(0, 3);
		
				GameObject localCustomer = Instantiate(customerPrefabs[rndPrefab]) as GameObject;
				localCustomer.GetComponent<CustomerController>().GenerateRandomCustomer();
				localCustomer.GetComponent<CustomerController>().DecorateCustomer();
				localCustomer.GetComponent<RectTransform>().SetParent(custumerPositions[NailsGameManager.customers[i].index]);
				localCustomer.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
				localCustomer.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

				// Stored by slot index, not by list position.
				customers[NailsGameManager.customers[i].index] = localCustomer.GetComponent<CustomerController>();
				localCustomer.GetComponent<CustomerController>().index = NailsGameManager.customers[i].index;
				if(localCustomer.GetComponent<CustomerController>().index > 2)
				{
					localCustomer.GetComponent<RectTransform>().Rotate(0, 180, 0);
				}
				// The look is written back so later rebuilds recreate the same customer.
				NailsGameManager.customers[i].typeBody = localCustomer.GetComponent<CustomerController>().typeBody;
				NailsGameManager.customers[i].typeHair = localCustomer.GetComponent<CustomerController>().typeHair;
				NailsGameManager.customers[i].typeCloth = localCustomer.GetComponent<CustomerController>().typeCloth;
				NailsGameManager.customers[i].typeFace = localCustomer.GetComponent<CustomerController>().typeFace;

				NailsGameManager.customers[i].prefabIndex = rndPrefab;
				// From now on, rebuilds take this entry through the saved-look branch.
				NailsGameManager.customers[i].state = 0;
				if(i == randIndex)
				{
					// generate delay to call one of the customers
					localCustomer.GetComponent<CustomerController>().demandBubble.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandBubble2.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<Animator>().Play("CustomerIdle");
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer2.SetActive(false);
					StartAnimationDelay(localCustomer);
				}
				else
				{
					localCustomer.GetComponent<CustomerController>().demandBubble.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandBubble2.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<Animator>().Play("CustomerIdle");
					localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
					localCustomer.GetComponent<CustomerController>().pointer2.SetActive(false);
				}
			}
			else if(NailsGameManager.customers[i].state != 2)
			{
				GameObject localCustomer = Instantiate(customerPrefabs[NailsGameManager.customers[i].prefabIndex]) as GameObject;
				localCustomer.GetComponent<CustomerController>().typeBody = NailsGameManager.customers[i].typeBody;
				localCustomer.GetComponent<CustomerController>().typeHair = NailsGameManager.customers[i].typeHair;
				localCustomer.GetComponent<CustomerController>().typeCloth = NailsGameManager.customers[i].typeCloth;
				localCustomer.GetComponent<CustomerController>().typeFace = NailsGameManager.customers[i].typeFace;
				localCustomer.GetComponent<CustomerController>().index = NailsGameManager.customers[i].index;
				// State 1 customers cannot be tapped and show a demand bubble with their mood
				// icon; slots above 2 use demandBubble, re-anchored to the centre at 200×86, and
				// the others use demandBubble2.
				if(NailsGameManager.customers[i].state == 1) // waiting for service
				{
					localCustomer.GetComponent<CustomerController>().interactable = false;
					if(NailsGameManager.customers[i].index > 2)
					{
						localCustomer.GetComponent<CustomerController>().demandBubble.SetActive(true);
						localCustomer.GetComponent<CustomerController>().demandBubble.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
						localCustomer.GetComponent<CustomerController>().demandBubble.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
						localCustomer.GetComponent<CustomerController>().demandBubble.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
						localCustomer.GetComponent<CustomerController>().demandBubble.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 86);
					}
					else
					{
						localCustomer.GetComponent<CustomerController>().demandBubble2.SetActive(true);
					}

					localCustomer.GetComponent<CustomerController>().happinesIcon.gameObject.SetActive(true);
					localCustomer.GetComponent<CustomerController>().happinesIconLeft.gameObject.SetActive(true);

					// happines 1 shows happySprite, 2 angrySprite and 0 neutralSprite; any other
					// value leaves the prefab's sprite.
					if(NailsGameManager.customers[i].happines == 1) // happy video custo
					{
						localCustomer.GetComponent<CustomerController>().happinesIcon.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().happySprite;
						localCustomer.GetComponent<CustomerController>().happinesIconLeft.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().happySprite;
					}
					if(NailsGameManager.customers[i].happines == 2) // angry video custo
					{
						localCustomer.GetComponent<CustomerController>().happinesIcon.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().angrySprite;
						localCustomer.GetComponent<CustomerController>().happinesIconLeft.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().angrySprite;
					}
					if(NailsGameManager.customers[i].happines == 0)
					{
						localCustomer.GetComponent<CustomerController>().happinesIcon.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().neutralSprite;
						localCustomer.GetComponent<CustomerController>().happinesIconLeft.GetComponent<Image>().overrideSprite = localCustomer.GetComponent<CustomerController>().neutralSprite;
					}

					// Demand icons are hidden, leaving only the bubble and the mood icon.
					localCustomer.GetComponent<CustomerController>().demandIcon1.transform.parent.gameObject.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandIcon2.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandIcon3.SetActive(false);

					localCustomer.GetComponent<CustomerController>().demandIcon1Left.transform.parent.gameObject.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandIcon2Left.SetActive(false);
					localCustomer.GetComponent<CustomerController>().demandIcon3Left.SetActive(false);
				}
				else
				{
					if(i == randIndex)
					{
						localCustomer.GetComponent<Animator>().Play("CustomerIdle");
						localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
						localCustomer.GetComponent<CustomerController>().pointer2.SetActive(false);
						StartAnimationDelay(localCustomer);
					}
					else
					{
						localCustomer.GetComponent<Animator>().Play("CustomerIdle");
						localCustomer.GetComponent<CustomerController>().pointer.SetActive(false);
						localCustomer.GetComponent<CustomerController>().pointer2.SetActive(false);
					}
				}
				// The look is assigned above, before DecorateCustomer, so it draws the saved
				// parts.
				localCustomer.GetComponent<CustomerController>().DecorateCustomer();
				localCustomer.GetComponent<RectTransform>().SetParent(custumerPositions[NailsGameManager.customers[i].index]);
				localCustomer.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
				localCustomer.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
				customers[NailsGameManager.customers[i].index] = localCustomer.GetComponent<CustomerController>();
				// Rotation happens after parenting, mirroring right-side slots as for new
				// customers.
				if(localCustomer.GetComponent<CustomerController>().index > 2)
				{
					localCustomer.GetComponent<RectTransform>().Rotate(0, 180, 0);
				}
			}
		}
		// The banner check is repeated after every rebuild.
		if(!NailsGameManager.removeAds)
		{
			if(!ZenvirixCMS.bannerVisible)
			{
				ZenvirixCMS.Instance.ShowBanner(1);
			}
		}
	}

	/// <summary>
	/// Hides all customer cues, moves components in state 1 back to 0 (the saved list is
	/// untouched), stops the pending call and pauses the native ad while the popup is open.
	/// </summary>
	public void OpenDecorateSalon()
	{
		SoundManager.Instance.Play_ButtonClick();
		SoundManager.Instance.Play_PopupShow();
		for (int i = 0; i < customers.Length; i++) 
		{
			if(customers[i] != null)
			{
				customers[i].gameObject.GetComponent<Animator>().Play("CustomerIdle");
				customers[i].gameObject.GetComponent<CustomerController>().pointer.SetActive(false);
				customers[i].gameObject.GetComponent<CustomerController>().pointer2.SetActive(false);
				customers[i].demandBubble.SetActive(false);
				customers[i].demandBubble2.SetActive(false);
				if(customers[i].state == 1)
				{
					customers[i].state = 0;
				}
			}
		}
		StopWaitAndPlay();
		decorateSalonPopup.SetActive(true);
		decorateSalonPopup.GetComponent<NativeAdsScrollManager>().OnPopUpBecameActive();
		// The ad is paused only while its component is enabled, so a second open does not cancel
		// it again.
		if(NailsGameManager.removeAds == false && gameObject.GetComponent<MenuManager>().nativeAd != null)
		{
			if(gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().enabled == true)
			{
				gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().CancelLoading();
				gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().enabled = false;
				gameObject.GetComponent<MenuManager>().nativeAd.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}
	
	public void CloseDecorateSalon()
	{
		SoundManager.Instance.Play_ButtonClick();
		SoundManager.Instance.Play_PopUpClose();

		// StartAnimationDelay runs before stopAnimationDelay is cleared; this works because
		// WaitAndPlay reads the flag only after its five-second wait.
		if(targetCustomer != null)
		{
			StartAnimationDelay(targetCustomer);
		}
		stopAnimationDelay = false;
		decorateSalonPopup.SetActive(false);
		if(NailsGameManager.removeAds == false && gameObject.GetComponent<MenuManager>().nativeAd != null)
		{
			gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().LoadAd();
			gameObject.GetComponent<MenuManager>().nativeAd.GetComponent<FacebookNativeAd>().enabled = true;
		}
	}

	/// <summary>
	/// Marks every customer in state 1 as state 2 before loading, so on return they count as
	/// departed in CheckForEndOfCycle and are not rebuilt.
	/// </summary>
	IEnumerator WaitAndLoadScene(float delaySeconds, string sceneName)
	{
		if(NailsGameManager.removeAds == false)
		{

			ZenvirixCMS.Instance.HideStickeeAds(5);
		}
		transitionImage.SetActive(true);
		// The opening transition plays during the delay before the load.
		transitionImage.GetComponent<Animator>().Play("TransitionOpen");
		for (int i = 0; i < NailsGameManager.customers.Count; i++) 
		{
			if (NailsGameManager.customers [i].state == 1) 
			{
				NailsGameManager.customers [i].state = 2;
			}
		}
		yield return new WaitForSeconds(delaySeconds);
		Application.LoadLevel (sceneName);
	}
}
