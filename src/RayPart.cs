/*
 * Holds the per-ray state that RayFollower sets in SpawnRay and advances in Update.
 */
using UnityEngine;

public class RayPart : MonoBehaviour {

	public float angle = 0;
	public float scale = 0;
	public float rayDelay = 0;
	public float rayLife = 0;
	public float raySpeedMul = 0;
	public float colorGlowMul = 1.0f;
}
