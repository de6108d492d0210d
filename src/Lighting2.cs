/*
 * Draws a branching bolt with pooled LineRenderers. MakeLineMiddleDisp subdivides a main segment
 * by midpoint displacement and adds half-width side branches on some passes, then assigns each
 * final segment to one pool line. Start builds the pool once and calls DEBUG every 0.1 s, which
 * sweeps the end point around the origin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Lighting2 : MonoBehaviour
{
	private const float zLight = -400f;

	public GameObject linePrefab;
	private LineRenderer[] linesPool;

	public static float lineH = 7f;

	public static int generation = 4;

	public static int linePoolSize = 36;

	private List<Segment> segmentList = new List<Segment> ();
	private List<Segment> segmentListNext = new List<Segment> ();
	private List<Segment> tmpList;

	public void MakeLineMiddleDisp (Vector3 v1, Vector3 v2)
	{
		InitLightMesh ();
		segmentList.Clear ();
		segmentListNext.Clear ();

		Vector3 lineLength = v2 - v1;
		// One displacement scale is shared by each pass and halved after it, starting at half the
		// line length.
		float offset = lineLength.magnitude / 2;
		lineLength.Normalize ();

		segmentList.Add (new Segment (v1, v2, lineH, true));
		for (int i = 0; i < generation; i++) {
			foreach (Segment s in segmentList) {
				// add new node
				Vector3 mls = new Vector3 ((s.end.x + s.start.x) / 2, 
					              (s.end.y + s.start.y) / 2, zLight);

				// add normal value - don't change zdim +- length
				Vector2 normal = new Vector2 (-(s.end.y - s.start.y), (s.end.x - s.start.x));
				normal.Normalize ();
				mls.x += normal.x * UnityEngine.Random.Range (-.5f, .5f) * offset;
				mls.y += normal.y * UnityEngine.Random.Range (-.5f, .5f) * offset;

				segmentListNext.Add (new Segment (s.start, mls, s.size, s.isMain));
				segmentListNext.Add (new Segment (mls, s.end, s.size, s.isMain));

				// Passes 0 and 3 add a branch from each midpoint. Each branch extends along the
				// original direction by 1.1*offset with integer jitter from -15 to 14. For
				// generation 4 the segment count goes 1, 3, 6, 12, 36, which fills linePoolSize.
				if (i % 3 == 0) {
					Vector3 uns = new Vector3 (mls.x, mls.y, mls.z);
					uns += lineLength * offset * 1.1f;
					uns.x += UnityEngine.Random.Range (-15, 15);
					uns.y += UnityEngine.Random.Range (-15, 15);
					segmentListNext.Add (new Segment (mls, uns, s.size * .5f, false));
				}
			}
			segmentList.Clear ();
			tmpList = segmentList;
			segmentList = segmentListNext;
			segmentListNext = tmpList;
			offset /= 2;
		}
		int count = 0;
		// One pool line per segment, so the segment count must not exceed the pool.
		foreach (Segment s in segmentList) {
			linesPool [count].SetPosition (0, s.start);
			linesPool [count].SetPosition (1, s.end);
			linesPool [count].SetWidth (s.size, s.size);
			count++;
		}
	}

	public void InitLightMesh ()
	{
		// The pool is built once and its lines are parented to this object's parent.
		if (linesPool == null) {
			linesPool = new LineRenderer[linePoolSize];
			for (int i = 0; i < linePoolSize; i++) {
				GameObject o = Instantiate (linePrefab);
				o.transform.SetParent (transform.parent);
				linesPool [i] = o.GetComponent<LineRenderer> ();
				linesPool [i].SetWidth (lineH, lineH);
			}
		}
	}

	float tmpAngle;
	float tmpR = 500;

	/// <summary>
	/// A π/20 step makes 40 calls per full turn at radius 500.
	/// </summary>
	void DEBUG ()
	{
		float xnew = tmpR * Mathf.Cos (tmpAngle);
		float ynew = tmpR * Mathf.Sin (tmpAngle);

		MakeLineMiddleDisp (new Vector3 (0, 0, zLight), new Vector3 (xnew, ynew, zLight));
		tmpAngle += Mathf.PI / 20;
	}

	// Use this for initialization
	void Start ()
	{
		InitLightMesh ();
		InvokeRepeating ("DEBUG", .1f, .1f);
	}

	public class Segment
	{
		public Segment (Vector3 _start, Vector3 _end, float _size, bool _isMain)
		{
			start = _start;
			end = _end;
			size = _size;
			isMain = _isMain;
		}

		public Vector3 start;
		public Vector3 end;
		public float size;
		public bool isMain;
	}
}
