// Stand-in for the Lean Touch gesture library: the gestures of this frame's touches and the helpers that apply them.
using UnityEngine;

namespace Lean
{
	public static class LeanTouch
	{
		// Average screen movement of all touches this frame.
		public static Vector2 DragDelta {
			get {
				Vector2 sum = Vector2.zero;
				for (int i = 0; i < Input.touchCount; i++)
					sum += Input.GetTouch (i).deltaPosition;
				return Input.touchCount > 0 ? sum / Input.touchCount : sum;
			}
		}

		// Change this frame of the angle of the line from the first finger to the second, in degrees,
		// positive counter-clockwise on screen.
		public static float TwistDegrees {
			get {
				if (Input.touchCount < 2) return 0;
				Vector2 a = Input.GetTouch (0).position, b = Input.GetTouch (1).position;
				Vector2 pa = a - Input.GetTouch (0).deltaPosition, pb = b - Input.GetTouch (1).deltaPosition;
				return Mathf.DeltaAngle (Angle (pb - pa), Angle (b - a));
			}
		}

		// Distance between the first two fingers now over their distance last frame.
		public static float PinchScale {
			get {
				if (Input.touchCount < 2) return 1;
				Vector2 a = Input.GetTouch (0).position, b = Input.GetTouch (1).position;
				float before = Vector2.Distance (a - Input.GetTouch (0).deltaPosition, b - Input.GetTouch (1).deltaPosition);
				return before > 0 ? Vector2.Distance (a, b) / before : 1;
			}
		}

		static float Angle (Vector2 v) { return Mathf.Atan2 (v.y, v.x) * Mathf.Rad2Deg; }

		// Moves the object so that it keeps its place under the fingers as seen by the camera (the
		// main camera when none is given).
		public static void MoveObject (Transform transform, Vector2 deltaPosition, Camera camera = null)
		{
			if (deltaPosition == Vector2.zero) return;
			if (camera == null) camera = Camera.main;
			Vector3 screen = camera.WorldToScreenPoint (transform.position);
			transform.position = camera.ScreenToWorldPoint (screen + (Vector3)deltaPosition);
		}

		// Turns the object about the camera's view axis (the world z axis when no camera is given).
		public static void RotateObject (Transform transform, float deltaRotation, Camera camera = null)
		{
			Vector3 axis = camera != null ? camera.transform.forward : Vector3.forward;
			transform.rotation = Quaternion.AngleAxis (deltaRotation, axis) * transform.rotation;
		}

		public static void ScaleObject (Transform transform, float scale)
		{
			transform.localScale *= scale;
		}
	}
}
