/*
 * Builds the in-app purchase menu from the store's static status fields and reacts to purchase
 * taps. Start runs inAppSetup once, which greys out and disables each offer whose status is 0, the
 * value treated throughout as already owned, and otherwise fills in the store price text when
 * buying is possible. Each buy button starts a purchase and then a WaitForTransaction coroutine,
 * which waits until the store stops working, re-reads the status and unlocks content, hides ads
 * and greys out the matching buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InAppMenu : MonoBehaviour
{

    public Button removeAds;
    public Button unlockAll;
    public Button specialOffer;
    public Button costumizeSalon;
    public Button restore;

    /// <summary>
    /// Price labels keep their scene text unless canBuyInApp is true when inAppSetup runs.
    /// </summary>
    public Text priceRemoveAds;
    public Text priceUnlockAll;
    public Text priceSpecialOffer;
    public Text priceCotumizeSalon;
    public Text restoreText;

    public Text textRemoveAds;
    public Text textUnlockAll;
    public Text textSpecialOffer;
    public Text textCotumizeSalon;
    #region Mono

    void Start()
    {
        inAppSetup();
    }
    #endregion

    #region Public Functions

    public void RemoveAds()
    {

        SoundManager.Instance.Play_ButtonClick();

        // The remove-ads purchase is still offered while the special offer is unbought, so with
        // removeAdsStatus 0 and specialOfferStatus 1 the tap still calls BuyInApp.
        if (ZenvirixAndroidInApps.removeAdsStatus != 0 || ZenvirixAndroidInApps.specialOfferStatus != 0)
        {

            ZenvirixAndroidInApps.Instance.BuyInApp("remove_ads");

            // The index tells WaitForTransaction which branch to check: 0 remove ads, 1 unlock
            // all, 2 special offer, 3 customized salon.
            StartCoroutine(WaitForTransaction(0));

        }
    }

    public void UnlockAll()
    {

        SoundManager.Instance.Play_ButtonClick();

        // Like RemoveAds, this stays buyable while the special offer is unbought, even if unlock
        // all is already owned.
        if (ZenvirixAndroidInApps.unlockAllStatus != 0 || ZenvirixAndroidInApps.specialOfferStatus != 0)
        {

            ZenvirixAndroidInApps.Instance.BuyInApp("unlock_all_items");

            StartCoroutine(WaitForTransaction(1));

        }

    }

    public void SpecialOffer()
    {

        SoundManager.Instance.Play_ButtonClick();

        if (ZenvirixAndroidInApps.specialOfferStatus != 0)
        {

            ZenvirixAndroidInApps.Instance.BuyInApp("special_offer");

            StartCoroutine(WaitForTransaction(2));

        }

    }

    public void CustomizeSalon()
    {

        SoundManager.Instance.Play_ButtonClick();

        if (ZenvirixAndroidInApps.costumizedSalonStatus != 0)
        {

            ZenvirixAndroidInApps.Instance.BuyInApp("customized_salon");

            StartCoroutine(WaitForTransaction(3));

        }

    }

    public void Restore()
    {

        SoundManager.Instance.Play_ButtonClick();

        // Restore starts no WaitForTransaction, so the buttons on this menu are not refreshed
        // after it returns.
        ZenvirixAndroidInApps.Instance.Restore();

    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Each offer is checked on its own, then the special offer block can override the remove-ads
    /// and unlock-all results.
    /// </summary>
    public void inAppSetup(){

        if (ZenvirixAndroidInApps.removeAdsStatus == 0)
        {

            removeAds.interactable = false;

            priceRemoveAds.color = Color.gray;
            textRemoveAds.color = Color.gray;

            // Owning remove ads sets the game-wide flag here as well as after a purchase, so ads
            // stay off on later loads.
            NailsGameManager.removeAds = true;

        }
        else if (ZenvirixAndroidInApps.canBuyInApp)
        {

            priceRemoveAds.text = ZenvirixAndroidInApps.removeAdsPrice;

        }

        if (ZenvirixAndroidInApps.costumizedSalonStatus == 0)
        {

            costumizeSalon.interactable = false;

            priceCotumizeSalon.color = Color.gray;
            textCotumizeSalon.color = Color.gray;

        }
        else if (ZenvirixAndroidInApps.canBuyInApp)
        {

            priceCotumizeSalon.text = ZenvirixAndroidInApps.costumizedSalonPrice;

        }

        if (ZenvirixAndroidInApps.unlockAllStatus == 0)
        {

            unlockAll.interactable = false;

            priceUnlockAll.color = Color.gray;
            textUnlockAll.color = Color.gray;

        }
        else if (ZenvirixAndroidInApps.canBuyInApp)
        {

            priceUnlockAll.text = ZenvirixAndroidInApps.unlockAllPrice;

        }

        // When the special offer is owned, remove ads and unlock all are disabled too; with
        // specialOfferStatus 0 and removeAdsStatus 1 the remove-ads button is still greyed and ads
        // are switched off.
        if (ZenvirixAndroidInApps.specialOfferStatus == 0 || (ZenvirixAndroidInApps.removeAdsStatus == 0 &&
            ZenvirixAndroidInApps.unlockAllStatus == 0))
        {

            specialOffer.interactable = false;
            unlockAll.interactable = false;
            removeAds.interactable = false;

            priceSpecialOffer.color = Color.gray;

            priceUnlockAll.color = Color.gray;

            priceRemoveAds.color = Color.gray;

            textRemoveAds.color = Color.gray;
            textUnlockAll.color = Color.gray;
            textSpecialOffer.color = Color.gray;

            NailsGameManager.removeAds = true;

        }
        else if (ZenvirixAndroidInApps.canBuyInApp)
        {

            priceSpecialOffer.text = ZenvirixAndroidInApps.specialOfferPrice;

        }

    }

    #endregion

    #region Co-routines (behaviours that executes in a specific way)

    /// <summary>
    /// Polls doingWork every 0.1 seconds, then runs the one branch for callerIndex only if that
    /// product's status has become 0; if it has not, no branch changes the menu.
    /// </summary>
    IEnumerator WaitForTransaction(int callerIndex)
    {

        while (ZenvirixAndroidInApps.Instance.doingWork)
        {
            yield return new WaitForSeconds(0.1f);
        }

        int numofInApps = 0;

        // Ads are hidden at once through the CMS banner and sticky-ad calls, not only through the
        // saved flag.
        if (callerIndex == 0 && ZenvirixAndroidInApps.removeAdsStatus == 0)
        {
            SoundManager.Instance.Play_UnlockedItems();
            numofInApps++;

            NailsGameManager.removeAds = true;

            ZenvirixCMS.Instance.HideBanner();

            ZenvirixCMS.Instance.HideStickeeAds(5);

            removeAds.interactable = false;

            priceRemoveAds.color = Color.gray;
            textRemoveAds.color = Color.gray;
        }

        if (callerIndex == 1 && ZenvirixAndroidInApps.unlockAllStatus == 0)
        {
            SoundManager.Instance.Play_UnlockedItems();
            // Every sticker, pattern and nail entry whose type is not 2 is set to type 0; entries
            // of type 2 keep their type.
            for (int j = 0; j < NailsGameManager.stickerStates.Count; j++)
            {
                if (NailsGameManager.stickerStates[j].type != 2)
                {
                    NailsGameManager.stickerStates[j].type = 0;
                }
            }

            for (int j = 0; j < NailsGameManager.patternStates.Count; j++)
            {
                if (NailsGameManager.patternStates[j].type != 2)
                {
                    NailsGameManager.patternStates[j].type = 0;
                }
            }

            for (int j = 0; j < NailsGameManager.nailStates.Count; j++)
            {
                if (NailsGameManager.nailStates[j].type != 2)
                {
                    NailsGameManager.nailStates[j].type = 0;
                }
            }

            // Saving right after the loops writes the changed item types.
            NailsGameManager.SaveProgress();

            numofInApps++;

            unlockAll.interactable = false;
            unlockAll.interactable = false;

            priceUnlockAll.color = Color.gray;
            textUnlockAll.color = Color.gray;
        }

        // The special offer combines both other products, so it repeats the unlock loops and the
        // ad hiding and then greys out all three offers.
        if (callerIndex == 2 && ZenvirixAndroidInApps.specialOfferStatus == 0)
        {
            SoundManager.Instance.Play_UnlockedItems();

            for (int j = 0; j < NailsGameManager.stickerStates.Count; j++)
            {
                if (NailsGameManager.stickerStates[j].type != 2)
                {
                    NailsGameManager.stickerStates[j].type = 0;
                }
            }

            for (int j = 0; j < NailsGameManager.patternStates.Count; j++)
            {
                if (NailsGameManager.patternStates[j].type != 2)
                {
                    NailsGameManager.patternStates[j].type = 0;
                }
            }


            for (int j = 0; j < NailsGameManager.nailStates.Count; j++)
            {
                if (NailsGameManager.nailStates[j].type != 2)
                {
                    NailsGameManager.nailStates[j].type = 0;
                }
            }

            // The ad flag is set before saving, so the following SaveProgress call runs with ads
            // already marked as removed.
            NailsGameManager.removeAds = true;

            ZenvirixCMS.Instance.HideBanner();

            ZenvirixCMS.Instance.HideStickeeAds(5);
            
            NailsGameManager.SaveProgress();

            numofInApps++;

            specialOffer.interactable = false;
            removeAds.interactable = false;
            unlockAll.interactable = false;

            specialOffer.interactable = false;
            unlockAll.interactable = false;
            removeAds.interactable = false;

            priceSpecialOffer.color = Color.gray;

            priceUnlockAll.color = Color.gray;

            priceRemoveAds.color = Color.gray;

            textRemoveAds.color = Color.gray;
            textUnlockAll.color = Color.gray;
            textSpecialOffer.color = Color.gray;
        }


        // The customized salon branch only updates its own button and unlocks no items here.
        if (callerIndex == 3 && ZenvirixAndroidInApps.costumizedSalonStatus == 0)
        {
            SoundManager.Instance.Play_UnlockedItems();

            numofInApps++;

            costumizeSalon.interactable = false;
            costumizeSalon.interactable = false;

            priceCotumizeSalon.color = Color.gray;
            textCotumizeSalon.color = Color.gray;
        }

        // Runs for every caller: once remove ads and unlock all are both owned, the special offer
        // can no longer be bought.
        if (ZenvirixAndroidInApps.removeAdsStatus == 0 && ZenvirixAndroidInApps.unlockAllStatus == 0)
        {

            specialOffer.interactable = false;

            specialOffer.interactable = false;

            priceSpecialOffer.color = Color.gray;
            textSpecialOffer.color = Color.gray;

        }
		
		if(numofInApps > 0){
		}

        // Progress is saved even when no branch ran, so a failed or cancelled purchase still
        // triggers a save.
        NailsGameManager.SaveProgress();

    }

    #endregion

}
