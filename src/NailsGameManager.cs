/*
 * Keeps the game's progress in static state shared across scenes: item lock states, the current
 * cycle's customers and a 24-slot waiting-room list. Awake on the first instance builds the lists,
 * then either creates fresh progress or loads it from PlayerPrefs. Both paths first fill item
 * states from the configuration text and saved unlocks, which customer generation then reads.
 * GenerateCycle picks which customer indices appear for the cycle number, and GenerateCustomer
 * draws each customer's three demands from the items allowed at that cycle. Progress is written
 * back as delimited strings on pause, quit or an explicit SaveProgress call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Plain record for one customer; demands holds three item indices, nail shape, sticker and pattern
/// in that order, where -1 marks a slot with no demand.
/// </summary>
public class Customer
{
	public int index;
	public int typeBody;
	public int typeHair;
	public int typeFace;
	public int typeCloth;
	public int [] demands;

	/// <summary>
	/// Set to -2 on creation; customers whose state is above 0 count as done and are removed by
	/// LoadProgress and CleanDoneCustomers.
	/// </summary>
	public int state;
	public int happines;

	/// <summary>
	/// Saved and loaded with the customer, but GenerateCustomer leaves it at 0.
	/// </summary>
	public int prefabIndex;
}

/// <summary>
/// Lock record for one sprite; index matches the position in its sprite array, and only type 0
/// items are written by SaveProgress and offered to customers before cycle 10.
/// </summary>
public class Item
{
	public int index;
	public int type;
}

public class NailsGameManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so the static lists are built only
	/// once.
	/// </summary>
	public static NailsGameManager instance;
	public static int cycle;
	public static List<Customer> customers;
	public bool generateCycle;

	public TextAsset itemsConfiguration;
	
	public static List<Item> stickerStates;
	public static List<Item> colorStates;
	public static List<Item> patternStates;
	public static List<Item> nailStates;

	public static int selectedCustomer;
	public static bool currentCustomerHappy;

	public static bool isTutorial = true;
	public static bool freshStart = true;

	public static bool miniGameMode;

	public Sprite[] patterns;
	public Sprite[] stickers;
	public Sprite[] nailShapes;
	public Sprite[] feetNailShapes;

	private int dataModelVersion = 1;

	public static string videoRewardStatus;

	public static bool removeAds;
	public static bool interstitialReady;
	public static bool bannerReady;

	/// <summary>
	/// Expected to hold 24 entries, since SaveProgress reads indices 0 to 23 directly.
	/// </summary>
	public static List<int> waitingRoomIntems;

	// FAN ADS
	public static string facebookNativeAdPlacementID = "YOUR_FACEBOOK_NATIVE_AD_PLACEMENT_ID";


	public static string applicationID = "com.nails2d.magicspa";

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			GameObject.DontDestroyOnLoad(gameObject);

			stickerStates = new List<Item> ();
			colorStates = new List<Item> ();
			patternStates = new List<Item> ();
			nailStates = new List<Item> ();
			customers = new List<Customer> ();
			waitingRoomIntems = new List<int> ();

			// The cycle key decides between a first run and a saved game; the lists must be empty
			// here because both paths append to them.
			if(!PlayerPrefs.HasKey("nail_cycle"))
				InitializeProgress();
			else
				LoadProgress();
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		// When either of the two unlock status values reads 0, requests RestoreUnlockedItems on
		// the shared instance.
		if (ZenvirixAndroidInApps.unlockAllStatus == 0 || ZenvirixAndroidInApps.specialOfferStatus == 0) 
			ZenvirixAndroidInApps.Instance.RestoreUnlockedItems ();
	}

	void Update()
	{

	}

	public static void SaveProgress()
	{
		instance.SaveCustomerData ();

		PlayerPrefs.SetInt ("nail_cycle", cycle);

		// Only items with type 0 are written, as "index,0" entries joined by '#'; for example,
		// nail types 0,1,0 give "0,0#2,0". If the last item is not type 0, the string ends in '#',
		// and LoadItemsLockConfiguration skips the empty piece this leaves.
		string sAux = string.Empty;

		for (int i = 0; i < nailStates.Count - 1; ++i)
		{
			if (nailStates[i].type == 0)
				sAux = sAux + i.ToString () + ",0#";
		}
		if (nailStates[nailStates.Count - 1].type == 0)
			sAux = sAux + (nailStates.Count - 1).ToString () + ",0";
		
		PlayerPrefs.SetString ("nail_u_shapes", sAux);

		sAux = string.Empty;

		for (int i = 0; i < stickerStates.Count - 1; ++i)
		{
			if (stickerStates[i].type == 0)
				sAux = sAux + i.ToString () + ",0#";
		}
		if (stickerStates[stickerStates.Count - 1].type == 0)
			sAux = sAux + (stickerStates.Count - 1).ToString () + ",0";
		
		PlayerPrefs.SetString ("nail_u_stickers", sAux);

		sAux = string.Empty;

		for (int i = 0; i < patternStates.Count - 1; ++i)
		{
			if (patternStates[i].type == 0)
				sAux = sAux + i.ToString () + ",0#";
		}
		if (patternStates[patternStates.Count - 1].type == 0)
			sAux = sAux + (patternStates.Count - 1).ToString () + ",0";

		PlayerPrefs.SetString ("nail_u_patterns", sAux);

		string sAux2 = string.Empty;

		// Joins all 24 waiting-room values with '#' and no trailing separator, matching the split
		// in LoadProgress.
		for (int i = 0; i < 23; ++i)
			sAux2 = sAux2 + waitingRoomIntems [i].ToString () + "#";

		sAux2 += waitingRoomIntems [23].ToString ();

		PlayerPrefs.SetString ("nail_wroomitems", sAux2);

		PlayerPrefs.Save ();
	}

	public static void LoadProgress()
	{
		// Item states must be loaded before the GenerateCycle call below, since customer
		// generation draws from them.
		instance.LoadItemsLockConfiguration ();

		cycle = PlayerPrefs.GetInt ("nail_cycle");
		instance.LoadCustomerData ();

		// A cycle counts as finished when every customer has state 1 or more, and an empty list
		// also counts as finished, so the cycle advances and a new set is generated. Otherwise,
		// only the finished customers are dropped and the rest resume.
		bool allDone = true;

		for(int i = 0; i < customers.Count; ++i)
		{
			if(customers[i].state < 1)
				allDone = false;
		}

		if(allDone)
		{
			++cycle;
			GenerateCycle();
		}else
		{
			// RemoveAt(i--) steps back so the element shifted into slot i is checked next.
			for(int i = 0; i < customers.Count; ++i)
			{
				if(customers[i].state > 0)
					customers.RemoveAt(i--);
			}
		}

		// Saved values are appended to the list Awake created; a save without this key gets 24
		// zeros instead.
		if (PlayerPrefs.HasKey ("nail_wroomitems")) 
		{
			string s = PlayerPrefs.GetString ("nail_wroomitems");

			string[] s1 = s.Split('#');

			for (int i = 0; i < s1.Length; ++i)
				waitingRoomIntems.Add (int.Parse(s1[i]));
		}else
		{
			for (int i = 0; i < 24; ++i)
				waitingRoomIntems.Add (0);
		}
	}

	public static void CleanDoneCustomers()
	{
		// Drops every customer with state above 0, keeping the rest in order; the i-- after
		// RemoveAt rechecks the shifted slot.
		for(int i = 0; i < customers.Count; ++i)
		{
			if(customers[i].state > 0)
				customers.RemoveAt(i--);
		}
	}


	public static void InitializeProgress()
	{
		instance.LoadItemsLockConfiguration ();
		GenerateCycle ();

		// A new game starts with all 24 waiting-room slots at 1 except slots 1, 10 and 18, and is
		// written straight to PlayerPrefs along with cycle 0's customers and both minigame
		// counters at 0.
		for (int i = 0; i < 24; ++i)
			waitingRoomIntems.Add (1);
		
		waitingRoomIntems[1] = 0;
		waitingRoomIntems[10] = 0;
		waitingRoomIntems[18] = 0;

		string sAux = string.Empty;

		for (int i = 0; i < 23; ++i)
			sAux = sAux + waitingRoomIntems [i].ToString () + "#";
		
		sAux += waitingRoomIntems [23].ToString ();

		PlayerPrefs.SetString ("nail_wroomitems", sAux);

		PlayerPrefs.SetInt ("nail_cycle", cycle);
		instance.SaveCustomerData ();
		PlayerPrefs.SetInt ("nails_mgDone", 0);
		PlayerPrefs.SetInt ("nails_mgSucess", 0);
	}

	public static void GenerateCycle()
	{
		// Replaces the customer list and clears the generateCycle flag before adding this cycle's
		// customers.
		customers = new List<Customer> ();
		instance.generateCycle = false;

		if (cycle == 0)
		{
			instance.GenerateCustomer (0);
			instance.GenerateCustomer (2);

			// Keeps the two cycle 0 customers from skipping the same demand slot. For example,
			// when both miss slot 0, customer 1 gets item 0 there and drops slot 1 instead.
			if (customers [0].demands [0] == -1 && customers [1].demands [0] == -1) {
				customers [1].demands [0] = 0;
				customers [1].demands [1] = -1;
			}else if(customers [0].demands [1] == -1 && customers [1].demands [1] == -1) {
				customers [1].demands [2] = -1;
				customers [1].demands [1] = 0;
			}else if(customers [0].demands [2] == -1 && customers [1].demands [2] == -1) {
				customers [1].demands [2] = 0;
				customers [1].demands [0] = -1;
			}
		}

		if (cycle == 1)
		{
			instance.GenerateCustomer (1);
			instance.GenerateCustomer (5);
		}

		if (cycle == 2)
		{
			instance.GenerateCustomer (1);
			instance.GenerateCustomer (2);
			instance.GenerateCustomer (3);
		}

		if (cycle == 3)
		{
			instance.GenerateCustomer (0);
			instance.GenerateCustomer (1);
			instance.GenerateCustomer (3);
			instance.GenerateCustomer (5);
		}

		// Random.Range with ints excludes its upper bound, so cycles 4 to 6 bring customers 0,
		// then 1 or 2, then 5, then 3 or 4. Cycles 7 to 9 bring 2, then 0 or 1, then 3, then 4 or
		// 5.
		if (cycle > 3 && cycle < 10) 
		{
			int[] cIndex = new int[4];

			if(cycle < 7)
			{
				cIndex [0] = 0;
				cIndex [1] = Random.Range (1, 3);
				cIndex [2] = 5;
				cIndex [3] = Random.Range (3, 5);
			}else
			{
				cIndex [0] = 2;
				cIndex [1] = Random.Range (0, 2);
				cIndex [2] = 3;
				cIndex [3] = Random.Range (4, 6);
			}

			for (int i = 0; i < 4; ++i)
				instance.GenerateCustomer (cIndex [i]);
		}

		if (cycle > 9 && cycle < 20) 
		{
			// Cycles 10 to 19 bring five of the six customers, leaving out one index x drawn from
			// 0 to 5.
			int x = Random.Range (0, 6);

			for(int i = 0; i < 6; ++i) 
			{
				if (i != x)
					instance.GenerateCustomer (i);
			}
		}

		// From cycle 20, all six customers appear.
		if (cycle > 19) 
		{
			instance.GenerateCustomer (0);
			instance.GenerateCustomer (1);
			instance.GenerateCustomer (2);
			instance.GenerateCustomer (3);
			instance.GenerateCustomer (4);
			instance.GenerateCustomer (5);
		}

		Debug.Log ("Cycle generated");
	}

	private void GenerateCustomer(int index)
	{
		Customer cAux = new Customer ();

		cAux.index = index;
		// Appearance fields start at -1 and are not set anywhere in this method.
		cAux.typeBody = -1;
		cAux.typeCloth = -1;
		cAux.typeHair = -1;
		cAux.typeFace = -1;

		cAux.demands = new int [3];

		// Before cycle 10, each demand is redrawn until it lands on a type 0 item. Cycles 10 to 19
		// accept types 0 and 1, and from cycle 20 anything but type 2 is accepted. Draws use the
		// sprite array lengths, which match the state list lengths built in
		// LoadItemsLockConfiguration.
		if (cycle < 10) 
		{
			int rand = -1;

			rand = Random.Range (0, nailShapes.Length);

			if (nailStates [rand].type != 0) 
			{
				while (nailStates [rand].type != 0) 
					rand = Random.Range (0, nailShapes.Length);
			}

			cAux.demands [0] = rand;

			rand = Random.Range (0, stickers.Length);

			if (stickerStates [rand].type != 0) 
			{
				while (stickerStates [rand].type != 0)
					rand = Random.Range (0, stickers.Length);
			}

			cAux.demands [1] = rand;

			rand = Random.Range (0, patterns.Length);

			if (patternStates [rand].type != 0) 
			{
				while (patternStates [rand].type != 0)
					rand = Random.Range (0, patterns.Length);
			}

			cAux.demands [2] = rand;
		}

		if (cycle > 9 && cycle < 20) 
		{
			int rand = -1;

			rand = Random.Range (0, nailShapes.Length);

			if (nailStates [rand].type > 1) 
			{
				while (nailStates [rand].type > 1) 
					rand = Random.Range (0, nailShapes.Length);
			}

			cAux.demands [0] = rand;

			rand = Random.Range (0, stickers.Length);

			if (stickerStates [rand].type > 1) 
			{
				while (stickerStates [rand].type > 1)
					rand = Random.Range (0, stickers.Length);
			}

			cAux.demands [1] = rand;

			rand = Random.Range (0, patterns.Length);

			if (patternStates [rand].type > 1) 
			{
				while (patternStates [rand].type > 1)
					rand = Random.Range (0, patterns.Length);
			}

			cAux.demands [2] = rand;
		}

		if (cycle > 19) 
		{
			int rand = -1;

			rand = Random.Range (0, nailShapes.Length);

			if (nailStates [rand].type == 2) 
			{
				while (nailStates [rand].type == 2) 
					rand = Random.Range (0, nailShapes.Length);
			}

			cAux.demands [0] = rand;

			rand = Random.Range (0, stickers.Length);

			if (stickerStates [rand].type == 2) 
			{
				while (stickerStates [rand].type == 2)
					rand = Random.Range (0, stickers.Length);
			}

			cAux.demands [1] = rand;

			rand = Random.Range (0, patterns.Length);

			if (patternStates [rand].type == 2) 
			{
				while (patternStates [rand].type == 2)
					rand = Random.Range (0, patterns.Length);
			}

			cAux.demands [2] = rand;
		}

		// Below cycle 20, one random slot out of three is cleared, so each customer asks for at
		// most two items.
		if (cycle < 20) 
		{
			int rand = Random.Range (0, 3);

			cAux.demands [rand] = -1;
		}

		// From cycle 20, at least one slot holds item index 3 and another slot is cleared. A 3 in
		// slot 0 clears slot 1 or 2, in slot 1 clears slot 0 or 2, and in slot 2 clears slot 0 or
		// 1. If those clears overwrite every 3, the last check puts one back in a random slot.
		if (cycle > 19) 
		{
			if (cAux.demands [0] != 3 && cAux.demands [1] != 3 && cAux.demands [2] != 3)
			{
				int rand = Random.Range (0, 3);
				cAux.demands [rand] = 3;
			}

			if (cAux.demands [0] == 3) 
			{
				int rand = Random.Range (1, 3);
				cAux.demands [rand] = -1;
			}

			if (cAux.demands [1] == 3)
			{
				int rand = Random.Range (0, 2);

				if(rand == 0)
					cAux.demands [0] = -1;
				else
					cAux.demands [2] = -1;
			}

			if (cAux.demands [2] == 3)
			{
				int rand = Random.Range (0, 2);
				cAux.demands [rand] = -1;
			}

			if (cAux.demands [0] != 3 && cAux.demands [1] != 3 && cAux.demands [2] != 3)
			{
				int rand = Random.Range (0, 3);
				cAux.demands [rand] = 3;
			}
		}

		// Customers with index 3 and up never ask for a nail shape.
		if (index > 2)
			cAux.demands [0] = -1;

		cAux.state = -2;
		cAux.happines = 0;

		// Until the tutorial key exists, customers 0 to 2 ask for item 0 in every slot they kept.
		if (!PlayerPrefs.HasKey ("nails_tut") && index < 3) 
		{
			if (cAux.demands [0] != -1)
				cAux.demands [0] = 0;
			
			if (cAux.demands [1] != -1)
				cAux.demands [1] = 0;
			
			if (cAux.demands [2] != -1)
				cAux.demands [2] = 0;
		}

		customers.Add (cAux);
	}

	private void LoadItemsConfiguration()
	{
	}

	private void SaveCustomerData()
	{
		string sAux = string.Empty;

		int count = 0;
		count = customers.Count;

		// The format is the count, then one '#'-terminated record of eleven comma-separated fields
		// per customer; for example, one customer gives "1#0,-1,-1,-1,-1,2,-1,4,-2,0,0#".
		// LoadCustomerData reads the fields back in this same order.
		sAux = sAux + count.ToString () + "#";

		for (int i = 0; i < customers.Count; ++i) 
		{
			sAux = sAux + customers [i].index.ToString () + ",";
			sAux = sAux + customers [i].typeBody.ToString () + ",";
			sAux = sAux + customers [i].typeHair.ToString () + ",";
			sAux = sAux + customers [i].typeFace.ToString () + ",";
			sAux = sAux + customers [i].typeCloth.ToString () + ",";
			sAux = sAux + customers [i].demands[0].ToString () + ",";
			sAux = sAux + customers [i].demands[1].ToString () + ",";
			sAux = sAux + customers [i].demands[2].ToString () + ",";
			sAux = sAux + customers [i].state.ToString () + ",";
			sAux = sAux + customers [i].happines.ToString () + ",";
			sAux = sAux + customers [i].prefabIndex.ToString () + "#";
		}

		PlayerPrefs.SetString ("nail_customers", sAux);
	}

	private void LoadCustomerData()
	{
		string sAux = string.Empty;

		sAux = PlayerPrefs.GetString ("nail_customers");

		string[] sDatas = sAux.Split ('#');
		int count = 0;

		count = int.Parse (sDatas [0]);

		// With a count of 0, the list stays as it was, which after Awake is the empty list.
		if (count > 0)
		{
			customers = new List<Customer> ();

			for (int i = 0; i < count; ++i)
			{
				Customer cAux = new Customer ();

				string[] sDatas2 = sDatas[i + 1].Split (',');

				cAux.index = int.Parse (sDatas2 [0]);
				cAux.typeBody = int.Parse (sDatas2 [1]);
				cAux.typeHair = int.Parse (sDatas2 [2]);
				cAux.typeFace = int.Parse (sDatas2 [3]);
				cAux.typeCloth = int.Parse (sDatas2 [4]);

				cAux.demands = new int[3];

				cAux.demands [0] = int.Parse (sDatas2 [5]);
				cAux.demands [1] = int.Parse (sDatas2 [6]);
				cAux.demands [2] = int.Parse (sDatas2 [7]);

				cAux.state = int.Parse (sDatas2 [8]);
				cAux.happines = int.Parse (sDatas2 [9]);
				cAux.prefabIndex = int.Parse (sDatas2 [10]);

				customers.Add (cAux);
			}
		}
	}

	private void LoadItemsLockConfiguration()
	{
		// Starts every sticker, pattern and nail shape at type 0, then lets the configuration text
		// and then the saved unlocks override those types, so saved entries win. Because it
		// appends, it expects the lists to be empty.
		for(int i = 0; i < stickers.Length; ++i)
		{
			Item sAux = new Item ();

			sAux.index = i;
			sAux.type = 0;

			stickerStates.Add (sAux);
		}
		for(int i = 0; i < patterns.Length; ++i)
		{
			Item sAux = new Item ();

			sAux.index = i;
			sAux.type = 0;

			patternStates.Add (sAux);
		}
		for(int i = 0; i < nailShapes.Length; ++i)
		{
			Item sAux = new Item ();

			sAux.index = i;
			sAux.type = 0;

			nailStates.Add (sAux);
		}
			
		// Config lines containing '#' are skipped. A "%" header chooses the list, and other lines
		// read "index type".
		int target = -1;

		string[] sData = itemsConfiguration.text.Split('\n');

		for (int i = 0; i < sData.Length; ++i) 
		{
			if(!sData[i].Contains("#"))
			{
				if(sData[i].Contains("%"))
				{
					// Only an exact header line changes the target; other lines with '%' leave it
					// unchanged, and data lines before any header are ignored because target stays
					// -1.
					switch (sData [i])
					{
					case "%STICKER":
						target = 0;
						break;
					case "%PATTERN":
						target = 1;
						break;
					case "%SHAPE":
						target = 2;
						break;
					}
				}else
				{
					string[] sAux = sData [i].Split (' ');

					switch (target) 
					{
					case 0:
						stickerStates[int.Parse(sAux[0])].type = int.Parse(sAux[1]);
						break;
					case 1:
						patternStates[int.Parse(sAux[0])].type = int.Parse(sAux[1]);
						break;
					case 2:
						nailStates[int.Parse(sAux[0])].type = int.Parse(sAux[1]);
						break;
					}
				}
			}

		}

		// Saved entries are "index,type" pairs split on '#', and empty pieces are skipped.
		if (PlayerPrefs.HasKey ("nail_u_shapes")) 
		{
			string s = PlayerPrefs.GetString ("nail_u_shapes");

			string[] s2 = s.Split ('#');

			for (int i = 0; i < s2.Length; ++i)
			{
				if (!string.IsNullOrEmpty (s2 [i])) 
				{
					string[] s3 = s2 [i].Split (',');
					nailStates [int.Parse (s3 [0])].type = int.Parse (s3 [1]);
				}
			}
		}

		if (PlayerPrefs.HasKey ("nail_u_stickers")) 
		{
			string s = PlayerPrefs.GetString ("nail_u_stickers");

			string[] s2 = s.Split ('#');

			for (int i = 0; i < s2.Length; ++i)
			{
				if (!string.IsNullOrEmpty (s2 [i])) 
				{
					string[] s3 = s2 [i].Split (',');
					stickerStates [int.Parse (s3 [0])].type = int.Parse (s3 [1]);
				}
			}
		}

		if (PlayerPrefs.HasKey ("nail_u_patterns")) 
		{
			string s = PlayerPrefs.GetString ("nail_u_patterns");

			string[] s2 = s.Split ('#');

			for (int i = 0; i < s2.Length; ++i)
			{
				if (!string.IsNullOrEmpty (s2 [i])) 
				{
					string[] s3 = s2 [i].Split (',');
					patternStates [int.Parse (s3 [0])].type = int.Parse (s3 [1]);
				}
			}
		}
	}

	void OnApplicationQuit()
	{
		SaveProgress ();
		PlayerPrefs.Save ();
	}

	void OnApplicationPause(bool isPaused)
	{
		// Progress is saved when the app goes to the background, not when it returns.
		if (isPaused) 
		{
			SaveProgress ();
			PlayerPrefs.Save ();
		}
	}

	public static Vector2 GetAspectRatio(int x, int y)
	{
		// Searches for the smallest multiplier m that makes ratio*m whole to two decimals and
		// returns (ratio*m, m). For 1920x1080 the ratio is about 1.7778: multipliers 1 to 8 give
		// 1.78, 3.56 and so on up to 14.22, and 9 gives 16.00, so the result is (16, 9).
		float ratio = ((float)(x)) / ((float)(y));
		int multiply = 0;

		while(true)
		{
			multiply++;

			if(System.Math.Round((ratio * multiply), 2) == Mathf.RoundToInt((ratio * multiply)))
				break;
		}

		return new Vector2((float)System.Math.Round((ratio * multiply), 2), multiply);
	}
}
