/*
 * Drives one salon customer in the waiting room. It paints the customer's body, hair, face and
 * clothing sprites from stored type indices, shows that customer's nail demands from the shared
 * NailsGameManager.customers list, and handles taps. The first tap resets every other tagged
 * customer, opens the demand bubble on this customer's side and tells the WaitingRoomController to
 * stop waiting. A second tap records the selection, locks the other customers and the shop and
 * back buttons, and starts a coroutine that plays the door and transition animations before
 * loading the hand or foot painting level. Start must run before SelectCustomer, because it fills
 * the customer array and the controller reference that tapping uses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CustomerController : MonoBehaviour {
	/// <summary>
	/// Matched against the index of each NailsGameManager.customers record to find this customer's
	/// demands; values below 3 pick hand nail shapes and the hand level, 3 and up pick the foot
	/// ones.
	/// </summary>
	public int index;
	/// <summary>
	/// SelectCustomer reacts only while this is true; the second tap on another customer sets it
	/// false here.
	/// </summary>
	public bool interactable = true;
	/// <summary>
	/// Indices into bodyTypes, hairStyles, faces and clothing; DecorateCustomer uses them without
	/// bounds checks, so they must stay inside those arrays, as GenerateRandomCustomer keeps them.
	/// </summary>
	public int typeBody;
	public int typeHair;
	public int typeFace;
	public int typeCloth;
	public Image body;
	public Image face;
	public Image hair;
	public Image clothes;
	public Sprite[] bodyTypes;
	public Sprite[] clothing;
	public Sprite[] faces;
	public Sprite[] hairStyles;
	/// <summary>
	/// Indexed by typeHair modulo 9, so this array needs at least nine entries whenever hairStyles
	/// has nine or more.
	/// </summary>
	public GameObject[] hairHolders;
	public GameObject demandBubble;
	public Image happines;
	public GameObject button;
	public GameObject buttonHolder;
	/// <summary>
	/// Tap counter for SelectCustomer: 1 means the bubble is shown, 2 means the customer is chosen;
	/// other customers reset it to 0 when one of them is tapped.
	/// </summary>
	[HideInInspector]
	public int state;
	public GameObject demandIcon1;
	public GameObject demandIcon2;
	public GameObject demandIcon3;
	public GameObject happinesIcon;
	public Sprite happySprite;
	public Sprite angrySprite;
	public Sprite neutralSprite;
	/// <summary>
	/// Filled in Start with every object tagged Customer, this one included, which is why the loops
	/// skip this.gameObject.
	/// </summary>
	[HideInInspector]
	public GameObject[] costumers;
	public GameObject demandBubble2;
	public GameObject pointer;
	public GameObject pointer2;
	public Image happines2;

	public GameObject demandIcon1Left;
	public GameObject demandIcon2Left;
	public GameObject demandIcon3Left;
	public GameObject happinesIconLeft;

	/// <summary>
	/// Found on the Canvas object in Start; it is told to stop waiting on the first tap, and its
	/// shop and back buttons are disabled on the second.
	/// </summary>
	WaitingRoomController waitingRoomControler;
	// Use this for initialization
	void Start () {
		// Sprites are applied first; the button is then moved under the shared holder and its
		// rotation reset to identity so it draws upright there.
		DecorateCustomer ();
		costumers = GameObject.FindGameObjectsWithTag ("Customer");
		buttonHolder = GameObject.Find ("CustomersButtonHolder");
		waitingRoomControler = GameObject.Find ("Canvas").GetComponent<WaitingRoomController> ();
		button.transform.SetParent (buttonHolder.transform);
		button.GetComponent<RectTransform> ().rotation = Quaternion.identity;
	}

	/// <summary>
	/// A grandparent whose name contains Left shows pointer2, and any other name shows pointer.
	/// </summary>
	public void StartPickMe() {
		if (transform.parent.parent.name.Contains ("Left")) {
			pointer2.SetActive (true);
		} else {
			pointer.SetActive (true);
		}
	}

	public void SelectCustomer() {
		// State is incremented before the switch, so the first tap lands on case 1 and the second
		// on case 2; later taps match no case and do nothing.
		if (interactable) {
			state++;
			switch (this.state) {
			case 0:
				break;
			case 1:
				for (int i = 0; i < costumers.Length; i++) {
					if (costumers [i].gameObject != this.gameObject) {
						costumers [i].GetComponent<CustomerController> ().state = 0;
						costumers [i].GetComponent<CustomerController> ().demandBubble.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().demandBubble2.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().pointer.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().pointer2.SetActive (false);
						costumers [i].GetComponent<Animator> ().Play ("CustomerIdle");
					}
				}
				// This side test looks for Right, so a grandparent whose name has neither word
				// gets demandBubble2 here, while StartPickMe would give it pointer.
				if (transform.parent.parent.name.Contains ("Right")) {
					demandBubble.SetActive (true);
				} else {
					demandBubble2.SetActive (true);
				}

				// Redrawn so the bubble shows the current demands held by NailsGameManager.
				DecorateCustomer ();
				gameObject.GetComponent<Animator> ().Play ("CustomerSelect");
				waitingRoomControler.StopWaitAndPlay ();
				break;
			case 2:
				for (int i = 0; i < costumers.Length; i++) {
					if (costumers [i].gameObject != this.gameObject) {
						costumers [i].GetComponent<CustomerController> ().state = 0;
						costumers [i].GetComponent<CustomerController> ().demandBubble.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().demandBubble2.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().pointer.SetActive (false);
						costumers [i].GetComponent<CustomerController> ().pointer2.SetActive (false);
						costumers [i].GetComponent<Animator> ().Play ("CustomerIdle");
					}
				}
				// The shared manager stores this index and clears finished customers before the
				// level loads.
				NailsGameManager.selectedCustomer = index;
				NailsGameManager.CleanDoneCustomers ();
				// Hides the button holder by its full scene path, then marks every other customer
				// non-interactable so no other customer responds to taps.
				GameObject customersButtonHolder = GameObject.Find ("Canvas/RoomSalon/CustomersButtonHolder");
				customersButtonHolder.SetActive(false);
				for (int i = 0; i < costumers.Length; i++) {
					if (costumers [i].gameObject != this.gameObject) {
						costumers [i].GetComponent<CustomerController> ().interactable = false;
					}
				}
				waitingRoomControler.buttonShop.GetComponent<Button> ().interactable = false; 
				waitingRoomControler.buttonBack.GetComponent<Button> ().interactable = false; 
				// The 3 seconds give the door animation, started at the top of the coroutine, time
				// to play.
				StartCoroutine (WaitAndLoadLevel (3f, index));
				break;
			}
		}

	}

	/// <summary>
	/// One hair holder is turned on per call, chosen by typeHair modulo 9: typeHair 11 uses holder
	/// 2 with hairStyles[11]. The hair field is re-pointed to that holder's Image.
	/// </summary>
	public void DecorateCustomer() {
		body.overrideSprite = bodyTypes [typeBody];
		hairHolders [7].SetActive (false);
		hairHolders [typeHair % 9].SetActive (true);
		hairHolders [typeHair % 9].GetComponent <Image> ().overrideSprite = hairStyles [typeHair];
		hair = hairHolders [typeHair % 9].GetComponent <Image>();
		face.overrideSprite = faces [typeFace];
		clothes.overrideSprite = clothing [typeCloth];

		// Finds the manager record with the same index; all eight icon objects are hidden first so
		// icons from an earlier call do not linger.
		for (int i = 0; i < NailsGameManager.customers.Count; i++) {
			if (NailsGameManager.customers [i].index == index) {
				int numDemands = 3;
				demandIcon1.transform.parent.gameObject.SetActive (false);
				demandIcon1.SetActive (false);
				demandIcon2.SetActive (false);
				demandIcon3.SetActive (false);
				demandIcon1Left.transform.parent.gameObject.SetActive (false);
				demandIcon1Left.SetActive (false);
				demandIcon2Left.SetActive (false);
				demandIcon3Left.SetActive (false);
				// Demand icons are shown only while the record's state is below 1; otherwise they
				// stay hidden.
				if (NailsGameManager.customers [i].state < 1) {
					// A demand of -1 hides its slot and lowers numDemands from 3. Slot 0 indexes
					// nail shapes, slot 1 stickers, slot 2 patterns, each in the matching manager
					// sprite array.
					if (NailsGameManager.customers [i].demands [0] != -1) {
						demandIcon1.transform.parent.gameObject.SetActive (true);
						demandIcon1.SetActive (true);
						demandIcon1Left.transform.parent.gameObject.SetActive (true);
						demandIcon1Left.SetActive (true);
						if (index < 3) {
							demandIcon1.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.nailShapes [NailsGameManager.customers [i].demands [0]];

							demandIcon1Left.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.nailShapes [NailsGameManager.customers [i].demands [0]];
						} else {
							demandIcon1.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.feetNailShapes [NailsGameManager.customers [i].demands [0]];
							demandIcon1Left.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.feetNailShapes [NailsGameManager.customers [i].demands [0]];
						}
					} else {
						demandIcon1.transform.parent.gameObject.SetActive (false);
						demandIcon1.SetActive (false);
						demandIcon1Left.transform.parent.gameObject.SetActive (false);
						demandIcon1Left.SetActive (false);
						numDemands--;
					}
					if (NailsGameManager.customers [i].demands [1] != -1) {
						demandIcon2.SetActive (true);
						demandIcon2.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.stickers [NailsGameManager.customers [i].demands [1]];

						demandIcon2Left.SetActive (true);
						demandIcon2Left.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.stickers [NailsGameManager.customers [i].demands [1]];
					} else {
						demandIcon2.SetActive (false);
						demandIcon2Left.SetActive (false);
						numDemands--;
					}
					if (NailsGameManager.customers [i].demands [2] != -1) {
						demandIcon3.SetActive (true);

						demandIcon3.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.patterns [NailsGameManager.customers [i].demands [2]];

						demandIcon3Left.SetActive (true);

						demandIcon3Left.GetComponent<Image> ().overrideSprite = NailsGameManager.instance.patterns [NailsGameManager.customers [i].demands [2]];
					} else {
						demandIcon3.SetActive (false);
						demandIcon3Left.SetActive (false);
						numDemands--;
					}

					// Two slots per icon set; the Down pair is applied to the Left icon set.
					Vector2 posLeft = new Vector2 (-25.1f, -15f);
					Vector2 posRight = new Vector2 (66.9f, -15f);
					Vector2 posLeftDown = new Vector2 (-25.1f, -310f);
					Vector2 posRightDown = new Vector2 (66.9f, -310f);

					// For demands {4, -1, 2} numDemands is 2 and icons 1 and 3 are active, so icon
					// 3 goes to posLeft and icon 1's parent to posRight. Slot 0 is moved through
					// its parent object, the others directly. activeInHierarchy also needs every
					// ancestor, including the bubble, to be active.
					switch (numDemands) {
					case 2:
						if (demandIcon1.activeInHierarchy && demandIcon2.activeInHierarchy) {
							demandIcon2.GetComponent<RectTransform> ().anchoredPosition = posLeft;
							demandIcon1.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = posRight;
						} else if(demandIcon1.activeInHierarchy && demandIcon3.activeInHierarchy) {
							demandIcon3.GetComponent<RectTransform> ().anchoredPosition = posLeft;
							demandIcon1.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = posRight;
						} else if (demandIcon2.activeInHierarchy && demandIcon3.activeInHierarchy) {
							demandIcon2.GetComponent<RectTransform> ().anchoredPosition = posRight;
							demandIcon3.GetComponent<RectTransform> ().anchoredPosition = posLeft;
						}

						if (demandIcon1Left.activeInHierarchy && demandIcon2Left.activeInHierarchy) {
							demandIcon2Left.GetComponent<RectTransform> ().anchoredPosition = posLeftDown;
							demandIcon1Left.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = posRightDown;
						} else if(demandIcon1Left.activeInHierarchy && demandIcon3Left.activeInHierarchy) {
							demandIcon3Left.GetComponent<RectTransform> ().anchoredPosition = posLeftDown;
							demandIcon1Left.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = posRightDown;
						} else if (demandIcon2Left.activeInHierarchy && demandIcon3Left.activeInHierarchy) {
							demandIcon2Left.GetComponent<RectTransform> ().anchoredPosition = posRightDown;
							demandIcon3Left.GetComponent<RectTransform> ().anchoredPosition = posLeftDown;
						}
						break;
					// The remaining icon takes icon 2's current position, which is read even while
					// icon 2 is hidden; when icon 2 is the one left it keeps its place.
					case 1:
						if (demandIcon1.activeInHierarchy) {
							demandIcon1.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = demandIcon2.GetComponent<RectTransform> ().anchoredPosition;
						} if (demandIcon3.activeInHierarchy) {
							demandIcon3.GetComponent<RectTransform> ().anchoredPosition = demandIcon2.GetComponent<RectTransform> ().anchoredPosition;
						} if (demandIcon1Left.activeInHierarchy) {
							demandIcon1Left.transform.parent.gameObject.GetComponent<RectTransform> ().anchoredPosition = demandIcon2Left.GetComponent<RectTransform> ().anchoredPosition;
						} if (demandIcon3Left.activeInHierarchy) {
							demandIcon3Left.GetComponent<RectTransform> ().anchoredPosition = demandIcon2Left.GetComponent<RectTransform> ().anchoredPosition;
						}
						break;
					// Three demands keep their existing positions, and with none there is nothing
					// to place.
					default:
						break;
					}
					// Leaves the search after the first matching record.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so each index fits its array; the sprites
	/// change only when DecorateCustomer runs next.
	/// </summary>
	public void GenerateRandomCustomer() {
		typeBody = Random.Range (0, bodyTypes.Length);
		typeHair = Random.Range (0, hairStyles.Length);
		typeFace = Random.Range (0, faces.Length);
		typeCloth = Random.Range (0, clothing.Length);
	}

	/// <summary>
	/// Plays the door animation, waits the given seconds, starts the screen transition, resets
	/// every customer's animation, pointers and bubbles, hides the banner and, unless ads were
	/// removed, the sticky ads, then after a further 1.2 seconds loads the level.
	/// </summary>
	IEnumerator WaitAndLoadLevel(float seconds, int index) {
		GameObject.Find ("Door").GetComponent<Animator> ().Play ("DoorOpen");
		yield return new WaitForSeconds( seconds );
		GameObject.Find ("TransitionImage").GetComponent<Animator> ().Play ("TransitionOpen");
		for (int i = 0; i < costumers.Length; i++) {
			costumers [i].GetComponent<Animator> ().Play ("CustomerIdle");
			costumers [i].GetComponent<CustomerController> ().pointer.SetActive (false);
			costumers [i].GetComponent<CustomerController> ().pointer2.SetActive (false);
			costumers [i].GetComponent<CustomerController> ().demandBubble.SetActive (false);
			costumers [i].GetComponent<CustomerController> ().demandBubble2.SetActive (false);
		}
		ZenvirixCMS.Instance.HideBanner ();
		demandBubble.SetActive (false);
		demandBubble2.SetActive (false);
		pointer.SetActive (false);
		pointer2.SetActive (false);
		if (!NailsGameManager.removeAds) {
			ZenvirixCMS.Instance.HideStickeeAds (5);
		}
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds (0.2f);
		// Same index rule as the demand icons: below 3 loads the hand level, otherwise the foot
		// level.
		if (index < 3) {
			Application.LoadLevel ("NailPaintLevel");
		} else {
			Application.LoadLevel ("FeetNailPaintLevel");
		}
	}
}
