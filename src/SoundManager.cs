/*
 * Central player for the game's music and sound effects, built on AudioSources assigned in the
 * scene. The static flags musicOn and soundOn gate every Play and Stop call, with musicOn for the
 * theme tracks and soundOn for the effects. Start loads both flags from PlayerPrefs, keeps this
 * object across scene loads and starts the gameplay music. Music stops either at once or through
 * the FadeOut coroutine. Mute and Unmute work on child AudioSources directly, apart from the
 * flags.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public static bool forceTurnOff = false;
	// PLAY
	public AudioSource buttonClick;
	public AudioSource menuMusic;
	public AudioSource gameplayMusic;
	public AudioSource popupShow;
	public AudioSource popupHide;
	public AudioSource unlockedItems;
	public AudioSource errorSound;
	public AudioSource brushSound;
	public AudioSource deleteDesign;
	public AudioSource copyDesign;
	public AudioSource stickerApply;
	public AudioSource clipperApply;
	public AudioSource dryLamp;
	public AudioSource takePicture;
	public AudioSource savePicture;
	
	/// <summary>
	/// A value of 1 means on; any other value turns the matching Play and Stop calls into no-ops.
	/// </summary>
	public static int musicOn = 1;
	public static int soundOn = 1;
	
	public AudioSource miniGame1_correct;
	public AudioSource miniGame1_wrong;
	public AudioSource miniGame1_time;
	public AudioSource miniGame1_theme;

	public AudioSource miniGame2_theme;
	
	#region Singleton
	
	/// <summary>
	/// Filled lazily on the first Instance read and then cached; stays null if the scene has no
	/// SoundManager.
	/// </summary>
	private static SoundManager instance;
	
	public static SoundManager Instance {
		get {
			if (instance == null)
				instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
			
			return instance;
		}
	}
	
	#endregion
	
	void Start () {
		DontDestroyOnLoad(gameObject);
		// Only the SoundOn key is checked, yet both keys are read; a missing MusicOn key would
		// read as PlayerPrefs' default 0, turning music off.
		if (PlayerPrefs.HasKey("SoundOn")) {
			musicOn = PlayerPrefs.GetInt ("MusicOn");
			soundOn = PlayerPrefs.GetInt ("SoundOn");
		} 
		
		if (musicOn == 1)
			Play_GameplayMusic ();
		
		// Also keeps the device screen from dimming for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}
	
	public void Play_MG2Music() {
		if ((miniGame2_theme.clip != null) && (musicOn == 1))
			miniGame2_theme.Play ();
	}
	
	public void Stop_MG2Music() {
		if ((miniGame2_theme.clip != null) && (musicOn == 1))
			StartCoroutine(FadeOut(miniGame2_theme, 0.005f));

	}
	
	public void Play_MG1Music() {
		if ((miniGame1_theme.clip != null) && (musicOn == 1))
			miniGame1_theme.Play ();
	}
	
	public void Stop_MG1Music() {
		if ((miniGame1_theme.clip != null) && (musicOn == 1))
			StartCoroutine(FadeOut(miniGame1_theme, 0.005f));
	}
	
	public void Play_MGT1_Time() {
		if ((miniGame1_time.clip != null) && (soundOn == 1))
			miniGame1_time.Play ();
	}
	
	public void Play_MG1_Wrong() {
		if ((miniGame1_wrong.clip != null) && (soundOn == 1))
			miniGame1_wrong.Play ();
	}
	
	public void Play_MG1_correct() {
		if ((miniGame1_correct.clip != null) && (soundOn == 1))
			miniGame1_correct.Play ();
	}
	
	public void Play_SavePicture() {
		if ((savePicture.clip != null) && (soundOn == 1))
			savePicture.Play ();
	}
	
	public void Play_TakePicture() {
		if ((takePicture.clip != null) && (soundOn == 1))
			takePicture.Play ();
	}
	
	public void Play_DryLamp() {
		if ((dryLamp.clip != null) && (soundOn == 1))
			dryLamp.Play ();
	}

	public void Play_ClipperApply()
	{
		if ((clipperApply.clip != null) && (soundOn == 1))
			clipperApply.Play ();
	}

	public void Play_StickerApply()
	{
		if ((stickerApply.clip != null) && (soundOn == 1))
			stickerApply.Play ();
	}
	
	public void Play_CopyDesign() {
		if ((copyDesign.clip != null) && (soundOn == 1))
			copyDesign.Play ();
	}

	public void Play_DeleteDesign() {
		if ((deleteDesign.clip != null) && (soundOn == 1))
			deleteDesign.Play ();
	}
	
	public void Play_Brush() {
		if ((brushSound.clip != null) && (soundOn == 1))
			if(!brushSound.isPlaying)
				brushSound.Play ();
	}
	
	public void Play_Error() {
		if ((errorSound.clip != null) && (soundOn == 1))
			errorSound.Play ();
	}
	
	public void Play_UnlockedItems() {
		if ((unlockedItems.clip != null) && (soundOn == 1))
			unlockedItems.Play ();
	}
	
	public void Play_PopUpClose() {
		if ((popupHide.clip != null) && (soundOn == 1))
			popupHide.Play ();
	}
	
	public void Play_PopupShow() {
		if ((popupShow.clip != null) && (soundOn == 1))
			popupShow.Play ();
	}
	
	public void Play_ButtonClick() {
		if ((buttonClick.clip != null) && (soundOn == 1))
			buttonClick.Play ();
	}
	
	public void Play_MenuMusic() {
		if ((menuMusic.clip != null) && (musicOn == 1))
			menuMusic.Play ();
	}
	
	public void Stop_MenuMusic() {
		if ((menuMusic.clip != null) && (musicOn == 1))
			menuMusic.Stop ();
	}
	
	public void Play_GameplayMusic() {
		if ((gameplayMusic.clip != null) && (musicOn == 1))
			gameplayMusic.Play ();
	}
	
	public void Stop_GameplayMusic() {
		if ((gameplayMusic.clip != null) && (musicOn == 1))
			gameplayMusic.Stop ();	
	}

	/// <summary>
	/// step is the volume drop per frame, not a duration. The original volume is restored after
	/// stopping, so the next Play starts at the usual level.
	/// </summary>
	IEnumerator FadeOut (AudioSource sound, float step ) {
		float originalVolume = sound.volume;
		// The exact comparison ends the loop because MoveTowards returns exactly 0 once the
		// remaining volume is within one step.
		while (sound.volume != 0f)
		{
			// Lower the volume towards 0 by the given step each frame.
			sound.volume = Mathf.MoveTowards(sound.volume, 0f, step);
			yield return null;
		}
		sound.Stop ();
		sound.volume = originalVolume;           
	}
	
	public void Mute(string s){
		// Only direct children are visited, so AudioSources on this object itself or deeper in the
		// hierarchy keep their mute state; the string argument is not read.
		for (int i = 0; i < transform.childCount; i++){
			if (transform.GetChild(i).gameObject.GetComponent<AudioSource>() != null){
				transform.GetChild(i).gameObject.GetComponent<AudioSource> ().mute = true;
			}			
		}
	}
	
	public void Unmute(string s){
		for (int i = 0; i < transform.childCount; i++){
			if (transform.GetChild(i).gameObject.GetComponent<AudioSource>() != null){
				transform.GetChild(i).gameObject.GetComponent<AudioSource> ().mute = false;
			}			
		}
	}
}
