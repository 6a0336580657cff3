/*
 * Lets the player drag an eraser object over the nail: a press on its own collider switches the
 * paint engine to clear mode with the last custom brush, and dragging moves the object. Releasing
 * restores the saved brush mode and brush index. mousePhase tracks the gesture: -1 idle, 0
 * pressed, 1 dragging. Rects of the left and right tool panels are captured at press time, and the
 * eraser does not move while the pointer is over them.
 */
using UnityEngine;
using ixbeZa;

public class EraserController : MonoBehaviour {

	public bool selected;
	public NailPaintController paintController;
	public float scale;
	public float minimumOffset;
	private Vector3 screenPoint;
	public int mousePhase = -1; //0 began 1 hold

	BrushProperties previosDrawMode;
	int lastBrushUsed = -1;
	Vector3[] panelBorders;
	Rect edges;
	Rect edges2;

	// Use this for initialization
	void Awake () {
		panelBorders = new Vector3[4];
	}
	
	// Update is called once per frame
	void Update () {

		//touch
		if(Input.GetMouseButtonDown(0) && Input.touchCount <= 1){ 
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), new Vector2(0,0));
			if(hit.collider == null) return;
			if(hit.collider.gameObject == null) return;
			// Reacts only to a hit on this object while idle, so a second press during a drag is
			// ignored.
			if(hit.collider.gameObject == gameObject && mousePhase == -1){ 
				mousePhase = 0;
				// An already selected eraser keeps its saved brush state, and mousePhase stays 0
				// so the drag branch still runs.
				if(selected) return;
				if(!paintController.isTutorial && !paintController.isDryLampWorking){
					selected = true;
					paintController.sceneManager.hintHolder.SetActive(false);
					paintController.paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
					paintController.paintEngine.drawEnabled = true;
				}else if(paintController.isTutorial && paintController.canErase && !paintController.isDryLampWorking){
					selected = true;
					paintController.sceneManager.hintHolder.SetActive(false);
					paintController.paintEngine.gameObject.GetComponent<MeshCollider>().enabled = true;
				}else{
					selected = false;
				}
				// The eraser's screen depth is kept so the drag can convert the mouse back to
				// world space at the same z.
				screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
				// Selection also requires cantInteract to be true; otherwise every branch above
				// ends unselected.
				if(!paintController.cantInteract) {
					selected = false;
				}
				if(selected){
					// Saved brush mode and index are written back on release; without them the
					// user's brush would stay in clear mode.
					previosDrawMode = paintController.paintEngine.brushMode;
					paintController.paintEngine.brushMode = BrushProperties.Clear;
					paintController.paintEngine.useAdditiveColors = true;
					lastBrushUsed = paintController.paintEngine.selectedBrush;
					// The last custom brush is used as the eraser tip, and ReadCurrentCustomBrush
					// must follow any change of selectedBrush.
					paintController.paintEngine.selectedBrush = paintController.paintEngine.customBrushes.Length -1;
					paintController.paintEngine.ReadCurrentCustomBrush();
					paintController.paintEngine.canDrawOnBlack = true;
					paintController.paintEngine.useLockArea = false;
					Input.multiTouchEnabled = false;

					// Placed stickers are deselected so they do not respond while erasing.
					for(int i =0; i < paintController.placedStickers.Count;i++){
						paintController.placedStickers[i].GetComponent<StickerController>().selected = false;
					}

					// GetWorldCorners fills four corners, with index 0 bottom-left and 2
					// top-right. For example, corners (900,0) and (1080,600) give
					// Rect(900,0,180,600), which is tested against the mouse position.
					paintController.sceneManager.toolPanelRight.GetComponent<RectTransform>().GetWorldCorners(panelBorders);
					Vector2 pos = new Vector2(panelBorders[0].x, panelBorders[0].y);
					Vector2 dims = new Vector2(panelBorders[2].x- panelBorders[0].x, panelBorders[2].y- panelBorders[0].y);
					edges = new Rect(pos.x, pos.y, dims.x, dims.y);

					paintController.sceneManager.toolPanelLeft.GetComponent<RectTransform>().GetWorldCorners(panelBorders);
					pos = new Vector2(panelBorders[0].x, panelBorders[0].y);
					dims = new Vector2(panelBorders[2].x- panelBorders[0].x, panelBorders[2].y- panelBorders[0].y);
					edges2 = new Rect(pos.x, pos.y, dims.x, dims.y);
				}
			}
		}

		if(Input.GetMouseButton(0) && selected && Input.touchCount <= 1){
			if(mousePhase == 0 || mousePhase == 1){
				mousePhase = 1;
				if(selected && paintController.cantInteract) {
					Vector3 mousePoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
					Vector3 newP = Camera.main.ScreenToWorldPoint(mousePoint);
					// Inside either panel rect the eraser keeps its last position instead of
					// following the pointer.
					if(!edges.Contains(Input.mousePosition) && !edges2.Contains(Input.mousePosition)){
						transform.position = newP;
					}
				}
			}
		}
		
		// Normal release after a drag: ends the gesture and restores the brush state saved at
		// press.
		if(Input.GetMouseButtonUp(0) && selected && mousePhase == 1 && Input.touchCount <= 1){ 
			mousePhase = -1;
			if(selected){
				selected = false;
				paintController.paintEngine.brushMode = previosDrawMode;
				paintController.paintEngine.selectedBrush = lastBrushUsed;
				paintController.paintEngine.ReadCurrentCustomBrush();
				Input.multiTouchEnabled = true;
				paintController.paintEngine.canDrawOnBlack = false;
				paintController.paintEngine.useLockArea = true;
			}
			selected = false;

		}
		// With no button activity at all this resets anything still selected, for example when the
		// release frame was skipped because touchCount was above 1.
		if(!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)){
			mousePhase = -1;
			if(selected){
				selected = false;
				paintController.paintEngine.brushMode = previosDrawMode;
				paintController.paintEngine.selectedBrush = lastBrushUsed;
				paintController.paintEngine.ReadCurrentCustomBrush();
				Input.multiTouchEnabled = true;
				paintController.paintEngine.canDrawOnBlack = false;
				paintController.paintEngine.useLockArea = true;
			}
			selected = false;
		}

	}

	

}
