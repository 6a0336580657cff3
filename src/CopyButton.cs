/*
 * Toggles copy mode on each click. It plays the click sound and flips isInCopyState. Entering the
 * mode clears sceneManager.selectedFinger to -1 and sets state 1; leaving sets state 0. Each
 * branch plays its own Animator state.
 */
using UnityEngine;

public class CopyButton : MonoBehaviour
{
    public SceneManager sceneManager;
    public bool isInCopyState;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }


    public void ButtonClick()
    {
		SoundManager.Instance.Play_ButtonClick ();
        isInCopyState = !isInCopyState;

        if (isInCopyState)
        {
            sceneManager.selectedFinger = -1;
            sceneManager.state = 1;
            gameObject.GetComponent<Animator>().Play("CopyButtonSelected");
        }
        else
        {
            sceneManager.state = 0;
            gameObject.GetComponent<Animator>().Play("Idle");
        }
    }

}
