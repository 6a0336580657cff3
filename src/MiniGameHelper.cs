/*
 * Lays out a native ad panel to fit the screen shape. At start it asks the ad component to load
 * unless ads are switched off. It then compares the aspect ratio returned by NailsGameManager
 * against five fixed pairs, and on a match sets the panel's anchored position and, for most pairs,
 * its scale.
 */
using UnityEngine;

public class MiniGameHelper : MonoBehaviour {

    public GameObject nativeAd;

    // Use this for initialization
    void Start ()
    {
        // The layout below still runs when the load is skipped.
        if (!NailsGameManager.removeAds) nativeAd.GetComponent<FacebookNativeAd>().LoadAd();

        Vector2 aspectRatio = NailsGameManager.GetAspectRatio(Screen.width, Screen.height);
        if (aspectRatio.x == 16 && aspectRatio.y == 9)
        {
            nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(143.8f, 215.91f);
        }
        // 8:5 and 5:3 share one layout. Each test checks both parts of the same vector, so at most
        // one branch applies, and any other ratio keeps the editor layout.
        if(aspectRatio.x == 8 && aspectRatio.y == 5)
        {
            nativeAd.GetComponent<RectTransform>().localScale =  new Vector3(.9f, .9f, 1);
            nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(131.0f, 195.7f);
        }
        if (aspectRatio.x == 5 && aspectRatio.y == 3)
        {
            nativeAd.GetComponent<RectTransform>().localScale =  new Vector3(.9f, .9f, 1);
            nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(131.0f, 195.7f);
        }
        if (aspectRatio.x == 4 && aspectRatio.y == 3)
        {
            nativeAd.GetComponent<RectTransform>().localScale = new Vector3(.7f, .7f, 1);
            nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 153f);
        }
        if (aspectRatio.x == 3 && aspectRatio.y == 2)
        {
            nativeAd.GetComponent<RectTransform>().localScale = new Vector3(.8f, .8f, 1);
            nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(112f, 173f);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
