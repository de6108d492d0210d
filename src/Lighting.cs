/*
 * Draws a lightning bolt as a single dynamic mesh and reveals it gradually over several frames.
 * Each MakeLineMiddleDisp calls PrepareToDisplace and fills segmentList. It then splits the
 * segments generation times, swapping segmentList with segmentListNext each pass, copies each
 * segment start into lightPoint, and calls UpdateLine to place eight vertices per consecutive
 * point pair. Update then calls AtachColor, which turns (int)(lineStep*timeScale) segments from
 * hidden to shown each frame while raising the material's _AlphaLimit. After the reveal the glow
 * is zeroed and isEndLight is set once duration falls below -3*maxDuration. lightPoint and the
 * mesh are built only on the first InitLightMesh call, sized 2^generation; later calls only
 * re-hide colors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// FULL MESH VERSION
// 2017.2.18


public class Lighting : MonoBehaviour
{
	/// <summary>
	/// Four vertices around each end point of a segment; together they form three quads.
	/// </summary>
	private const int vertexPerLine = 8;
	/// <summary>
	/// Three quads of two triangles each, three indices per triangle.
	/// </summary>
	private const int trianglesPerLine = 6 * 3;
	private const float zLight = -400f;

	/// <summary>
	/// UpdateLine offsets vertices by ±lineW on x and ±lineH on y before rotating them, so lineW
	/// runs along the segment and lineH across it. For a horizontal segment each end block is 10
	/// wide and 40 tall.
	/// </summary>
	public static float lineW = 5f;
	public static float lineH = 20f;

	/// <summary>
	/// Subdivision passes. PrepareToDisplace turns this into 2^generation points, e.g. 5 gives 32
	/// points and 31 drawn segments.
	/// </summary>
	public static int generation = 5;

	/// <summary>
	/// Overwritten with 2^generation in PrepareToDisplace before each use.
	/// </summary>
	public static int linePoolSize = 40;

	public static Color lightColor = new Color (0, 0.7529412f, 1f, 1f);

	private Vector3[] lightVert;
	private Vector2[] lightUV;
	public static Color meshHideColor = new Color (0f, 0f, 0f, 0f);
	public static Color meshHalfColor = new Color (.5f, .5f, .5f, .5f);
	public static Color meshShowColor = new Color (1f, 1f, 1f, 1f);
	private Color[] lightColors;
	private int[] lightTriangles;

	private MeshFilter meshFilter;
	private Mesh mesh;

	private bool isShoot = false;
	private bool isEndLight = false;

	/// <summary>
	/// Bolt polyline. Its length fixes every mesh array size, and it is allocated only when the
	/// mesh is first built.
	/// </summary>
	private Vector2[] lightPoint;

	// HDR color
	private Color glowColor = new Color (1f, 1f, 1f, 1f);
	float alphaGlow = 1f;
	public static float maxDuration = 0.2f;
	private Material cacheMaterial;

	/// <summary>
	/// segmentList and segmentListNext are double buffers. Each subdivision pass swaps them through
	/// tmpList instead of allocating new lists.
	/// </summary>
	private List<Segment> segmentList = new List<Segment> ();
	private List<Segment> segmentListNext = new List<Segment> ();
	private List<Segment> tmpList;
	/// <summary>
	/// Point the reveal has reached, read through GetEndPoint.
	/// </summary>
	private Vector2 endPoint = new Vector2 ();

	private float duration = 0;

	/// <summary>
	/// Index of the first segment still hidden.
	/// </summary>
	private int colorStep = 0;
	/// <summary>
	/// Time.timeScale captured at PrepareToDisplace. With lineStep 4 and timeScale 0.5, two
	/// segments are revealed per frame.
	/// </summary>
	private float timeScale = 1f;
	private int lineStep = 4;

	// Use this for initialization
	void Start ()
	{
		cacheMaterial = GetComponent<Renderer> ().material;
	}
	// Update is called once per frame
	void Update ()
	{
		// AtachColor reads lightPoint[colorStep + step], so the reveal stops one step early. With
		// 32 points, colorStep 28 and step 4, 32 >= 32 ends it. While lightPoint is null nothing
		// has been drawn yet.
		if (lightPoint == null || colorStep + (int)(lineStep * timeScale) >= lightPoint.Length) {
			isShoot = false;
			isEndLight = false;
		}
		if (isShoot) {
			duration += Time.deltaTime;
			// Mathf.Lerp clamps t, so alphaGlow reaches 10 once duration passes maxDuration.
			alphaGlow = Mathf.Lerp (alphaGlow, 10f, duration / maxDuration);
			cacheMaterial.SetFloat ("_AlphaLimit", alphaGlow);
			cacheMaterial.SetColor ("_GlowColor", glowColor);
			if (!AtachColor ()) {
				isShoot = false;
			}
		} else {
			// After the reveal, duration counts down from wherever it stopped. With maxDuration
			// 0.2 the glow is held at zero until duration drops below -0.6.
			if (duration > -3*maxDuration) {
				duration -= Time.deltaTime;
				alphaGlow = 0;
				glowColor *= 0f;
				// GetCacheMaterial fetches the renderer material itself if Start has not cached
				// it.
				GetCacheMaterial ().SetFloat ("_AlphaLimit", alphaGlow);
				GetCacheMaterial ().SetColor ("_GlowColor", glowColor);
			} else {
				isEndLight = true;
			}
		}
	}

	/// <summary>
	/// Writes meshShowColor to the eight colors of each newly revealed segment, starting at
	/// colorStep*8. It then advances colorStep, moves endPoint to the new point and pushes the
	/// colors to the mesh. With 248 colors, colorStep 24 and step 4, it writes 192 to 223 and
	/// returns true because 224 &lt; 247.
	/// </summary>
	private bool AtachColor ()
	{
		int start = colorStep * vertexPerLine;
		for (int i = 0; i < (int)(lineStep * timeScale); i++) {
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
			lightColors [start++] = meshShowColor;
		}
		colorStep += (int)(lineStep * timeScale);
		endPoint = lightPoint [colorStep];
		mesh.colors = lightColors;

		if (start < lightColors.Length - 1)
			return true;
		return false;
	}

	private void PrepareToDisplace ()
	{
		isShoot = true;
		isEndLight = false;
		// Glow restarts at 1.5 and Update lerps it up from there.
		alphaGlow = 1.5f;
		duration = 0f;
		glowColor.r = lightColor.r;
		glowColor.g = lightColor.g;
		glowColor.b = lightColor.b;
		glowColor.a = lightColor.a;

		colorStep = 0;
		// InitLightMesh uses this size only while lightPoint is still null.
		linePoolSize = (int)Mathf.Pow (2, generation);
		InitLightMesh (linePoolSize);

		segmentList.Clear ();
		segmentListNext.Clear ();
		timeScale = Time.timeScale;
	}

	/** can use wit z = 0 */
	public void MakeLineMiddleDisp (List<ObjPhysics> objToShock, Vector3 shockPos)
	{
		PrepareToDisplace ();

		// The comparer truncates the x difference to int, so objects less than one unit apart
		// compare as equal.
		objToShock.Sort (delegate(ObjPhysics p1, ObjPhysics p2) {
			return (int)(p1.GetTmpPosition ().x - p2.GetTmpPosition ().x);
		});

		float xThreshold = 5f;
		if (objToShock.Count > 0) {
			Vector3 prev = shockPos;
			// Starts at index 1, so the leftmost object never becomes a segment end. Only objects
			// right of shockPos and more than xThreshold past the previous kept one are chained,
			// no more than lightPoint holds; the gap also becomes the segment's displacement size.
			for (int i = 1; i < objToShock.Count; i++) {
				Vector3 curr = objToShock [i].GetTmpPosition ();
				if (curr.x > shockPos.x && segmentList.Count < lightPoint.Length) {
					float gap = curr.x - prev.x;
					if (gap > xThreshold) {
						segmentList.Add (new Segment (prev, curr, gap));
						prev = curr;
					}
				} 
			}
		}
		// Adds midpoints without growing the list past lightPoint.Length.
		GenerateSegments ();
		// With nothing chained there is no bolt to reveal: none of lightPoint is filled.
		isShoot = segmentList.Count > 0;
		// Only segment starts are written, one per segment. Entries past the segment count keep
		// their earlier values.
		int count = 0;
		foreach (Segment s in segmentList) {
			lightPoint [count].Set (s.start.x, s.start.y);
			count++;
		}
		// The reveal starts from the first point.
		endPoint = lightPoint [0];

		UpdateLine ();
	}

	/// <summary>
	/// Each pass splits a segment at its midpoint, pushed along the unit normal (-dy, dx) by a
	/// random factor in [-0.5, 0.5] times offset. Each half gets half the offset.
	/// </summary>
	private void GenerateSegments ()
	{
		for (int i = 0; i < generation; i++) {
			int count = 0;
			foreach (Segment s in segmentList) {
				// big stack fault wit 128 !!!
				if (segmentListNext.Count >= lightPoint.Length - (segmentList.Count - count)) {
					segmentListNext.Add (s);
				} else {
					// add new node
					Vector2 mls = new Vector2 ((s.end.x + s.start.x) / 2f, 
						              (s.end.y + s.start.y) / 2f);

					// add normal value - don't change zdim +- length
					Vector2 normal = new Vector2 (-(s.end.y - s.start.y), (s.end.x - s.start.x));
					normal.Normalize ();
					mls.x += normal.x * UnityEngine.Random.Range (-.5f, .5f) * s.offset;
					mls.y += normal.y * UnityEngine.Random.Range (-.5f, .5f) * s.offset;

					segmentListNext.Add (new Segment (s.start, mls, s.offset / 2f));
					segmentListNext.Add (new Segment (mls, s.end, s.offset / 2f));
				}
				count++;
			}
			// The cleared old list becomes the next pass's output buffer.
			segmentList.Clear ();
			tmpList = segmentList;
			segmentList = segmentListNext;
			segmentListNext = tmpList;
		}
	}

	/// <summary>
	/// Nothing caps growth here. Each pass doubles the list, so generation passes give 2^generation
	/// segments, one start per lightPoint slot when both use the same generation; v2 itself is not
	/// stored.
	/// </summary>
	public void MakeLineMiddleDisp (Vector2 v1, Vector2 v2)
	{
		PrepareToDisplace ();

		Vector2 lineLength = v2 - v1;
		// A 200-unit line gets offset 50, so its first midpoint moves at most 25 off the line.
		float offset = lineLength.magnitude / 4;
		lineLength.Normalize ();

		segmentList.Add (new Segment (v1, v2, offset));
		for (int i = 0; i < generation; i++) {
			foreach (Segment s in segmentList) {
				// add new node
				Vector2 mls = new Vector2 ((s.end.x + s.start.x) / 2f, 
					              (s.end.y + s.start.y) / 2f);

				// add normal value - don't change zdim +- length
				Vector2 normal = new Vector2 (-(s.end.y - s.start.y), (s.end.x - s.start.x));
				normal.Normalize ();
				mls.x += normal.x * UnityEngine.Random.Range (-.5f, .5f) * s.offset;
				mls.y += normal.y * UnityEngine.Random.Range (-.5f, .5f) * s.offset;

				float newOffset = s.offset / 2f;
				segmentListNext.Add (new Segment (s.start, mls, newOffset));
				segmentListNext.Add (new Segment (mls, s.end, newOffset));
			}
			segmentList.Clear ();
			tmpList = segmentList;
			segmentList = segmentListNext;
			segmentListNext = tmpList;
		}
		int count = 0;
		foreach (Segment s in segmentList) {
			lightPoint [count].Set (s.start.x, s.start.y);
			count++;
		}
		endPoint = lightPoint [0];
		UpdateLine ();
	}

	/** can use wit z = 0 */
	private void CreateLines ()
	{
		// n points give n - 1 segments, each with its own eight vertices.
		int lines = lightPoint.Length - 1;
		int vPerWhole = lines * vertexPerLine;
		int trPerWhole = lines * trianglesPerLine;
		lightVert = new Vector3[vPerWhole];
		lightUV = new Vector2[vPerWhole];
		lightColors = new Color[vPerWhole];
		lightTriangles = new int[trPerWhole];
		for (int i = 0; i < lightVert.Length; i++) {
			lightVert [i] = new Vector3 ();
			lightUV [i] = new Vector2 ();
		}
		int vindex = 0;
		int cindex = 0;
		int tindex = 0;
		int vcount = 0;
		for (int i = 0; i < lightPoint.Length - 1; i++) {
			// for every node make 8 vertex and 6 triangles
			lightUV [vindex++].Set (0.38f, 1);
			lightUV [vindex++].Set (0.5f, 1);
			lightUV [vindex++].Set (0.38f, 0);
			lightUV [vindex++].Set (0.5f, 0);

			lightUV [vindex++].Set (0.5f, 1);
			lightUV [vindex++].Set (0.62f, 1);
			lightUV [vindex++].Set (0.5f, 0);
			lightUV [vindex++].Set (0.62f, 0);

			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;

			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;
			lightColors [cindex++] = meshHideColor;

			// The quads use vertices 0-1-2-3 around the start, 1-3-4-6 bridging the start's right
			// edge to the end's left edge, and 4-5-6-7 around the end.
			lightTriangles [tindex++] = vcount;
			lightTriangles [tindex++] = vcount + 2;
			lightTriangles [tindex++] = vcount + 1;
			lightTriangles [tindex++] = vcount + 2;
			lightTriangles [tindex++] = vcount + 3;
			lightTriangles [tindex++] = vcount + 1;

			lightTriangles [tindex++] = vcount + 1;
			lightTriangles [tindex++] = vcount + 3;
			lightTriangles [tindex++] = vcount + 4;
			lightTriangles [tindex++] = vcount + 3;
			lightTriangles [tindex++] = vcount + 6;
			lightTriangles [tindex++] = vcount + 4;

			lightTriangles [tindex++] = vcount + 4;
			lightTriangles [tindex++] = vcount + 6;
			lightTriangles [tindex++] = vcount + 5;
			lightTriangles [tindex++] = vcount + 6;
			lightTriangles [tindex++] = vcount + 7;
			lightTriangles [tindex++] = vcount + 5;

			vcount += 8;
		}
		// last point correction of UV
		vindex = lightUV.Length - 4;
		lightUV [vindex++].Set (.5f, 1f);
		lightUV [vindex++].Set (1f, 1f);
		lightUV [vindex++].Set (.5f, 0f);
		lightUV [vindex++].Set (1f, 0f);
	}

	/// <summary>
	/// Rotates (x_out, y_out) about p by the segment angle, using sinA and cosA, and stores the
	/// result as vertex i at zLight.
	/// </summary>
	private void rotateAndSetLine (int i, float x_out, float y_out, Vector2 p, float sinA, float cosA)
	{
		float x_new = (x_out - p.x) * cosA - (y_out - p.y) * sinA + p.x;
		float y_new = (x_out - p.x) * sinA + (y_out - p.y) * cosA + p.y;
		lightVert [i].Set (x_new, y_new, zLight);
	}

	/// <summary>
	/// Both end blocks of a segment are rotated about their own points by the same angle, so the
	/// strip follows the segment direction. Vertices are written in the order CreateLines expects
	/// for its triangles and UVs.
	/// </summary>
	public void UpdateLine ()
	{
		int step = 0;
		for (int i = 0; i < lightPoint.Length - 1; i++) {
			Vector2 v0 = lightPoint [i];
			Vector2 v1 = lightPoint [i + 1];
			// from v0 to v1
			Vector2 normal = v1 - v0;
			// atan2 :  [-PI; PI]
			float angle = Mathf.Atan2 (normal.y, normal.x);
			// A zero-length segment gives atan2(0, 0) = 0 and stays unrotated.
			float cosA = Mathf.Cos (angle);
			float sinA = Mathf.Sin (angle);
			// UV are constants => dont update.
			rotateAndSetLine (step, v0.x - lineW, v0.y - lineH, v0, sinA, cosA);
			step++;
			rotateAndSetLine (step, v0.x + lineW, v0.y - lineH, v0, sinA, cosA);
			step++;
			rotateAndSetLine (step, v0.x - lineW, v0.y + lineH, v0, sinA, cosA);
			step++;
			rotateAndSetLine (step, v0.x + lineW, v0.y + lineH, v0, sinA, cosA);
			step++;

			rotateAndSetLine (step, v1.x - lineW, v1.y - lineH, v1, sinA, cosA);
			step++;
			rotateAndSetLine (step, v1.x + lineW, v1.y - lineH, v1, sinA, cosA);
			step++;
			rotateAndSetLine (step, v1.x - lineW, v1.y + lineH, v1, sinA, cosA);
			step++;
			rotateAndSetLine (step, v1.x + lineW, v1.y + lineH, v1, sinA, cosA);
			step++;
		}
		// lightVert is sized by CreateLines, so InitLightMesh must have run first.
		mesh.vertices = lightVert;
	}

	/// <summary>
	/// can use wit z = 0 
	/// </summary>
	public void InitLightMesh (int size)
	{
		// The first call builds the arrays and a dynamic Mesh on the MeshFilter. Later calls
		// change only the color array, which AtachColor pushes to the mesh on its next step.
		if (mesh == null) {
			if (lightPoint == null) {
				lightPoint = new Vector2[size];
			}
			CreateLines ();
			meshFilter = GetComponent<MeshFilter> ();
			mesh = new Mesh ();
			mesh.MarkDynamic ();
			meshFilter.mesh = mesh;
			mesh.vertices = lightVert;
			mesh.uv = lightUV;
			mesh.colors = lightColors;
			mesh.triangles = lightTriangles;
		} else {
			for (int i = 0; i < lightColors.Length - 1; i++) {
				lightColors [i] = meshHideColor;
			}
		}
	}

	/// <summary>
	/// offset scales how far this segment's midpoint may be displaced.
	/// </summary>
	public class Segment
	{
		public Segment (Vector2 _start, Vector2 _end, float _offset)
		{
			start = _start;
			end = _end;
			offset = _offset;
		}

		public Vector2 start;
		public Vector2 end;
		public float offset;

	}

	public bool IsEndLight ()
	{
		return isEndLight;
	}

	public bool IsShoot ()
	{
		return isShoot;
	}

	public Vector2 GetEndPoint ()
	{
		return endPoint;
	}

	/// <summary>
	/// Fetches Renderer.material lazily, which gives this renderer its own material instance.
	/// </summary>
	public Material GetCacheMaterial ()
	{
		if (cacheMaterial == null) {
			cacheMaterial = GetComponent<Renderer> ().material;
		}
		return cacheMaterial;
	}
}
