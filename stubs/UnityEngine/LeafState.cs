// Stand-in for the Unity engine: resets the leaf parts' global state between host runs and tests. Not Unity: plain code that lets the game's scripts run in a console host.
namespace UnityEngine {
	internal static class LeafState {
		internal static void Reset () {
			PlayerPrefs.Reload ();
			Random.Reseed ();
			AndroidJavaObject.Calls.Clear ();
			AndroidJavaObject.storeLoaded = false;
			RenderTexture.active = null;
			Texture2D.ResetBuiltins ();
		}
	}
}
