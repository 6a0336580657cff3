/*
 * Loads the "Splash" scene, either when called or timeToLoad seconds after Start when loadOnStart
 * is set.
 */
using UnityEngine;

public class IntroLoading : MonoBehaviour {

	public bool loadOnStart;
	public float timeToLoad;
	// Use this for initialization
	void Start () {

		if(loadOnStart)
			Invoke("LoadSpashScreen",  timeToLoad);


	}

	public void LoadSpashScreen()
	{
		
		Application.LoadLevel("Splash");

	
	}
	

}
