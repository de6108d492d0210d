/*
 * Maps up to five fingers at once onto pooled tap objects and drives their lifecycle each frame.
 * Awake creates maxTaps copies of every prefab, and usedTaps holds the copies of one prefab.
 * TapCalculation looks each finger up by fingerId. A new Began touch takes a free tap through
 * StartTouch; a held touch goes to HoldTouch, and an ended one to EndTouch. After each touch it
 * resets ended taps and forwards a coal hit to GameController.PlayDie.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class TapController : MonoBehaviour
{
	public Camera myCamera;
	public GameObject[] tapPrefabs;

	/// <summary>
	/// Для планшетов и ПК
	/// </summary>
	public int usingOnlyTapID = 0;
	/// <summary>
	/// Set by NextTap and Restart and cleared by StartTouch; while it is set, an ended tap is not
	/// reset.
	/// </summary>
	public bool isTapSkiping = false;
	/// <summary>
	/// Indexed by prefab, then by pool copy.
	/// </summary>
	TapInterface[][] taps;
	Transform myCameraTransform;
	TapInterface[] usedTaps;
	TapInterface currentTap;
	/// <summary>
	/// Counts TapCalculation calls; curTicks stores the count at the last touch end.
	/// </summary>
	int tiks = 0;
	int curTicks = 0;
	TouchData tapTouchData;
	int maxTaps = 5;
	/// <summary>
	/// Active touches by fingerId. TouchData is a struct, so each value is a copy.
	/// </summary>
	Dictionary<int, TouchData> touchesList = new Dictionary<int, TouchData>();
	struct TouchData
	{
		public bool isSwipeDown;
		public Vector2 firstSwipePos;
		public TapInterface currentTap;
	}
	void Awake()
	{
		taps = new TapInterface[tapPrefabs.Length][];
		usedTaps = new TapInterface[maxTaps];
		int tapID = 0;
		myCameraTransform = myCamera.transform;
		foreach (GameObject tapPrefab in tapPrefabs)
		{
			taps[tapID] = new TapInterface[usedTaps.Length];
			for (int j = 0; j < usedTaps.Length; j++)
			{
				// Each copy learns its prefab index and stays inactive until a touch shows it.
				taps[tapID][j] = Instantiate(tapPrefab).GetComponent<TapInterface>();
				taps[tapID][j].tapID = tapID;
				taps[tapID][j].gameObject.SetActive(false);
			}
			tapID++;
		}
		// usingOnlyTapID must be a valid index into tapPrefabs when it is not -1.
		if (usingOnlyTapID != -1)
		{
			for (int i = 0; i < usedTaps.Length; i++)
			{
				if (usedTaps[i] != null)
					Destroy(usedTaps[i].gameObject);
				usedTaps[i] = taps[usingOnlyTapID][i];
				usedTaps[i].Reset();
			}
		}
		else
		{
			NextTap();
		}
		tapTouchData.currentTap = usedTaps[0];
	}
	public TapInterface GetCurrentTap()
	{
		return currentTap;
	}
	public void Clear()
	{
		for (int i = 0; i < usedTaps.Length; i++)
			usedTaps[i].Clear();
	}
	public void Reset()
	{
		for (int i = 0; i < usedTaps.Length; i++)
		{
			usedTaps[i].Reset();
		}
		touchesList.Clear();
		tapTouchData.isSwipeDown = false;
	}
	public void Restart()
	{
		isTapSkiping = true;
		foreach (TapInterface t in usedTaps)
		{
			// Zeroed before OnPickTap increments it, so every tap restarts at multiplier 1.
			t.xMode = 0;
			t.OnPickTap();
			t.GetComponent<Renderer>().material.color = Color.white;
			t.Reset();
			t.totalCorns = 0;
			t.totalStars = 0;
			t.totalBombs = 0;
			t.totalShocks = 0;
			t.totalAllTaps = 0;
			t.totalOnlyFullTaps = 0;
			t.isTapEnded = false;
		}
		NextTap();
		foreach (TapInterface t in usedTaps)
		{
			// Each tap is tinted with the current level's circle colour.
			t.gameObject.GetComponent<SpriteRenderer>().color = GetComponent<GameController>().GetCurrLvlScript().tapCircleColor;
		}
		tapTouchData.currentTap = usedTaps[0];
		tapTouchData.isSwipeDown = false;
		touchesList.Clear();
	}
	public void NextTap()
	{
		isTapSkiping = true;
		if (usingOnlyTapID == -1)
		{
		}
		else
		{
			for (int i = 0; i < usedTaps.Length; i++)
			{
				usedTaps[i] = taps[usingOnlyTapID][i];
			}
		}
	}
	public void TapCalculation(LvlScript lvlScript)
	{
		if (lvlScript == null)
			return;
		// Exactly seven calls after the last touch ended, the round's corn count is copied into
		// the previous-round data.
		if ((++tiks) - curTicks == 7)
			TaskCheckers.prevDataPerRound.corns = TaskCheckers.dataPerRound.corns;
		int cEnter = 0;
		foreach (Touch touch in Input.touches)
		{
			// Checked before the increment, so only the first six touches are examined.
			if (cEnter++ > maxTaps) continue;
			TouchData tcd;
			if (touchesList.TryGetValue(touch.fingerId, out tcd))
			{
				// EndTouch clears isSwipeDown through ref, so the hold below is skipped for the
				// same touch.
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					if (tcd.isSwipeDown)
					{
						curTicks = tiks;
						touchesList.Remove(touch.fingerId);
						EndTouch(ref tcd, touch.position, lvlScript);
					}
				}
				if (tcd.isSwipeDown)
				{
					HoldTouch(ref tcd, touch.position, lvlScript);
				}
			}
			else
			{
				// A new finger is accepted only while fewer than maxTaps touches are held.
				if (touchesList.Count < maxTaps)
				{
					if (touch.phase == TouchPhase.Began)
					{
						tcd = new TouchData();
						// A new finger takes the first pooled tap that no active touch holds.
						tcd.currentTap = Array.Find(usedTaps, tap => !touchesList.Values.Any(held => held.currentTap == tap));
						StartTouch(ref tcd, touch.position, lvlScript);
						touchesList.Add(touch.fingerId, tcd);
					}
				}
			}
			// An unknown touch that is not Began leaves tcd at its default, so it has no tap to
			// check.
			if (tcd.currentTap == null)
				continue;
			if (tcd.currentTap.isTapEnded && !isTapSkiping)
			{
				tcd.currentTap.Reset();
				tcd.currentTap.isTapEnded = false;
				NextTap();
			}
			if (tcd.currentTap.isPlayDie)
			{
				GetComponent<GameController>().PlayDie();
				tcd.currentTap.Reset();
				tcd.currentTap.isPlayDie = false;
				NextTap();
			}
		}
		// Start, Hold and EndTouch set this during the loop; it is cleared once all touches are
		// handled.
		currentTap = null;
	}
	void StartTouch(ref TouchData touchData, Vector2 pos, LvlScript lvlScript)
	{
		touchData.isSwipeDown = true;
		touchData.firstSwipePos = pos;
		// The start position is stored as a fraction of the screen, 0 to 1.
		touchData.firstSwipePos.x /= Screen.width;
		touchData.firstSwipePos.y /= Screen.height;
		currentTap = touchData.currentTap;
		// ScreenToWorldPoint treats z as the distance from the camera, and SetScale then replaces
		// it with tapZ.
		Vector3 fPos = new Vector3(pos.x, pos.y, -myCameraTransform.position.z);
		isTapSkiping = false;
		// The tap is placed and sized before OnStart makes it visible.
		touchData.currentTap.SetScale(fPos);
		touchData.currentTap.OnStart(lvlScript);
	}
	void HoldTouch(ref TouchData touchData, Vector2 pos, LvlScript lvlScript)
	{
		currentTap = touchData.currentTap;
		Vector3 fPos = new Vector3(pos.x, pos.y, -myCameraTransform.position.z);
		touchData.currentTap.SetScale(fPos);
		touchData.currentTap.OnMove(lvlScript);
	}
	void EndTouch(ref TouchData touchData, Vector2 pos, LvlScript lvlScript)
	{
		currentTap = touchData.currentTap;
		touchData.isSwipeDown = false;
		Vector2 fPos = pos;
		fPos.x /= Screen.width;
		fPos.y /= Screen.height;
		Vector3 wPos = new Vector3(pos.x, pos.y, -myCameraTransform.position.z);
		touchData.currentTap.SetScale(wPos);
		touchData.currentTap.OnEnd(lvlScript);
	}
}
