using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.IO;

public class TakeScreenShotAndSave : MonoBehaviour {

    private string screenshotsPath;
    private string albumPath;
    public string directoryName;
    public string lastImageName;
    public string fileName;
    public Image screenShotImage;
    public GameObject CameraScreenshotPopUp;
    public GameObject[] buttons;
    public bool wpSavedPicture;
    private Sprite lastShot;

    void Awake()
    {
        
        screenshotsPath = Application.persistentDataPath + "/" + directoryName;
        albumPath = ReturnGalleryFolder();
        if (albumPath != string.Empty)
            albumPath += "/" + directoryName;
        if (!Directory.Exists(screenshotsPath))
        {
            Directory.CreateDirectory(screenshotsPath);
        }
        if (albumPath != string.Empty && !Directory.Exists(albumPath))
        {
            Directory.CreateDirectory(albumPath);
        }
        screenshotsPath += "/";
        if (albumPath != string.Empty)
            albumPath += "/";
        wpSavedPicture = false;

    }

    public void HideShootingMenu() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].GetComponent<Image>().enabled = false;
        }
    }

    public void ShowShootingMenu()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<Image>().enabled = true;
        }
    }

    public void TakeShot()
    {
        StartCoroutine(TakeScreenShot());
    }

    public static string ReturnGalleryFolder()
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                using (AndroidJavaClass unityUtils = new AndroidJavaClass("com.zenvirix.androidutils.Utils"))
                {
                    if (unityUtils != null)
                    {
                        AndroidJavaObject utils = unityUtils.CallStatic<AndroidJavaObject>("CreateInstance");
                        utils.Call("setContext", currentActivity);
                        return utils.Call<string>("returnGalleryFolder");
                    }
                }
            }
        }
#endif
        return string.Empty;
    }

    public static void RefreshGalleryFolder(string path) {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject currentActivity;
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            }

            using (AndroidJavaClass unityUtils = new AndroidJavaClass("com.zenvirix.androidutils.Utils"))
            {
                if (unityUtils != null)
                {

                    AndroidJavaObject utils = unityUtils.CallStatic<AndroidJavaObject>("CreateInstance");
                    utils.Call("setContext", currentActivity);

                    currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                   {
                       utils.Call("RefreshGallery",path);
                       
                   }));

                }
            }
        }
# endif
    }


    
    public IEnumerator TakeScreenShot()
    {
        HideShootingMenu();
        FakeLoading.Instance.SetShowFakeLoading();
        yield return new WaitForSeconds(0.2f);
        string time = DateTime.Now.ToLongTimeString().Split(' ')[0];
        string time2 = String.Join("-", time.Split(':'));
        string date = DateTime.Now.ToShortDateString().Split(' ')[0];
        string date2 = String.Join("-", date.Split('/'));
        string dateTime = date2 + " " + time2;
        Texture2D texture = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.RGB24, false);
        yield return new WaitForEndOfFrame();
        texture.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
        texture.Apply(false,false);
        Sprite sp = Sprite.Create(texture, new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), new Vector2(0.5f, 0.5f), (float)UnityEngine.Screen.height / UnityEngine.Screen.width);
        float coef = UnityEngine.Screen.width / 360f;
        screenShotImage.rectTransform.sizeDelta = new Vector2(360, UnityEngine.Screen.height / coef);
        screenShotImage.sprite = sp;
        // The previous shot's sprite and texture are no longer shown, so they are freed.
        if (lastShot != null)
        {
            Destroy(lastShot.texture);
            Destroy(lastShot);
        }
        lastShot = sp;
        byte[] bytes = texture.EncodeToPNG();
        fileName = "DressUp " + dateTime + ".png";
        File.WriteAllBytes(screenshotsPath + fileName, bytes);
        lastImageName = screenshotsPath + fileName;
        yield return new WaitForSeconds(0.2f);
        ShowShootingMenu();
        OpenCameraScreenshotPopUp();
    }

    public void SaveScreenShot() {
        if (this.gameObject.activeInHierarchy)
        {
            if (albumPath != string.Empty)
            {
                try {
                    File.Copy(lastImageName, albumPath + fileName);
                } catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }
                
            RefreshGalleryFolder(albumPath + fileName);
        }
    }

    public void DeleteScreenShot() {
        if (File.Exists(lastImageName)) {
            File.Delete(lastImageName);
        }
    }


    public IEnumerator ShowSelectedCharacter()
    {
        yield return new WaitForSeconds(1f);
    }

    public void OpenCameraScreenshotPopUp() {
        CameraScreenshotPopUp.SetActive(true);
    }
}
