/*
 * Runs two guided tutorials as coroutines on the nail-painting screen. The copy tutorial shows
 * pointers and a hint marker while the player copies a finished nail onto another finger. The
 * design tutorial locks every tool and unlocks one at a time as NailPaintController reports each
 * required action. Both advance only by polling public flags and sceneManager.state every frame or
 * every 0.1 seconds, so something outside them must set those flags for a step to finish. Awake
 * must find a GameObject named "SceneManager" and a NailPaintController on this object before
 * Start or either coroutine runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    public bool isCopyTutorial;
    public bool firstFingerDone;

    public bool copySourceSellected;
    public bool copyDestinationSelected;

    public GameObject copyPointer;

    SceneManager sceneManager;

    public bool isDesignTutorial;
    public bool demandSeen;

    public bool firstActionSelected;
    public bool firstActionDone;

    public bool secondActionSelected;
    public bool secondActionDone;

    public bool thirdActionSelected;
    public bool thirdActionDone;

    public bool lampDone;
    public bool saveDone;

    NailPaintController nailPaintController;
    GameObject paintController;

    public GameObject demandPointer, firstObjectPointer, secondActionPointer, thirdActionPointer;

    public GameObject buttonShape, buttonBrush, buttonMaterial, buttonColor, buttonPattern, buttonSticker;
    public GameObject buttonBack;
    public GameObject buttonCamera;
    public GameObject buttonUndo, buttonRedo, buttonTrash, buttonSave;
    public GameObject buttonLamp;

    public GameObject eraser;

    public GameObject copyButton;
    public GameObject pictureButton;
    public GameObject filmButton1;
    public GameObject filmButton2;

    /// <summary>
    /// Index of the source finger found by CopyTutorial; -1 means none has been found yet.
    /// </summary>
    public int doneFinger = -1;


    void Awake()
    {
        // GameObject.Find returns null when no object has that name, and then the GetComponent
        // call throws.
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        nailPaintController = gameObject.GetComponent<NailPaintController>();
        paintController = nailPaintController.paintEngine.gameObject;
    }

	// Use this for initialization
	void Start () {
        // Once CopyTutorial saves the "nails_tut" key, the copy tutorial never starts again;
        // before that, only scene mode 0 turns it on.
        if (PlayerPrefs.HasKey("nails_tut"))
            isCopyTutorial = false;
        else
        {
            //0 - first run
            //1 - coming from main activity
            //2 - coming from design activity
            if (sceneManager.mode == 0)
                isCopyTutorial = true;
            else
                isCopyTutorial = false;
        }

        if (isCopyTutorial)
        {
            // Only the Button component is switched off, and CopyTutorial switches it back on, so
            // the copy button stays dead until that coroutine runs.
            copyButton.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Guides one copy: the player presses the copy button, picks the done nail as the source,
    /// picks a blank neighbour as the destination, and then the tutorial is saved as finished.
    /// </summary>
    IEnumerator CopyTutorial()
    {
        yield return new WaitForEndOfFrame();
        copyButton.GetComponent<Button>().enabled = true;
        copyPointer.SetActive(true);
        pictureButton.GetComponent<Button>().interactable = false;
        filmButton1.GetComponent<Button>().interactable = false;
        filmButton2.GetComponent<Button>().interactable = false;

        doneFinger = -1;
        int destinationFinger = -1;

        // Picks the first finger with a state above zero as the source, and the last finger with
        // state 0 before it as the destination. For example, states {0,0,2,…} give doneFinger 2
        // and destinationFinger 1. The steps after this loop assume at least one finger has a
        // state above zero.
        for (int i = 0; i < sceneManager.fingerStates.Length; i++)
        {
            if (sceneManager.fingerStates[i] == 0)
                destinationFinger = i;
            if (sceneManager.fingerStates[i] > 0)
            {
                doneFinger = i;
                break;
            }
        }

        // When finger 0 is the source, the loop breaks before any empty finger is seen, so
        // destinationFinger would stay -1; the neighbour 1 is used instead.
        if (doneFinger == 0)
            destinationFinger = 1;

        if (doneFinger == 9)
            destinationFinger = 8;
        

        // Waits for sceneManager.state to leave 0, which ends the copy-button step.
        while (sceneManager.state == 0)
            yield return new WaitForSeconds(0.1f);

        yield return new WaitForEndOfFrame();
        copyPointer.SetActive(false);

        sceneManager.hintHolder.SetActive(true);
        // Rotations are reset before the 180-degree flip so the marker ends at the same angle on
        // every run and does not build up turns.
        sceneManager.hintHolder.transform.rotation = Quaternion.identity;
        sceneManager.hintHolder.transform.GetChild(0).transform.rotation = Quaternion.identity;

        sceneManager.hintHolder.transform.position = sceneManager.fingerNails[doneFinger].transform.position;
        sceneManager.hintHolder.transform.Rotate(0, 0, 180);

        // The marker stays on the source nail until copySourceSellected turns true, then moves to
        // the destination nail.
        while (!copySourceSellected)
            yield return new WaitForSeconds(0.1f);

        sceneManager.hintHolder.transform.position = sceneManager.fingerNails[destinationFinger].transform.position;

        while (!copyDestinationSelected)
            yield return new WaitForSeconds(0.1f);

        sceneManager.hintHolder.SetActive(false);
        copyPointer.SetActive(true);

        // The copy pointer is shown again until state leaves 1, and only then are the photo and
        // film buttons unlocked.
        while (sceneManager.state == 1)
            yield return new WaitForSeconds(0.1f);

        copyPointer.SetActive(false);
        isCopyTutorial = false;

        pictureButton.GetComponent<Button>().interactable = true;
        filmButton1.GetComponent<Button>().interactable = true;
        filmButton2.GetComponent<Button>().interactable = true;

        NailsGameManager.isTutorial = false;

        // Saving the key here is what makes Start skip the copy tutorial on later launches.
        PlayerPrefs.SetInt("nails_tut", 1);
        PlayerPrefs.Save();
    }

    public void StartCopyTutorial()
    {
        // Starting by name lets StopCoroutine("CopyTutorial") stop it, and the string must match
        // the method name exactly.
        StartCoroutine("CopyTutorial");
    }

    public void StartDesignTutorial()
    {
        StartCoroutine("DesignTutorial");
    }

    /// <summary>
    /// Disables every tool button, the eraser and the paint surface collider. It then unlocks each
    /// step in turn: shape, pattern with a drawing demo, sticker, drying lamp, and finally save.
    /// </summary>
    IEnumerator DesignTutorial()
    {
        yield return new WaitForEndOfFrame();
        paintController.GetComponent<MeshCollider>().enabled = false;
        buttonShape.GetComponent<Button>().interactable = false;
        buttonBrush.GetComponent<Button>().interactable = false;
        buttonMaterial.GetComponent<Button>().interactable = false;
        buttonColor.GetComponent<Button>().interactable = false;
        buttonPattern.GetComponent<Button>().interactable = false;
        buttonSticker.GetComponent<Button>().interactable = false;
        buttonBack.GetComponent<Button>().interactable = false;
        buttonCamera.GetComponent<Button>().interactable = false;
        buttonUndo.GetComponent<Button>().interactable = false;
        buttonRedo.GetComponent<Button>().interactable = false;
        buttonTrash.GetComponent<Button>().interactable = false;
        buttonSave.GetComponent<Button>().interactable = false;
        buttonLamp.GetComponent<Button>().interactable = false;

        eraser.GetComponent<BoxCollider2D>().enabled = false;

        demandPointer.SetActive(true);

        while (!demandSeen)
        {
            // The collider is turned off again on every poll, so painting stays blocked even if it
            // is re-enabled while the demand pointer is shown.
            paintController.GetComponent<MeshCollider>().enabled = false;
            yield return new WaitForSeconds(0.1f);
        }
        demandPointer.SetActive(false);

        // Each step after this is skipped when its flag is already true after TutorialControll, so
        // nothing is waited on twice.
        nailPaintController.TutorialControll();

        if (!nailPaintController.rightShapeUsed)
        {
            buttonShape.GetComponent<Button>().interactable = true;
            firstObjectPointer.SetActive(true);
            while (!nailPaintController.rightShapeUsed)
            {
                paintController.GetComponent<MeshCollider>().enabled = false;
                yield return new WaitForEndOfFrame();
            }
        }

        firstObjectPointer.SetActive(false);
        paintController.GetComponent<MeshCollider>().enabled = false;
        buttonShape.GetComponent<Button>().interactable = false;

        // Set only when the pattern step is actually shown; in that case the paint surface is
        // opened and the coroutine waits for demonstratingPaint to turn false.
        bool shouldWaitForDraw = false;
        if (!nailPaintController.rightPatternUsed)
        {
            buttonPattern.GetComponent<Button>().interactable = true;
            secondActionPointer.SetActive(true);
            shouldWaitForDraw = true;
            while (!nailPaintController.rightPatternUsed)
                yield return new WaitForEndOfFrame();
        }

        secondActionPointer.SetActive(false);
        buttonPattern.GetComponent<Button>().interactable = false;
        if (shouldWaitForDraw)
        {
            paintController.GetComponent<MeshCollider>().enabled = true;
            while (nailPaintController.demonstratingPaint)
                yield return new WaitForEndOfFrame();
        }

        // The surface is locked again before the sticker step, whether or not the drawing demo
        // ran.
        paintController.GetComponent<MeshCollider>().enabled = false;
        if (!nailPaintController.rightStickerUsed)
        {
            buttonSticker.GetComponent<Button>().interactable = true;
            thirdActionPointer.SetActive(true);
            while (!nailPaintController.rightStickerUsed)
                yield return new WaitForEndOfFrame();
        }
        // Cleared after the sticker step whether it ran or was skipped.
        nailPaintController.cantInteract = false;

        thirdActionPointer.SetActive(false);
        buttonSticker.GetComponent<Button>().interactable = false;
        buttonLamp.GetComponent<Button>().interactable = true;

        // After the lamp is used, save is the only button left enabled; EndOfDesignTutorial is
        // what unlocks the rest.
        while (!nailPaintController.isDryLampUsed)
            yield return new WaitForEndOfFrame();

        paintController.GetComponent<MeshCollider>().enabled = false;
        buttonLamp.GetComponent<Button>().interactable = false;
        buttonSave.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Re-enables all thirteen tool buttons and the eraser collider, and clears isDesignTutorial.
    /// It does not touch the paint surface collider or the step flags.
    /// </summary>
    public void EndOfDesignTutorial()
    {
        buttonShape.GetComponent<Button>().interactable = true;
        buttonBrush.GetComponent<Button>().interactable = true;
        buttonMaterial.GetComponent<Button>().interactable = true;
        buttonColor.GetComponent<Button>().interactable = true;
        buttonPattern.GetComponent<Button>().interactable = true;
        buttonSticker.GetComponent<Button>().interactable = true;
        buttonBack.GetComponent<Button>().interactable = true;
        buttonCamera.GetComponent<Button>().interactable = true;
        buttonUndo.GetComponent<Button>().interactable = true;
        buttonRedo.GetComponent<Button>().interactable = true;
        buttonTrash.GetComponent<Button>().interactable = true;
        buttonSave.GetComponent<Button>().interactable = true;
        buttonLamp.GetComponent<Button>().interactable = true;
        eraser.GetComponent<BoxCollider2D>().enabled = true;

        isDesignTutorial = false;
    }
}
