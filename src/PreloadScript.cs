using UnityEngine;

/// <summary>
/// Shows for 2.5 seconds, then loads nextScene.
/// </summary>
public class PreloadScript : MonoBehaviour {

	public static string nextScene;
	// Use this for initialization
	void Start () {
		// nextScene is static, so a value set before this scene loads is kept. Only null falls
		// back to "Splash".
		if (nextScene == null) {
			nextScene = "Splash";
		}
		Invoke ("LoadLevel", 2.5f);
	}
	void LoadLevel(){
		Application.LoadLevel (nextScene);
	}
}
