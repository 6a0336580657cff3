using UnityEngine;

/// <summary>
/// Empty component. Attaching it changes no behaviour.
/// </summary>
public class NativeAdHelper : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
