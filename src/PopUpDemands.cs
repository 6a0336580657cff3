/*
 * Shows the selected customer's demands as up to three icons: a nail shape, a sticker and a
 * pattern. Each icon is hidden when its demand is -1. Start finds the customer whose index matches
 * the one at sceneManager.selectedCustomer and takes each icon's sprite from NailsGameManager's
 * lists. It then counts the shown icons and moves them around the second icon's original position.
 * Close plays sounds, sets the paint controller's cantInteract flag, hides the popup and puts its
 * animator on Idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpDemands : MonoBehaviour {
    public GameObject demandIcon1;
    public GameObject demandIcon2;
    public GameObject demandIcon3;
    SceneManager sceneManager;
	void Awake(){
		// Awake runs before Start, so sceneManager is ready when Start reads selectedCustomer; it
		// needs a scene object named exactly "SceneManager".
		sceneManager = GameObject.Find ("SceneManager").GetComponent<SceneManager> ();
	}
    void Start()
    {
        // Customers are matched by their index field, not by list position, and the break below
        // stops at the first match.
        for (int i = 0; i < NailsGameManager.customers.Count; i++)
        {
            if (NailsGameManager.customers[i].index == NailsGameManager.customers[sceneManager .selectedCustomer ].index)
            {
                // Everything starts hidden and each branch re-enables only what is demanded. The
                // shape icon is toggled and positioned through its parent, so its parent counts in
                // its layout.
                demandIcon1.transform.parent.gameObject.SetActive(false);
                demandIcon1.SetActive(false);
                demandIcon2.SetActive(false);
                demandIcon3.SetActive(false);
                // Starts at 3 and drops by one per -1 demand, so it ends as the number of icons
                // shown.
                int quantity = 3;
                if (NailsGameManager.customers[i].demands[0] != -1)
                {
                    demandIcon1.transform.parent.gameObject.SetActive(true);
                    demandIcon1.SetActive(true);
                    demandIcon1.GetComponent<Image>().overrideSprite = NailsGameManager.instance.nailShapes[NailsGameManager.customers[i].demands[0]];
                }
                else {
                    demandIcon1.transform.parent.gameObject.SetActive(false);
                    demandIcon1.SetActive(false);
                    quantity--;
                }

                if (NailsGameManager.customers[i].demands[1] != -1) {
                    demandIcon2.SetActive(true);
                    demandIcon2.GetComponent<Image>().overrideSprite = NailsGameManager.instance.stickers[NailsGameManager.customers[i].demands[1]];
                }
                else{
                    demandIcon2.SetActive(false);
                    quantity--;
                }
                if (NailsGameManager.customers[i].demands[2] != -1) {
                    demandIcon3.SetActive(true);
                    demandIcon3.GetComponent<Image>().overrideSprite = NailsGameManager.instance.patterns[NailsGameManager.customers[i].demands[2]];
                }
                else { 
                    demandIcon3.SetActive(false);
                    quantity--;
                }

                // Slots sit 90 units either side of the second icon's current x, with y forced to
                // 0; with icon2 at x=40 they are -50 and 130.
                Vector2 leftSide = new Vector2(demandIcon2.GetComponent<RectTransform>().anchoredPosition.x - 90, 0);
                Vector2 rightSide = new Vector2(demandIcon2.GetComponent<RectTransform>().anchoredPosition.x + 90, 0);
                // With 3 icons the authored layout stays; with 2 they take the left and right
                // slots; with 1 the remaining icon moves onto the second icon's spot, and if that
                // icon is the second one nothing moves. activeInHierarchy is used, so the shape
                // icon counts only while its parent is active.
                switch (quantity)
                {
                    case 2:
                        if (demandIcon1.activeInHierarchy && demandIcon2.activeInHierarchy)
                        {
                            // The sticker takes the left slot and the shape icon's parent the
                            // right one.
                            demandIcon2.GetComponent<RectTransform>().anchoredPosition = leftSide;
                            demandIcon1.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = rightSide;
                        }
                        else if (demandIcon1.activeInHierarchy && demandIcon3.activeInHierarchy)
                        {
                            demandIcon3.GetComponent<RectTransform>().anchoredPosition = leftSide;
                            demandIcon1.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = rightSide;
                        }
                        else if (demandIcon2.activeInHierarchy && demandIcon3.activeInHierarchy)
                        {
                            demandIcon2.GetComponent<RectTransform>().anchoredPosition = rightSide;
                            demandIcon3.GetComponent<RectTransform>().anchoredPosition = leftSide;
                        }
                        break;
                    case 1:
                        if (demandIcon1.activeInHierarchy)
                        {
                            demandIcon1.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = demandIcon2.GetComponent<RectTransform>().anchoredPosition;
                        }
                        if (demandIcon3.activeInHierarchy)
                        {
                            demandIcon3.GetComponent<RectTransform>().anchoredPosition = demandIcon2.GetComponent<RectTransform>().anchoredPosition;
                        }
                        break;
                }
                break;
            }
        }
    }
    public void Close() {
		SoundManager.Instance.Play_ButtonClick ();
        SoundManager.Instance.Play_PopUpClose();
        // StickerController accepts a press and applies gestures only while this flag is true.
        sceneManager.nailPaintController.cantInteract = true;
		gameObject.SetActive (false);
		gameObject.GetComponent<Animator> ().Play ("Idle");
	}
}
