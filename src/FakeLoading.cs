using UnityEngine;

public class FakeLoading : MonoBehaviour {

	private static FakeLoading instance;

	public static FakeLoading Instance {
		
		get{
			
			if (instance==null){
				
				instance = FindObjectOfType(typeof(FakeLoading)) as FakeLoading;
				
			}
			return instance;
		}
	}

	public static bool showFakeLoading;
	public static int fakeLoadingRemovalTimer = 8;

	void OnEnable(){

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelLoaded;

	}

	void OnDisable(){

		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelLoaded;

	}

	void OnLevelLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		if(transform.GetChild(0).GetChild(0).position.z != Camera.main.transform.position.z + 1){

			Transform popupParent = transform.GetChild(0).GetChild(0);

			float xPos = 0;
			float yPos = 0;

			#if UNITY_IPHONE

			xPos = Camera.main.transform.position.x;
			yPos = Camera.main.transform.position.y;

			#endif

			Vector3 newPos = new Vector3(xPos,yPos,Camera.main.transform.position.z + 1f);

			transform.GetChild(0).GetChild(1).position = newPos;
			popupParent.position = newPos;
		}
	}

	void Awake(){ 
		
		// Fake Loading Object should never be destroyed.
		DontDestroyOnLoad(gameObject);
		
	} 


	void DisableFakeLoadingPopup(){

		transform.GetChild(0).gameObject.SetActive(false);
		
		ZenvirixCMS.Instance.CMSLoadingHidden ();

		if(Application.loadedLevelName == "MiniGame_3"){

			GameObject.Find("GCEasy").GetComponent<HOGGameController>().isPaused = false;

		}	
	
	}

	void OnApplicationPause(bool status){

		if(status && showFakeLoading){

			CancelInvoke("DisableFakeLoadingPopup");

			transform.GetChild(0).gameObject.SetActive(true);

			Invoke("DisableFakeLoadingPopup",fakeLoadingRemovalTimer);

			ZenvirixCMS.Instance.CMSLoadingStarted();

			if(Application.loadedLevelName == "MiniGame_3"){

				GameObject.Find("GCEasy").GetComponent<HOGGameController>().isPaused = true;

			}	

		}

	}

	public void SetShowFakeLoading(){

		if(!showFakeLoading){ showFakeLoading = true; }

		if(transform.GetChild(0).gameObject.activeSelf){ CancelInvoke("DisableFakeLoadingPopup"); DisableFakeLoadingPopup(); }

	}

}
