/*
 * A circular tap that grows while it is held and, on release, clears whatever its circle overlaps.
 * OnEnd checks coals first; a coal hit sets isPlayDie and nothing is scored. Otherwise stars and
 * then corns are tested. The corn score drives the pop sounds, the combo multiplier xMode and the
 * floating texts. A hit means half the tap size plus the object's tap radius exceeds the distance
 * between them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapCircle : TapInterface
{
	/// <summary>
	/// Extra maximum size granted for each combo level, in tapSize units.
	/// </summary>
	public static float addSizeEveryXMode = 10;

	/// <summary>
	/// Set by DestroyStars in OnEnd; when true, DestroyCorns skips combo handling and only adds to
	/// lastScore.
	/// </summary>
	bool isBombExplode = false;
	public float delayCornPopSFX = 0.1f;
	public float pitchComboStep = 0.2f;
	/// <summary>
	/// Upper limit on how many crack sounds play per release.
	/// </summary>
	public int maxBlastSource = 1;
	/// <summary>
	/// Index of the last random top-tier text, kept so the same one is not shown twice in a row.
	/// </summary>
	int prevRndDominateID = -1;
	protected override void AdditionalAwake()
	{
		// Shows the multiplier, as in "X3 TapCircle" at xMode 3, and has no prefix at 1 or below.
		tapIco = (xMode > 1 ? "X" + xMode : string.Empty) + " TapCircle";
	}
	public override void OnPickTap()
	{
		base.OnPickTap();
		// Rebuilt after the base call has incremented xMode.
		tapIco = (xMode > 1 ? "X" + xMode : string.Empty) + " TapCircle";
	}
	public override void OnEnd(LvlScript lvlScript)
	{
		totalAllTaps++;
		// A coal hit marks the tap for TapController's die handling and skips stars and corns.
		isPlayDie = DestroyCoals(lvlScript);
		if (!isPlayDie)
		{
			int cornCount = 0;
			isBombExplode = DestroyStars(lvlScript);
			DestroyCorns(lvlScript, out cornCount);
			TaskCheckers.dataPerRound.corns += cornCount;
		}
		base.OnEnd(lvlScript);
	}
	public override void SetScale(Vector3 pos)
	{
		// Grows by the upper radius times tapGrowMultiple per second, clamped to a cap that rises
		// with xMode. Example with the default range 70..400, 1.77 and xMode 2: growth is 708 per
		// second and the cap is 420.
		tapSize = Mathf.Clamp(tapSize + defaultTapRadiusRange.y * tapGrowMultiple * Time.deltaTime, defaultTapRadiusRange.x, defaultTapRadiusRange.y + xMode * addSizeEveryXMode);
		Vector3 fPos = Camera.main.ScreenToWorldPoint(pos);
		tmpPostion = new Vector3(fPos.x, fPos.y, TapInterface.tapZ);
		// Dividing by the sprite's width at scale 1 makes its world width equal tapSize.
		float size = tapSize / defaultSizeInUnits;
		transform.localScale = new Vector3(size, size, size);
		transform.position = tmpPostion;
	}

	protected override bool DestroyCorns(LvlScript lvlScript, out int count)
	{
		bool res = false;
		int cornsScores = 0;
		List<ObjPhysics> cornsList = lvlScript.physicController.corns;
		int c = 0;
		int cCorns = 0;
		for (int i = cornsList.Count - 1; i >= 0; i--)
		{
			ObjPhysics corn = cornsList[i];
			Vector3 pos = corn.transform.position;
			// Corns below the field's lower edge cannot be hit.
			if (pos.y < -ObjPhysics.fieldSize.y)
				continue;
			pos.z = (tmpPostion).z;
			float dist = Vector3.Distance(pos, tmpPostion);
			// Positive when the circles overlap, since z was flattened onto the tap's plane.
			float def = tapSize / 2 + corn.GetTapRadius() - dist;
			if (def > 0)
			{
				cCorns++;
				cornsScores += lvlScript.cornScore;
				lvlScript.RemoveCornToPool(corn.gameObject);
				res = true;
				totalCorns++;
				c++;
				c++;
				c++;
				c++;
				lvlScript.AddParticle(corn);
				lvlScript.AddParticle(corn);
				lvlScript.AddParticle(corn);
				lvlScript.AddParticle(corn);
			}
		}
		count = cCorns;
		if (cornsScores > 0)
		{
			AudioSource[] audios = lvlScript.ballCracksSource;
			float delayDispersion = 0;
			float initDelay = delayCornPopSFX;
			int soundCount = cornsScores;
			// The number of sounds follows the score: under 8 gives one, 8 to 10 give two, and 11
			// or more give three with the delay cut to 70%. The result is then capped by the
			// sources available and by maxBlastSource.
			if (soundCount < 8) soundCount = 1;
			else if (soundCount >= 8 && soundCount <= 10) soundCount = 2;
			else if (soundCount >= 11)
			{
				soundCount = 3;
				initDelay *= 0.7f;
			}
			soundCount = Mathf.Min(soundCount, audios.Length);
			soundCount = Mathf.Min(soundCount, maxBlastSource);
			for (int i = 0; i < soundCount; i++)
			{
				AudioSource crackSource = audios[Random.Range(0, audios.Length)];
				crackSource.pitch = Random.Range(0.85f, 1.15f);
				crackSource.PlayDelayed(delayDispersion);
				// Each later sound starts initDelay plus up to 0.02 s after the one before.
				delayDispersion = delayDispersion + initDelay + Random.Range(0, 0.02f);
			}
		}
		if (!isBombExplode)
		{
			// A release scoring more than ComboMinRange is a full tap; the first full tap after a
			// plain one sets isTapChange.
			if (cornsScores > TapInterface.ComboMinRange)
			{
				if (!TaskCheckers.dataPerRound.isFullTap)
					TaskCheckers.dataPerRound.isTapChange = true;
				TaskCheckers.dataPerRound.isFullTap = true;
				TaskCheckers.dataPerRound.fullTaps++;
				totalOnlyFullTaps++;
				lvlScript.FireTextUnder(0, new Vector3(tmpPostion.x, tmpPostion.y + tapSize / 1, tmpPostion.z), "+" + (cornsScores * xMode), ScoreColor, 35);
				// Below maxCombo the multiplier rises by one and the tint brightens by 1.3.
				// awesomeMode returns to -1, so the praise texts restart from the first once the
				// cap is reached.
				if (xMode < TapInterface.maxCombo)
				{
					lvlScript.FireTextUnder(cornsScores * xMode, new Vector3(tmpPostion.x, tmpPostion.y + tapSize / 1 + 95, tmpPostion.z), "FULL TAP X" + xMode, ComboColor, 35);
					xMode++;
					_renderer.material.color *= 1.3f;
					awesomeMode = -1;
				}
				else
				{
					// At the cap, fDelta raises the text's height and size step by step. It is
					// computed before the increment and uses integer division, so with 8 texts it
					// goes 0, 3, 7, 11 as awesomeMode goes -1, 0, 1, 2.
					int fDelta = 30 * (awesomeMode + 1) / Awesomes.Length;
					awesomeMode = Mathf.Clamp(awesomeMode += 1, 0, Awesomes.Length - 1);
					if (awesomeMode >= Awesomes.Length - 1)
					{
						// At the last fixed text, a random one from RndAwesomes is shown;
						// repeating the previous index moves it on by one, wrapping to 0.
						int rndMode = UnityEngine.Random.Range(0, RndAwesomes.Length);
						if (prevRndDominateID == rndMode) rndMode++;
						if (rndMode >= RndAwesomes.Length) rndMode = 0;
						prevRndDominateID = rndMode;
						lvlScript.FireTextUnder(cornsScores * xMode, new Vector3(tmpPostion.x, tmpPostion.y + tapSize / 1 + 95 + fDelta * 1.40f, tmpPostion.z), RndAwesomes[rndMode], AwesomeColor, 35 + fDelta);
					}
					else
						lvlScript.FireTextUnder(cornsScores * xMode, new Vector3(tmpPostion.x, tmpPostion.y + tapSize / 1 + 95 + fDelta * 1.40f, tmpPostion.z), Awesomes[awesomeMode], AwesomeColor, 35 + fDelta);
				}
			}
			else if (cornsScores >= 0)
			{
				// A plain tap, including one that scores zero, drops the combo back to multiplier
				// 1 and a white tint.
				if (TaskCheckers.dataPerRound.isFullTap)
					TaskCheckers.dataPerRound.isTapChange = true;
				TaskCheckers.dataPerRound.isFullTap = false;
				TaskCheckers.dataPerRound.taps++;
				_renderer.material.color = Color.white;
				xMode = 1;
				if (cornsScores > 0)
					lvlScript.FireTextUnder(cornsScores, new Vector3(tmpPostion.x, tmpPostion.y + tapSize / 1, tmpPostion.z), "+" + cornsScores, ScoreColor, 35);
			}
			if (xMode > 1)
			{
				// The sound index is xMode + awesomeMode - 1. Past the Awesomes length the pitch
				// only rises, by up to 15%; otherwise it wobbles by 3%.
				AudioSource popCorn = lvlScript.gameController.GetCornCombotAudio(xMode + awesomeMode - 1);
				if (xMode + awesomeMode > Awesomes.Length)
					popCorn.pitch = 1 + Random.Range(0f, 0.15f);
				else
					popCorn.pitch = 1 + Random.Range(-0.03f, 0.03f);
				popCorn.Play();
			}
		}
		else
		{
			// With a bomb, the score is only accumulated and no combo text or sound is produced.
			lastScore += cornsScores;
		}
		return res;
	}
	/// <summary>
	/// Triggers MoveShootStar on each overlapping star and reports whether any call returned true.
	/// Stars of type -1 must be at least half a radius above the lower edge, while others may sink
	/// up to a full radius below it.
	/// </summary>
	protected override bool DestroyStars(LvlScript lvlScript)
	{
		bool res = false;
		List<ObjPhysics> starsList = lvlScript.physicController.stars;
		for (int i = starsList.Count - 1; i >= 0; i--)
		{
			StarMyPhysic star = (StarMyPhysic)starsList[i];
			Vector3 pos = star.transform.position;
			if (star.type == -1)
			{
				if (pos.y - star.GetRadius() / 2 < -ObjPhysics.fieldSize.y)
					continue;
			}
			else if (pos.y < -ObjPhysics.fieldSize.y - star.GetRadius())
				continue;
			pos.z = (tmpPostion).z;
			float dist = Vector3.Distance(pos, tmpPostion);
			float def = tapSize / 2 + star.GetTapRadius() - dist;
			if (def > 0)
			{
				res |= star.MoveShootStar(lvlScript, false);
			}
		}
		return res;
	}
	/// <summary>
	/// Sends each overlapping coal back to the pool and returns true if any was hit.
	/// </summary>
	protected override bool DestroyCoals(LvlScript lvlScript)
	{
		bool res = false;
		List<ObjPhysics> coalsList = lvlScript.physicController.coals;
		for (int i = coalsList.Count - 1; i >= 0; i--)
		{
			ObjPhysics coal = coalsList[i];
			Vector3 pos = coal.transform.position;
			if (pos.y < -ObjPhysics.fieldSize.y)
				continue;
			pos.z = (tmpPostion).z;
			float dist = Vector3.Distance(pos, tmpPostion);
			float def = tapSize / 2 + coal.GetTapRadius() - dist;
			if (def > 0)
			{
				lvlScript.RemoveCoalToPool(coal.gameObject, true, true);
				res = true;
			}
		}
		return res;
	}
}
