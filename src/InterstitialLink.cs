using UnityEngine;

public class InterstitialLink : MonoBehaviour {

	public string appLink;
	public Texture startInterstitial;
	public Texture exitInterstitial;
	public string startInterstitialLink;
	public string exitInterstitialLink;
	public void GetApp()
	{
		string uri = string.Empty;
		string[] linkParts = appLink.Split('?');
		if (linkParts.Length > 1) {
			uri = "market://details?"+linkParts[1];
		}
		Debug.Log(uri);
		if (!string.IsNullOrEmpty(uri)) {
			Application.OpenURL(uri);
		}
		else
		{
			Application.OpenURL(appLink);
		}
	}
}
