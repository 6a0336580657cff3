/*
 * Drives one Audience Network native ad inside a UI panel. LoadAd creates and requests the ad, and
 * its load callback fills the title and call-to-action text and starts the image downloads. OnGUI
 * then copies the downloaded sprites into the Image fields as they arrive. Child 0 holds the ad
 * content; with dualAd set, child 1 is an alternative shown when loading fails.
 * NailsGameManager.removeAds is checked in Awake, OnEnable and LoadAd, and when it is set the
 * whole object is deactivated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AudienceNetwork;

[RequireComponent (typeof (CanvasRenderer))]
[RequireComponent (typeof (RectTransform))]
public class FacebookNativeAd : MonoBehaviour {

    private NativeAd nativeAd;

    [Header ("Text:")]
    public Text title;

    [Header ("Images:")]
    public bool hasCoverImage;
    public Image coverImage;

    public Image iconImage;

    [Header ("Buttons:")]
    public Text callToAction;
    public Button callToActionButton;

    [Header("DualAd variables:")]
    public bool dualAd;
    public bool loadOnAwake = false;

    [Header ("AdChoices object:")]
    [SerializeField] private AdChoices adChoices;


	void Awake () {
        if (loadOnAwake)
        {
            if(!NailsGameManager.removeAds)
                LoadAd();
        }
        if (NailsGameManager.removeAds)
        {
            RemoveAdCompletly();
        }
    }

    /// <summary>
    /// Polls on every GUI event because the image coroutines finish after the load callback has
    /// returned, and assigns each sprite only once the ad reports that image as present.
    /// </summary>
    void OnGUI () {
        if (hasCoverImage) {
            if (nativeAd != null && nativeAd.CoverImage != null) {
                coverImage.sprite = nativeAd.CoverImage;
            }
        }
        if (nativeAd != null && nativeAd.IconImage != null) {
            if (iconImage != null)
                iconImage.sprite = nativeAd.IconImage;
        }
        if (nativeAd != null && nativeAd.AdChoicesImage != null) {
            adChoices.SetNativeAd (nativeAd);
        }
    }

    void OnDestroy () {
		if (nativeAd) {
			nativeAd.Dispose ();
		}
    }

    public void LoadAd()
    {
        if (NailsGameManager.removeAds)
            return;

        // The local shadows the field, so the callbacks below keep referring to this request even
        // after a later call replaces the field.
        NativeAd nativeAd = new AudienceNetwork.NativeAd (NailsGameManager.facebookNativeAdPlacementID);
        if (this.nativeAd != null)
            this.nativeAd.Dispose ();
        this.nativeAd = nativeAd;
        nativeAd.RegisterGameObjectForImpression (gameObject, new Button[]{ callToActionButton});
        nativeAd.NativeAdDidLoad = delegate () {
            // Coroutines cannot start on an inactive object, so an inactive panel skips filling
            // and showing the ad.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(nativeAd.LoadIconImage(nativeAd.IconImageURL));
                StartCoroutine(nativeAd.LoadCoverImage(nativeAd.CoverImageURL));
                StartCoroutine(nativeAd.LoadAdChoicesImage(nativeAd.AdChoicesImageURL));
                title.text = nativeAd.Title;
                callToAction.text = nativeAd.CallToAction;
                ShowNativeAd();
            }

        };
        nativeAd.NativeAdDidFailWithError = delegate (string error) {
            Debug.Log ("Native ad failed to load with error: " + error);

            HideNativeAd();
        };
        nativeAd.NativeAdWillLogImpression = delegate () {
            Debug.Log ("Native ad logged impression.");
        };
        nativeAd.NativeAdDidClick = delegate () {
            Debug.Log ("Native ad clicked.");
        };
        nativeAd.LoadAd ();

        // Each call schedules itself again after 15 seconds, so the ad keeps reloading until
        // something calls CancelLoading.
        Invoke("LoadAd", 15);
    }

    public void CancelLoading()
    {
        CancelInvoke("LoadAd");
    }

    public void ShowNativeAd()
    {
        transform.GetChild(0).gameObject.SetActive(true);

        if (dualAd) {
            transform.GetChild (1).gameObject.SetActive (false);
        } 
    }

    /// <summary>
    /// Called on load failure. Because it cancels the pending reload, a failed ad is not retried
    /// until LoadAd is called again.
    /// </summary>
    public void HideNativeAd()
    {
        CancelLoading();
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(true);
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void HideBothAds()
    {
        CancelLoading();
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void LoadAdWithDelay(float delay)
    {
        StartCoroutine(LoadadWithDelayCoroutine(delay));
    }

    IEnumerator LoadadWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadAd();
    }

    public void GoToMarket()
    {
    }

    void OnEnable()
    {
        if (NailsGameManager.removeAds)
        {
            RemoveAdCompletly();
        }
    }

    /// <summary>
    /// Cancels the pending reload and hides both children before deactivating this object itself.
    /// </summary>
    public void RemoveAdCompletly()
    {
        CancelLoading();
        transform.GetChild(0).gameObject.SetActive(false);
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
