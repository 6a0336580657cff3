/*
 * Passes its index to sceneManager.FingerClick when clicked, unless a dialog is showing.
 */
using UnityEngine;

public class FingerController : MonoBehaviour {

	public SceneManager sceneManager;
	public int index;
	
	// Use this for initialization
	void Start () {	
	}

	void OnMouseUpAsButton(){
		if(!sceneManager.dialogVisible){
			sceneManager.FingerClick(index);
		}
	}
}
