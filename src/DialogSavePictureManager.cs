/*
 * Holds dialog state and result flags that outside callers set, and writes a texture to a file
 * path as PNG bytes.
 */
using UnityEngine;

public class DialogSavePictureManager : MonoBehaviour {

	public bool dialogState = false;
	public bool dialogResult = false;

	void Awake()
	{
	}
	
	void Start () 
	{
	
	}

	void Update () {
	
	}


	public void SetDialogResult(bool result)
	{
		dialogResult = result;
	}

	public void SetDialogState(bool state)
	{
		dialogState = state;
	}

	public void SavePicture(Texture2D texture, string path)
	{
		// WriteAllBytes overwrites any existing file at the path.
		System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
	}
}
