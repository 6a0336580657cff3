using UnityEngine;

namespace quaraVan
{
	public class GUIScaler : MonoBehaviour
	{
		private const float BASE_WIDTH = 800; // base width in pixels
		private const float BASE_HEIGHT = 480; // base height in pixels
		private float scaleAdjust = 1; // use this to increase/decrease the scale

		void Awake ()
		{
			float ratio = 1f / BASE_HEIGHT; //  generate ratio (for 800x480, 0.0020833)
			// Scale follows screen height only. At 960 pixels high the ratio is 2, so a 20-pixel
			// inset becomes 40.
			float pixelratio = Screen.height * ratio * scaleAdjust; // pixel ratio for this resolution and screensize

			// if its attached to guitexture
			if (this.GetComponent<GUITexture> () != null) {
				GUITexture gt = this.GetComponent<GUITexture> ();
				gt.pixelInset = new Rect (gt.pixelInset.x * pixelratio, gt.pixelInset.y * pixelratio, gt.pixelInset.width * pixelratio, gt.pixelInset.height * pixelratio);

				// if its guitext
			} else if (this.GetComponent<GUIText> () != null) {
				this.GetComponent<GUIText> ().pixelOffset = new Vector2 (this.GetComponent<GUIText> ().pixelOffset.x * pixelratio, this.GetComponent<GUIText> ().pixelOffset.y * pixelratio);
				// The int cast truncates, e.g. size 15 at ratio 1.5 gives 22.
				this.GetComponent<GUIText> ().fontSize = (int)(this.GetComponent<GUIText> ().fontSize * pixelratio);
			}

			// remove this script, because its no longer needed (after editor values are scaled by script)
			Destroy (this);
		} // awake
	}
}
