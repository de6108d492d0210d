/*
 * Holds randomized ray settings and places the ray under its parent. Shoot picks a color from the
 * given array, a life of 20 to 40, an end scale of 8 to 15 and the start delay. It rotates the ray
 * about z by angle ±4 degrees and shifts it up to 17 units on x from the parent's position.
 */
using UnityEngine;

public class Ray : MonoBehaviour {

	public float life = 0;
	public int startAtTick = 0;
	public float maxLife = 10;
	public float endScale = 80;
	public float scaleFactor = 0.01f;
	public Vector3 tmpScale = new Vector3 (4,0.3f,1);
	public Color tmpColor = new Color ();
	public bool shootParticle = true;

	/// <summary>
	/// Static scratch rotation reused by every instance.
	/// </summary>
	private static Quaternion tmpQuterion = new Quaternion ();

	public void Shoot(Color[] startcolors, int delay, float angle)
	{
		// Random.Range with ints excludes the maximum, so the index stays inside the array.
		tmpColor = startcolors [Random.Range (0, startcolors.Length)];
		shootParticle = true;
		maxLife = Random.Range (20f, 40f);
		startAtTick = delay;
		life = 0;
		GetComponent<Renderer> ().material.color = tmpColor;
		scaleFactor = 0.1f;
		endScale = Random.Range (8f, 15f);
		tmpScale.Set (1,1,1);
		tmpQuterion.eulerAngles = new Vector3 (0, 0, angle + Random.Range (-4f, 4f));
		Transform t = transform;
		// The transform needs a parent.
		Vector3 parentPos = t.parent.position;
		t.rotation = tmpQuterion;
		t.position = new Vector3 (parentPos.x + Random.Range (-17f, 17f), parentPos.y, parentPos.z);
		t.localScale = tmpScale;
	}
}
