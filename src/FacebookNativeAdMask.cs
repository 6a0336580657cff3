/*
 * Loads an Audience Network native ad only while the ad's rectangle, marked by nativeTopLeftBorder
 * and nativeBottomRightBorder, lies fully inside a viewport marked by four border transforms.
 * Awake starts a check that runs every 0.1 seconds. When the ad comes fully inside, CheckAndLoadAd
 * requests a fresh ad. When any edge leaves, RemoveAdCompletly swaps the content for a placeholder
 * child. The nativeAdLoaded flag and the active state of child 0 keep a request from repeating
 * while the ad stays in view.
 */
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;

public class FacebookNativeAdMask : MonoBehaviour {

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
    /// <summary>
    /// URL opened by GoToMarket.
    /// </summary>
    public string dualAdURL;

    [Header("AdChoices object:")]
    public AdChoices adChoices;

    [Header("Scroll type:")]
    public bool horizontal;
    public bool vertical;

    [Header("Visibility borders:")]
    public Transform leftBorder;
    public Transform rightBorder;
    public Transform topBorder;
    public Transform bottomBorder;

    [Header("NativeAd borders:")]
    public Transform nativeBottomRightBorder;
    public Transform nativeTopLeftBorder;

    /// <summary>
    /// Set when a load is triggered for the current stay in view. Cleared when the ad leaves view
    /// or checking stops, so the next entry loads a new ad.
    /// </summary>
    private bool nativeAdLoaded;

    void Awake()
    {
        nativeAdLoaded = false;
        StartCheckingVisibility();
    }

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

    private void CheckNativeAdVisibilityAndLoadAd()
    {
        if (horizontal == true)
        {
            if (vertical == true)
            {
                // Loads only when no load has been triggered for this stay and child 0 is hidden;
                // otherwise the branch below watches for the ad leaving.
                if (nativeAdLoaded == false && transform.GetChild(0).gameObject.activeInHierarchy == false)
                {
                    // Requires full containment on both axes, with x growing rightward and y
                    // upward. With borders at x -5 and 5 and the ad spanning x -3 to 3, the
                    // horizontal part passes, and the vertical part is tested the same way.
                    if (rightBorder.position.x > nativeBottomRightBorder.position.x && leftBorder.position.x < nativeTopLeftBorder.position.x && topBorder.position.y > nativeTopLeftBorder.position.y && bottomBorder.position.y < nativeBottomRightBorder.position.y)
                    {
                        nativeAdLoaded = true;
                        CheckAndLoadAd();
                    }
                    else if (topBorder.position.y > nativeTopLeftBorder.position.y && bottomBorder.position.y < nativeBottomRightBorder.position.y && leftBorder.position.x < nativeTopLeftBorder.position.x && rightBorder.position.x > nativeBottomRightBorder.position.x)
                    {
                        nativeAdLoaded = true;
                        CheckAndLoadAd();
                    }
                }
                else if (rightBorder.position.x < nativeBottomRightBorder.position.x || leftBorder.position.x > nativeTopLeftBorder.position.x || topBorder.position.y < nativeTopLeftBorder.position.y || bottomBorder.position.y > nativeBottomRightBorder.position.y)
                {
                    // One edge past its border is enough. If the ad from the example moves to span
                    // x 2 to 8, the right border at 5 is less than 8, so the ad is removed and the
                    // flag is cleared.
                    nativeAdLoaded = false;
                    RemoveAdCompletly();
                }
            }
            else
            {
                // Horizontal only, so just the x extent is compared.
                if (nativeAdLoaded == false && transform.GetChild(0).gameObject.activeInHierarchy == false)
                {
                    if (rightBorder.position.x > nativeBottomRightBorder.position.x)
                    {
                        if (leftBorder.position.x < nativeTopLeftBorder.position.x)
                        {
                            nativeAdLoaded = true;
                            CheckAndLoadAd();
                        }
                    }
                }
                else if (rightBorder.position.x < nativeBottomRightBorder.position.x || leftBorder.position.x > nativeTopLeftBorder.position.x)
                {
                    nativeAdLoaded = false;
                    RemoveAdCompletly();
                }
            }
        }
        else if (vertical == true)
        {
            // Vertical only, so just the y extent is compared.
            if (nativeAdLoaded == false && transform.GetChild(0).gameObject.activeInHierarchy == false)
            {
                if (topBorder.position.y > nativeTopLeftBorder.position.y)
                {
                    if (bottomBorder.position.y < nativeBottomRightBorder.position.y)
                    {
                        nativeAdLoaded = true;
                        CheckAndLoadAd();
                    }
                }
            }
            else if (topBorder.position.y < nativeTopLeftBorder.position.y || bottomBorder.position.y > nativeBottomRightBorder.position.y)
            {
                nativeAdLoaded = false;
                RemoveAdCompletly();
            }
        }
    }

    /// <summary>
    /// Clears the previous text, images and AdChoices before the new request, so stale content from
    /// the last ad is not shown while the new one loads.
    /// </summary>
    public void CheckAndLoadAd()
    {
        if (NailsGameManager.removeAds)
            return;

        // Removes any NativeAdHandler component left on this object before the new request
        // registers the object for impressions.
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
        // Only one ad request is held at a time; the old one is disposed before its replacement is
        // created.
        if (nativeAd != null)
            nativeAd.Dispose();
        nativeAd = new AudienceNetwork.NativeAd(NailsGameManager.facebookNativeAdPlacementID);
        nativeAd.RegisterGameObjectForImpression(gameObject, new Button[] { callToActionButton });
        nativeAd.NativeAdDidLoad = delegate ()
        {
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
        nativeAd.NativeAdDidFailWithError = delegate (string error)
        {
            Debug.Log("Native ad failed to load with error: " + error);

            // On failure child 0 stays hidden and the alternative child is shown instead.
            ZenvirixAdLoaded();
        };
        nativeAd.NativeAdWillLogImpression = delegate ()
        {
            Debug.Log("Native ad logged impression.");
        };
        nativeAd.NativeAdDidClick = delegate ()
        {
            Debug.Log("Native ad clicked.");
        };
        nativeAd.LoadAd();
    }

    /// <summary>
    /// On success child 0 is shown and child 1 is hidden; with dualAd, child 2 is hidden as well.
    /// </summary>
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

    /// <summary>
    /// With dualAd, child 1 is shown and child 2 hidden; without it, both children end up hidden.
    /// </summary>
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

    public void GoToMarket()
    {
        Application.OpenURL(dualAdURL);
    }

    /// <summary>
    /// Puts the object into its out-of-view state: child 0 is hidden and the last child is shown
    /// (child 2 with dualAd, child 1 otherwise).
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

    /// <summary>
    /// Clearing the flag means that once checking restarts, an in-view ad whose child 0 is hidden
    /// loads again on the first check.
    /// </summary>
    public void StopCheckingVisibility()
    {
        CancelInvoke("CheckNativeAdVisibilityAndLoadAd");

        nativeAdLoaded = false;
    }

    public void StartCheckingVisibility()
    {
        InvokeRepeating("CheckNativeAdVisibilityAndLoadAd", 0, 0.1f);
    }

    /// <summary>
    /// Runs the same 0.1-second cycle, with the first check after delay seconds. Starting twice
    /// without StopCheckingVisibility runs two overlapping cycles.
    /// </summary>
    public void StartCheckingVisibilityAfterDelay(float delay)
    {
        InvokeRepeating("CheckNativeAdVisibilityAndLoadAd", delay, 0.1f);
    }
}
