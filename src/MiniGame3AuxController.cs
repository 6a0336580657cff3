/*
 * On start, hides the banner and sends SetW to the game controller (5 in mini game mode, 10000
 * otherwise). It also shows either the restart and main menu buttons or the auxiliary menu button,
 * and plays the closing transition. Leaving plays the opening transition and loads MainScene or
 * WaitingRoom after 2.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class MiniGame3AuxController : MonoBehaviour {

	public GameObject transitionImage;
	public GameObject gameController;
	public GameObject buttonRestart;
	public GameObject buttonMainMenu;
	public GameObject buttonMenuAux;

	// Use this for initialization
	void Start () {
		ZenvirixCMS.Instance.HideBanner();
		if(NailsGameManager.miniGameMode){			
			gameController.SendMessage("SetW",5);
			buttonRestart.SetActive(false);
			buttonMainMenu.SetActive(false);
			buttonMenuAux.SetActive(true);
		}else{
			gameController.SendMessage("SetW",10000);
			buttonRestart.SetActive(true);
			buttonMainMenu.SetActive(true);
			buttonMenuAux.SetActive(false);
		}
		transitionImage.GetComponent<Animator>().Play ("TransitionClose");
		// A soundOn of 0 mutes the game controller's audio source.
		if(SoundManager.soundOn == 0){
			gameController.GetComponent<AudioSource>().mute = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void GoBackToPrevoisScene(){
		SoundManager.Instance.Play_ButtonClick();
		transitionImage.GetComponent<Animator>().Play ("TransitionOpen");
		if(!NailsGameManager.miniGameMode){
			if(!NailsGameManager.removeAds){
				// An interstitial is requested only outside mini game mode and when removeAds is
				// false.
				ZenvirixCMS.Instance.ShowInterstitial(6);
			}
			StartCoroutine(WaitAndLoadScene(2.5f, "MainScene"));	
		} else {
			StartCoroutine(WaitAndLoadScene(2.5f, "WaitingRoom"));
		}		
	}


	public void RestartGame(){
		SoundManager.Instance.Play_ButtonClick();
	    // Reloads the current scene at once, with no transition.
	    Application.LoadLevel(Application.loadedLevelName);
    }

	/// <summary>
	/// The delay lets the opening transition play before the scene switch, and gameplay music
	/// restarts just before the load.
	/// </summary>
	private IEnumerator WaitAndLoadScene(float delay, string scene) {
		yield return new WaitForSeconds(delay);
		SoundManager.Instance.Play_GameplayMusic();
		Application.LoadLevel(scene);
	}


}
