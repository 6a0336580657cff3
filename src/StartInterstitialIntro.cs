/*
 * Fills a startup progress bar over up to timeout seconds, then shows the start interstitial if
 * adLoaded is set, or else loads the Splash scene. SpeedUp switches the bar from time-based
 * filling to a fixed increment per frame. OnApplicationPause clears adLoaded on resume while the
 * ad has not yet been shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartInterstitialIntro : MonoBehaviour {
    #region Singleton

    private static StartInterstitialIntro instance;

    public static StartInterstitialIntro Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(StartInterstitialIntro)) as StartInterstitialIntro;

            return instance;
        }
    }

    #endregion

   
    public Image progressBar;
    public Image blackBg;
    public static float timeout = 8;
    public static float normalStep;
    public static float speedupStep;
    public static float step;
    private bool stopTimer = false;
    private bool speedUp = false;
    private bool interstitialCalled = false;


    void Start()
    {
        speedupStep = 0.017f;
        StartCoroutine("StartProgressBar");
    }

    IEnumerator StartProgressBar()
    {
        // Waits 0.2 s before the measured time starts.
        yield return new WaitForSeconds(0.2F);

        float currentTime = Time.time;

        while (Time.time - currentTime <= timeout && !stopTimer)
        {

            if (!speedUp)
            {
                // Fill is elapsed time over timeout, so 4 s into the default 8 s gives 0.5.
                step = (Time.time - currentTime) / timeout;
                progressBar.fillAmount = step;
            }
            else
            {
                // With speedupStep 0.017, a bar at 0.5 reaches 1 in about 30 frames.
                progressBar.fillAmount += step;
            }
                
            
            if (progressBar.fillAmount == 1)
                stopTimer = true;

            yield return null;
        }

        // Ensures the bar shows full when the loop ends by timeout instead of by reaching 1.
        progressBar.fillAmount = 1;

        HandleStartInterstitial();

    }

    public void SpeedUp() {
        speedUp = true;
        step = speedupStep;
    }

    private void HandleStartInterstitial()
    {
        if (ZenvirixCMS.Instance.adLoaded)
        {
            // Recording the call stops a later resume from clearing adLoaded while the ad is on
            // screen.
            interstitialCalled = true;
            blackBg.enabled = true;
            ZenvirixCMS.Instance.ShowStartInterstitial(ZenvirixCMS.START_INTERSTITIAL_ID);
        }
        else {
            ZenvirixCMS.Instance.CMSLoadingHidden ();
            EnableFakeLoadingAndLoadSplash();
        }
    }

    public void EnableFakeLoadingAndLoadSplash() {
        FakeLoading.showFakeLoading = true;
        ZenvirixCMS.Instance.AppStartFinished();
        ZenvirixCMS.Instance.CMSLoadingHidden();
        Application.LoadLevel("Splash");
    }

    private void OnApplicationPause(bool status) {
        // Runs only on resume (status false), so the end-of-timer check then takes the fallback
        // path to Splash.
        if (!status) {
            if (ZenvirixCMS.Instance.adLoaded && !interstitialCalled)
                ZenvirixCMS.Instance.adLoaded = false;
        }
            
    }


}
