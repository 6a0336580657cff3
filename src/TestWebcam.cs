/*
 * Shows the default webcam feed on this object's mesh material, with public methods to play, stop,
 * or stop and reload the current level. Start asks for webcam permission and creates tex, which
 * every other method reads.
 */
using UnityEngine;

public class TestWebcam : MonoBehaviour {

    public WebCamTexture tex;
	
    void Awake()
    {
        Resources.UnloadUnusedAssets();
    }
	
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start () {
        Application.RequestUserAuthorization(UserAuthorization.WebCam);
        tex = new WebCamTexture();
    }

    /// <summary>
    /// Play always ends with tex assigned to the material and playing; if the camera is already
    /// running it stops first, so a second call acts as a restart.
    /// </summary>
    public void Play()
    {
        if (!tex.isPlaying) {
            gameObject.GetComponent<MeshRenderer>().material.mainTexture = tex;
            tex.Play();
        } else {
            tex.Stop();
            gameObject.GetComponent<MeshRenderer>().material.mainTexture = tex;
            tex.Play();
        }
    }

    public void Stop()
    {
        if (tex.isPlaying)
            tex.Stop();
    }

    public void Reload()
    {
        if (tex.isPlaying)
            tex.Stop();
        Application.LoadLevel(Application.loadedLevelName);
    }
}
