/*
 * Drives a UI panel's open state through its Animator's "IsOpen" bool, stretches the panel to its
 * anchors on Awake, and can deactivate itself or another active object found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    private Animator _animtor;

    /// <summary>
    /// Check if a menu is open
    /// </summary>
    public bool IsOpen
    {
        get
        {
            // Without an Animator, the menu reads as closed and setting the value does nothing.
            if (_animtor != null)
                return _animtor.GetBool("IsOpen");
            else
                return false;
        }

        set
        {
            if (_animtor != null)
                _animtor.SetBool("IsOpen", value);
        }
    }

    /// <summary>
    /// Retrieve animator component, and set the rect-transform to zero
    /// </summary>
    public void Awake()
    {
        _animtor = this.GetComponent<Animator>();
        RectTransform rect = this.GetComponent<RectTransform>();
        // Zero offsets make the rect's edges sit exactly on its anchors.
        rect.offsetMax = rect.offsetMin = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        this.gameObject.SetActive(false);
    }

    public void DisableObject(string gameObjectName)
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go != null)
        {
            if (go.activeSelf == true)
            {
                go.SetActive(false);
            }
        }
    }
}
