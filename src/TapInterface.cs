/*
 * Base class for a tap. It holds the size, combo state, counters and praise texts, and supplies
 * default lifecycle hooks that subclasses override. TapController calls OnStart, then SetScale and
 * OnMove while the touch is held, then OnEnd. OnEnd resets and hides the tap and sets isTapEnded.
 * By default the Destroy methods report that nothing was hit.
 */
using UnityEngine;

public class TapInterface : MonoBehaviour
{
	/// <summary>
	/// A release must score more than this to count as a full tap.
	/// </summary>
	public static int ComboMinRange = 10;
	public static int maxCombo = 5;
	public static float tapZ = -2000f;
	public float tapSize;
	public bool isPressed = false;
	public bool isMultiTouch = false;
	public Color ScoreColor = new Color(0, 0, 0, 255);
	public Color XModeColor = new Color(0, 0, 0, 255);
	public Color ComboColor = new Color(0, 0, 0, 255);
	public Color AwesomeColor = new Color(0, 0, 0, 255);
	public float tapGrowMultiple = 1.77f;
	/// <summary>
	/// X is the starting and minimum size and y is the maximum.
	/// </summary>
	public Vector2 defaultTapRadiusRange = new Vector2(70f, 400f);
	public int tapID = -1;
	public int xMode = 1;
	public bool isPlayDie = false;
	public bool isTapEnded = false;
	/// <summary>
	/// -1 means no praise text has been shown in the current combo.
	/// </summary>
	public int awesomeMode = -1;
	public int lastScore = 0;

	public string tapIco = "TapNone";
	protected float defaultSizeInUnits;
	protected Vector3 tmpPostion;
	protected Renderer _renderer;
	public int totalCorns = 0;
	public int totalStars = 0;
	public int totalBombs = 0;
	public int totalShocks = 0;
	public int totalAllTaps = 0;
	public int totalOnlyFullTaps = 0;
	protected string[] Awesomes = new string[]{ "NICE", "CLOSE ONE", "GREAT", "WONDERFUL", "SUPERB", "MAGNIFICENT", "AWESOME", "DOMINATE" };
	public static string[] RndAwesomes = new string[]{ "PERFECT", "DOMINATE", "GODLIKE", "MAGNIFICENT", "AWESOME", "GERONIMO", "FANTASTIC", "BRILLIANT" };
	void Awake()
	{
		_renderer = GetComponent<Renderer>();
		// The sprite's world width at Awake; falling back to 1 keeps the division in SetScale away
		// from zero.
		defaultSizeInUnits = _renderer.bounds.size.x;
		if (defaultSizeInUnits == 0) defaultSizeInUnits = 1;
		AdditionalAwake();
	}
	public void Clear()
	{
		totalCorns = 0;
		totalStars = 0;
		totalBombs = 0;
		totalShocks = 0;
		totalAllTaps = 0;
		totalOnlyFullTaps = 0;
	}
	protected virtual void AdditionalAwake() { }
	/// <summary>
	/// Returns the tap to its minimum size and hides it between touches.
	/// </summary>
	public virtual void Reset()
	{
		tapSize = defaultTapRadiusRange.x;
		isPressed = false;
		gameObject.SetActive(false);
	}
	public virtual void OnPickTap()
	{
		xMode++;
	}
	public virtual void OnStart(LvlScript lvlScript)
	{
		gameObject.SetActive(true);
		isPlayDie = false;
		isTapEnded = false;
		isPressed = true;
	}
	public virtual void OnMove(LvlScript lvlScript)
	{

	}
	public virtual void OnInfo(Object tapInfoBanner)
	{

	}
	public virtual void OnEnd(LvlScript lvlScript)
	{
		Reset();
		isTapEnded = true;
	}
	public virtual void SetScale(Vector3 pos)
	{
		// The base tap grows by a factor per call, clamped to the range, so 70 becomes 123.9 after
		// one call.
		tapSize = Mathf.Clamp(tapSize * tapGrowMultiple, defaultTapRadiusRange.x, defaultTapRadiusRange.y);
		Vector3 fPos = Camera.main.ScreenToWorldPoint(pos);
		// Every tap sits on the fixed tapZ plane, so hit tests compare positions at that depth.
		tmpPostion = new Vector3(fPos.x, fPos.y, tapZ);
		float size = tapSize / defaultSizeInUnits;
		transform.localScale = new Vector3(size, size, size);
		transform.position = tmpPostion;
	}
	protected virtual bool DestroyCorns(LvlScript lvlScript, out int count)
	{
		count = 0;
		return false;
	}
	protected virtual bool DestroyCoals(LvlScript lvlScript)
	{
		return false;
	}
	protected virtual bool DestroyStars(LvlScript lvlScript)
	{
		return false;
	}
}
