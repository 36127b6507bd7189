/*
 * Per-piece track data: start and end attach points, turn angle in degrees, and a height-step
 * code.
 */
using UnityEngine;

public class BlockInfo : MonoBehaviour {

	public GameObject StartObject;
	public GameObject EndObject;
	public float Direction;
	public byte UpDown;
}
