/*
 * Holds one nail's saved paint texture, shape and material indexes, and its stickers' transforms
 * and indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class NailConfiguration  {
	public Texture2D paintTexture;
	public int shapeIndex;
	public int materialIndex;
	public List<Transform> stickers;
	public List<Vector3> stickerPositions;
	public List<Vector3> stickerScales;
	public List<Quaternion> stickerRotations;
	public List<int> stickerIndexes;
}
