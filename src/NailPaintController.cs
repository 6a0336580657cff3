/*
 * Drives the nail-editor screen: it builds the item panels (colours, patterns, stickers, brushes,
 * shapes, materials), turns a tapped item into paint-engine settings, and stores or restores each
 * of ten fingers' designs. Opening a panel sets selectedCategory, panelPopup, panelHolder and
 * panelButtons, and ItemClickHandler later reads those same fields to decide what a tap means and
 * which buttons to destroy. Shape, material and default-design changes all edit the paint engine's
 * shared byte buffers and then upload them to its textures. Locked items go through an in-app
 * purchase or rewarded-video coroutine that re-enters ItemClickHandler once the item is unlocked.
 * In tutorial mode, each selection is checked against the current customer's demands and drives
 * the hint animations, the dry lamp and the save button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using ixbeZa;

public class NailPaintController : MonoBehaviour 
{
    //Content
    public List<Color32> palette;
    /// <summary>
    /// Brush textures in groups of three; the brush panel shows them with icon brushesIcons[i / 3]
    /// and three scales, and the brush button shows brushesIconsMasks[index / 3].
    /// </summary>
    public Texture2D[] brushes;
    /// <summary>
    /// Filled in Awake from the game manager's pattern list, so any value set in the Inspector is
    /// replaced.
    /// </summary>
    public Sprite[] patterns;
    /// <summary>
    /// Filled in Awake from the game manager's sticker list; sticker indexes in undo steps and
    /// finger configurations point into this array.
    /// </summary>
    public Sprite[] stickers;
    /// <summary>
    /// Shape textures indexed by shapeIndex; the alpha of each one, tested against 0.5, decides
    /// which pixels GenerateMask leaves paintable.
    /// </summary>
    public Texture2D[] nailShapes;
    /// <summary>
    /// Read nowhere in this class.
    /// </summary>
    public Texture2D[] nailMasks;
    public Sprite[] uiMaterials;
    /// <summary>
    /// Indexed by materialIndex and by the material panel's button index; SetMaterial and SetShape
    /// both load the chosen entry into the paint engine.
    /// </summary>
    public Texture2D[] paintMaterials;

    //UI prefabs
    public GameObject itemButton;
    public GameObject itemButtonPattern;
    public GameObject patternsPanelHolder;
    public GameObject patternsItemsHolder;
    public GameObject colorsPanelHolder;
    public GameObject colorItemsHolder;
    public GameObject itemButtonColor;
    public GameObject shapesPanelHolder;
    public GameObject shapesItemsHolder;
    public GameObject itemButtonShape;
    public GameObject stickersPanelHolder;
    public GameObject stickersItemsHolder;
    public GameObject itemButtonSticker;
    public GameObject brushesPanelHolder;
    public GameObject brushesItemsHolder;
    public GameObject itemButtonBrush;
    public GameObject materialsPanelHolder;
    public GameObject materialsItemsHolder;
    public GameObject itemButtonMaterial;
    public Transform panelHolder; 
    public GameObject panelPopup; 
    /// <summary>
    /// Buttons of the open panel, indexed by item index; entries stay null for items with state
    /// type 2, because no button is created for them.
    /// </summary>
    private GameObject[] panelButtons;
    public ixbeZa.MobilePaint paintEngine;
    public GameObject stickerHolder;
    /// <summary>
    /// Renderer whose sprite SetPattern swaps before copying its pixels; it is not assigned
    /// anywhere in this class, so it must be set from outside before the first pattern click.
    /// </summary>
    [HideInInspector]
    public SpriteRenderer sr; 
    public GameObject stickerMask;
    /// <summary>
    /// Allocated by GenerateBrushes but never filled; the built brush textures go straight into the
    /// paint engine's customBrushes.
    /// </summary>
    [HideInInspector]
    public Texture2D[] uiBrushes;
    private int selectedCategory = -1; //designed like this to be sent to the itemController`s type var
    /// <summary>
    /// Live sticker objects on the current nail, in placement order; the list order sets their
    /// depth and is saved into the finger configuration.
    /// </summary>
    [HideInInspector]
    public List<GameObject> placedStickers;
    public GameObject maskObject;
    /// <summary>
    /// Single mask texture reused across shape changes; GenerateMask resizes and overwrites it
    /// rather than allocating a new one.
    /// </summary>
    private Texture2D maskTexture;
    public GameObject subFinger;
    public Image selectedSticker;
    public Image selectedPattern;
    public Image selectedColorImage;
    public GameObject lampLight;
    public Sprite[] menuShapeSprites;
    public Image selectedShape;

    /// <summary>
    /// One entry per finger (ten in all), indexed by sceneManager.selectedFinger; written by
    /// GetFingerConfiguration and read by SetFingerConfiguration and PaintSetup.
    /// </summary>
    [HideInInspector]
    public NailConfiguration[] nailsConfiguration;

    /// <summary>
    /// Index of the shape currently applied; SetShape updates it and the shape undo step records
    /// its value before a change.
    /// </summary>
    [HideInInspector]
    public int shapeIndex;

    public SceneManager sceneManager;

    /// <summary>
    /// Paint image written into the pixel buffer by SetDefaultFingerConfiguration; its byte size
    /// must match the paint engine's texture, since the result is loaded raw into it.
    /// </summary>
    public Texture2D defaultTexture;

    /// <summary>
    /// Taken from this GameObject in Awake and handed to each new sticker so stickers can record
    /// their own undo steps.
    /// </summary>
    private UndoController undoController;
    /// <summary>
    /// Open flags for the six panels; Update and CheckAndCloseOpenPanels use them to tell whether
    /// any panel is showing, and each Open method uses its own flag to toggle between opening and
    /// sticker deselection.
    /// </summary>
    private bool colorsPanelOpen;
    private bool materialsPanelOpen;
    private bool brushesPanelOpen;
    private bool stickersPanelOpen;
    private bool shapesPanelOpen;
    private bool patternsPanelOpen;
    /// <summary>
    /// The canPress flags gate the Open methods; StartLamp clears them and StopLamp sets them back,
    /// so nothing can be picked while the nail dries.
    /// </summary>
    [HideInInspector]
    public bool canPressMaterial = true;
    private bool canPressColor = true;
    private bool canPressShape = true;
    [HideInInspector]
    public bool canPressPattern = true;
    private bool canPressBrush = true;
    [HideInInspector]
    public bool canPressSticker = true;
    [HideInInspector]
    public bool canPaint = true;
    [HideInInspector]
    public bool canErase = true;
    public bool canPressLamp = true;
    public bool canPressSave = true;
    /// <summary>
    /// Set to false while a purchase or rewarded video is pending and back to true once a choice is
    /// made or the video reward arrives.
    /// </summary>
    public bool cantInteract = true;

    //Tutorial
    public bool rightPatternUsed;
    public bool rightStickerUsed;
    public bool rightColorUsed;
    public bool rightShapeUsed;
    private int hintObject = -1;
    /// <summary>
    /// True from StartLamp until StopLamp finishes; ItemClickHandler, GetFingerConfiguration and
    /// DeleteDesign do nothing while it is set.
    /// </summary>
    public bool isDryLampWorking = false;

    /// <summary>
    /// Index into paintMaterials used by the current nail; SetShape reloads this material and
    /// GetFingerConfiguration saves it.
    /// </summary>
    private int materialIndex;

    /// <summary>
    /// Edge textures indexed like nailShapes; SetShape puts the matching one on nailEdge.
    /// </summary>
    public Texture2D[] edgeTextures;

    public GameObject nailEdge;

    public GameObject leftPanel;
    public GameObject rightPanel;

    /// <summary>
    /// Lock icon sprites: the in-app one is used for items with state type above 1, and the video
    /// one for type 1.
    /// </summary>
    public Sprite lockIconInApp;
    public Sprite lockIconWatchVideo;

    /// <summary>
    /// Indexed by brush index / 3 when the brush panel is built.
    /// </summary>
    public Sprite[] brushesIcons;
    public Sprite[] brushesIconsMasks;

    public Image brushButtonShape;
    public Image brushButtonColor;

    public bool isTutorial;
    public bool isDefaultNailTexture = true;

    public bool HasControl;

    public Button buttonCancelSellection;
    public bool isDryLampUsed;
    public GameObject buttonBlockSelection;

    //Video
    private int videoItemIndex = -1;
    /// <summary>
    /// The item and category waiting on a rewarded video; WaitForVideo sets them, and
    /// WatchVideoRewarded and WatchVideoFailed put them back to -1.
    /// </summary>
    private int videoCategoryIndex = -1;

    /// <summary>
    /// Draw-enabled state saved by WaitForVideo and restored by WatchVideoRewarded.
    /// </summary>
    public bool _b;
    /// <summary>
    /// Set when a sticker is placed; TutorialControll only plays the lamp hint and leaves the
    /// panels playing when this is true.
    /// </summary>
    public bool thereWasChange;

    /// <summary>
    /// True from the moment the right tutorial pattern is chosen; while it is set, TutorialControll
    /// plays no shape, pattern, sticker or lamp hint and puts both panels on Idle.
    /// </summary>
    public bool demonstratingPaint;

    /// <summary>
    /// Builds the per-finger configurations and loads the content before Start runs, so Start and
    /// SetShape can rely on palette, stickers and patterns.
    /// </summary>
    void Awake()
    {
        // Every finger starts with the paint engine's current main texture as its paint texture,
        // so PaintSetup has something to show before a finger is saved.
        nailsConfiguration = new NailConfiguration[10];
         for (int i = 0; i < 10; i++)
         {
            nailsConfiguration[i] = new NailConfiguration();
            nailsConfiguration[i].paintTexture = paintEngine.GetComponent<Renderer>().material.mainTexture as Texture2D;
         }   
        // Must run after the array is filled above, since it writes into each entry.
        InitializeDefaultFingerConfigurations();


        //Load palette from resources
        LoadPalette();
        //UI panel
        panelButtons = new GameObject[0];
        // Cached here because ItemClickHandler and SetFingerConfiguration pass it to each sticker
        // they create.
        undoController = gameObject.GetComponent<UndoController>();
        // Copies the game manager's arrays into this controller's own arrays; their lengths set
        // how many buttons the sticker and pattern panels build.
        stickers = new Sprite[NailsGameManager.instance.stickers.Length];
        for (int i = 0; i < stickers.Length; i++)
                stickers[i] = NailsGameManager.instance.stickers[i];
        
        patterns = new Sprite[NailsGameManager.instance.patterns.Length];
        for (int i = 0; i < patterns.Length; i++)
                patterns[i] = NailsGameManager.instance.patterns[i];
        
        // Mode 1 forces tutorial mode off even when the game manager asks for it.
        isTutorial = NailsGameManager.isTutorial;
        //preview mode
        if (sceneManager.mode == 1)
            isTutorial = false;
        // The customer's demands array holds the shape at index 0, the sticker at 1 and the
        // pattern at 2; a negative value means there is no demand, so that check starts as already
        // met.
        if(isTutorial)
        {
                // Lamp and save stay locked during the tutorial until TutorialControll and
                // StopLamp unlock them.
                canPressLamp = false;
                canPressSave = false;
                //turn off all the demands
                if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[0] < 0)
                    rightShapeUsed = true;
                if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[1] < 0)
                    rightStickerUsed = true;
                if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[2] < 0)
                    rightPatternUsed = true;
                //get the first necessary demand
                if (!rightShapeUsed)
                    rightShapeUsed = false;
        }
    }

    /// <summary>
    /// Restarts the tutorial checks after the design is deleted, marks demands of -1 as met again,
    /// and plays the hint for the first unmet demand in the order shape, sticker, pattern.
    /// </summary>
    public void ResetTutorial(){
            if(!rightShapeUsed)
                rightShapeUsed = false;
            // The sticker and pattern checks are cleared outright, while the shape check is kept,
            // because DeleteDesign leaves the nail shape in place.
            rightStickerUsed = false;
            rightPatternUsed = false;
            // Clearing this means the player has to paint with the pattern again before the lamp
            // hint can play.
            paintEngine.usedTexture = false;
            // Stops any lamp or save hint on the right panel before the left panel's hint is
            // chosen.
            rightPanel.GetComponent<Animator>().Play("Idle");

            isTutorial = true;
            //turn off all the demands
            if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[0] < 0)
                rightShapeUsed = true;
            if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[1] < 0)
                rightStickerUsed = true;
            if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[2] < 0)
                rightPatternUsed = true;
            //get the first necessary demand
            if (!rightShapeUsed)
            {
                // Returns after the first hint, so only one left-panel hint plays at a time.
                leftPanel.GetComponent<Animator> ().Play ("ShapesHint");
                return;
            }
            if (!rightStickerUsed)
            {
                leftPanel.GetComponent<Animator>().Play("StickersHint");
                    return;
            }
            if (!rightPatternUsed)
            {
                leftPanel.GetComponent<Animator>().Play("PatternsHint");
                return;
            }
    }

    /// <summary>
    /// Plays the lamp hint only when all three demands are met and the pattern has been painted.
    /// </summary>
    public void SaveHint(){
        if (paintEngine.usedTexture && rightShapeUsed && rightStickerUsed && rightPatternUsed){
            rightPanel.GetComponent<Animator>().Play("HintLamp");
        }
    }
    /// <summary>
    /// Called after each item click and after drying: it marks the demands the customer lacks as
    /// met, plays the left-panel hint for the first unmet demand, and unlocks and hints the lamp
    /// once everything is done.
    /// </summary>
    public void TutorialControll(){
        Debug.Log("TC CALLED");
        // Without a placed sticker, both panels go back to Idle before a new hint is chosen.
        if(!thereWasChange)
        {
            rightPanel.GetComponent<Animator>().Play("Idle");
            leftPanel.GetComponent<Animator>().Play("Idle");
        }
       if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[0] < 0)
           rightShapeUsed = true;
       // With no pattern demand, painting is counted as done too, so the lamp condition below does
       // not wait for pattern painting.
       if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[2] < 0)
        {
           rightPatternUsed = true;
            paintEngine.usedTexture = true;
        }
       if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[1] < 0)
           rightStickerUsed = true;
       // Hint order here is shape, then pattern, then sticker, which differs from the shape,
       // sticker, pattern order in ResetTutorial and CancelButtonClick.
       if( NailsGameManager.customers[sceneManager.selectedCustomer].demands[0]>=0 && !rightShapeUsed)
        {
            if(!demonstratingPaint)
                leftPanel.GetComponent<Animator>().Play("ShapesHint");
        }
       else if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[2] >=0 && !rightPatternUsed)
        {
            // No hint plays while the paint demonstration runs.
            if (!demonstratingPaint)
                leftPanel.GetComponent<Animator>().Play("PatternsHint");
        }
       else if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[1]>=0 && !rightStickerUsed && !demonstratingPaint)
            leftPanel.GetComponent<Animator>().Play("StickersHint");
        // The lamp unlocks only while save is still locked, so after drying has enabled save, this
        // line does not change it.
        if (rightPatternUsed && rightShapeUsed && rightStickerUsed && !canPressSave && paintEngine.usedTexture)
            canPressLamp = true;
        // A sticker change is also needed, so in a tutorial the lamp hint first plays after a
        // sticker has been placed.
        if (canPressLamp && rightShapeUsed && rightStickerUsed && rightPatternUsed  && paintEngine.usedTexture && thereWasChange && !demonstratingPaint){
            Debug.Log("TC LAMP");
            rightPanel.GetComponent<Animator>().Play("HintLamp");
            canPressLamp = true;
            canPressSave = false;
        }
        // Runs last, so it cancels any hint started above while the paint demonstration plays.
        if(demonstratingPaint)
        {
            Debug.Log("TC IDLE 2");
            leftPanel.GetComponent<Animator>().Play("Idle");
            rightPanel.GetComponent<Animator>().Play("Idle");
        }
    }

    // Use this for initialization
    void Start () 
    {
        //check if is a real mode or a preview mode
        
        if (sceneManager.mode == 0)
            SetShape(2);
        else
            SetShape(0);
        
        // Start runs after Awake has loaded the palette and SetShape has applied the default
        // shape; the material texture and current brush are then read and the first palette colour
        // is chosen with the custom-brush draw mode.
        paintEngine.LoadMaterialTexture ();
        paintEngine.ReadCurrentCustomBrush ();
        paintEngine.paintColor = palette [0];
		paintEngine.drawMode = DrawMode.CustomBrush;


    }
	
	// Update is called once per frame
	void Update () 
    {
        // Back or Escape closes things one layer at a time: first the demand panel, then any open
        // item panel, and only then leaves the editor without saving.
        if (Input.GetKeyUp (KeyCode.Escape)) 
        {
            // During the copy or design tutorial, the back key is ignored.
            if (gameObject.GetComponent<TutorialController> ().isCopyTutorial || gameObject.GetComponent<TutorialController> ().isDesignTutorial){
                return;
            }
           
            //don't go back if animation or popup is active
            if (HasControl) 
            {
                // The demand panel is closed first so the key does not close item panels behind
                // it.
                if(sceneManager.demandPanel.activeInHierarchy)
                {
                    sceneManager.demandPanel.SetActive(false);
                }
                else
                {
                    if (colorsPanelOpen || materialsPanelOpen || brushesPanelOpen || stickersPanelOpen || shapesPanelOpen || patternsPanelOpen)
                    {
                        CheckAndCloseOpenPanels();
                    }
                    else
                    {
                        // Control is dropped before leaving so further key presses do not start a
                        // second exit.
                        HasControl = false;
                        sceneManager.GoBackWithoutSave();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Closes the open panel and, in the tutorial, plays the hint for the first unmet demand,
    /// checking shape, sticker and pattern in that order.
    /// </summary>
    public void CancelButtonClick(){
        buttonCancelSellection.gameObject.SetActive(false);
        CheckAndCloseOpenPanels();
        // Stops after the first hint, like ResetTutorial.
        if(isTutorial){
        if (!rightShapeUsed)
            {
                leftPanel.GetComponent<Animator>().Play("ShapesHint");
                return;
            }
            if (!rightStickerUsed)
            {
                leftPanel.GetComponent<Animator>().Play("StickersHint");
                return;
            }
            if (!rightPatternUsed)
            {
                leftPanel.GetComponent<Animator>().Play("PatternsHint");
                return;
            }
        } 
    }
    /// <summary>
    /// Builds the palette from the colorsPalette text resource, one colour per line; lines
    /// containing '#' are skipped. On a line such as xFF8000, characters 1–2, 3–4 and 5–6 are read
    /// as hex, giving r 255, g 128, b 0.
    /// </summary>
    private void LoadPalette()
    {
        palette = new List<Color32>();
		TextAsset textFile = Resources.Load("colorsPalette") as TextAsset;
		// Lines are split on '\n' only; a trailing '\r' sits past character 6, so the Substring
		// calls ignore it. A line shorter than seven characters, such as an empty last line, makes
		// Substring throw.
		string[] lines = textFile.text.Split('\n');
		for(int i = 0; i < lines.Length;i++)
		{
			// Character 0 is never parsed, so any single character can prefix the six hex digits.
			if (!lines[i].Contains("#")) 
            {
				// Alpha is always 255, so palette colours are fully opaque.
				Color32 col = Color.white;
				col.a = 255;

                string rs = lines[i].Substring(1,2);
				string gs = lines[i].Substring(3,2);
				string bs = lines[i].Substring(5,2);
				col.r = byte.Parse(rs, System.Globalization.NumberStyles.HexNumber);
				col.g = byte.Parse(gs, System.Globalization.NumberStyles.HexNumber);
				col.b = byte.Parse(bs, System.Globalization.NumberStyles.HexNumber);
                palette.Add(col);
			}
		}
    }
    /// <summary>
    /// Hides whichever panel is open, destroys its buttons, hides the first six children of the
    /// left panel and resets selectedCategory, so the next Open call rebuilds its buttons. Stickers
    /// are deselected whether or not a panel was open.
    /// </summary>
    public void CheckAndCloseOpenPanels()
    {
        if (colorsPanelOpen || materialsPanelOpen || brushesPanelOpen || stickersPanelOpen || shapesPanelOpen || patternsPanelOpen)
        {
            panelHolder.gameObject.SetActive (false);

            // Destroy on entries that are null or already destroyed (hidden items, or colour
            // buttons removed earlier) has no effect.
            if (panelButtons.Length > 0)
                for (int i = 0; i < panelButtons.Length; i++)
                    Destroy(panelButtons[i]);
            
            // The left panel must have at least six children, or GetChild throws.
            for (int i = 0; i < 6; i++)
                leftPanel.transform.GetChild(i).gameObject.SetActive(false);
            
            // Setting -1 makes ItemClickHandler ignore taps until a panel is opened again.
            selectedCategory = -1;
            panelPopup.gameObject.SetActive (false);
            SoundManager.Instance.Play_PopUpClose();
            colorsPanelOpen = false;
            materialsPanelOpen = false;
            brushesPanelOpen = false;
            stickersPanelOpen = false;
            shapesPanelOpen = false;
            patternsPanelOpen = false;
                    
        }
        // Runs on every call, even when no panel was open.
        if(placedStickers!=null)
            for (int i = 0; i < this.placedStickers.Count; i++)
                placedStickers [i].GetComponent<StickerController> ().selected = false;
    }
    /// <summary>
    /// Clears the selected flag on each placed sticker; used when the button of an already open
    /// panel is pressed again.
    /// </summary>
    public void DeselectStickers()
    {
        if(placedStickers!=null)
            for (int i = 0; i < this.placedStickers.Count; i++)
                placedStickers [i].GetComponent<StickerController> ().selected = false;
    }
    /// <summary>
    /// Waits for a running purchase and, when callerIndex is 1 and the unlock-all status reads 0,
    /// unlocks every sticker, pattern and shape that is not state type 2, saves, refreshes the lock
    /// icons and replays the tapped item.
    /// </summary>
    IEnumerator WaitForTransaction (int callerIndex, int index)
    {
        // Stays false for the whole wait; this coroutine does not set it back.
        cantInteract = false;
        // Polls every 0.1 s while the purchase singleton reports work in progress.
        while (ZenvirixAndroidInApps.Instance.doingWork) {
            yield return new WaitForSeconds (0.1f);
        }
        
        if (callerIndex == 1 && ZenvirixAndroidInApps.unlockAllStatus == 0) {
            for (int i = 0; i < NailsGameManager.stickerStates.Count; i++) {
                // Type 2 items are skipped, so items hidden from the panels stay hidden after the
                // unlock.
                if (NailsGameManager.stickerStates [i].type != 2) {
                    NailsGameManager.stickerStates [i].type = 0;
                }
            }
            for (int i = 0; i < NailsGameManager.patternStates.Count; i++) {
                if (NailsGameManager.patternStates [i].type != 2) {
                    NailsGameManager.patternStates [i].type = 0;
                }
            }
            for (int i = 0; i < NailsGameManager.nailStates.Count; i++) {
                if (NailsGameManager.nailStates [i].type != 2) {
                    NailsGameManager.nailStates [i].type = 0;
                }
            }
            SoundManager.Instance.Play_UnlockedItems();
            NailsGameManager.SaveProgress ();
            // Lock icons are refreshed first, so ItemClickHandler finds the button unlocked and
            // applies the item; this only works if the same panel is still open, since
            // selectedCategory decides which case runs.
            RefreshAfterBuy ();
            ItemClickHandler (index);
        }
    }
    /// <summary>
    /// Handles a tap on a panel button; index is the button's item index and selectedCategory says
    /// what it means. The colour panel takes three steps (open, pick a group, pick a shade); other
    /// categories apply the item, close the panel and deselect stickers, and locked items start a
    /// purchase or video instead.
    /// </summary>
    public void ItemClickHandler(int index)
    {
        //disable clicks while the lamp is drying
        if (isDryLampWorking) return;

        SoundManager.Instance.Play_ButtonClick();

        // -1 means no panel is open, and the tap does nothing except the click sound and the steps
        // after the switch.
        switch (selectedCategory)
        {
            case 0://Open colors panel
                PopulatePaletttePanel(0);
                break;
            // Case 1 shows the ten shades of the tapped group; index is the group number here, not
            // a palette index.
            case 1://Go back to the color picker
                PopulatePaletttePanel(index);
                break;
            case 2://Set Color
                SoundManager.Instance.Play_PopUpClose();
                panelHolder.gameObject.SetActive(false);
                // Sixteen entries are destroyed even though six were already removed in the shade
                // step; destroying those again has no effect.
                for (int i = 0; i < 16; i++)
                    Destroy(panelButtons[i]);
                
                selectedCategory = -1;
                panelPopup.gameObject.SetActive(false);
                // By this step the button index is a full palette index, for example group 3,
                // shade 2 gives palette[32].
                paintEngine.paintColor = palette[index];
                paintEngine.brushMode = BrushProperties.Default;
                paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
                for (int j = 0; j < placedStickers.Count; j++)
                    placedStickers[j].GetComponent<StickerController>().selected = false;

                //selected finger should be set to the selected color
                selectedColorImage.color = palette[index];

                colorsPanelOpen = false;
                paintEngine.colorIndex = index;
                brushButtonColor.color = palette[index];
                buttonCancelSellection.gameObject.SetActive(false);
                break;
            case 3://Set pattern
                // The demand is checked before the lock test, so tapping a locked right pattern
                // still marks it as used.
                cantInteract = true;
                //see if the right pattern was set
                if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[2] == index)
                    rightPatternUsed = true;
                else    
                    rightPatternUsed = false;
                // Locked buttons skip everything below and go to purchase or video based on the
                // item's state type.
                if (!panelButtons[index].GetComponent<ItemButtonController>().locked)
                {
                    if (isTutorial) 
                    {
                        if (rightPatternUsed) 
                        {
                            // The hint holder is detached and moved to a fixed world position
                            // before the demonstration animation plays; demonstratingPaint then
                            // keeps TutorialControll from playing other hints.
                            sceneManager.hintHolder.transform.parent = null;
                            sceneManager.hintHolder.transform.position = new Vector3 (100, 1, -10);
                            sceneManager.hintHolder.SetActive (true);
                            demonstratingPaint = true;
                            sceneManager.hintHolder.transform.GetChild (0).gameObject.GetComponent<Animation> ().Play ("DemonstratePaint");
                        }
                        // In the tutorial, picking any pattern clears the painted flag, so the
                        // player has to paint with it before the lamp hint.
                        paintEngine.usedTexture = false;
                    }
                    SoundManager.Instance.Play_PopUpClose();
                    panelHolder.gameObject.SetActive(false);
                    for (int i = 0; i < patterns.Length; i++)
                        Destroy(panelButtons[i]);
                    selectedCategory = -1;
                    panelPopup.gameObject.SetActive(false);
                    // SetPattern must come after the panel is closed but uses only the sprite, so
                    // the order with patternIndex below does not matter.
                    SetPattern(index);
                    paintEngine.patternIndex = index;
                    paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
                    for (int j = 0; j < placedStickers.Count; j++)
                        placedStickers[j].GetComponent<StickerController>().selected = false;
                    selectedPattern.overrideSprite = patterns[index];
                    // In mode 0, a second image under the same parent also shows the chosen
                    // pattern.
                    if (sceneManager.mode == 0)
                        selectedPattern.gameObject.transform.parent.GetChild(1).gameObject.GetComponent<Image>().overrideSprite = patterns[index];
                    patternsPanelOpen = false;
                    paintEngine.patternIndex = index;
                    buttonCancelSellection.gameObject.SetActive(false);
                }   
                else
                {
                    // Type 3 starts the unlock-all purchase and waits for it; type 1 waits for a
                    // rewarded video. Other locked types do nothing.
                    if (NailsGameManager.patternStates [index].type == 3) {
                        cantInteract = false;
                        ZenvirixAndroidInApps.Instance.BuyInApp ("unlock_all_items");
                        StartCoroutine (WaitForTransaction(1, index));
                    }
                    if (NailsGameManager.patternStates [index].type == 1) {
                        StartCoroutine (WaitForVideo (index, selectedCategory));
                    }
                }
                break;
            case 4://Set sticker
                // A new sticker marks the nail as needing to dry again and counts as a change for
                // the tutorial's lamp hint.
                isDryLampUsed = false;
                thereWasChange = true;
                cantInteract = true; 
                // Sticker buttons carry their sticker index, so index is used both for
                // panelButtons and for stickers.
                if (!panelButtons[index].GetComponent<ItemButtonController>().locked)
                {
                    SoundManager.Instance.Play_PopUpClose();
                    panelHolder.gameObject.SetActive(false);
                    for (int i = 0; i < stickers.Length; i++)
                        Destroy(panelButtons[i]);
                    selectedCategory = -1;
                    panelPopup.gameObject.SetActive(false);
                    // The sticker template is copied and switched on; it expects child 0 to be the
                    // sticker image and child 1 its collider.
                    GameObject g = Instantiate(stickerHolder) as GameObject;
                    g.gameObject.SetActive(true);
                    g.GetComponent<StickerController>().stickerSprite.sprite = stickers[index];
                    g.GetComponent<StickerController>().enabled = true;
                    for (int i = 0; i < placedStickers.Count; i++)
                        placedStickers[i].GetComponent<StickerController>().selected = false;
                    g.GetComponent<StickerController>().stickerIndex = index;
                    g.GetComponent<StickerController>().undoController = undoController;
                    g.GetComponent<StickerController>().stickerCollider = g.transform.GetChild(1).gameObject;
                    g.GetComponent<StickerController>().sticker = g.transform.GetChild(0).gameObject;
                    // f is worked out before the new sticker is added, so the depth step is 0.4
                    // divided by the new count. With two stickers already placed, f is 0.4 / 3 and
                    // the three stickers get z of 0, -0.133 and -0.267, and later stickers always
                    // get a larger negative z.
                    float f = (0.4f) / (placedStickers.Count + 1);
                    placedStickers.Add(g);
                    for (int i = 0; i < placedStickers.Count; i++)
                        placedStickers[i].transform.position = new Vector3(placedStickers[i].transform.position.x, placedStickers[i].transform.position.y, -(f * i));
                    selectedSticker.overrideSprite = stickers[index];
                    paintEngine.drawEnabled = false;
                    stickersPanelOpen = false;

                    // Undo step type 1 records the new sticker and its start transform and index.
                    Step s = new Step();
                    s.type = 1;
                    s.target = g;
                    s.position = g.transform.position;
                    s.rotation = g.transform.localRotation;
                    s.scale = g.transform.localScale;
                    s.targetIndex = index;
                    undoController.AddStep(s);
                    // Only the most recent sticker decides the check, so adding another sticker
                    // after the right one clears it.
                    if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[1] == index)
                        rightStickerUsed = true;
                    else    
                        rightStickerUsed = false;
                    
                    SoundManager.Instance.Play_StickerApply();
                    buttonCancelSellection.gameObject.SetActive(false);
                }
                else
                {
                    if (NailsGameManager.stickerStates [index].type == 3) {
                        ZenvirixAndroidInApps.Instance.BuyInApp ("unlock_all_items");
                        cantInteract = false;
                        StartCoroutine (WaitForTransaction(1, index));
                    }
                    if (NailsGameManager.stickerStates [index].type == 1) {
                        StartCoroutine (WaitForVideo (index, selectedCategory));
                    }
                }
                break;
            case 5://Set brush
                SoundManager.Instance.Play_PopUpClose();
                panelHolder.gameObject.SetActive(false);
                // Brush buttons are built for every brush, so each index in this range has a
                // button to destroy.
                for (int i = 0; i < brushes.Length; i++)
                    Destroy(panelButtons[i]);
                selectedCategory = -1;
                panelPopup.gameObject.SetActive(false);
                paintEngine.brushIndex = index;
                // Both brush fields get the index, and ReadCurrentCustomBrush must follow so the
                // engine uses it.
                paintEngine.selectedBrush = index;
                paintEngine.ReadCurrentCustomBrush();
                for (int j = 0; j < placedStickers.Count; j++)
                    placedStickers[j].GetComponent<StickerController>().selected = false;
                paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
                // Three brushes share one icon, so brush 7 shows brushesIconsMasks[2].
                brushButtonShape.overrideSprite = brushesIconsMasks[index/3];
                brushesPanelOpen = false;
                buttonCancelSellection.gameObject.SetActive(false);
                break;
            case 6://Set shape

                    // A shape change marks the nail as needing to dry again, even when the tapped
                    // shape is locked.
                    isDryLampUsed = false;
                    if (!panelButtons[index].GetComponent<ItemButtonController>().locked)
                    {
                        SoundManager.Instance.Play_PopUpClose();
                        panelHolder.gameObject.SetActive(false);
                        for (int i = 0; i < nailShapes.Length; i++)
                            Destroy(panelButtons[i]);
                        selectedCategory = -1;
                        panelPopup.SetActive(false);
                        paintEngine.textureNeedsUpdate = true; 
                        for (int j = 0; j < placedStickers.Count; j++)
                            placedStickers[j].GetComponent<StickerController>().selected = false;
                        paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;                  
                        // Saved before SetShape overwrites shapeIndex.
                        int previousShape = shapeIndex;
                        SetShape(index);
                        shapesPanelOpen = false;
                        SoundManager.Instance.Play_ClipperApply();
                        if (NailsGameManager.customers[sceneManager.selectedCustomer].demands[0] == index)
                            rightShapeUsed = true;
                        else    
                            rightShapeUsed = false;
                        
                        // Shape changes are recorded as undo steps of type 6 holding the shape
                        // that was there before; undo and redo swap it with the current one.
                        Step s = new Step ();
                        s.type = 6;
                        s.targetIndex = previousShape;
                        undoController.AddStep (s);
                    }
                    else
                    {
                        // Purchases and videos use the same state types as patterns: 3 for the
                        // in-app unlock, 1 for a video.
                        if (NailsGameManager.nailStates[index].type == 3) {
                            ZenvirixAndroidInApps.Instance.BuyInApp ("unlock_all_items");
                            cantInteract = false;
                            StartCoroutine (WaitForTransaction(1, index));
                        }
                        if (NailsGameManager.nailStates[index].type == 1) {
                            StartCoroutine (WaitForVideo (index, selectedCategory));
                        }
                    }
                    buttonCancelSellection.gameObject.SetActive(false);
                
                break;
            case 7://Set uiMaterial
                SoundManager.Instance.Play_PopUpClose();
                panelHolder.gameObject.SetActive(false);
                for (int i = 0; i < uiMaterials.Length; i++)
                    Destroy(panelButtons[i]);
                selectedCategory = -1;
                panelPopup.SetActive(false);
                for (int j = 0; j < placedStickers.Count; j++)
                    placedStickers[j].GetComponent<StickerController>().selected = false;
                paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true; 
                materialsPanelOpen = false;
                // SetMaterial writes materialIndex, so the new material is kept when the finger is
                // saved and when the shape changes.
                SetMaterial(index);
                buttonCancelSellection.gameObject.SetActive(false);
                break;
        }
        // Runs after every case, so drawing is turned back on once an item is handled.
        paintEngine.drawEnabled = true;
        
        if(isTutorial)
            TutorialControll();
    }

    /// <summary>
    /// Marks a video-unlocked item as owned in the game manager's state list for its category,
    /// hides its lock icon, saves progress and replays the tap. Colour, brush and material
    /// categories have no saved state, so only their button is unlocked.
    /// </summary>
    private void UnlockAndSellectItem(int itemIndex, int category) 
    {
        switch (category) {
        case 0:
            break;
        case 1:
            break;
        case 2:
            break;
        case 3:
            NailsGameManager.patternStates [itemIndex].type = 0;
            break;
        case 4:
            NailsGameManager.stickerStates [itemIndex].type = 0;
            break;
        case 5:
            break;
        case 6:
            NailsGameManager.nailStates [itemIndex].type = 0;
            break;
        case 7:
            break;
        }
        // panelButtons must still hold this category's buttons, so the panel has to stay open
        // while the video plays.
        panelButtons[itemIndex].GetComponent<ItemButtonController>().locked = false;
        panelButtons[itemIndex].GetComponent<ItemButtonController>().lockIcon.SetActive(false);
        NailsGameManager.SaveProgress ();
        // ItemClickHandler dispatches on selectedCategory rather than on category, so both must
        // match for the item to be applied.
        ItemClickHandler (itemIndex);
    }

    /// <summary>
    /// Called when a rewarded video finishes: it applies the waiting item, bumps a stored video
    /// counter and restores drawing as it was before the video started.
    /// </summary>
    public void WatchVideoRewarded() {
        UnlockAndSellectItem (videoItemIndex, videoCategoryIndex);
        SoundManager.Instance.Play_UnlockedItems();

        // The counter is kept in PlayerPrefs and starts at 1 the first time a key is missing.
        int videoCount = 0;
        if (!PlayerPrefs.HasKey ("nails_videoCount")) {
            PlayerPrefs.SetInt("nails_videoCount", 1);
            videoCount = 1;
        } else {
            videoCount = PlayerPrefs.GetInt("nails_videoCount");
            videoCount++;
            PlayerPrefs.SetInt("nails_videoCount", videoCount);
        }

        cantInteract = true;
        // Restores the draw state that WaitForVideo saved in _b.
        paintEngine.drawEnabled = _b;
        videoItemIndex = -1;
        videoCategoryIndex = -1;
    }

    /// <summary>
    /// Shows the not-available dialog and forgets the waiting item; the draw state saved in _b is
    /// left as it is.
    /// </summary>
    public void WatchVideoFailed() {
        GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText ("Video Currently Not Available");
        GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Video is not available at this moment. Thank you for understanding.");
        videoItemIndex = -1;
        videoCategoryIndex = -1;
    }

    /// <summary>
    /// Starts a rewarded video for a locked item: it saves and disables drawing, records the item,
    /// asks the video service whether a video is ready, waits for the answer and either shows the
    /// video or a not-available dialog.
    /// </summary>
    IEnumerator WaitForVideo (int itemIndex, int category) 
    {
        // Saved in _b because the reward arrives later, in WatchVideoRewarded.
        bool previosDrawState = paintEngine.drawEnabled;
        _b = previosDrawState;
        cantInteract = false;
        paintEngine.drawEnabled = false;
        videoItemIndex = itemIndex;
        videoCategoryIndex = category;

        // One frame passes before the request so the tap that started it has finished.
        yield return new WaitForEndOfFrame ();

        // The status is cleared before the request so the loop below can tell when an answer has
        // been written.
        NailsGameManager.videoRewardStatus = "";
        ZenvirixCMS.Instance.IsVideoRewardAvailable (4);

        // Polls once a frame until the video service writes a status; with no answer, this loop
        // never ends.
        while(NailsGameManager.videoRewardStatus == "")
        {
            yield return new WaitForEndOfFrame ();
        }
            
        // Only "Ready" shows the video; any other answer shows the dialog and leaves the waiting
        // item recorded.
        if (NailsGameManager.videoRewardStatus == "Ready")
        {
            NailsGameManager.videoRewardStatus = "";
            ZenvirixCMS.Instance.ShowVideoReward (4);
        }
        else
        {
            GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogTitleText ("Video Currently Not Available");
            GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpDialogCustomMessageText ("Video is not available at this moment. Thank you for understanding.");
        }
       
    }

    /// <summary>
    /// Starts drying: it blocks selection, stops drawing and sticker selection, clears every
    /// canPress and canPaint flag, plays the lamp animation and starts the timed StopLamp.
    /// </summary>
    public void StartLamp()
    {
        if(canPressLamp)
        {
            if(rightPanel.GetComponent<Animator>()!=null)
                rightPanel.GetComponent<Animator>().Play("Idle");
            // A blocking overlay sits over the UI until StopLamp hides it.
            buttonBlockSelection.SetActive(true);

            SoundManager.Instance.Play_ButtonClick();
            SoundManager.Instance.Play_DryLamp();
            paintEngine.drawEnabled = false;
            paintEngine.gameObject.GetComponent<MeshCollider>().enabled = false;
            for (int i = 0; i < placedStickers.Count; i++)
            placedStickers[i].GetComponent<StickerController>().selected = false;
            // These flags are set back in StopLamp after seven seconds.
            canPressMaterial = false;
            canPressColor = false;
            canPressShape = false;
            canPressPattern = false;
            canPressBrush = false;
            canPressSticker = false;
            canPaint = false;
            canErase = false;
            isDryLampWorking = true;
            lampLight.SetActive(true);
            lampLight.GetComponent<Animator>().Play("LampLightDry");
            StartCoroutine(StopLamp());
        }
    }

    /// <summary>
    /// After seven seconds, it refreshes the tutorial hints, turns the lamp off, restores drawing
    /// and every selection flag, marks the nail as dried and enables saving.
    /// </summary>
    IEnumerator StopLamp()
    {
        yield return new WaitForSeconds(7); // wait till the dryng is finished
        
        // Runs while isDryLampWorking is still true, so it sees the state before drying is marked
        // as finished.
        if(isTutorial)
            TutorialControll();

        
        lampLight.SetActive(false);
        SoundManager.Instance.dryLamp.Stop();
        paintEngine.drawEnabled = true;
        paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
        isDryLampWorking = false;
        isDryLampUsed = true;
        canPressMaterial = true;
        canPressColor = true;
        canPressShape = true;
        canPressPattern = true;
        canPressBrush = true;
        canPressSticker = true;
        canPaint = true;
        canErase = true;
        // Save is enabled in both branches; in the tutorial, the save hint plays only when every
        // demand has been met and painted.
        if (isTutorial) 
        {
            canPressSave = true;

            if (rightPatternUsed && rightShapeUsed && rightStickerUsed && paintEngine.usedTexture && canPressSave) 
            {
                rightPanel.GetComponent<Animator>().Play("HintSave");
                canPressSave = true;
            }


        }
        else
            canPressSave = true;
        // Hidden last, so the UI is blocked until all the flags above are set again.
        buttonBlockSelection.SetActive(false);
    }

    //Panel Controlls 
    public void OpenPaletePanel()
    {
        // Opening the colour panel starts the three-step pick: sixteen group buttons, then ten
        // shades, then the colour.
        if(canPressColor)
        {
            if (!colorsPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                // The sticker template is disabled so sticker input does not run while the panel
                // is open.
                stickerHolder.GetComponent<StickerController> ().enabled = false;
                if (panelButtons.Length > 0)
                    for (int i = 0; i < panelButtons.Length; i++)
                        Destroy (panelButtons [i]);
                if (selectedCategory != 0 || selectedCategory != 1)
                    selectedCategory = 0;
                
                // Content size is set before the buttons are created; PopulatePaletttePanel sets
                // it again once they exist.
                colorItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();

                // selectedCategory is 0 here, so the type argument is not used in this call.
                PopulatePaletttePanel (selectedCategory);

                colorsPanelOpen = true;
                buttonCancelSellection.gameObject.SetActive(true);
            } 
            else
                DeselectStickers();
            
        }
    }
    /// <summary>
    /// Builds the pattern buttons, one per pattern that is not state type 2, with the lock icon
    /// picked by state type, and plays the open animation. Buttons are rebuilt only when another
    /// category was selected before.
    /// </summary>
    public void OpenPatternPanel()
    {
        if(canPressPattern)
        {
            if (!patternsPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                // Any earlier panel's buttons were already destroyed by CheckAndCloseOpenPanels
                // above.
                if (selectedCategory != 3) 
                {
                    selectedCategory = 3;
                    panelPopup = patternsPanelHolder;
                    panelHolder = patternsItemsHolder.transform;

                    panelPopup.gameObject.SetActive (true);
                    panelHolder.gameObject.SetActive (true);
                    // Sized to the full pattern count so button index equals pattern index, even
                    // when hidden patterns leave gaps.
                    panelButtons = new GameObject[patterns.Length];
                    for (int i = 0; i < patterns.Length; i++)
                    {
                        //Instantiate
                        if (NailsGameManager.patternStates [i].type != 2) 
                        {
                            GameObject g = Instantiate (itemButtonPattern) as GameObject;
                            panelButtons [i] = g;

                            g.GetComponent<ItemButtonController> ().content.overrideSprite = patterns [i];
                            g.GetComponent<ItemButtonController> ().index = i;
                            g.GetComponent<ItemButtonController> ().itemController = this;
                            // Type 3 and above get the in-app lock icon and type 1 the video icon;
                            // SetItemLockStates then decides whether the button is locked.
                            if (NailsGameManager.patternStates [i].type > 1) {
                                g.GetComponent<ItemButtonController> ().lockIcon.GetComponent<Image> ().overrideSprite = lockIconInApp;
                            }
                            if (NailsGameManager.patternStates [i].type == 1) {
                                g.GetComponent<ItemButtonController> ().lockIcon.GetComponent<Image> ().overrideSprite = lockIconWatchVideo;
                            }
                            g.GetComponent<ItemButtonController> ().SetItemLockStates ();
                            g.transform.SetParent (panelHolder);
                            

                            }
                    }
                }

                // Resized after the buttons are parented so the scroll area fits them.
                patternsItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();

                leftPanel.GetComponent<Animator>().Play("PatternsOpen");

                patternsPanelOpen = true;
                buttonCancelSellection.gameObject.SetActive(true);
            } 
            else
                DeselectStickers();
            
        }
    }
    /// <summary>
    /// Re-reads the lock state of each button in the current panel, for example after a purchase
    /// changed the saved states.
    /// </summary>
    public void RefreshAfterBuy(){
        for (int i = 0; i < this.panelHolder.transform.childCount; i++) {
            this.panelHolder.transform.GetChild (i).GetComponent<ItemButtonController> ().SetItemLockStates ();
        }
    }

    /// <summary>
    /// Same flow as OpenPatternPanel, but for stickers, and it also destroys any leftover buttons
    /// before building new ones.
    /// </summary>
    public void OpenStickerPanel()
    {
        if(canPressSticker)
        {
            if (!stickersPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                if (selectedCategory != 4) 
                {
                    selectedCategory = 4;
                    panelPopup = stickersPanelHolder;
                    panelHolder = stickersItemsHolder.transform;

                    panelPopup.gameObject.SetActive (true);
                    panelHolder.gameObject.SetActive (true);
                    // CheckAndCloseOpenPanels may already have destroyed these; destroying them
                    // again has no effect.
                    if (panelButtons.Length > 0)
                        for (int i = 0; i < panelButtons.Length; i++)
                            Destroy (panelButtons [i]);

                    // Indexed by sticker index, so hidden stickers leave null gaps.
                    panelButtons = new GameObject[stickers.Length];
                    for (int i = 0; i < stickers.Length; i++)
                    {
                        //Instantiate
                        if (NailsGameManager.stickerStates [i].type != 2) 
                        {
                            GameObject g = Instantiate (itemButtonSticker) as GameObject;
                            panelButtons [i] = g;
                            g.GetComponent<ItemButtonController> ().content.overrideSprite = stickers [i];
                            g.GetComponent<ItemButtonController> ().index = i;
                            g.GetComponent<ItemButtonController> ().itemController = this;
                            if (NailsGameManager.stickerStates [i].type > 1) {
                                g.GetComponent<ItemButtonController> ().lockIcon.GetComponent<Image> ().overrideSprite = lockIconInApp;
                            }
                            if (NailsGameManager.stickerStates [i].type == 1) {
                                g.GetComponent<ItemButtonController> ().lockIcon.GetComponent<Image> ().overrideSprite = lockIconWatchVideo;
                            }
                            g.GetComponent<ItemButtonController> ().SetItemLockStates ();
                            g.transform.SetParent (panelHolder);
                            
                        }
                    }
                }
                leftPanel.GetComponent<Animator>().Play("StickersOpen");
                stickersItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();
                stickersPanelOpen = true;
                buttonCancelSellection.gameObject.SetActive(true);
            }
            else
                DeselectStickers();
            
        }
    }
    /// <summary>
    /// Shows the colour panel for the current step. In step 0, it creates sixteen group buttons and
    /// moves to step 1; in step 1, it turns the first ten buttons into the shades of group type and
    /// moves to step 2.
    /// </summary>
    private void PopulatePaletttePanel(int type)
    {
        panelPopup = colorsPanelHolder;
        panelHolder = colorItemsHolder.transform;
        panelPopup.SetActive(true);
        panelHolder.gameObject.SetActive(true);
        SoundManager.Instance.Play_PopupShow();
        // In step 2, nothing is rebuilt and the panel is only shown again.
        if (selectedCategory == 0)
        {
            panelButtons = new GameObject[16];

            for (int i = 0; i < 16; i++)
            {
                GameObject g = Instantiate(itemButtonColor) as GameObject;
                // Each group button shows the fifth colour of its group of ten, so button 3 shows
                // palette[34]; the palette needs at least 160 colours.
                g.GetComponent<ItemButtonController>().content.color = palette[i * 10 + 4];
                g.GetComponent<ItemButtonController>().index = i;
                g.transform.SetParent(panelHolder);
                g.GetComponent<ItemButtonController>().itemController = this;
                g.GetComponent<ItemButtonController>().SetItemLockStates();
                panelButtons[i] = g;
            }
            // The next tap on a group button goes to case 1 of ItemClickHandler with the group
            // number as index.
            selectedCategory = 1;
        }
        else if (selectedCategory == 1)
        {
            // The first ten group buttons are reused as shade buttons.
            for (int i = 0; i < 10; i++)
            {
                // Group type's shades are palette[type * 10] to palette[type * 10 + 9]; for group
                // 3, that is entries 30 to 39.
                panelButtons[i].GetComponent<ItemButtonController>().content.color = palette[type * 10 + i];
                panelButtons[i].GetComponent<ItemButtonController>().index = type * 10 + i;
                panelButtons[i].GetComponent<ItemButtonController>().SetItemLockStates();
            }
            // The last six group buttons are destroyed, since a group has only ten shades.
            for (int i = 10; i < 16; i++)
                Destroy(panelButtons[i]);
            // The next tap sets the colour by full palette index.
            selectedCategory = 2;
        }

        colorItemsHolder.GetComponent<DynamicContentSize>().SetSizeAndChildern();

        leftPanel.GetComponent<Animator>().Play("ColorsOpen");
        buttonCancelSellection.gameObject.SetActive(true);

    }
    /// <summary>
    /// Sets the panel content height to fit a single column of cells.
    /// </summary>
    private void RecalculateGridSizes()
    {
        // Height is the cell count times the cell height, plus the gaps between cells, plus 50;
        // four cells of 100 with spacing 10 give 400 + 30 + 50 = 480.
        float height = panelHolder.transform.childCount * panelHolder.gameObject.GetComponent<GridLayoutGroup>().cellSize.y + (panelHolder.transform.childCount - 1) * panelHolder.gameObject.GetComponent<GridLayoutGroup>().spacing.y + 50;
        panelHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(panelHolder.GetComponent<RectTransform>().sizeDelta.x, height);
    }
    /// <summary>
    /// Turns a pattern sprite into the paint engine's pattern brush: the sprite's rectangle is
    /// copied out of its texture into a new texture that goes in slot 0 of the engine's custom
    /// patterns.
    /// </summary>
    public void SetPattern(int index)
    {

        sr.sprite = patterns[index];

        // Only the sprite's own rectangle is copied, so patterns packed into a shared texture
        // still give a texture of just that pattern. GetPixels needs the sprite's texture to be
        // readable.
        Texture2D uiSampling = new Texture2D((int) sr.sprite.textureRect.width, (int) sr.sprite.textureRect.height, TextureFormat.ARGB32, false);
        Color[] temp = sr.sprite.texture.GetPixels((int) sr.sprite.textureRect.x, (int) sr.sprite.textureRect.y, (int)sr.sprite.textureRect.width, (int)sr.sprite.textureRect.height, 0);
        uiSampling.SetPixels (temp ,0);
        uiSampling.Apply (false, false);
        // Slot 0 is overwritten on each call and the texture is created anew, so the last chosen
        // pattern is the only one in the engine.
        paintEngine.customPatterns[0] = uiSampling;
        paintEngine.selectedPattern = 0;
        // Switching to pattern mode means the next strokes paint the pattern; the colour case sets
        // the default mode back.
        paintEngine.brushMode = BrushProperties.Pattern;
        paintEngine.ReadCurrentCustomPattern();
    }
    /// <summary>
    /// Builds the paint mask for a nail shape: pixels inside the shape become clear and those
    /// outside become opaque black. The mask is given to the paint engine as its mask and lock area
    /// and shown on the mask objects.
    /// </summary>
    private void GenerateMask(int index)
    {
        // The shape texture itself goes on the sticker mask renderer.
        stickerMask.GetComponent<Renderer>().material.mainTexture = nailShapes[index];

        Color trans;
        Color positive;
        trans = Color.clear;
        positive = Color.black;
        positive.a = 1;
        trans.a = 0;
        // The mask texture is this controller's own; each call resizes and overwrites it in place.
        if (maskTexture == null)
            maskTexture = new Texture2D(nailShapes[index].width, nailShapes[index].height, TextureFormat.ARGB32, false);
        Texture2D uiSampling = maskTexture;
        // Resized to the shape's size on each call, so shapes of different sizes can share the one
        // texture.
        uiSampling.Resize(nailShapes[index].width, nailShapes[index].height, TextureFormat.ARGB32, false);
        uiSampling.filterMode = FilterMode.Bilinear;
        for (int i = 0; i < nailShapes[index].width; i++)
            for (int j = 0; j < nailShapes[index].height; j++)
            {
                // Shape alpha above 0.5 counts as inside: alpha 0.8 gives a clear mask pixel, and
                // alpha 0.3 gives black. Alpha of exactly 0.5 counts as outside.
                if (nailShapes[index].GetPixel(i,j).a > 0.5f)
                    uiSampling.SetPixel(i,j,trans);
                else
                    uiSampling.SetPixel(i,j,positive);
            }
        
        uiSampling.Apply(false);

        // The engine reads the mask after it is applied; ReadMaskImage loads its pixels into the
        // engine.
        paintEngine.maskTex = (uiSampling);
        paintEngine.useMaskImage = true;
        paintEngine.useLockArea = true;

        paintEngine.ReadMaskImage ();
        // The same texture is set as the engine material's _MaskTex and as maskObject's main
        // texture.
        paintEngine.gameObject.GetComponent<Renderer>().material.SetTexture ("_MaskTex", uiSampling);
        maskObject.GetComponent<Renderer> ().material.mainTexture = uiSampling;
    }
    /// <summary>
    /// Fills the paint engine's brush slots from brushes: every fourth brush is used as it is, and
    /// the others are centred crops shrunk by a power of two.
    /// </summary>
    private void GenerateBrushes()
    {
        uiBrushes = new Texture2D[brushes.Length];
        for (int i = 0; i < brushes.Length; i++)
        {
            // i % 4 gives the shrink step: 0 keeps the full texture and 1, 2 and 3 divide width
            // and height by 2, 4 and 8.
            if( i % 4 == 0)
            {
                paintEngine.customBrushes[i] = brushes[i];
            }
            else
            {
                // For a 128-wide brush at i % 4 = 2, the crop is 32 wide.
                Texture2D uiSampling = new Texture2D((int)(brushes[i].width / Mathf.Pow(2, i % 4)), (int)(brushes[i].height / Mathf.Pow(2, i % 4)), TextureFormat.ARGB32, false);
                uiSampling.filterMode = FilterMode.Bilinear;
                for (int w = 0; w < uiSampling.width; w++)
                    for (int l = 0; l < uiSampling.height; l++)
                    {
                        // Reads around source pixel 64, so a 32-wide crop reads x from 48 to 79;
                        // the source brushes must be at least 128 by 128 for the crop to stay
                        // centred.
                        Color c = brushes[i].GetPixel(w + 64 - uiSampling.width / 2, l + 64 - uiSampling.height / 2);
                        uiSampling.SetPixel(w , l , c);
                    }
                uiSampling.Apply();
                paintEngine.customBrushes[i] = uiSampling;
            }

        }
            
        paintEngine.brushSizeModifier = CustomBrushSizes.Default;
    }

    /// <summary>
    /// Builds one button per brush, three per icon, shown at scale 1, 0.75 and 0.55 by brush index
    /// % 3, then opens the panel.
    /// </summary>
    public void OpenBrushesPanel()
    {
        if(canPressBrush)
        {
            if (!brushesPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                stickerHolder.GetComponent<StickerController>().enabled = false;
                if (selectedCategory != 5) 
                {
                    selectedCategory = 5;
                    brushesPanelHolder.SetActive(true);
                    brushesItemsHolder.SetActive(false);
                    panelPopup = brushesPanelHolder;
                    panelHolder = brushesItemsHolder.transform;

                    panelPopup.gameObject.SetActive (true);
                    panelHolder.gameObject.SetActive (true);
                    panelButtons = new GameObject[brushes.Length];
                    for (int i = 0; i < brushes .Length; i++)
                    {
                    
                        GameObject g = Instantiate (itemButtonBrush) as GameObject;
                        // Brush 7 uses icon 2 at scale 0.75.
                        g.GetComponent<ItemButtonController> ().content.sprite = brushesIcons [i/3];
                        // i % 3 picks the size within a group of three brushes.
                        switch (i % 3) 
                        {
                            case 0:
                                g.GetComponent<ItemButtonController> ().content.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                                break;
                            case 1:
                                g.GetComponent<ItemButtonController> ().content.GetComponent<RectTransform>().localScale = new Vector3(0.75f,0.75f,0.75f);
                                break;
                            case 2:
                                g.GetComponent<ItemButtonController> ().content.GetComponent<RectTransform>().localScale = new Vector3(0.55f,0.55f,0.55f);
                                break;
                        }
                        g.GetComponent<ItemButtonController> ().index = i;
                        g.transform.SetParent (panelHolder);
                        g.GetComponent<ItemButtonController> ().itemController = this;
                        g.GetComponent<ItemButtonController> ().SetItemLockStates ();
                        panelButtons [i ] = g;
                    }
                }
                brushesPanelOpen = true;

                brushesItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();

                leftPanel.GetComponent<Animator>().Play("BrushesOpen");
                buttonCancelSellection.gameObject.SetActive(true);
            }
            else 
                DeselectStickers();
        }        
    }
    /// <summary>
    /// Builds one button per material sprite, with no lock icons or hidden items, then opens the
    /// material panel.
    /// </summary>
    public void OpenMaterialsPanel()
    {
        if(canPressMaterial)
        {
            if (!materialsPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                stickerHolder.GetComponent<StickerController>().enabled = false;
                if (selectedCategory != 7) 
                {
                    selectedCategory = 7;
                    panelPopup = materialsPanelHolder;
                    panelHolder = materialsItemsHolder.transform;

                    panelPopup.gameObject.SetActive (true);
                    panelHolder.gameObject.SetActive (true);
                    panelButtons = new GameObject[uiMaterials.Length];
                    for (int i = 0; i < uiMaterials.Length; i++)
                    {
                        //Instantiate
                        GameObject g = Instantiate(itemButtonMaterial) as GameObject;
                        g.GetComponent<ItemButtonController>().content.overrideSprite = uiMaterials[i];
                        g.GetComponent<ItemButtonController>().index = i;
                        g.GetComponent<ItemButtonController>().itemController = this;
                        g.transform.SetParent(panelHolder);
                        g.GetComponent<ItemButtonController>().SetItemLockStates();
                        panelButtons[i] = g;
                    }
                }

                materialsPanelOpen = true;
                materialsItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();

                leftPanel.GetComponent<Animator>().Play("MaterialOpen");
                buttonCancelSellection.gameObject.SetActive(true);
            }
            else
                DeselectStickers();
        }
    }

    //Style setup methods 

    public void SetSticker(int index)
    {
        
    }
    
    /// <summary>
    /// Applies a shape like SetShape but without building a new mask; it expects maskPixels to hold
    /// the new shape already, as ShapeSetup arranges by calling GenerateMask first.
    /// </summary>
    private void ShapeTmp (int index)
    {
        byte[] pixelsnail = new byte[paintEngine.pixels.Length];
        System.Array.Copy (paintEngine.pixels, pixelsnail, paintEngine.pixels.Length);
        //nail masking
        subFinger.GetComponent<Renderer>().material.mainTexture = nailShapes[index];      
        selectedShape.overrideSprite = menuShapeSprites [index];
        shapeIndex = index;
        paintEngine.paintMaterial = paintMaterials[materialIndex];
        paintEngine.LoadMaterialTexture();
        int count = 0;
        for (int i = 0; i < paintEngine.tex.height; i++)
            for (int j = 0; j < paintEngine.tex.width; j++)
            {
                // The same pass as in SetShape: inside the shape, the paint and material alpha are
                // kept; outside, both alphas are set to 0.
                if (paintEngine.maskPixels[count + 3] == 0)
                {
                    paintEngine.pixels[count + 0] = pixelsnail[count + 0];
                    paintEngine.pixels[count + 1] = pixelsnail[count + 1];
                    paintEngine.pixels[count + 2] = pixelsnail[count + 2];
                    paintEngine.pixels[count + 3] = pixelsnail[count + 3];
                    paintEngine.targetMaterialTexturePixels[count + 3] = paintEngine.paintMaterialPixels[count + 3];
                }
                else
                {
                    paintEngine.pixels[count + 0] = pixelsnail[count + 0];
                    paintEngine.pixels[count + 1] = pixelsnail[count + 1];
                    paintEngine.pixels[count + 2] = pixelsnail[count + 2];
                    paintEngine.pixels[count + 3] = 0;
                    paintEngine.targetMaterialTexturePixels[count + 3] = 0;
                }
                count += 4;
            }
        paintEngine.tex.LoadRawTextureData(paintEngine.pixels);
        paintEngine.tex.Apply(false);
        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();

        nailEdge.GetComponent<Renderer>().material.mainTexture = edgeTextures[index];
    }
    /// <summary>
    /// Builds the mask, waits 0.1 s and only then applies the shape and fills the lock area.
    /// </summary>
    IEnumerator ShapeSetup (int index)
    {
        GenerateMask(index);
        yield return new WaitForSeconds (0.1f);
        ShapeTmp (index);
        paintEngine.LockAreaFillWithThresholdMaskOnly (127, 127);
    }

    /// <summary>
    /// Changes the nail shape while keeping the paint: it snapshots the paint buffer, builds the
    /// new mask, reloads the current material and rewrites paint and material alpha so only pixels
    /// inside the shape stay visible.
    /// </summary>
    public void SetShape(int index)
    {
        // The snapshot is taken before the mask and material reloads below, so the current paint
        // survives them.
        byte[] pixelsnail = new byte[paintEngine.pixels.Length];
        System.Array.Copy (paintEngine.pixels, pixelsnail, paintEngine.pixels.Length);
        //nail masking
        subFinger.GetComponent<Renderer>().material.mainTexture = nailShapes[index];      
        selectedShape.overrideSprite = menuShapeSprites [index];

        // Must come before the pixel pass, which reads the new mask's maskPixels.
        GenerateMask(index);
        paintEngine.LockAreaFillWithThresholdMaskOnly (127, 127);
        shapeIndex = index;
        paintEngine.paintMaterial = paintMaterials[materialIndex];
        // Reloads paintMaterialPixels for the current material, which the pass below copies from.
        paintEngine.LoadMaterialTexture();
        int count = 0;
        // All buffers are RGBA bytes in row order, four per pixel; a 256 by 256 texture uses
        // 262144 bytes.
        for (int i = 0; i < paintEngine.tex.height; i++)
            for (int j = 0; j < paintEngine.tex.width; j++)
            {
                // Mask alpha 0 means inside the shape, since GenerateMask leaves those pixels
                // clear.
                if (paintEngine.maskPixels[count + 3] == 0)
                {
                    paintEngine.pixels[count + 0] = pixelsnail[count + 0];
                    paintEngine.pixels[count + 1] = pixelsnail[count + 1];
                    paintEngine.pixels[count + 2] = pixelsnail[count + 2];
                    paintEngine.pixels[count + 3] = pixelsnail[count + 3];
                    // Material shows only where there is paint; unpainted pixels inside the shape
                    // get material alpha 0.
                    if (pixelsnail [count + 3] == 0)
                        paintEngine.targetMaterialTexturePixels [count + 3] = 0;
                    else
                        paintEngine.targetMaterialTexturePixels[count + 3] = paintEngine.paintMaterialPixels[count + 3];
                }
                else
                {
                    // Outside the shape, colour is kept but alpha is set to 0, so that paint stays
                    // hidden even if a wider shape is chosen later.
                    paintEngine.pixels[count + 0] = pixelsnail[count + 0];
                    paintEngine.pixels[count + 1] = pixelsnail[count + 1];
                    paintEngine.pixels[count + 2] = pixelsnail[count + 2];
                    paintEngine.pixels[count + 3] = 0;
                    paintEngine.targetMaterialTexturePixels[count + 3] = 0;
                }
                count += 4;
            }
        // Both textures are uploaded from the rewritten buffers so the change shows at once.
        paintEngine.tex.LoadRawTextureData(paintEngine.pixels);
        paintEngine.tex.Apply(false);
        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();

        nailEdge.GetComponent<Renderer>().material.mainTexture = edgeTextures[index];
        // The lock-area fill is run again after the pixel pass, just as after GenerateMask above.
        paintEngine.LockAreaFillWithThresholdMaskOnly (127, 127);
    }

    /// <summary>
    /// Builds shape buttons for shapes whose state type is not 2, with lock icons by state type,
    /// then opens the panel.
    /// </summary>
    public void OpenShapesPanel()
    {
        if(canPressShape)
        {
            if (!shapesPanelOpen) 
            {
                CheckAndCloseOpenPanels ();
                SoundManager.Instance.Play_PopupShow();
                paintEngine.drawEnabled = false;
                stickerHolder.GetComponent<StickerController>().enabled = false;
                if (selectedCategory != 6) 
                {
                    selectedCategory = 6;
                    panelPopup = shapesPanelHolder;
                    panelHolder = shapesItemsHolder.transform;

                    panelPopup.gameObject.SetActive (true);
                    panelHolder.gameObject.SetActive (true);
                    // Indexed by shape index, with null gaps for hidden shapes.
                    panelButtons = new GameObject[nailShapes.Length];
                    for (int i = 0; i < nailShapes.Length; i++)
                    {
                        //Instantiate
                        if (NailsGameManager.nailStates [i].type != 2) 
                        {
                            GameObject g = Instantiate (itemButtonShape) as GameObject;
                            g.GetComponent<ItemButtonController> ().content.overrideSprite = menuShapeSprites [i];
                            g.GetComponent<ItemButtonController> ().index = i;
                            g.transform.SetParent (panelHolder);
                            g.GetComponent<ItemButtonController> ().itemController = this;
                            if (NailsGameManager.nailStates[i].type > 1)
                            {
                                g.GetComponent<ItemButtonController>().lockIcon.GetComponent<Image>().overrideSprite = lockIconInApp;
                            }
                            if (NailsGameManager.nailStates[i].type == 1)
                            {
                                g.GetComponent<ItemButtonController>().lockIcon.GetComponent<Image>().overrideSprite = lockIconWatchVideo;
                            }
                            g.GetComponent<ItemButtonController>().SetItemLockStates();
                            panelButtons[i] = g;
                            
                        }
                    }
                }

                shapesPanelOpen = true;

                shapesItemsHolder.GetComponent<DynamicContentSize> ().SetSizeAndChildern ();

                leftPanel.GetComponent<Animator>().Play("ShapesOpen");
                buttonCancelSellection.gameObject.SetActive(true);
            }
            else
                DeselectStickers();
            
        }
    }


    /// <summary>
    /// Shows a finger's saved design: it applies the saved shape and, if there is one, shows the
    /// saved paint texture on the engine renderer.
    /// </summary>
    public void PaintSetup (int fingerIndex)
    {
        paintEngine.LoadMaterialTexture ();
        SetShape(nailsConfiguration[fingerIndex].shapeIndex);

        // The texture is only shown on the renderer; the engine's pixel buffer is left as it is.
        if ((nailsConfiguration [fingerIndex].paintTexture) != null) {
            paintEngine.gameObject.GetComponent<Renderer> ().material.mainTexture = (nailsConfiguration [fingerIndex].paintTexture);
        }
    }

    //Finger configuration methods

    public void GetFingerConfiguration()
    {
       // Saves the current design into the selected finger's configuration: a copy of the paint
       // texture, the shape, the material and each sticker's position, scale, rotation and index.
       // Nothing is saved while the lamp is drying.
       Debug.Log ("GET CONFIURATION");
        if(!isDryLampWorking)
        {
            int selectedFinger = sceneManager.selectedFinger;
            //stores the finger data when the user leaves nail editor
            Texture2D aux = Instantiate (paintEngine.tex);
            // The copy is a separate texture, so later painting does not change the saved design.
            aux.Apply ();
            nailsConfiguration[selectedFinger].paintTexture = aux;
            nailsConfiguration[selectedFinger].shapeIndex = shapeIndex;
            // New lists replace the old ones, so stickers removed since the last save are not
            // kept.
            nailsConfiguration [selectedFinger].stickerPositions = new List<Vector3> ();
            nailsConfiguration[selectedFinger].stickerScales = new List<Vector3> ();
            nailsConfiguration[selectedFinger].stickerRotations = new List<Quaternion> ();
            nailsConfiguration[selectedFinger].stickerIndexes = new List<int> ();
            nailsConfiguration[selectedFinger].materialIndex = materialIndex;

            Debug.Log ("STIKERI:" + placedStickers.Count);

            // Position is read from the sticker holder, but scale and rotation from its sticker
            // child; SetFingerConfiguration puts them back the same way.
            for (int i = 0; i < this.placedStickers.Count; i++)
            {
                nailsConfiguration[selectedFinger].stickerPositions.Add (this.placedStickers [i].transform.position);
                nailsConfiguration[selectedFinger].stickerScales.Add (this.placedStickers [i].GetComponent<StickerController> ().sticker.transform.localScale);
                nailsConfiguration[selectedFinger].stickerRotations.Add (this.placedStickers [i].GetComponent<StickerController> ().sticker.transform.localRotation);
                nailsConfiguration[selectedFinger].stickerIndexes.Add (this.placedStickers [i].GetComponent<StickerController> ().stickerIndex);
            }

            // Marks the finger as having a saved design in the scene manager.
            sceneManager.fingerStates[selectedFinger] = 1;
        }
    }

    /// <summary>
    /// Restores a saved finger: it destroys the current stickers, applies the saved material and
    /// shape, loads the saved paint into the engine's pixel buffer and recreates each saved
    /// sticker.
    /// </summary>
    public void SetFingerConfiguration(int selectedFinger)
    {
        Debug.Log ("SET CONFIURATION");
        // Objects are switched off before Destroy so they vanish at once; Destroy only removes
        // them at the end of the frame.
        for (int i = 0; i < this.placedStickers.Count; i++)
        {
            this.placedStickers[i].SetActive(false);
            Destroy (this.placedStickers[i]);
        }
        placedStickers = new List<GameObject>();
        // Set before SetMaterial, which sets it again with the same value.
        materialIndex = nailsConfiguration[selectedFinger].materialIndex;
        paintEngine.LoadMaterialTexture();
        SetMaterial(nailsConfiguration[selectedFinger].materialIndex);
        // SetShape works on the pixel buffer as it stands before the saved paint is loaded below.
        SetShape(nailsConfiguration[selectedFinger].shapeIndex);
        // A new buffer sized to the saved texture replaces the engine's buffer, four bytes per
        // pixel.
        paintEngine.pixels = new byte[nailsConfiguration[selectedFinger].paintTexture.width * nailsConfiguration[selectedFinger].paintTexture.height * 4];
        int count2 = 0;
        for (int i = 0; i < nailsConfiguration[selectedFinger].paintTexture.width; i++)
            for (int j = 0; j < nailsConfiguration[selectedFinger].paintTexture.height; j++)
            {
                // Inner index j is the x coordinate and outer i the y, so rows are written bottom
                // to top, which is the order LoadRawTextureData reads.
                Color c = nailsConfiguration[selectedFinger].paintTexture.GetPixel(j, i);
                // Float channels are truncated to bytes, so 0.5 becomes 127.
                paintEngine.pixels[count2 + 0] = (byte)(c.r * 255f);
                paintEngine.pixels[count2 + 1] = (byte)(c.g * 255f);
                paintEngine.pixels[count2 + 2] = (byte)(c.b * 255f);
                paintEngine.pixels[count2 + 3] = (byte)(c.a * 255f);
                count2 += 4;
            }
        paintEngine.tex.LoadRawTextureData(paintEngine.pixels);
        paintEngine.tex.Apply();
        paintEngine.gameObject.GetComponent<Renderer>().material.mainTexture = paintEngine.tex;
        materialIndex = nailsConfiguration[selectedFinger].materialIndex;
        // Uploads the material alpha that SetMaterial and SetShape left in
        // targetMaterialTexturePixels above.
        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();

        // Stickers are restored only when the finger was saved at least once, since the lists
        // start out null.
        if (nailsConfiguration[selectedFinger].stickerIndexes != null) {
            for (int i = 0; i < nailsConfiguration [selectedFinger].stickerIndexes.Count; i++) 
            {
                GameObject g = Instantiate(stickerHolder) as GameObject;
                g.gameObject.SetActive(true);
                g.GetComponent<StickerController>().stickerSprite.sprite = stickers[nailsConfiguration[selectedFinger].stickerIndexes[i]];
                g.GetComponent<StickerController>().enabled = true;
                g.GetComponent<StickerController>().selected = false;
                g.GetComponent<StickerController>().stickerIndex = nailsConfiguration[selectedFinger].stickerIndexes[i];
                selectedSticker.overrideSprite = stickers[nailsConfiguration[selectedFinger].stickerIndexes[i]];
                // Each sticker's saved position, scale and rotation are applied to both its image
                // and its collider so the tap area matches what is shown.
                g.transform.position = nailsConfiguration[selectedFinger].stickerPositions[i];
                g.GetComponent<StickerController>().sticker.transform.localScale = nailsConfiguration[selectedFinger].stickerScales[i];
                g.GetComponent<StickerController>().stickerCollider.transform.localScale = nailsConfiguration[selectedFinger].stickerScales[i];
                g.GetComponent<StickerController>().sticker.transform.rotation = nailsConfiguration[selectedFinger].stickerRotations[i];
                g.GetComponent<StickerController>().stickerCollider.transform.rotation = nailsConfiguration[selectedFinger].stickerRotations[i];
                g.GetComponent<StickerController>().undoController = undoController;
                placedStickers.Add(g);
            }
        }

        isDefaultNailTexture = false;      
    }

    /// <summary>
    /// Gives every finger material 1 and the default shape of the current mode: shape 2 in mode 0
    /// and shape 0 otherwise.
    /// </summary>
    private void InitializeDefaultFingerConfigurations(){
        for (int i = 0; i < nailsConfiguration.Length; i++) {
            nailsConfiguration[i].materialIndex = 1;
            if (sceneManager.mode == 0)
                nailsConfiguration [i].shapeIndex = 2;
            else
                nailsConfiguration [i].shapeIndex = 0;
            
        }
    }

    /// <summary>
    /// Resets the editor to a plain nail: material 1, the mode's default shape, defaultTexture as
    /// paint, no material shine, brush 0, palette colour 0, the default brush mode and no stickers.
    /// </summary>
    public void SetDefaultFingerConfiguration(int index)
    {        
        SetMaterial(1);
        if (sceneManager.mode == 0)
            SetShape(2);
        else
            SetShape(0);
        // The buffer takes the size of defaultTexture, which must equal the engine texture's size
        // for the raw loads below.
        paintEngine.pixels = new byte[defaultTexture.width * defaultTexture.height * 4];
        int count2 = 0;
        for (int i = 0; i < defaultTexture.width; i++)
            for (int j = 0; j < defaultTexture.height; j++)
            {
                Color c = defaultTexture.GetPixel(j, i);
                paintEngine.pixels[count2 + 0] = (byte)(c.r * 255f);
                paintEngine.pixels[count2 + 1] = (byte)(c.g * 255f);
                paintEngine.pixels[count2 + 2] = (byte)(c.b * 255f);
                paintEngine.pixels[count2 + 3] = (byte)(c.a * 255f);
                // Material alpha is cleared for every pixel, so no material shows over the default
                // paint.
                paintEngine.targetMaterialTexturePixels[count2 + 3] = 0;
                count2 += 4;
            }
        paintEngine.tex.LoadRawTextureData(paintEngine.pixels);
        paintEngine.tex.Apply();
        paintEngine.gameObject.GetComponent<Renderer>().material.mainTexture = paintEngine.tex;

        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();
        // Both brush fields are reset, and ReadCurrentCustomBrush reloads the brush, as in the
        // brush case of ItemClickHandler.
        paintEngine.brushIndex = 0;
        paintEngine.selectedBrush = 0;
        paintEngine.ReadCurrentCustomBrush();
        paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
        brushButtonShape.overrideSprite = brushesIconsMasks[0];
       
        paintEngine.paintColor = palette[0];
        paintEngine.colorIndex = 0;
        brushButtonColor.color = palette[0];
        
        paintEngine.brushMode = BrushProperties.Default;
        for (int i = 0; i < this.placedStickers.Count; i++)
        {
            Destroy (this.placedStickers[i]);
        }
        placedStickers = new List<GameObject>();

        isDefaultNailTexture = true;
    }

    /// <summary>
    /// Switches the paint material and rebuilds its alpha layer: the material shows only on painted
    /// pixels inside the lock area.
    /// </summary>
    public void SetMaterial(int index)
    {
        paintEngine.paintMaterial = paintMaterials[index];
        paintEngine.LoadMaterialTexture();

        materialIndex = index;

        // Walks the buffers four bytes at a time in row order, like SetShape.
        int count = 0;
        for (int i = 0; i < paintEngine.tex.height; i++)
            for (int j = 0; j < paintEngine.tex.width; j++)
            {
                // lockMaskPixels is read at the same byte offset as the colour buffers, and a
                // value of 1 marks the pixel as inside the lock area.
                if (paintEngine.pixels[count + 3] != 0 && paintEngine.lockMaskPixels[count] == 1)
                {
                    paintEngine.targetMaterialTexturePixels[count + 3] = paintEngine.paintMaterialPixels[count + 3];
                }
                else
                {
                    paintEngine.targetMaterialTexturePixels[count + 3] = 0;
                }
                count+=4;
            }
        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();
    }

    /// <summary>
    /// Clears the design unless the lamp is drying: it wipes the paint, clears material alpha,
    /// destroys all stickers and, in the tutorial, restarts the demand checks.
    /// </summary>
    public void DeleteDesign()
    {      
        if(!isDryLampWorking)
        {
        SoundManager.Instance.Play_ButtonClick();

        // ClearImage resets the paint; the material layer is cleared separately below.
        paintEngine.ClearImage();  

        // Only the alpha byte of each pixel is zeroed, which is enough to hide the material
        // everywhere.
        int count = 0;
        for (int i = 0; i < paintEngine.tex.height; i++)
            for (int j = 0; j < paintEngine.tex.width; j++)
            {
                paintEngine.targetMaterialTexturePixels[count + 3] = 0;
                count+=4;
            }
        paintEngine.materialTexture.LoadRawTextureData(paintEngine.targetMaterialTexturePixels);
        paintEngine.materialTexture.Apply();

        //clean stickers
        for (int i = 0; i < this.placedStickers.Count; i++)
        {
            GameObject g = this.placedStickers[i];
            Destroy (g);
        }

        SoundManager.Instance.Play_DeleteDesign();
        placedStickers = new List<GameObject>();

        // The shape demand keeps its state because the shape is not reset here.
        if(isTutorial)
            ResetTutorial();

        }
        isDefaultNailTexture = true;

    }
}
