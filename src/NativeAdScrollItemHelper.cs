/*
 * Loads a native ad only while its scroll item lies fully inside the visible list area, and
 * cancels it once the item starts leaving. Update compares the item's world corners with those of
 * its grandparent, and the renderer visibility callbacks make the same switch. checkVisibility
 * gates all three. OnAdFailedToLoad turns checking off and hides the item until
 * NativeAdsScrollManager reactivates it.
 */
using UnityEngine;

public class NativeAdScrollItemHelper : MonoBehaviour
{
    public bool checkVisibility = true;
    public bool visible = true;
    private Vector3[] cornersHolder;
    private Vector3[] cornersItem;

    // Use this for initialization
    void Awake()
    {
        cornersHolder = new Vector3[4];
        cornersItem = new Vector3[4];
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.parent.parent.gameObject.GetComponent<RectTransform>().GetWorldCorners(cornersHolder);
        gameObject.GetComponent<RectTransform>().GetWorldCorners(cornersItem);


        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 gives
        // the bottom edge and 1 the top; the item counts as in view only when both lie strictly
        // between the holder's edges.
        if (visible == false && cornersItem[0].y > cornersHolder[0].y && cornersItem[1].y<cornersHolder[1].y)
        {
            visible = true;
            // visible is updated before this check, so the flag keeps tracking position even while
            // checking is off.
            if (checkVisibility == false)
                return;

            if (gameObject.GetComponent<FacebookNativeAd>().enabled == false)
            {
                gameObject.GetComponent<FacebookNativeAd>().enabled = true;
                gameObject.GetComponent<FacebookNativeAd>().LoadAd();
                visible = true;
            }
        }
        if (visible)
        {
            if (cornersItem[1].y > cornersHolder[1].y || cornersItem[0].y < cornersHolder[0].y)
            {
                visible = false;
                if (checkVisibility == false)
                    return;

                gameObject.GetComponent<FacebookNativeAd>().CancelLoading();
                gameObject.GetComponent<FacebookNativeAd>().enabled = false;
                visible = false;
            }
        }

    }

    private void OnBecameInvisible()
    {
        if (checkVisibility == false)
            return;

        gameObject.GetComponent<FacebookNativeAd>().CancelLoading();
        gameObject.GetComponent<FacebookNativeAd>().enabled = false;
        visible = false;

    }

    private void OnBecameVisible()
    {
        if (checkVisibility == false)
            return;

        if (gameObject.GetComponent<FacebookNativeAd>().enabled == false)
        {
            gameObject.GetComponent<FacebookNativeAd>().enabled = true;
            gameObject.GetComponent<FacebookNativeAd>().LoadAd();
            visible = true;
        }
    }

    public void OnAdFailedToLoad()
    {
        gameObject.GetComponent<FacebookNativeAd>().CancelLoading();
        gameObject.GetComponent<FacebookNativeAd>().enabled = false;
        checkVisibility = false;
        gameObject.SetActive(false);
    }
}
