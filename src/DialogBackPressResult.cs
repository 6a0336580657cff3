/*
 * When Escape is released, sets the SceneManager's dialogResult and dialogVisible to false and
 * closes this object's popup through the Canvas MenuManager.
 */
using UnityEngine;

public class DialogBackPressResult : MonoBehaviour {

	void Start () {
	
	}

	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			GameObject.Find ("SceneManager").GetComponent<SceneManager> ().dialogResult = false;
			GameObject.Find ("SceneManager").GetComponent<SceneManager> ().dialogVisible = false;
			GameObject.Find ("Canvas").GetComponent<MenuManager> ().ClosePopUpMenu (gameObject);
		}
	}

	
}
