using UnityEngine;

using UnityEngine.UI;

public class PalleteButton : MonoBehaviour {
	/// <summary>
	/// Must be assigned in the Inspector, or OnClick throws a NullReferenceException.
	/// </summary>
	public NailPaintController paletteController;
	public int index;
	public int type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick()
	{
		// Only index is passed; type is never read here, so the controller cannot see it.
		paletteController.ItemClickHandler(index);
	}
}
