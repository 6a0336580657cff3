namespace quaraVan
{
	using UnityEngine;

	public class ObjectRotator : MonoBehaviour 
	{
		// rotation speed, good values for visible spin in games from 3-15
		public float rotateSpeed = 10f; 
	
		void Update () 
		{
			// Degrees per second about Y. deltaTime keeps the speed independent of frame rate.
			transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
		} // update
	
	}
}
