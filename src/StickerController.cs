/*
 * Lets the player select a placed sticker, twist and pinch it with two fingers, and records each
 * finished change for undo. A press selects the sticker and deselects the others in
 * paintController.placedStickers. It also saves the current transform and turns painting off.
 * LateUpdate applies the touch twist and pinch to both the sticker and its collider. On release, a
 * changed transform becomes a type 5 Step holding the pre-gesture values, which UndoController
 * swaps with the current ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lean;
using Touches = Lean.LeanTouch;

public class StickerController : MonoBehaviour
{
	public bool rotating;
	public Vector2 startVector;

	public float rotGestureWidth;
	public float rotAngleMinimum;

	public float rotationSpeed;
	public float scaleSpeed;

	public float minimumScaleMagnitude;
	public float minimumDragOffset;

	public float scaleFactor;

	public bool selected = false; 

	public SpriteRenderer stickerSprite = null;
	public GameObject sticker = null;
	public GameObject stickerCollider;
	public NailPaintController paintController;
	public int stickerIndex;
	public UndoController undoController;
	private Vector3 lastPosition;
	private Quaternion lastRotation;
	private Vector3 lastScale;

	private RaycastHit hit = new RaycastHit();
	void Start()
	{
	}
	void Update(){
		Touch();
		// Touching an element tagged "UI" drops the selection, so the gesture stops moving the
		// sticker.
		if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.tag == "UI") {
			selected = false;
		}

	}
	void Touch(){
		// Lifting the first of two or more fingers ends the selection.
		if (Input.touchCount >= 2) {
			Touch touch1 = Input.GetTouch (0);
			if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled) {
				selected = false; 
			}
		}
	}
	void SetInCenter(){
	}
	void OnMouseDown(){
        Debug.Log("STICKER ON MOUSE DOWN");
		// Needs cantInteract true and the dry lamp idle; a second press while already selected is
		// ignored.
		if (!selected && !paintController.isDryLampWorking && paintController.cantInteract) {
			selected = true;
            //if theres another selected sticker unselect it
            if (paintController.placedStickers.Count > 0)
            {
                for (int i = 0; i < paintController.placedStickers.Count; i++)
                {
                    if (paintController.placedStickers[i] != this.gameObject)
                    {
                        paintController.placedStickers[i].GetComponent<StickerController>().selected = false;
                    }
                }
            }
			// Position comes from this object, but rotation and scale from the sticker child,
			// which is what LateUpdate changes.
			lastPosition = transform.localPosition;
			lastScale = sticker.transform.localScale;
			lastRotation = sticker.transform.localRotation;
            paintController.paintEngine.drawEnabled = false;
            if(paintController.isTutorial && !paintController.canPressLamp)
            {
                paintController.TutorialControll();
            }
		}
	}
	void OnMouseUp(){
			if (selected) {
				// Only a real change makes a step, so a plain tap adds nothing and leaves the redo
				// history intact, since AddStep clears it.
				if (this.transform.localPosition != lastPosition || this.sticker.transform.localScale != lastScale || this.sticker.transform.localRotation != lastRotation) {
					Step step = new Step ();
					step.type = 5;
					step.target = gameObject;
					// The step stores the state before the gesture. Undo and redo swap it with the
					// sticker's current transform.
					step.position = lastPosition;
					step.rotation = lastRotation;
					step.scale = lastScale;
					// auxScale is what UndoController applies to the collider, so it gets the
					// sticker's scale too.
					step.auxScale = lastScale;
					step.targetIndex = stickerIndex;
					undoController.AddStep (step);
					Debug.Log ("NAILS STICKER UNDO" + ": Step aded");
					// The saved values move to the new state so the next gesture compares against
					// it.
					lastPosition = transform.localPosition;
					lastScale = sticker.transform.localScale;
					lastRotation = sticker.transform.localRotation;
                    paintController.paintEngine.drawEnabled = true;
                    if(!paintController.isTutorial)
                    paintController.thereWasChange = true;
                }
		}
		// Whether or not a step was added, release turns drawing back on and deselects.
		if(selected){
						paintController.paintEngine.drawEnabled = true;
			selected = false;
		}
	}
	protected virtual void LateUpdate()
	{
		if(selected && paintController.cantInteract){
						paintController.paintEngine.drawEnabled = false;
			// While the sticker is held, drawing stays off and isDryLampUsed is reset each frame.
			paintController.isDryLampUsed = false;
			if (Input.touchCount == 2) {
				// The same twist and pinch go to the sticker and its collider so the two stay
				// aligned.
				Touches.RotateObject(sticker.transform, Touches.TwistDegrees, null);
				Touches.RotateObject(stickerCollider.transform, Touches.TwistDegrees, null);
				Touches.ScaleObject(sticker.transform, Touches.PinchScale);
				Touches.ScaleObject(stickerCollider.transform, Touches.PinchScale);
			}
		}



	}
}
