// Stand-in for the hidden-object game kit's controller (MiniGame_3's "GCEasy" object): the pause flag and the value SetW sends.
using UnityEngine;

public class HOGGameController : MonoBehaviour
{
	public bool isPaused;
	public int w;

	public void SetW (int w) { this.w = w; }
}
