/*
 * Shows an Audience Network native ad whose loading follows the visibility of the SpriteRenderer
 * on the same object. OnBecameVisible triggers CheckAndLoadAd, and OnBecameInvisible switches to a
 * placeholder child. Each load clears the previous text and images, disposes the old ad and
 * registers a new one. The new ad's callbacks fill the text and show child 0, or show the
 * alternative child on failure. OnGUI copies downloaded images into the UI once the coroutines
 * deliver them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AudienceNetwork;

/// <summary>
/// Visibility comes from this renderer and counts any camera, including the scene view in the
/// editor.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class FacebookNativeAdScroll : MonoBehaviour
{

    private NativeAd nativeAd;

    [Header("Text:")]
    public Text title;

    [Header("Images:")]
    public bool hasCoverImage;
    public Image coverImage;

    public Image iconImage;

    [Header("Buttons:")]
    public Text callToAction;
    public Button callToActionButton;

    [Header("DualAd variables:")]
    public bool dualAd;
    public string dualAdURL;

    [Header("AdChoices object:")]
    public AdChoices adChoices;

    void OnGUI()
    {
        if (hasCoverImage)
        {
            if (nativeAd != null && nativeAd.CoverImage != null)
            {
                coverImage.sprite = nativeAd.CoverImage;
            }
        }
        if (nativeAd != null && nativeAd.IconImage != null)
        {
            if (iconImage != null)
                iconImage.sprite = nativeAd.IconImage;
        }
        if (nativeAd != null && nativeAd.AdChoicesImage != null)
        {
            adChoices.SetNativeAd(nativeAd);
        }
    }

    void OnDestroy()
    {
        if (nativeAd != null)
            nativeAd.Dispose();
    }

    public void CheckAndLoadAd()
    {
        if (NailsGameManager.removeAds)
            return;

        // Removes any leftover NativeAdHandler component before the new request registers this
        // object.
        if (GetComponent<NativeAdHandler>() != null)
        {
            Destroy(GetComponent<NativeAdHandler>());
        }
        if (coverImage != null)
        {
            coverImage.sprite = null;
        }
        if (iconImage != null)
        {
            iconImage.sprite = null;
        }
        title.text = string.Empty;
        callToAction.text = string.Empty;
        adChoices.ResetNativeAd();
        if (nativeAd != null)
            nativeAd.Dispose ();
        nativeAd = new AudienceNetwork.NativeAd (NailsGameManager.facebookNativeAdPlacementID);
		nativeAd.RegisterGameObjectForImpression (gameObject, new Button[]{ callToActionButton});
		nativeAd.NativeAdDidLoad = delegate () {
			// A load that completes while the object is inactive leaves the cleared text and
			// images empty, since coroutines cannot start then.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(nativeAd.LoadIconImage(nativeAd.IconImageURL));
				StartCoroutine(nativeAd.LoadCoverImage(nativeAd.CoverImageURL));
				StartCoroutine(nativeAd.LoadAdChoicesImage(nativeAd.AdChoicesImageURL));
				title.text = nativeAd.Title;
				callToAction.text = nativeAd.CallToAction;
				AdLoaded();
			}

		};
		nativeAd.NativeAdDidFailWithError = delegate (string error) {
			Debug.Log ("Native ad failed to load with error: " + error);

			ZenvirixAdLoaded();
		};
		nativeAd.NativeAdWillLogImpression = delegate () {
			Debug.Log ("Native ad logged impression.");
		};
		nativeAd.NativeAdDidClick = delegate () {
			Debug.Log ("Native ad clicked.");
		};
		nativeAd.LoadAd ();
    }

    public void AdLoaded()
    {

        transform.GetChild(0).gameObject.SetActive(true);

        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        
    }

    public void ZenvirixAdLoaded()
    {

        transform.GetChild(0).gameObject.SetActive(false);

        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// A fresh ad is requested each time the renderer enters a camera's view, so scrolling an item
    /// back into view replaces its ad.
    /// </summary>
    void OnBecameVisible()
    {
        CheckAndLoadAd();
    }

    /// <summary>
    /// Hides child 0 and shows the last child (child 2 with dualAd, child 1 otherwise). The ad
    /// object is kept until the next load or OnDestroy.
    /// </summary>
    void OnBecameInvisible()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    public void GoToMarket()
    {
        Application.OpenURL(dualAdURL);
    }

    /// <summary>
    /// Produces the same state as OnBecameInvisible but can be called directly. It does not stop a
    /// load in progress, whose callback can show child 0 again.
    /// </summary>
    public void RemoveAdCompletly()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    // Loads the ad if it is visible
    public void LoadAdIfVisible()
    {
        if (GetComponent<SpriteRenderer>().isVisible)
        {
            CheckAndLoadAd();
        }
    }

    public void LoadAdIfVisibleWithDelay(float delay)
    {
        // Waits delay seconds and only then checks visibility, so an object that has scrolled out
        // by then is not loaded.
        StartCoroutine(LoadadWithDelayCoroutine(delay));
    }

    IEnumerator LoadadWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadAdIfVisible();
    }
}
