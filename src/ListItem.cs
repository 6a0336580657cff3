using UnityEngine;

/// <summary>
/// Empty behaviour with no fields; attaching it changes nothing.
/// </summary>
public class ListItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
