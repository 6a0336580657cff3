/*
 * Lets the user pick one nail object at a time and move it with touch gestures. Awake saves the
 * starting local transform for ResetPositions and disables the component. Clicking selects this
 * object and clears selected on every other entry of sceneManager.cameraFingerNails. While
 * selected, LateUpdate drags, twists and pinch-scales it through LeanTouch. Selection ends on
 * mouse-up, or when the first of two or more touches ends.
 */
using UnityEngine;
using Lean;

public class CameraFingerController : MonoBehaviour
{
	public SceneManager sceneManager;
	public int index;
	public float minimumDragOffset;
	public float scaleFactor;
	public bool selected;
	private Vector2 startVector;
	public float rotGestureWidth;
	public float rotAngleMinimum;
	public float rotationSpeed;
	public float scaleSpeed;
	public float minimumScaleMagnitude;
	private Vector3 initialPosition;
	private Vector3 initialScale;
	private Quaternion initialRotation;

	// Use this for initialization
	void Awake ()
	{
		initialPosition = transform.localPosition;
		initialScale = transform.localScale;
		initialRotation = transform.localRotation;
		selected = false;
		enabled = false;
	}

	void Start ()
	{

	
	}

	// Update is called once per frame
	void Update ()
	{
		Touch ();
	}

	void Touch ()
	{

		if (Input.touchCount >= 2) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				selected = false;
			}
		}
	}

	void OnMouseDown ()
	{
		if (!selected) {
			selected = true;
			for (int i = 0; i < sceneManager.cameraFingerNails.Length; i++) {
				if (sceneManager.cameraFingerNails [i] != gameObject) {
					// Each entry is expected to carry a CameraFingerController; if one does not,
					// GetComponent returns null and this line throws.
					sceneManager.cameraFingerNails [i].GetComponent<CameraFingerController> ().selected = false;
				}
			}

		}
	}

	void OnMouseUp ()
	{
		selected = false;
	}

	public void ResetPositions ()
	{
		transform.localScale = initialScale;
		transform.localPosition = initialPosition;
		transform.localRotation = initialRotation;
	}

	protected virtual void LateUpdate ()
	{
		if (selected) {
			// With two or more fingers the drag applies only while the first touch is moving, but
			// rotation and scaling apply every frame.
			if (Input.touchCount >= 2) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Stationary &&
					touch.phase == TouchPhase.Moved) {
					LeanTouch.MoveObject (transform, LeanTouch.DragDelta, null);
				}
			} else {
				LeanTouch.MoveObject (transform, LeanTouch.DragDelta, null);
			}
			LeanTouch.RotateObject (transform, LeanTouch.TwistDegrees, null);
			LeanTouch.ScaleObject (transform, LeanTouch.PinchScale);

		}
	}

}
