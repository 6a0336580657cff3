using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One undo entry. The type decides which fields are read: the stroke data for 0, the target and
/// transform for 5.
/// </summary>
public class Step {

	public int type;
	public Vector3 position;
	public Quaternion  rotation;
	public Vector3 scale;
	public Vector3 auxScale;
	public GameObject target;
	public int targetIndex;
	public int brushIndex;
	public int colorIndex;
	public int patternIndex;
	public List<Vector2> drawCoordinates;
}
