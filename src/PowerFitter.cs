/*
 * Each OnGUI call, editor included, scales this object uniformly by the screen aspect ratio times
 * defScaleValue, divided by the canvas rect height, rect width and x scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PowerFitter : MonoBehaviour {
	
	public GameObject canvas;
	public float defScaleValue = 10000;

	void OnGUI ()
	{	
		float ScreenW = Screen.width;
		float ScreenH = Screen.height;
		transform.localScale = ((ScreenW / ScreenH) * defScaleValue * Vector3.one * 1 / canvas.GetComponent<RectTransform>().rect.height) * 1/canvas.GetComponent<RectTransform>().rect.width * 1 / canvas.transform.localScale.x ;
	}
}
