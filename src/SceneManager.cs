/*
 * Runs the nail-painting scene. It lays out two hands of ten nails, or two feet when mode is 1,
 * and lets the player pick a nail to paint, copy a finished design onto other nails, take
 * screenshots, and photograph nails over a live rear-camera image. Picking a nail in FingerClick
 * switches cameras and hands input to NailPaintController. PaintBack then runs
 * MakeResultingTexture, which renders the nail, bakes it into that nail's texture, records four
 * task flags and returns to the selection screen. The fields state, selectedFinger, fingerStates
 * and fingerTasksCompleted are shared by all these paths, and SceneExit scores the customer from
 * the flags before loading the waiting room.
 */
using UnityEngine;
using ixbeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;

public class SceneManager : MonoBehaviour {

	/// <summary>
	/// The mode picks the sprite sets and the layout. Value 0 uses handSprites and fingerSprites.
	/// Value 1 uses footSprites and the per-toe placement in FingerClick.
	/// </summary>
	public int mode = 0; // 0 manicure 1 pedicure

	public GameObject mainCamera;
	public GameObject stickerCamera;
	public GameObject fingersCamera;

	public NailPaintController nailPaintController;

	public GameObject panelFingerSelection;
	public GameObject toolPanelRight;
	public GameObject toolPanelLeft;
	public GameObject cameraPanel;

	public GameObject leftHand;
	public GameObject rightHand;

	/// <summary>
	/// Holds ten nail objects. Awake parents 0–4 to leftHand and 5–9 to rightHand, so one index
	/// names one nail throughout this class and in NailPaintController.nailsConfiguration.
	/// </summary>
	public GameObject[] fingerNails;

	/// <summary>
	/// In mode 1, FingerClick shows the five entries on the chosen index's side, textured like
	/// fingerNails, and hides the chosen one itself.
	/// </summary>
	public GameObject[] paintFingerNails;

	public GameObject cameraLeftHand;
	public GameObject camerRightHand;
	/// <summary>
	/// Holds the ten nails shown over the webcam image. Each carries a CameraFingerController,
	/// which the filming methods enable while a still photo is on screen so the nail can be moved.
	/// </summary>
	public GameObject[] cameraFingerNails;

	/// <summary>
	/// Besides the listed values, MakeResultingTexture sets -1 while it runs. That makes
	/// FingerClick ignore every click until the value returns to 0.
	/// </summary>
	public int state = 0; // 0 nail selection, 1 copy design, 2 paint , 3 sticker, 4 shape

	public MobilePaint paintEngine;

	public GameObject cameraTexture;
	public GameObject background;
	public GameObject finger;
	public GameObject eraser;

	/// <summary>
	/// Holds one entry per nail, 0 while unpainted. FingerClick reloads a saved configuration for
	/// entries above 0, copying carries the value to the target, and ShowHintOnFinger only points
	/// at nails still at 0.
	/// </summary>
	public int[] fingerStates;
	public int selectedHand = 0;

	/// <summary>
	/// True while the live webcam image is shown. Update, StopFilmingHand, SaveFilmedHand and
	/// DiscardFilmedHand all branch on it.
	/// </summary>
	public bool isFilming = false;

	public Sprite handSprite;
	public Sprite outlineSprite;

	public WebCamTexture webcamTexture;

	/// <summary>
	/// Stores fingersCamera's position, saved by FilmHand. DiscardFilmedHand and TakeFilmigPicture
	/// put it back when the camera view closes.
	/// </summary>
	private Vector3 previosPosition;

	public GameObject paintHolder;
	public GameObject paintShape;
	public GameObject stickerMask;

	/// <summary>
	/// Raised when a copy carries a painted state. SceneExit resets it to 0 and recounts from
	/// fingerTasksCompleted, so only that recount decides the score.
	/// </summary>
	public int numberOfFinishedFingers = 0;

	private int previousFinger;

	/// <summary>
	/// A value of -1 means no nail is chosen. In state 0 it is the nail being painted; in state 1
	/// it is the copy source, and later clicks copy onto other nails.
	/// </summary>
	public int selectedFinger = -1 ;
	/// <summary>
	/// Holds the position in NailsGameManager.customers of the entry whose index equals
	/// NailsGameManager.selectedCustomer, found in Awake.
	/// </summary>
	public int selectedCustomer = -1;

	/// <summary>
	/// These two fields are the handshake with the save-picture dialog. The save coroutines set
	/// them to true and false, poll once a second until SetDialogState(false) arrives, and save
	/// only if dialogResult is true by then.
	/// </summary>
	public bool dialogVisible = false;
	public bool dialogResult = false;

	public RawImage scDialogTexture;

	public MenuManager menuManager;

	public GameObject demandPanel;

	public GameObject transitionImage;

	public Sprite[] handSprites;
	public Sprite[] fingerSprites;
	public Sprite[] footSprites;

	public GameObject leftHandSkin;
	public GameObject rightHandSkin;

	public GameObject hintHolder;

	public GameObject smudgeQuad;
	public GameObject paintMaterialQuad;

	/// <summary>
	/// Set by ShowHintOnFinger to the nail the hint currently points at.
	/// </summary>
	private int fingerHinted = 1;

	DeviceOrientation lastOrientation;

	/// <summary>
	/// When false, Update ignores Escape. It is cleared while a nail is painted, during the
	/// selection-screen screenshot and during the bake.
	/// </summary>
	public bool hasControl = true;

	/// <summary>
	/// Holds four flags per nail at index finger*4 + k, as written in MakeResultingTexture. Slot
	/// k=0 is the dry lamp, 1 the right pattern, 2 the right sticker and 3 the right shape. For
	/// example, nail 3 uses 12 to 15, and 10 nails × 4 gives the 40 entries.
	/// </summary>
	public bool[] fingerTasksCompleted;

	/// <summary>
	/// Guards the screenshot entry points so a second tap does not start another capture.
	/// ScreenShot and ScreenShotFinger clear it at their end, and ResetTakeingScreenShot clears it
	/// from outside.
	/// </summary>
	public bool takingScreenShot;

	private TutorialController tutorialController;


	public GameObject testQuad;


	public RawImage rwImage;
	public Button copyButton;

	/// <summary>
	/// Marks, per nail, whether it received the design in the current copy session (1) or not (0).
	/// A second click on a marked nail does nothing, and picking a new source resets every entry to
	/// 0.
	/// </summary>
	public int[] fingersCopyStatus;

	/// <summary>
	/// False while the native ad is hidden for painting, filming or baking. It is set true again
	/// wherever the ad is re-enabled and reloaded.
	/// </summary>
	public bool canShowNative = true;

	/// <summary>
	/// Sets up fresh per-scene state, places the hands for the screen's aspect ratio and skins them
	/// for the current customer, before any Start or click runs.
	/// </summary>
	private void Awake()
	{
		// Update and FingerClick read this tutorial controller's flags, so an object named
		// "Canvas" carrying a TutorialController must be in the scene.
		tutorialController = GameObject.Find ("Canvas").GetComponent<TutorialController> ();

		// The flag array has 40 entries: ten nails with four task flags each, laid out as
		// described on the field.
		fingerTasksCompleted = new bool[40];
		fingersCopyStatus = new int[10];

		for (int i = 0; i < 10; i++) {
			fingersCopyStatus [i] = 0;
		}

		for (int i = 0; i < 40; i++) {
			fingerTasksCompleted [i] = false;
		}

		transitionImage.GetComponent<Animator> ().Play ("TransitionClose");

		// Parenting the nails to the hands means the position and scale set below for each hand
		// also move and scale its five nails.
		fingerNails [0].transform.parent = leftHand.transform;
		fingerNails [1].transform.parent = leftHand.transform;
		fingerNails [2].transform.parent = leftHand.transform;
		fingerNails [3].transform.parent = leftHand.transform;
		fingerNails [4].transform.parent = leftHand.transform;

		fingerNails [5].transform.parent = rightHand.transform;
		fingerNails [6].transform.parent = rightHand.transform;
		fingerNails [7].transform.parent = rightHand.transform;
		fingerNails [8].transform.parent = rightHand.transform;
		fingerNails [9].transform.parent = rightHand.transform;

		// Aspect is width over height. 16:9 gives 1.78 and takes the first branch, 3:2 gives
		// exactly 1.5 and takes the second, and 4:3 gives 1.33 and falls to the last. The last two
		// branches set the same positions and scales.
		if (fingersCamera.GetComponent<Camera>().aspect >=1.7) //16:9
		{ 
			Debug.Log ("16:9");
			leftHand.transform.position = new Vector3 (-5f, -100.44f, -0.5f);
			rightHand.transform.position = new Vector3 (5f, -100.44f, -0.5f);

			leftHand.transform.localScale = new Vector3 (4f, 4f, 4f);
			rightHand.transform.localScale = new Vector3 (4f, 4f, 4f);
		}
		else if (fingersCamera.GetComponent<Camera> ().aspect >= 1.5) //3:2
		{ 
			Debug.Log ("3:2");
			leftHand.transform.position = new Vector3 (-4f, -101.43f, -0.5f);
			rightHand.transform.position = new Vector3 (4f, -101.43f, -0.5f);

			leftHand.transform.localScale = new Vector3 (3.2f, 3.2f, 3.2f);
			rightHand.transform.localScale = new Vector3 (3.2f, 3.2f, 3.2f);
		}
		else //4:3
		{ 
			Debug.Log ("4:3");
			leftHand.transform.position = new Vector3 (-4f, -101.43f, -0.5f);
			rightHand.transform.position = new Vector3 (4f, -101.43f, -0.5f);

			leftHand.transform.localScale = new Vector3 (3.2f, 3.2f, 3.2f);
			rightHand.transform.localScale = new Vector3 (3.2f, 3.2f, 3.2f);
		}

		fingerStates = new int[10];

		for (int i = 0; i < 10; i++)
		{	
			fingerStates [i] = 0;
		}

		// Matches the customer by its index field rather than its list position. The sprite
		// lookups below need a match, because selectedCustomer otherwise stays -1.
		for (int i = 0; i < NailsGameManager.customers.Count; i++)
		{
			if (NailsGameManager.customers [i].index == NailsGameManager.selectedCustomer)
			{
				selectedCustomer = i;
			}
		}

		// The customer's typeBody is used directly as an index, so handSprites, fingerSprites and
		// footSprites each need an entry for every typeBody in use.
		if ( mode == 0 )
		{
			leftHandSkin.GetComponent<SpriteRenderer>().sprite = handSprites [NailsGameManager.customers [selectedCustomer].typeBody];
			rightHandSkin.GetComponent<SpriteRenderer>().sprite = handSprites [NailsGameManager.customers [selectedCustomer].typeBody];
			finger.GetComponent<SpriteRenderer>().sprite = fingerSprites [NailsGameManager.customers [selectedCustomer].typeBody];
		}


		if ( mode == 1 )
		{
			leftHandSkin.GetComponent<SpriteRenderer>().sprite = footSprites [NailsGameManager.customers [selectedCustomer].typeBody];
			rightHandSkin.GetComponent<SpriteRenderer>().sprite = footSprites [NailsGameManager.customers [selectedCustomer].typeBody];
			finger.GetComponent<SpriteRenderer>().sprite = footSprites [NailsGameManager.customers [selectedCustomer].typeBody];
		}

		// The banner is hidden for the whole scene.
		ZenvirixCMS.Instance.HideBanner ();
	}


	// Use this for initialization
	void Start ()
	{
		// Start asks for webcam permission, starts the native ad load unless ads are removed,
		// schedules the first hint two seconds in, and picks a camera for webcamTexture.
		Application.RequestUserAuthorization(UserAuthorization.WebCam); // to prevent crash on iOS when taking picture (after allowing camera) 

		if(!NailsGameManager.removeAds)
		nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();

		Invoke ("ShowHintOnFinger" , 2);
		transitionImage.SetActive (true);
		transitionImage.GetComponent<Animator> ().Play ("TransitionClose");

		lastOrientation = Input.deviceOrientation;

		ZenvirixCMS.Instance.CheckForPermission ("CAMERA");
		ZenvirixCMS.Instance.CheckForPermission ("STORAGE");

		// The loop keeps overwriting deviceName, so the last device that is not front-facing wins.
		// With only front cameras or none, the name stays empty and webcamTexture stays null,
		// which the filming methods check before use.
		string deviceName = string.Empty;
		WebCamDevice[] devices = WebCamTexture.devices;
		for (int i = 0; i < devices.Length; i++) 
		{
			if (!devices[i].isFrontFacing)
				deviceName = devices[i].name;
		}

		// 640×480 at 30 fps is only a request; the device may deliver another size, which is why
		// StopFilmingHand sizes its still from webcamTexture.width and height.
		if (!string.IsNullOrEmpty(deviceName))	
			webcamTexture = new WebCamTexture(deviceName, 640, 480, 30);
	}


	// Update is called once per frame
	void Update () 
	{
		// Escape is handled only while this class has control and the paint controller does not,
		// so it does nothing while a nail is open for painting.
		if (hasControl) 
		{
			if (nailPaintController.HasControl == false) 
			{
				if (Input.GetKeyUp (KeyCode.Escape)) 
				{

					// Both tutorials swallow Escape so the player cannot leave a tutorial step
					// with it.
					if (tutorialController.isCopyTutorial || tutorialController.isDesignTutorial) {
						return;
					}

					// The branch order decides what Escape does. On the selection screen in state
					// 0 it leaves the scene; while filming it takes a still; with a still and no
					// selection panel it discards the photo. The remaining case, panel showing and
					// state not 0, leaves copy mode.
					if (state == 0 && !isFilming && panelFingerSelection.activeInHierarchy ) {

						SceneExit ();

					} else if (isFilming) {

						StopFilmingHand ();

					} else if (!isFilming && !panelFingerSelection.activeInHierarchy) {

						DiscardFilmedHand ();

					}
					else {
						// Clicking the copy button while it is in copy state switches it back
						// visually. State is forced to 0 either way.
						CopyButton _button = copyButton.GetComponent<CopyButton> ();
						if (_button.isInCopyState) {
							_button.ButtonClick ();
						}
						state = 0;
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Handles a click on nail index 0–9. In state 0 it opens that nail for painting. In state 1
	/// the first click picks the copy source and each later click copies the source's design onto
	/// another nail. Any other state, including -1 during the bake, ignores the click.
	/// </summary>
	public void FingerClick(int index)
	{
		if(state == 0)
		{
			// Once the first nail of the copy tutorial is done, painting another nail is blocked
			// so the player has to use copy.
			if (tutorialController.isCopyTutorial && tutorialController.firstFingerDone) {
				return;
			}


			// The native ad is cancelled, disabled and its first child hidden.
			// MakeResultingTexture and BackWithoutSaveCoroutine re-enable and reload it.
			if(!NailsGameManager.removeAds)
			{
				nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().CancelLoading ();
				nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = false;
				nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.transform.GetChild (0).gameObject.SetActive(false);
				canShowNative = false;
			}


			hintHolder.SetActive (false);

			selectedFinger = index;
			// Swaps from the selection camera and panel to the painting cameras and both tool
			// panels.
			fingersCamera.SetActive (false);
			mainCamera.SetActive (true);
			stickerCamera.SetActive (true);
			panelFingerSelection.SetActive (false);
			toolPanelLeft.SetActive (true);
			toolPanelRight.SetActive (true);

			// Control passes to the paint controller. Update stops handling Escape until
			// MakeResultingTexture or BackWithoutSaveCoroutine sets hasControl again.
			hasControl = false;

			nailPaintController.HasControl = true;

			if (NailsGameManager.isTutorial && mode==0)
			{
				tutorialController.isDesignTutorial = true;
				tutorialController.StartDesignTutorial ();
			}


			// Reloads the saved configuration for a nail that was already painted, and starts an
			// untouched nail from the default configuration.
			if (fingerStates [selectedFinger] > 0) { // ako je finger vec rizidiran
				nailPaintController.SetFingerConfiguration (selectedFinger);

			} else { // ako nije resetuj cetku
				nailPaintController.SetDefaultFingerConfiguration(selectedFinger);
			}



			// In pedicure mode the painting view is built around the chosen toe and its
			// neighbours.
			if ( mode == 1 )
			{
				// Rotation is reset before the Rotate calls in the switch because Rotate adds to
				// the current rotation. Without the reset, each opened toe would stack its angle
				// on the previous one.
				finger.transform.position = new Vector3 (0.0f, 0.0f, 0.0f);
				finger.transform.localScale = new Vector3 (1f, 1f, 1f);
				finger.transform.rotation = Quaternion.identity;

				// Indices 0–4 are one side and 5–9 the other, so only the five nails of the chosen
				// side are shown, each mirroring the texture of the matching fingerNails entry.
				if (index < 5) {

					paintFingerNails [0].SetActive (true);
					paintFingerNails [1].SetActive (true);
					paintFingerNails [2].SetActive (true);
					paintFingerNails [3].SetActive (true);
					paintFingerNails [4].SetActive (true);

					paintFingerNails [0].GetComponent<Renderer> ().material.mainTexture = fingerNails [0].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [1].GetComponent<Renderer> ().material.mainTexture = fingerNails [1].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [2].GetComponent<Renderer> ().material.mainTexture = fingerNails [2].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [3].GetComponent<Renderer> ().material.mainTexture = fingerNails [3].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [4].GetComponent<Renderer> ().material.mainTexture = fingerNails [4].GetComponent<Renderer> ().material.mainTexture;

					paintFingerNails [5].SetActive (false);
					paintFingerNails [6].SetActive (false);
					paintFingerNails [7].SetActive (false);
					paintFingerNails [8].SetActive (false);
					paintFingerNails [9].SetActive (false);

					// The eraser sits on the opposite side for toes 4 and 5 compared with the
					// other toes of the same side.
					if (index == 4) {
						eraser.transform.localPosition = new Vector3 (11f, 0, -8f);
					} else {
						eraser.transform.localPosition = new Vector3 (-8f, 3.6f, -8f);
					}

				} else {
					
					paintFingerNails [5].SetActive (true);
					paintFingerNails [6].SetActive (true);
					paintFingerNails [7].SetActive (true);
					paintFingerNails [8].SetActive (true);
					paintFingerNails [9].SetActive (true);

					paintFingerNails [5].GetComponent<Renderer> ().material.mainTexture = fingerNails[5].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [6].GetComponent<Renderer> ().material.mainTexture = fingerNails [6].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [7].GetComponent<Renderer> ().material.mainTexture = fingerNails [7].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [8].GetComponent<Renderer> ().material.mainTexture = fingerNails [8].GetComponent<Renderer> ().material.mainTexture;
					paintFingerNails [9].GetComponent<Renderer> ().material.mainTexture = fingerNails [9].GetComponent<Renderer> ().material.mainTexture;

					paintFingerNails [0].SetActive (false);
					paintFingerNails [1].SetActive (false);
					paintFingerNails [2].SetActive (false);
					paintFingerNails [3].SetActive (false);
					paintFingerNails [4].SetActive (false);

					if (index == 5) {
						eraser.transform.localPosition = new Vector3 (-8f, 0, -8f);
					} else {
						eraser.transform.localPosition = new Vector3 (11f, 3.6f, -8f);
					}
				}

			
				// Each case places, scales and turns the finger sprite for one toe. Cases 5–9 add
				// 180 degrees about y, which mirrors the sprite for the second foot.
				switch (selectedFinger)
				{
				case 0:
					finger.transform.position = new Vector3 (28.4f, 3.7f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 0f, 356.959f));
					break;
				case 1:
					finger.transform.position = new Vector3 (18.2f, -9.9f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 0f, 353.87f));
					break;
				case 2:
					finger.transform.position = new Vector3 (6.1f, -18f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 0f, 351.07f));
					break;
				case 3:
					finger.transform.position = new Vector3 (-5.2f, -20.5f, 4.5f);
					finger.transform.localScale = new Vector3 (13.7f, 13.7f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 0f, 351.27f));
					break;
				case 4:
					finger.transform.position = new Vector3 (-10.4f, -10.1f, 4.5f);
					finger.transform.localScale = new Vector3 (7.5f, 7.5f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 0f, 353.27f));
					break;
				case 5:
					finger.transform.position = new Vector3 (10.1f, -10.28f, 4.5f);
					finger.transform.localScale = new Vector3 (7.5f, 7.5f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 180f, -4.88f));
					break;
				case 6:
					finger.transform.position = new Vector3 (4.7f, -20.7f, 4.5f);
					finger.transform.localScale = new Vector3 (13.7f, 13.7f, 1f);
					finger.transform.Rotate (new Vector3 (-2.54f, 180f, 352.5f));
					break;
				case 7:
					finger.transform.position = new Vector3 (-6.6f, -17.7f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (-2.54f, 180f, 352.5f));
					break;
				case 8:
					finger.transform.position = new Vector3 (-18f, -10f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (-2.54f, 180f, 352.5f));
					break;
				case 9:
					finger.transform.position = new Vector3 (-27.7f, 7.1f, 4.5f);
					finger.transform.localScale = new Vector3 (16f, 16f, 1f);
					finger.transform.Rotate (new Vector3 (0f, 180f, 3.505f));
					break;
				}

				// The chosen toe's neighbour copy is hidden, since the paint engine shows that
				// nail itself.
				paintFingerNails [index].SetActive (false);
				nailPaintController.HasControl = true;

				// The first six children of the left tool panel are hidden in mode 1; the panel
				// needs at least six children.
				for (int i = 0; i < 6; i++)
				{
					nailPaintController.leftPanel.transform.GetChild (i).gameObject.SetActive(false);
				}
			}

			// In manicure mode the eraser always goes to the same local spot.
			if ( mode == 0 )
			{
				eraser.transform.localPosition = new Vector3 (-4f, 1, -8f);
			}

			// Turns drawing on and resets the per-session flags: no dry lamp yet, no change yet,
			// default brush. thereWasChange later decides whether MakeResultingTexture swaps in
			// smudgeQuad.
			paintEngine.gameObject.GetComponent<MeshCollider> ().enabled = true;
			nailPaintController.isDryLampUsed = false;
			paintEngine.drawEnabled = true;

			nailPaintController.thereWasChange = false;

			nailPaintController.cantInteract = true;
			nailPaintController.paintEngine.brushMode = BrushProperties.Default;

		} 
		else if(state == 1) // kakav prst zelis da iskopiras
		{	
			// A selectedFinger of -1 means this click picks the source rather than a target.
			if(selectedFinger == -1)
			{
				selectedFinger = index;
				if (tutorialController.isCopyTutorial)
				{// Ako je tutorial i cekamo da se selektuje izvor i ako je to pravi izvor, inace ne dozvoljavamo 
					// In the copy tutorial only the nail finished earlier (doneFinger) is accepted
					// as source; any other click is undone by setting -1 again.
					if (index == tutorialController.doneFinger) {
						tutorialController.copySourceSellected = true;
					} else {
						selectedFinger = -1;
					}
				}
				if ( selectedFinger != -1 )
				{ // ako nije pogresio izvor
					SoundManager.Instance.Play_CopyDesign ();
				}
				// A new source starts a new copy session, so every nail may receive the design
				// once more.
				for (int i = 0; i < 10; i++)
				{
					fingersCopyStatus [i] = 0;
				}

			}
			else
			{
				// Copies only onto a different nail, and only when the source has been painted.
				// fingersCopyStatus blocks a second copy onto the same target in this session.
				if (selectedFinger != index && fingerStates [selectedFinger] > 0 ) 
				{
					if ( fingersCopyStatus [index] == 0 )
					{
						// Object.Instantiate makes separate copies of both textures, so later
						// painting on either nail leaves the other unchanged.
						fingerNails [index].GetComponent<Renderer>().material.mainTexture = UnityEngine.Object.Instantiate(fingerNails[selectedFinger].GetComponent<Renderer>().material.mainTexture) as Texture2D;
						nailPaintController.nailsConfiguration [index].paintTexture = UnityEngine.Object.Instantiate(nailPaintController.nailsConfiguration [selectedFinger].paintTexture);
						// Apply uploads the copied paint texture before it is used.
						nailPaintController.nailsConfiguration [index].paintTexture.Apply ();
						nailPaintController.nailsConfiguration [index].materialIndex = nailPaintController.nailsConfiguration [selectedFinger].materialIndex;
						nailPaintController.nailsConfiguration [index].shapeIndex = nailPaintController.nailsConfiguration [selectedFinger].shapeIndex;

						// Sticker data follows the source's shape. Null stays null, empty lists
						// become new empty lists, and filled lists are copied element by element
						// into new lists, so the two nails never share list objects.
						if (nailPaintController.nailsConfiguration [selectedFinger].stickerIndexes != null) {
							if (nailPaintController.nailsConfiguration [selectedFinger].stickerIndexes.Count > 0) { // ako ima nalepljenih sticker-a
								nailPaintController.nailsConfiguration [index].stickerScales = new List<Vector3> ();
								nailPaintController.nailsConfiguration [index].stickerIndexes = new List<int> ();
								nailPaintController.nailsConfiguration [index].stickerPositions = new List<Vector3> ();
								nailPaintController.nailsConfiguration [index].stickerRotations = new List<Quaternion> ();

								// The loop runs to stickerScales.Count and indexes all four lists,
								// so the source's four sticker lists must have the same length.
								for (int i = 0; i < nailPaintController.nailsConfiguration [selectedFinger].stickerScales.Count; i++) {
									nailPaintController.nailsConfiguration [index].stickerScales.Add (nailPaintController.nailsConfiguration [selectedFinger].stickerScales [i]);
									nailPaintController.nailsConfiguration [index].stickerIndexes.Add (nailPaintController.nailsConfiguration [selectedFinger].stickerIndexes [i]);
									nailPaintController.nailsConfiguration [index].stickerPositions.Add (nailPaintController.nailsConfiguration [selectedFinger].stickerPositions [i]);
									nailPaintController.nailsConfiguration [index].stickerRotations.Add (nailPaintController.nailsConfiguration [selectedFinger].stickerRotations [i]);
								}
							} else {
								nailPaintController.nailsConfiguration [index].stickerIndexes = new List<int> ();
								nailPaintController.nailsConfiguration [index].stickerPositions = new List<Vector3> ();
								nailPaintController.nailsConfiguration [index].stickerScales = new List<Vector3> ();
								nailPaintController.nailsConfiguration [index].stickerRotations = new List<Quaternion> ();
							}
						} else {
							nailPaintController.nailsConfiguration [index].stickerIndexes = null;
							nailPaintController.nailsConfiguration [index].stickerPositions = null;
							nailPaintController.nailsConfiguration [index].stickerScales = null;
							nailPaintController.nailsConfiguration [index].stickerRotations = null;
						}

						// The target takes the source's painted state, so it counts as painted for
						// hints and future copies.
						fingerStates [index] = fingerStates [selectedFinger]; // kopira se trenutno stanje istog
						if (fingerStates [index] > 0) { // ma svakako uvecaj, ako je bila novorna u haosu
							numberOfFinishedFingers++;
						}
						// Copies the four task flags block by block. For example, source 2 to
						// target 7 copies flags 8–11 into 28–31.
						fingerTasksCompleted [index*4] = fingerTasksCompleted [selectedFinger*4]; // kopira se i sve iz filma
						fingerTasksCompleted [index*4+1] = fingerTasksCompleted [selectedFinger*4+1]; 
						fingerTasksCompleted [index*4+2] = fingerTasksCompleted [selectedFinger*4+2]; 
						fingerTasksCompleted [index*4+3] = fingerTasksCompleted [selectedFinger*4+3]; 

						SoundManager.Instance.Play_CopyDesign ();
						if (tutorialController.isCopyTutorial) {
							tutorialController.copyDestinationSelected = true;
						}

						fingersCopyStatus [index] = 1;

						// Outside the tutorial, the hint is hidden and shown again after three
						// seconds on a nail that is still unpainted.
						if (!tutorialController.isCopyTutorial)
						{// ovo se ne radi za tutorial
							hintHolder.SetActive (false);
							Invoke ("ShowHintOnFinger", 3);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Outside the tutorial, scores the current customer from the task flags. It then sets
	/// "nail_ret" to 1 in PlayerPrefs, plays the opening transition and loads "WaitingRoom" through
	/// WaitAndLoadLevel.
	/// </summary>
	public void SceneExit() 
	{
		SoundManager.Instance.Play_ButtonClick ();

		if (!NailsGameManager.isTutorial)
		{
			for (int i = 0; i < NailsGameManager.customers.Count; i++)
			{
				if (NailsGameManager.customers [i].index == NailsGameManager.selectedCustomer)
				{	
					// A negative demand counts as no demand, so its flag is set true on all ten
					// nails. demands[0] fills slot 3 (shape), demands[1] slot 2 (sticker) and
					// demands[2] slot 1 (pattern). Slot 0 is not filled here, so a finished nail
					// still needs the dry lamp.
					for (int j = 0; j < 10; j++)
					{
						if (NailsGameManager.customers [i].demands [0] < 0) {
							fingerTasksCompleted [j*4+3] = true;
						} 
						if (NailsGameManager.customers [i].demands [1] < 0) {
							fingerTasksCompleted [j*4+2] = true;
						}
						if (NailsGameManager.customers [i].demands [2] < 0) {
							fingerTasksCompleted [j*4+1] = true;
						}
					}

					numberOfFinishedFingers = 0;

					// A nail counts as finished only when all four of its flags are true.
					for (int j = 0; j < 10; j++)
					{
						if (fingerTasksCompleted [j*4] && fingerTasksCompleted [j*4+3] && fingerTasksCompleted [j*4+2] && fingerTasksCompleted [j*4+1] ) {
							numberOfFinishedFingers++;
						}	
					}

					// Examples: 0 finished nails give happines 2, 3 give 0, and 7 give 1. The
					// cut-offs are exactly 0 and 5.
					if (numberOfFinishedFingers == 0) {
						NailsGameManager.customers [i].happines = 2;
					}else if ( numberOfFinishedFingers < 5 ) {
						NailsGameManager.customers [i].happines = 0;
					}else {
						NailsGameManager.customers [i].happines = 1;
					}

					NailsGameManager.customers [i].state = 1; // ispunio je sve uslove

					break;
				}
			}
		}
		PlayerPrefs.SetInt("nail_ret",1);
		transitionImage.SetActive (true);
		transitionImage.GetComponent<Animator> ().Play ("TransitionOpen");
		StartCoroutine (WaitAndLoadLevel (3f, "WaitingRoom"));

	}

	/// <summary>
	/// Waits one second, shows an interstitial unless ads are removed, then waits delaySeconds
	/// more. SceneExit passes 3, so the scene changes about four seconds after the call. The fully
	/// qualified SceneManager is needed because this class has the same name.
	/// </summary>
	private IEnumerator WaitAndLoadLevel(float delaySeconds, string sceneName)
	{
		yield return new WaitForSeconds (1f);


		if(!NailsGameManager.removeAds)
		ZenvirixCMS.Instance.ShowInterstitial (6);

		yield return new WaitForSeconds (delaySeconds);

		UnityEngine.SceneManagement.SceneManager.LoadScene (sceneName);
	}


	/// <summary>
	/// Finishes the open nail. It is ignored while the dry lamp runs, and in the tutorial it only
	/// proceeds once the lamp has been used. Otherwise it closes open panels and the demand panel,
	/// then starts the bake.
	/// </summary>
	public void PaintBack()
	{
		SoundManager.Instance.Play_ButtonClick ();

		if (nailPaintController.isDryLampWorking) {
			return;
		}

		// AKO JE U TUTORIJALU
		if (nailPaintController.isTutorial) {
			if (nailPaintController.isDryLampUsed) {
				nailPaintController.isTutorial = false;
				nailPaintController.CheckAndCloseOpenPanels ();
				demandPanel.SetActive (false);
				StartCoroutine (MakeResultingTexture ());
			}
		} else {
			nailPaintController.CheckAndCloseOpenPanels ();
			demandPanel.SetActive (false);
			StartCoroutine (MakeResultingTexture ());
		}
	}

	public void TakeScreenShot()
	{
		// Leaving copy mode resets the copy button's animation, flag and both colours by hand and
		// sets state 0, so the capture shows the plain selection screen.
		if (state == 1) {
			copyButton.gameObject.GetComponent<Animator> ().Play ("Idle");
			copyButton.gameObject.GetComponent<CopyButton> ().isInCopyState = false;
			copyButton.gameObject.GetComponent<Image> ().color = Color.white;
			copyButton.gameObject.transform.GetChild (0).gameObject.GetComponent<Image> ().color = Color.white;

			state = 0;
		}

		// The guard is checked after copy mode is cleared, so a second tap still leaves copy mode
		// but starts no capture.
		if(takingScreenShot)
		{
			return;
		}

		takingScreenShot = true;

		SoundManager.Instance.Play_ButtonClick ();
		StartCoroutine (ScreenShot ());
	}

	/// <summary>
	/// Screenshot from the painting view. The paint controller loses input for the capture, and
	/// ScreenShotFinger gives it back at the end.
	/// </summary>
	public void TakeScreenShotFinger()
	{
		if (takingScreenShot) {
			return;
		}
		takingScreenShot = true;

		if (!nailPaintController.isDryLampWorking)
		{
			nailPaintController.HasControl = false; // skida mu kontrolu ako je na FingerScreen-u
			nailPaintController.cantInteract = false;
			SoundManager.Instance.Play_ButtonClick ();
			StartCoroutine (ScreenShotFinger ());
		}
	}

	/// <summary>
	/// Lets other code clear the screenshot guard when a capture ends without reaching its own
	/// reset.
	/// </summary>
	public void ResetTakeingScreenShot()
	{
		takingScreenShot = false;
	}

	/// <summary>
	/// Waits for storage permission, hides the painting UI, captures the screen and shows it in the
	/// save dialog. If the player confirms, it writes a PNG and copies it to the gallery folder.
	/// </summary>
	private IEnumerator ScreenShotFinger()
	{
		// If storage is not granted yet, it requests permission and waits frame by frame while
		// permissionCheck is true. If permission is still refused afterwards, yield break ends the
		// coroutine.
		if (!ZenvirixCMS.storageGranted) {
			ZenvirixCMS.Instance.CheckAndRequestPermission ("STORAGE");
			yield return new WaitForEndOfFrame ();
			while (ZenvirixCMS.permissionCheck) {
				yield return new WaitForEndOfFrame ();
			}

			yield return new WaitForEndOfFrame ();

			if (!ZenvirixCMS.storageGranted) {
				yield break;
			}
		}

		// The hint, panels and eraser are hidden before the capture so they do not appear in the
		// picture.
		hintHolder.SetActive (false);
		panelFingerSelection.SetActive (false);
		toolPanelLeft.SetActive (false);
		toolPanelRight.SetActive (false);
		eraser.SetActive (false);
		// The timestamp names the file to the second. Two saves in the same second share a name,
		// and the gallery copy with overwrite false then throws and reports "not saved".
		string dateTime = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		{
			// The first child of each child under Canvas/PopUps is hidden during the capture and
			// shown again after the short pause.
			GameObject gg = GameObject.Find ("Canvas/PopUps");
			for (int i = 0; i < gg.transform.childCount; i++) {
				gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (false);
			}
			// Waiting for the end of the frame lets the frame render without the hidden UI.
			// ReadPixels then copies the whole screen into an RGB24 texture, so the picture has no
			// alpha.
			yield return new WaitForEndOfFrame ();

			{
				Texture2D texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				texture.Apply ();

				yield return new WaitForSeconds (0.2f);
				for (int i = 0; i < gg.transform.childCount; i++) {
					gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (true);
				}
				dialogVisible = true;
				dialogResult = false;
				
				// The captured texture is previewed in the dialog.
				scDialogTexture.texture = texture;

				toolPanelLeft.SetActive (true);
				toolPanelRight.SetActive (true);
				eraser.SetActive (true);
				menuManager.ShowPopUpDialogSavePicture ();

				SoundManager.Instance.Play_PopupShow ();


				// Polls once a second. The dialog must call SetDialogState(false), or the
				// coroutine keeps waiting.
				while (dialogVisible) {
					yield return new WaitForSeconds (1f);
				}

				if (dialogResult) {

					// The PNG is first written under persistentDataPath, then copied from there
					// into the gallery folder.
					if (!Directory.Exists (Application.persistentDataPath + "/NailSalonManicureforGirls"))
					{
						Directory.CreateDirectory (Application.persistentDataPath + "/NailSalonManicureforGirls");
					}


					byte[] bytes = texture.EncodeToPNG ();
					File.WriteAllBytes (Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png" , bytes);

					SoundManager.Instance.Play_SavePicture ();

					// The gallery path is joined without a separator, so it has to end with one.
					// An empty string means no gallery folder, and the not-found message follows
					// after two seconds.
					string path2 = TakeScreenShotAndSave.ReturnGalleryFolder ();
					
					Debug.Log ("NAIL path2 " + path2);
					if (path2 != string.Empty) {
						try {
							if (!Directory.Exists (path2 + "NailSalonManicureforGirls")) {
								Directory.CreateDirectory (path2 + "NailSalonManicureforGirls");
							}

							path2 = path2 + "NailSalonManicureforGirls/" +dateTime+".png";

							string path1 = Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png";

							File.Copy (path1, path2, false);// overwrite set to false

							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture saved. ");
							Debug.Log ("NAIL picture saved");
						} catch (Exception e) {
							Debug.Log ("NAIL PATH 2 " + e.Message);
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture not saved. ");
						}
					} else {
						yield return new WaitForSeconds(2f);

						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText ("PICTURE NOT SAVED");
						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Galery folder could not be found.");
					}

					TakeScreenShotAndSave.RefreshGalleryFolder (path2);
				}
				// The capture is destroyed once the dialog is finished with it, whether or not it
				// was saved.
				Destroy (texture);
			}
		}
		// Gives painting input back to the paint controller and clears the screenshot guard.
		nailPaintController.HasControl = true;
		takingScreenShot = false;
	}

	public void TakeScreenShotWithCamera ()
	{
	}

	/// <summary>
	/// The dialog should record its result before closing, because the save coroutines read
	/// dialogResult as soon as dialogVisible turns false.
	/// </summary>
	public void SetDialogResult(bool result)
	{
		dialogResult = result;
	}
	public void SetDialogState(bool isOpen)
	{
		dialogVisible = isOpen;
	}

	/// <summary>
	/// Same capture-and-save flow as ScreenShotFinger, but from the selection screen. It also
	/// starts the fake loading overlay, hides the native ad's first child, and keeps hasControl off
	/// so Escape is ignored until the dialog is handled.
	/// </summary>
	private IEnumerator ScreenShot ()
	{
		if (!ZenvirixCMS.storageGranted) {
			ZenvirixCMS.Instance.CheckAndRequestPermission ("STORAGE");
			yield return new WaitForEndOfFrame ();
			while (ZenvirixCMS.permissionCheck) {
				yield return new WaitForEndOfFrame ();
			}

			yield return new WaitForEndOfFrame ();

			if (!ZenvirixCMS.storageGranted) {
				yield break;
			}
		}


		hasControl = false;
		panelFingerSelection.SetActive (false);
		hintHolder.SetActive (false);

		GameObject.Find ("FakeLoading").GetComponent<FakeLoading> ().SetShowFakeLoading();

		string dateTime = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		{
			GameObject gg = GameObject.Find ("Canvas/PopUps");
			for (int i = 0; i < gg.transform.childCount; i++) {
				gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (false);
			}

			if(!NailsGameManager.removeAds)
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.transform.GetChild (0).gameObject.SetActive(false);

			yield return new WaitForEndOfFrame ();

			{
				Texture2D texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				texture.Apply ();

				yield return new WaitForSeconds (0.2f);
				for (int i = 0; i < gg.transform.childCount; i++) {
					gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (true);
				}
				dialogVisible = true;
				dialogResult = false;

				scDialogTexture.texture = texture;

				// The selection panel returns right after the capture, before the dialog shows.
				panelFingerSelection.SetActive (true);

				SoundManager.Instance.Play_PopupShow ();

				menuManager.ShowPopUpDialogSavePicture ();


				while (dialogVisible) {
					yield return new WaitForSeconds (1f);
				}

				if (dialogResult) {
					if (!Directory.Exists (Application.persistentDataPath + "/NailSalonManicureforGirls"))
					{
						Directory.CreateDirectory (Application.persistentDataPath + "/NailSalonManicureforGirls");
					}
					byte[] bytes = texture.EncodeToPNG ();
					// Here a failing PNG write is only logged. The gallery copy still runs and,
					// with no source file, lands in the catch that reports "not saved".
					try{
						File.WriteAllBytes (Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png" , bytes);
					}catch(Exception e){
						Debug.Log ("NAIL "+e.Message);
					}
					SoundManager.Instance.Play_SavePicture ();

					string path2 = TakeScreenShotAndSave.ReturnGalleryFolder ();

					if (path2 != string.Empty) {
						try {
							if (!Directory.Exists (path2 + "NailSalonManicureforGirls")) {
								Directory.CreateDirectory (path2 + "NailSalonManicureforGirls");
							}

							path2 = path2 + "NailSalonManicureforGirls/" +dateTime+".png";

							string path1 = Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png";

							File.Copy (path1, path2, false);// overwrite set to false

							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture saved. ");
							Debug.Log ("NAIL picture saved");
						} catch (Exception e) {
							Debug.Log ("NAIL PATH 2 " + e.Message);
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture not saved. ");
						}
					} else {
						yield return new WaitForSeconds(2f);

						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText ("PICTURE NOT SAVED");
						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Galery folder could not be found.");
					}
					TakeScreenShotAndSave.RefreshGalleryFolder (path2);
				}
				// Escape handling resumes once the dialog is handled.
				hasControl = true;
				Destroy (texture);
			}
		}
		takingScreenShot = false;
	}

	/// <summary>
	/// Sets the title and message of the Canvas MenuManager's popup in one call.
	/// </summary>
	private void ShowPopUp(string tittle , string ptext)
	{
		GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (tittle);
		GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText (ptext);
	}


	/// <summary>
	/// Bakes the painted nail into fingerNails[selectedFinger]. It renders the sticker camera into
	/// rt twice, with and without stickers, reads the centred square of each into tex and texN, and
	/// clears every pixel matching the corner colour. It then gives tex to the nail, stores the
	/// four task flags and, without a dry lamp, writes texN at 256×256 into the paint engine's
	/// texture. The many end-of-frame yields space the camera and object switches across frames.
	/// </summary>
	IEnumerator MakeResultingTexture()
	{
		// Disabling the copy button and setting state -1 stops clicks from starting other work
		// while the bake runs over several frames.
		copyButton.interactable = false;
		state = -1;

		if(!NailsGameManager.removeAds)
		{
			canShowNative = false;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = false;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().transform.GetChild(0).gameObject.SetActive(false);
		}
		MenuManager manager1 = GameObject.Find ("Canvas").GetComponent<MenuManager>();
		// Every object listed in the MenuManager's disabledObjects is disabled for the bake.
		for (int i = 0; i < manager1.disabledObjects.Length; i++)
		{
			manager1.DisableObject (manager1.disabledObjects[i]);
		}

		// tex and texN are squares with side Screen.height, for example 1080×1080 on a 1920×1080
		// screen, the size of the centred square read later. rt has the full screen size.
		var tex = new Texture2D(Screen.height, Screen.height, TextureFormat.ARGB32, false);
		var texN = new Texture2D (Screen.height, Screen.height, TextureFormat.ARGB32, false);
		var rt = new RenderTexture(Screen.width, Screen.height, 5, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
		rt.Create();

		hasControl = false;
		// fingersCamera is dropped to depth -2 during the bake and raised to 5 once the captures
		// are done.
		fingersCamera.GetComponent<Camera> ().depth = -2;

		hintHolder.SetActive(false);

		toolPanelLeft.SetActive(false);
		toolPanelRight.SetActive(false);
		panelFingerSelection.SetActive (false);
		eraser.SetActive(false);

		yield return new WaitForEndOfFrame ();

		// In mode 1 the orthographic size drops from 10 to 5, which doubles the toe's on-screen
		// size for the capture. It is set back to 10 after the bake.
		if (mode == 1)
		{
			mainCamera.GetComponent<Camera> ().orthographicSize = 5;
			stickerCamera.GetComponent<Camera> ().orthographicSize = 5;
		}

		// When the nail was painted but not dried, smudgeQuad takes over the paint engine's
		// texture and the engine's renderer is hidden. Both are swapped back further down.
		if (!nailPaintController.isDryLampUsed && nailPaintController.thereWasChange)
		{
			smudgeQuad.GetComponent<Renderer> ().material.mainTexture = nailPaintController.paintEngine.gameObject.GetComponent<Renderer> ().material.mainTexture;
			smudgeQuad.GetComponent<Renderer> ().enabled = true;
			nailPaintController.paintEngine.gameObject.GetComponent<Renderer> ().enabled = false;
		}

		yield return new WaitForEndOfFrame ();

		// Pointing the sticker camera at rt and calling Render draws one frame into it. Finger and
		// background are hidden first, so only the nail and stickers remain on the background that
		// the colour key removes below.
		stickerCamera.GetComponent<Camera> ().targetTexture = rt;

		yield return new WaitForEndOfFrame ();

		finger.SetActive (false);
		background.SetActive (false);

		stickerCamera.GetComponent<Camera> ().Render ();

		yield return new WaitForEndOfFrame ();

		stickerCamera.GetComponent<Camera> ().targetTexture = null;
		yield return new WaitForEndOfFrame ();

		// The source rect starts at the left edge of a centred square, rt.width/2 - rt.height/2.
		// On a 1920x1080 screen that is x=420, so tex gets the square in the middle. Rect's third
		// argument is a width, and any part of it past the square is not copied into tex.
		tex.ReadPixels (new Rect (rt.width / 2 - rt.height / 2, 0, rt.width / 2 + rt.height / 2, rt.height), 0, 0, false);

		stickerCamera.GetComponent<Camera> ().targetTexture = rt;

		yield return new WaitForEndOfFrame ();

		// Stickers are hidden before the second render, so texN holds the nail without them.
		for (int i = 0; i < nailPaintController.placedStickers.Count; i++) {
			nailPaintController.placedStickers [i].SetActive (false);
		}

		yield return new WaitForEndOfFrame ();

		stickerCamera.GetComponent<Camera> ().Render ();

		yield return new WaitForEndOfFrame ();

		stickerCamera.GetComponent<Camera> ().targetTexture = null;

		yield return new WaitForEndOfFrame ();

		// The selection camera and panel come back once both captures are done.
		fingersCamera.SetActive (true);
		panelFingerSelection.SetActive (true);

		texN.ReadPixels (new Rect (rt.width / 2 - rt.height / 2, 0, rt.width / 2 + rt.height / 2, rt.height), 0, 0, false);

		stickerCamera.GetComponent<Camera> ().targetTexture = null;
		stickerCamera.SetActive (false);
		fingersCamera.GetComponent<Camera> ().depth = 5;

		yield return new WaitForEndOfFrame ();

		stickerCamera.SetActive (false);
		panelFingerSelection.SetActive (true);
		fingersCamera.SetActive (true);
		finger.SetActive (true);
		background.SetActive (true);
		panelFingerSelection.SetActive (true);

		eraser.SetActive(true);

		yield return new WaitForEndOfFrame ();

		// Colour key: the pixel at (0,0) is taken as background, and every pixel exactly equal to
		// it becomes transparent in both tex and texN. A nail pixel that matches the corner colour
		// exactly is cleared as well.
		Color ignore = tex.GetPixel (0, 0);
		Color[] texColor = tex.GetPixels ();
		Color[] texNColor = texN.GetPixels ();

		Color c = ignore;

		// The flat index i*width + j works because the texture is square. With side 1080, i=2 and
		// j=5 give 2165, and the largest index stays below 1080×1080. The same index clears texN,
		// which has the same size.
		for (var i = 0; i < tex.width; i++) {
			for (var j = 0; j < tex.height; j++) {
				c = texColor[i*tex.width+j];
				if (c == ignore) {
					texColor [i * tex.width + j] = new Color (0, 0, 0, 0);
					texNColor [i * tex.width + j] = new Color (0, 0, 0, 0);
				}
			}
		}
		tex.SetPixels (texColor);
		texN.SetPixels (texNColor);
		tex.Apply (false);
		texN.Apply (false);

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		// tex stays alive as the nail's texture, while texN and rt are destroyed at the end.
		fingerNails [selectedFinger].GetComponent<Renderer> ().material.mainTexture = tex;
		paintEngine.drawEnabled = false;

		// Pedicure zoom goes back to 10, and the finger's rotation and scale return to identity
		// and 1 for the next FingerClick.
		if (mode == 1)
		{
			mainCamera.GetComponent<Camera> ().orthographicSize = 10;
			stickerCamera.GetComponent<Camera> ().orthographicSize = 10;
			finger.transform.rotation = Quaternion.identity;
			finger.transform.localScale = new Vector3 (1f, 1f, 1f);
		}

		// The paint engine's renderer comes back and smudgeQuad is hidden again, undoing the swap
		// made before the capture.
		if (!nailPaintController.isDryLampUsed){
			smudgeQuad.GetComponent<Renderer> ().enabled = false;
			nailPaintController.paintEngine.gameObject.GetComponent<Renderer> ().enabled = true;
		}

		// Each flag is written both ways, so a repainted nail loses a flag it no longer earns.
		if (nailPaintController.isDryLampUsed) {
			fingerTasksCompleted [selectedFinger*4] = true;
		} else {
			fingerTasksCompleted [selectedFinger*4] = false;
		}
		if (nailPaintController.rightPatternUsed) {
			fingerTasksCompleted [selectedFinger*4+1] = true;
		} else {
			fingerTasksCompleted [selectedFinger*4+1] = false;
		}

		if (nailPaintController.rightStickerUsed) {
			fingerTasksCompleted [selectedFinger*4+2] = true;
		} else {
			fingerTasksCompleted [selectedFinger*4+2] = false;
		}

		if (nailPaintController.rightShapeUsed) {
			fingerTasksCompleted [selectedFinger*4+3] = true;
		} else {
			fingerTasksCompleted [selectedFinger*4+3] = false;
		}

		nailPaintController.leftPanel.GetComponent<Animator> ().Play ("Idle");
		// The right panel's Animator is checked because that panel may not have one; the left
		// panel must.
		if (nailPaintController.rightPanel.GetComponent<Animator> () != null)
		{
			nailPaintController.rightPanel.GetComponent<Animator> ().Play ("Idle");
		}

		nailPaintController.isTutorial = false;

		// Without the dry lamp the nail stays editable. texN is scaled to 256×256 and packed as
		// four bytes per pixel in r, g, b, a order, each channel multiplied by 255 and truncated,
		// so 0.5 becomes 127. The 262144 bytes are loaded straight into paintEngine.tex, whose raw
		// layout has to match that order and size.
		if ( !nailPaintController.isDryLampUsed)
		{
			Debug.Log ("IS DRY LAMP USED FALSE");
			TextureScale.Bilinear (texN, 256, 256);
			texN.Apply (false);
			yield return new WaitForEndOfFrame ();
			texNColor = texN.GetPixels ();
			byte[] pixels = new byte[256*256*4];
			int pixel = 0;
			// Uses the same square indexing as the colour key, now with side 256.
			for (var i = 0; i < texN.width; i++) {
				for (var j = 0; j < texN.height; j++) {
					c = texNColor[i*texN.width+j];
					pixels [pixel] = (byte)(c.r * 255.0f);
					pixels [pixel+1] = (byte)(c.g * 255.0f);
					pixels [pixel+2] = (byte)(c.b * 255.0f);
					pixels [pixel+3] = (byte)(c.a * 255.0f);
					pixel += 4;
				}
			}
			paintEngine.tex.LoadRawTextureData (pixels);
			paintEngine.tex.Apply (false);
		}

		nailPaintController.GetFingerConfiguration ();
		// Placed sticker objects are destroyed after GetFingerConfiguration runs, and the list is
		// replaced with an empty one.
		for (int i = 0; i < nailPaintController.placedStickers.Count; i++) {
			Destroy (nailPaintController.placedStickers [i]);
		}
		nailPaintController.placedStickers = new List<GameObject> ();
		// Returning selectedFinger to -1 lets the next click in copy mode pick a source.
		selectedFinger = -1;

		hasControl = true;
		rt.DiscardContents();
		Destroy(rt);
		Destroy(texN);
		// Undo steps for this nail are dropped, since the result is now baked.
		GameObject.Find ("Canvas").GetComponent<UndoController> ().ClearSteps ();

		if(!NailsGameManager.removeAds)
		{
			canShowNative = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();
		}

		state = 0;

		if (tutorialController.isDesignTutorial) {
			tutorialController.EndOfDesignTutorial ();
		}

		// Outside the copy tutorial the next hint shows after one second. Inside it, this bake
		// marks the first nail done and starts the copy tutorial.
		if (!tutorialController.isCopyTutorial)
		{// ovo se ne radi za tutorial
			Invoke ("ShowHintOnFinger", 1);
		}
		else {
			tutorialController.firstFingerDone = true;
			tutorialController.StartCopyTutorial ();
		}


		copyButton.interactable = true;
	}

	/// <summary>
	/// Shows an interstitial unless ads are removed.
	/// </summary>
	private void ShowBackInterstitial()
	{
		
		if(!NailsGameManager.removeAds)
		ZenvirixCMS.Instance.ShowInterstitial (6);
	}




	/// <summary>
	/// Opens the camera view for one side: index 0 left, 1 right. It saves and moves fingersCamera
	/// to the camera scene, shows that side's hand outline, copies its five nail textures onto
	/// cameraFingerNails and resets their positions. It then starts the webcam or asks for
	/// permission.
	/// </summary>
	public void FilmHand(int index)
	{

		if (!NailsGameManager.removeAds)
		{
			canShowNative = false;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().CancelLoading ();
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = false;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.transform.GetChild (0).gameObject.SetActive (false);
		}

		// Leaves copy mode the same way TakeScreenShot does.
		if (state == 1)
		{
			copyButton.gameObject.GetComponent<Animator> ().Play ("Idle");
			copyButton.gameObject.GetComponent<CopyButton> ().isInCopyState = false;
			copyButton.gameObject.GetComponent<Image> ().color = Color.white;
			copyButton.gameObject.transform.GetChild (0).gameObject.GetComponent<Image> ().color = Color.white;

			state = 0;
		}

		SoundManager.Instance.Play_ButtonClick ();

		// DiscardFilmedHand and TakeFilmigPicture restore this position.
		previosPosition = fingersCamera.transform.position;
		fingersCamera.transform.position = new Vector3 (0f, -116.32f, -10f);
		panelFingerSelection.SetActive (false);
		cameraPanel.SetActive (true);

		if (index == 0)
		{
			camerRightHand.SetActive (false);
			cameraLeftHand.SetActive (true);
			cameraLeftHand.GetComponent<SpriteRenderer> ().enabled = true;
			camerRightHand.GetComponent<SpriteRenderer> ().enabled = false;

			cameraFingerNails [0].GetComponent<Renderer> ().material.mainTexture = fingerNails [0].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [1].GetComponent<Renderer> ().material.mainTexture = fingerNails [1].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [2].GetComponent<Renderer> ().material.mainTexture = fingerNails [2].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [3].GetComponent<Renderer> ().material.mainTexture = fingerNails [3].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [4].GetComponent<Renderer> ().material.mainTexture = fingerNails [4].GetComponent<Renderer> ().material.mainTexture;

			cameraFingerNails [0].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [1].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [2].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [3].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [4].GetComponent<CameraFingerController> ().ResetPositions ();
		}

		if (index == 1)
		{
			camerRightHand.SetActive (true);
			cameraLeftHand.SetActive (false);

			cameraLeftHand.GetComponent<SpriteRenderer> ().enabled = false;
			camerRightHand.GetComponent<SpriteRenderer> ().enabled = true;

			cameraFingerNails [5].GetComponent<Renderer> ().material.mainTexture = fingerNails [5].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [6].GetComponent<Renderer> ().material.mainTexture = fingerNails [6].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [7].GetComponent<Renderer> ().material.mainTexture = fingerNails [7].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [8].GetComponent<Renderer> ().material.mainTexture = fingerNails [8].GetComponent<Renderer> ().material.mainTexture;
			cameraFingerNails [9].GetComponent<Renderer> ().material.mainTexture = fingerNails [9].GetComponent<Renderer> ().material.mainTexture;

			cameraFingerNails [5].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [6].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [7].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [8].GetComponent<CameraFingerController> ().ResetPositions ();
			cameraFingerNails [9].GetComponent<CameraFingerController> ().ResetPositions ();
		}

		// With permission, a playing webcam is stopped and started again, and a stopped one is
		// assigned to cameraTexture and started. Without permission, WaitForCameraPermission
		// handles the request. A null webcamTexture, when Start found no rear camera, skips both.
		if (ZenvirixCMS.cameraGranted) {
			
			if (webcamTexture != null)
			{
				if (!webcamTexture.isPlaying) {
					cameraTexture.GetComponent<MeshRenderer> ().material.mainTexture = webcamTexture;
					webcamTexture.Play ();
				} else {
					webcamTexture.Stop ();
					webcamTexture.Play ();
				}
			}
		} else {
			StartCoroutine ("WaitForCameraPermission");
		}
	}

	/// <summary>
	/// Requests camera permission and waits frame by frame while permissionCheck is true. On grant
	/// it shows cameraTexture, starts the webcam if needed, and sets isFilming only when a
	/// webcamTexture exists; on refusal isFilming is false.
	/// </summary>
	private IEnumerator WaitForCameraPermission()
	{
		ZenvirixCMS.Instance.CheckAndRequestPermission ("CAMERA");
		yield return new WaitForEndOfFrame ();
		while (ZenvirixCMS.permissionCheck) {
			yield return new WaitForEndOfFrame ();
		}

		if (ZenvirixCMS.cameraGranted)
		{
			cameraTexture.SetActive (true);
			if (webcamTexture != null)
			{
				if (!webcamTexture.isPlaying) {
					cameraTexture.GetComponent<MeshRenderer> ().material.mainTexture = webcamTexture;
					webcamTexture.Play ();
				}

				isFilming = true;
			}
		}
		else
		{
			isFilming = false;
		}
	}

	/// <summary>
	/// Pauses a playing webcam and plays it again. webcamTexture must not be null here, because
	/// this method does not check it.
	/// </summary>
	public void PlayCamera()
	{
		if (webcamTexture.isPlaying) {
			webcamTexture.Pause ();
		}

		webcamTexture.Play ();
	}

	/// <summary>
	/// Switches between live video and a still. While filming it freezes the current frame and
	/// unlocks the nails for moving; otherwise it returns to live video with the nails locked.
	/// </summary>
	public void StopFilmingHand ()
	{
		if (isFilming)
		{
			isFilming = false;
			SoundManager.Instance.Play_TakePicture ();
			if (webcamTexture != null)
			{
				if (webcamTexture.isPlaying) {

					// The still is sized from the webcam's actual width and height, which can
					// differ from the 640×480 requested. GetPixels copies the current frame.
					Texture2D stillTex = new Texture2D (webcamTexture.width, webcamTexture.height);
					stillTex.SetPixels (webcamTexture.GetPixels());

					stillTex.Apply ();
					cameraTexture.GetComponent<MeshRenderer> ().material.mainTexture = stillTex;
					webcamTexture.Stop ();
				}
			}
				
			// Both hand outlines are hidden and all ten nail controllers enabled, so the nails can
			// be moved over the photo.
			cameraLeftHand.GetComponent<SpriteRenderer> ().enabled = false;
			camerRightHand.GetComponent<SpriteRenderer> ().enabled = false;

			cameraFingerNails [0].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [1].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [2].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [3].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [4].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [5].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [6].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [7].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [8].GetComponent<CameraFingerController> ().enabled = true;
			cameraFingerNails [9].GetComponent<CameraFingerController> ().enabled = true;

		}
		else
		{
			// Back to live: outlines shown, nails locked, and the webcam restarted or permission
			// requested.
			cameraLeftHand.GetComponent<SpriteRenderer> ().enabled = true;
			camerRightHand.GetComponent<SpriteRenderer> ().enabled = true;

			cameraFingerNails [0].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [1].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [2].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [3].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [4].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [5].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [6].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [7].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [8].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [9].GetComponent<CameraFingerController> ().enabled = false;
			if (ZenvirixCMS.cameraGranted) {

				if (webcamTexture != null)
				{
					if (!webcamTexture.isPlaying) {
						cameraTexture.GetComponent<MeshRenderer> ().material.mainTexture = webcamTexture;
						webcamTexture.Play ();
					}
				}
				isFilming = true;
			}
			else {
				StartCoroutine ("WaitForCameraPermission");
			}
		}
	}

	/// <summary>
	/// With a still on screen, locks the nails and saves through TakeFilmigPicture. While filming
	/// it acts as the shutter through StopFilmingHand.
	/// </summary>
	public void SaveFilmedHand()
	{
		if (!isFilming)
		{
			cameraFingerNails [0].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [1].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [2].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [3].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [4].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [5].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [6].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [7].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [8].GetComponent<CameraFingerController> ().enabled = false;
			cameraFingerNails [9].GetComponent<CameraFingerController> ().enabled = false;

			StartCoroutine (TakeFilmigPicture ());
		}
		else {
			StopFilmingHand ();
		}
	}

	/// <summary>
	/// Both branches reset and lock all ten camera nails, return to the selection panel and restore
	/// fingersCamera's position. The filming branch also stops the webcam and clears isFilming
	/// first. Afterwards the webcam is stopped in any case and the native ad is reloaded.
	/// </summary>
	public void DiscardFilmedHand()
	{
		if (!isFilming)
		{
			SoundManager.Instance.Play_ButtonClick ();

			for (int i = 0; i < 10; i++)
			{
				cameraFingerNails [i].GetComponent<CameraFingerController> ().ResetPositions ();
				cameraFingerNails [i].GetComponent<CameraFingerController> ().enabled = false;
			}
			panelFingerSelection.SetActive (true);
			cameraPanel.SetActive (false);
			camerRightHand.SetActive (false);
			cameraLeftHand.SetActive (false);
			fingersCamera.transform.position = previosPosition;
		}
		else {
			if (webcamTexture != null)
			{
				webcamTexture.Stop ();
			}
			SoundManager.Instance.Play_ButtonClick ();
			isFilming = false;
			cameraLeftHand.GetComponent<SpriteRenderer> ().enabled = false;
			camerRightHand.GetComponent<SpriteRenderer> ().enabled = false;
			for (int i = 0; i < 10; i++)
			{
				cameraFingerNails [i].GetComponent<CameraFingerController> ().ResetPositions ();
				cameraFingerNails [i].GetComponent<CameraFingerController> ().enabled = false;
			}
			panelFingerSelection.SetActive (true);
			cameraPanel.SetActive (false);
			camerRightHand.SetActive (false);
			cameraLeftHand.SetActive (false);
			fingersCamera.transform.position = previosPosition;
		}


		if (webcamTexture != null)
		{
			webcamTexture.Stop ();
		}

		if(!NailsGameManager.removeAds)
		{
			canShowNative = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();
		}
	}

	/// <summary>
	/// Same permission, capture and dialog flow as ScreenShotFinger, applied to the camera view. It
	/// does not touch takingScreenShot.
	/// </summary>
	private IEnumerator TakeFilmigPicture()
	{
		if (!ZenvirixCMS.storageGranted) {
			ZenvirixCMS.Instance.CheckAndRequestPermission ("STORAGE");
			yield return new WaitForEndOfFrame ();
			while (ZenvirixCMS.permissionCheck) {
				yield return new WaitForEndOfFrame ();
			}

			yield return new WaitForEndOfFrame ();

			if (!ZenvirixCMS.storageGranted) {
				yield break;
			}
		}
		
		// The camera panel is hidden so the capture shows only the photo and the placed nails.
		cameraPanel.SetActive (false);
		string dateTime = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		{
			GameObject gg = GameObject.Find ("Canvas/PopUps");
			for (int i = 0; i < gg.transform.childCount; i++) {
				gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (false);
			}
			yield return new WaitForEndOfFrame ();

			{
				Texture2D texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				texture.Apply ();

				yield return new WaitForSeconds (0.2f);
				for (int i = 0; i < gg.transform.childCount; i++) {
					gg.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (true);
				}
				dialogVisible = true;
				dialogResult = false;

				scDialogTexture.texture = texture;
				cameraPanel.SetActive (true);

				// The webcam is stopped after the capture, so the dialog previews a fixed image.
				if (webcamTexture != null)
				{
					if (webcamTexture.isPlaying) {
						webcamTexture.Stop ();
					}
				}

				SoundManager.Instance.Play_PopupShow ();

				menuManager.ShowPopUpDialogSavePicture ();


				while (dialogVisible) {
					yield return new WaitForSeconds (1f);
				}

				// On save, the view returns to the selection screen, the camera position is
				// restored and the ad reloads. On cancel, the nail controllers are enabled again
				// so the nails can still be moved before saving once more.
				if (dialogResult) {

					if (!Directory.Exists (Application.persistentDataPath + "/NailSalonManicureforGirls"))
					{
						Directory.CreateDirectory (Application.persistentDataPath + "/NailSalonManicureforGirls");
					}


					byte[] bytes = texture.EncodeToPNG ();
					File.WriteAllBytes (Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png" , bytes);

					string path2 = TakeScreenShotAndSave.ReturnGalleryFolder ();
					Debug.Log ("NAIL path2 " + path2);
					if (path2 != string.Empty) {
						try {
							if (!Directory.Exists (path2 + "NailSalonManicureforGirls")) {
								Directory.CreateDirectory (path2 + "NailSalonManicureforGirls");
							}

							path2 = path2 + "NailSalonManicureforGirls/" +dateTime+".png";

							string path1 = Application.persistentDataPath + "/NailSalonManicureforGirls/"+dateTime+".png";

							File.Copy (path1, path2, false);// overwrite set to false
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture saved. ");
							Debug.Log ("NAIL picture saved");
						} catch (Exception e) {
							Debug.Log ("NAIL PATH 2 " + e.Message);
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText (" ");
							GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Picture not saved. ");
						}
					} else {
						yield return new WaitForSeconds(2f);

						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText ("PICTURE NOT SAVED");
						GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Galery folder could not be found.");
					}
					TakeScreenShotAndSave.RefreshGalleryFolder (path2);

					panelFingerSelection.SetActive (true);
					cameraPanel.SetActive (false);
					camerRightHand.SetActive (false);
					cameraLeftHand.SetActive (false);
					SoundManager.Instance.Play_SavePicture ();
					fingersCamera.transform.position = previosPosition;


					if(!NailsGameManager.removeAds)
					{
						canShowNative = true;
						nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = true;
						nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();
					}
				}
				else {
					cameraFingerNails [0].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [1].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [2].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [3].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [4].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [5].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [6].GetComponent<CameraFingerController> ().enabled = true; 
					cameraFingerNails [7].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [8].GetComponent<CameraFingerController> ().enabled = true;
					cameraFingerNails [9].GetComponent<CameraFingerController> ().enabled = true;
				}
				Destroy (texture);


			}
		}

	}


	/// <summary>
	/// Flips isFilming. Turning on moves fingersCamera to the camera scene without saving
	/// previosPosition, then starts the webcam or asks permission. Turning off stops a playing
	/// webcam. cameraTexture is made active in both cases.
	/// </summary>
	public void ToogleFilmingHand(int index)
	{
		isFilming = !isFilming;

		if (isFilming)
		{
			fingersCamera.transform.position = new Vector3 (0f, -116.32f, -10f);

			if (ZenvirixCMS.cameraGranted) {
				
				cameraTexture.SetActive (true);
				if (webcamTexture != null)
				{
					if (!webcamTexture.isPlaying) {
						cameraTexture.GetComponent<Renderer> ().material.mainTexture = webcamTexture;
						webcamTexture.Play ();
					}
				}
			}
			else {
				StartCoroutine ("WaitForCameraPermission");
			}

		}
		else
		{
			if (webcamTexture != null)
			{
				if (webcamTexture.isPlaying) {
					webcamTexture.Stop ();
				}
			}
			cameraTexture.SetActive (true);
		}
	}

	/// <summary>
	/// Leaves the painting view without baking the nail. It is ignored while the dry lamp runs.
	/// </summary>
	public void GoBackWithoutSave()
	{
		if (!nailPaintController.isDryLampWorking) {
			StartCoroutine (BackWithoutSaveCoroutine ());
		}
	}

	/// <summary>
	/// Opens the transition and shows an interstitial after one second. It then restores the
	/// selection cameras and panel, clears undo steps, schedules a hint, shows the sticky ad and
	/// gives control back. Two seconds later it closes the transition.
	/// </summary>
	private IEnumerator BackWithoutSaveCoroutine()
	{
		SoundManager.Instance.Play_ButtonClick ();
		toolPanelLeft.SetActive (false);
		toolPanelRight.SetActive (false);
		// Drawing is turned off before the transition so no stroke lands during it.
		paintEngine.drawEnabled = false;

		transitionImage.SetActive (true);
		transitionImage.GetComponent<Animator> ().Play ("TransitionOpen");

		yield return new WaitForSeconds (1f);

		ShowBackInterstitial ();

		yield return new WaitForEndOfFrame ();

		fingersCamera.SetActive (true);
		stickerCamera.SetActive (false);
		panelFingerSelection.SetActive (true);
		
		GameObject.Find ("Canvas").GetComponent<UndoController> ().ClearSteps ();


		Invoke ("ShowHintOnFinger", 1);
		if (!NailsGameManager.removeAds)
		ZenvirixCMS.Instance.ShowStickeeAds (5);

		nailPaintController.leftPanel.GetComponent<Animator> ().Play ("Idle");
		hasControl = true;

		// In the tutorial the four "right choice" flags are cleared, so those steps have to be
		// done again.
		if (nailPaintController.isTutorial) {
			nailPaintController.rightColorUsed = false;
			nailPaintController.rightPatternUsed = false;
			nailPaintController.rightShapeUsed = false;
			nailPaintController.rightStickerUsed = false;
		}

		demandPanel.SetActive (false);

		if(!NailsGameManager.removeAds)
		{
			canShowNative = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().enabled = true;
			nailPaintController.gameObject.GetComponent<MenuManager> ().nativeAd.GetComponent<FacebookNativeAd> ().LoadAd ();
		}

		yield return new WaitForSeconds (2f);

		transitionImage.GetComponent<Animator> ().Play ("TransitionClose");
	}

	/// <summary>
	/// Opens the customer's demand panel unless the dry lamp is running. Paint interaction is
	/// turned off and every placed sticker is deselected first. In the design tutorial, opening it
	/// marks the demands as seen.
	/// </summary>
	public void OpenDemandPanel()
	{
		if (!nailPaintController.isDryLampWorking) {

			SoundManager.Instance.Play_ButtonClick ();
			nailPaintController.cantInteract = false;
			for (int i = 0; i < nailPaintController.placedStickers.Count; i++) {
				nailPaintController.placedStickers [i].GetComponent<StickerController> ().selected = false;
			}
			demandPanel.SetActive (true);
			SoundManager.Instance.Play_PopupShow ();
			demandPanel.GetComponent<Animator> ().Play ("ShowPopUpDemands");

			if (tutorialController.isDesignTutorial) {
				tutorialController.demandSeen = true;
			}
		}
	}

	public void ShowHintOnFinger()
	{// finger index from 0 to 9

		// Random.Range with int arguments excludes the upper bound, so the roll is 0 to 9.
		fingerHinted = UnityEngine.Random.Range (0, 10);
		int tempFingerIndex = fingerHinted;

		if (mode == 0)
		{// ako je manikir
			// In manicure mode rolls of 4 and 5 become 6, so those two nails are only reached
			// through the scan below.
			if ( tempFingerIndex == 5 || tempFingerIndex == 4 )
			{
				tempFingerIndex = 6;
			}
		}
			
		if (tempFingerIndex == 10)
		{
			tempFingerIndex = 0;
		}

		// If the rolled nail is painted, the first unpainted nail from index 0 is used. For
		// example, a roll of 7 with nails 0 and 1 painted gives 2. If all ten are painted, the
		// index stays on a painted nail and the check below shows no hint.
		if (fingerStates [tempFingerIndex] > 0)
		{ // ako je i uradjen
			for (int i = 0; i < 10; i++) 
			{
				if (fingerStates [i] == 0) 
				{
					tempFingerIndex = i;
					break;
				}
			}
		}

		fingerHinted = tempFingerIndex;

		// Rotation is reset before Rotate(180) because Rotate is relative; without the reset,
		// every call would add another 180 degrees and flip the hint back.
		hintHolder.transform.rotation = Quaternion.identity;
		hintHolder.transform.GetChild (0).transform.rotation = Quaternion.identity;

		if (fingerStates [fingerHinted] == 0)
		{
			hintHolder.SetActive(true);
			hintHolder.transform.Rotate (0f,0f,180f);
			// The hint moves to the chosen nail's world position.
			hintHolder.transform.position = fingerNails[fingerHinted].transform.position;
		}
	}
}
