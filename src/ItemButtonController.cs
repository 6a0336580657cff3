/*
 * Item button that forwards clicks by index to the paint controller and shows a lock icon from
 * global state lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonController : MonoBehaviour {

	public NailPaintController itemController;
	public int index;
	public int type; //0 sticker, 1 pattern, 2 nailpolish, 3 tools
	public bool locked;
	public GameObject lockIcon;
	public Image content;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
		
	}

	public void OnClick(){
		itemController.ItemClickHandler(index);	
	}

	/// <summary>
	/// Locked becomes true if any entry with this index in the list for this type has type above 0.
	/// For example, a sticker entry with index 3 and type 2 locks sticker button 3. Nail polish is
	/// checked only when the scene mode is 1, and tools are never locked.
	/// </summary>
	public void SetItemLockStates(){
		locked = false;
		switch(type){
			case 0:
				for(int i =0; i < NailsGameManager.stickerStates.Count;i++){
					if(NailsGameManager.stickerStates[i].index == index){
						if(NailsGameManager.stickerStates[i].type > 0){
							locked = true;
						}
					}
				}
				break;
			case 1:
				for(int i =0; i < NailsGameManager.patternStates.Count;i++){
					if(NailsGameManager.patternStates[i].index == index){
						if(NailsGameManager.patternStates[i].type > 0){
							locked = true;
						}
					}
				}
				break;
			case 2:
				if(itemController.sceneManager.mode == 1){
					for(int i =0; i < NailsGameManager.nailStates.Count;i++){
						if(NailsGameManager.nailStates[i].index == index){
							if(NailsGameManager.nailStates[i].type > 0){
								locked = true;
							}
						}
					}
				}
				break;
			default:
				locked = false;
				break;
		}
		lockIcon.SetActive(locked);
	}

}
