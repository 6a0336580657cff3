using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on an item holder of the paint level's panels. Its height fits one grid cell per child
/// plus the spacing between them and a 50-pixel margin, e.g. 4 cells of 100 with 10 spacing give
/// 480. Children added with SetParent keep their world scale, so they are set back to scale one.
/// </summary>
public class DynamicContentSize : MonoBehaviour {

	public void SetSizeAndChildern () {
		GridLayoutGroup grid = GetComponent<GridLayoutGroup> ();
		RectTransform rect = GetComponent<RectTransform> ();
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
			transform.GetChild (i).localScale = Vector3.one;
		rect.sizeDelta = new Vector2 (rect.sizeDelta.x, count * grid.cellSize.y + (count - 1) * grid.spacing.y + 50);
	}
}
