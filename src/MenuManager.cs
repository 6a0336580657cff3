using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on each scene's "Canvas" and opens and closes the popups under Canvas/PopUps. Every popup
/// carries a Menu: opening activates it and sets IsOpen, closing clears IsOpen and deactivates it.
/// DisableObject comes from Menu.
/// </summary>
public class MenuManager : Menu {

	public GameObject nativeAd;
	public string[] disabledObjects;

	public GameObject popUpMessage;
	public Text popUpTitleText;
	public Text popUpMessageText;
	public GameObject popUpSavePicture;

	public void ShowPopUpDialogTitleText (string title) {
		popUpTitleText.text = title;
	}

	public void ShowPopUpDialogCustomMessageText (string message) {
		popUpMessageText.text = message;
		OpenPopUpMenu (popUpMessage);
	}

	public void ShowMessage (string message) {
		ShowPopUpDialogTitleText (" ");
		ShowPopUpDialogCustomMessageText (message);
	}

	public void ShowPopUpDialogSavePicture () {
		OpenPopUpMenu (popUpSavePicture);
	}

	public void ClosePopUpMenu (GameObject popUp) {
		Menu menu = popUp.GetComponent<Menu> ();
		menu.IsOpen = false;
		menu.ResetObject ();
	}

	void OpenPopUpMenu (GameObject popUp) {
		// Activating first lets Menu.Awake find its Animator before IsOpen is set.
		popUp.SetActive (true);
		popUp.GetComponent<Menu> ().IsOpen = true;
	}
}
