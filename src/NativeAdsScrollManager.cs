/*
 * Inserts native ad items among the children of itemsHolder the first time its pop-up opens. Later
 * calls re-enable those ads when the pop-up opens, or stop them when it closes or ads are removed.
 * Opening does nothing while NailsGameManager.removeAds is set.
 */
using UnityEngine;

public class NativeAdsScrollManager : MonoBehaviour
{
    public GameObject nativeAdprefab;
    public Transform itemsHolder;
    public int firstIndex;
    public bool isLoaded;
    [Header("Borders:")]
    public Transform leftBorder;
    public Transform rightBorder;
    public Transform topBorder;
    public Transform bottomBorder;
    public int spacing=4;

    public void OnPopUpBecameActive()
    {
        if (NailsGameManager.removeAds == true)
            return;

        // Each loop pass adds one, and the loop bound rereads childCount, which grows as ads are
        // inserted, so when the loop runs respawnCounter - 1 ends equal to the final child count.
        // Example: firstIndex 0, spacing 4, five items: ads go in at 0 and 4, seven children,
        // respawnCounter 8.
        int respawnCounter = firstIndex+1;
		if (isLoaded == false) {
			for (int i = firstIndex; i < itemsHolder.childCount; i++) {
				respawnCounter++;
				if (i == firstIndex) {
					GameObject respawnedAd = Instantiate (nativeAdprefab, Vector3.zero, Quaternion.identity)as GameObject;
					respawnedAd.transform.SetParent (itemsHolder, false);
					respawnedAd.GetComponent<FacebookNativeAdMask> ().topBorder = topBorder;
					respawnedAd.GetComponent<FacebookNativeAdMask> ().bottomBorder = bottomBorder;

					// Only this first ad gets the border transforms and delayed visibility
					// checking; ads placed every spacing items after it are only parented and
					// positioned.
					respawnedAd.GetComponent<FacebookNativeAdMask> ().StartCheckingVisibilityAfterDelay (0.5f);
					respawnedAd.transform.SetSiblingIndex (i);
					if (spacing < 2) {
						// With spacing below 2 only this one ad is placed, and the counter takes
						// the same final-child-count-plus-one value the loop would reach.
						respawnCounter = itemsHolder.childCount + 1;
						break;
					}

				} else if ((i - firstIndex) % spacing == 0) {
					GameObject respawnedAd = Instantiate (nativeAdprefab, Vector3.zero, Quaternion.identity)as GameObject;
					respawnedAd.transform.SetParent (itemsHolder, false);

					respawnedAd.transform.SetSiblingIndex (i);
				}
			}
			// Height is 210 per child plus 20, e.g. seven children give 7 * 200 + 20 + 7 * 10 =
			// 1490; the anchored y is then set to minus half of it.
			itemsHolder.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (itemsHolder.gameObject.GetComponent<RectTransform> ().sizeDelta.x, ((respawnCounter - 1) * 200f) + 20f + (respawnCounter - 1f) * 10f);

			itemsHolder.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (itemsHolder.gameObject.GetComponent<RectTransform> ().anchoredPosition.x, -itemsHolder.gameObject.GetComponent<RectTransform> ().sizeDelta.y / 2);

			isLoaded = true;
		} else {
			// Later openings undo OnPopUpClosed and OnAdFailedToLoad on every ad child: enable,
			// show, reactivate and resume visibility checking.
			for (int i = 0; i < itemsHolder.childCount; i++) {
			
				if(itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>()!=null){
					itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().enabled=true;
					itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().ShowNativeAd();
					itemsHolder.GetChild(i).gameObject.SetActive (true);
					itemsHolder.GetChild(i).gameObject.GetComponent<NativeAdScrollItemHelper>().checkVisibility=true;
					itemsHolder.GetChild(i).gameObject.GetComponent<NativeAdScrollItemHelper>().visible=true;
				}
			}
		}

    }

    public void OnPopUpClosed()
    {
        for (int i = 0; i < itemsHolder.childCount; i++)
        {
			
			if(itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>()!=null){
				itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().CancelLoading();
				itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().enabled=false;
			}
		}
    }

    public void OnRemoveAds()
    {
        for (int i = 0; i < itemsHolder.childCount; i++)
        {
			
			if(itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>()!=null){
				itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().CancelLoading();
				itemsHolder.GetChild(i).gameObject.GetComponent<FacebookNativeAd>().enabled=false;
				itemsHolder.GetChild(i).gameObject.SetActive(false);
			}
        }
    }
}
