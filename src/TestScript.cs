using UnityEngine;

public class TestScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		/* For switching between cameras quickly */
		if (gameObject.GetComponent<Camera> ().enabled) {
			// Toggled every frame, so the camera is on only every other frame.
			gameObject.GetComponent<Camera> ().enabled = false;
		} else {
			gameObject.GetComponent<Camera> ().enabled = true;
		}

	}
}
