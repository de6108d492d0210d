/*
 * Runs a shock ball that spawns above the field and, when fired, sends two lightning lines
 * sideways across the field. MoveShootStar removes the ball from physics, counts the shock, shakes
 * the camera, plays a pitched sound and detaches both Lighting objects toward the two side edges.
 * Each frame, Update blasts around the end point of every light that is still shooting: corns and
 * coals nearby are removed, coals leave bonus stars, and nearby bomb-tagged stars are fired in a
 * chain. The glow grows while a light is active and shrinks after. The score text appears once,
 * and the ball returns to the pool when both lights end.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShockMyPhysic : BombMyPhysic
{
	public Lighting leftLight;

	public Lighting rightLight;

	public static float shockIronWill = 0.4f;

	/// <summary>
	/// Blast radius around each light's end point; the tests compare squared distances with 270²,
	/// which is 72900.
	/// </summary>
	public static float hArea = 270;
	public static float shockMul = 0.65f;
	private bool isScoreShow;

	protected static float maxShockedLife = 0.3f;

	private Vector3 glowTmpScale = new Vector3(1, 1, 1);
	private Vector3 glowTmpDefScale = new Vector3(1, 1, 1);
	private Color glowTmpColor = new Color();

	/// <summary>
	/// Eases the glow 15% toward 600 by 275 on each call, so from scale 1 it reaches about 90.9 by
	/// 42.1 after one call. Because this runs once per frame, the speed depends on frame rate.
	/// </summary>
	private void AddGlow()
	{
		glowTmpScale.x = Mathf.Lerp(glowTmpScale.x, 600, 0.15f);
		glowTmpScale.y = Mathf.Lerp(glowTmpScale.y, 275, 0.15f);
		glow.transform.localScale = glowTmpScale;
	}

	/// <summary>
	/// Shrinks the glow 30% toward zero on each call.
	/// </summary>
	private void RemoveGlow()
	{
		glowTmpScale.x = Mathf.Lerp(glowTmpScale.x, 0, 0.3f);
		glowTmpScale.y = Mathf.Lerp(glowTmpScale.y, 0, 0.3f);
		glow.transform.localScale = glowTmpScale;
	}

	private void Awake()
	{
		_transform = transform;
		// Caches the glow's starting scale and colour, which ShootMe restores on every spawn.
		glowTmpDefScale = glow.transform.localScale;
		glowTmpColor = glow.GetComponent<SpriteRenderer>().color;
		// Builds both light lines from the current position toward x = -1.3·fieldSize.x;
		// MoveShootStar rebuilds them before each use.
		leftLight.MakeLineMiddleDisp(new Vector2(GetTmpPosition().x, GetTmpPosition().y),
			new Vector2(-ObjPhysics.fieldSize.x * 1.3f, GetTmpPosition().y));
		rightLight.MakeLineMiddleDisp(new Vector2(GetTmpPosition().x, GetTmpPosition().y),
			new Vector2(-ObjPhysics.fieldSize.x * 1.3f, GetTmpPosition().y));
	}

	private void Update()
	{
		if (isMoveShoot)
		{
			moveLife -= Time.deltaTime;

			// Each active light blasts around its current end point every frame, so everything its
			// path passes within 270 units is hit.
			if (leftLight.IsShoot())
			{
				CalculateBlows(leftLight.GetEndPoint());
			}

			if (rightLight.IsShoot())
			{
				CalculateBlows(rightLight.GetEndPoint());
			}

			// Once both lights have stopped, the score text is shown (once per spawn) and the glow
			// shrinks.
			if (!leftLight.IsShoot() && !rightLight.IsShoot())
			{
				ShowEndBlowScore();
				RemoveGlow();
			}
			else
			{
				AddGlow();
			}

			// Both lights have finished: they go back under the ball and are disabled before the
			// ball is pooled, ready for reuse.
			if (leftLight.IsEndLight() && rightLight.IsEndLight())
			{
				leftLight.transform.SetParent(_transform);
				rightLight.transform.SetParent(_transform);
				leftLight.gameObject.SetActive(false);
				rightLight.gameObject.SetActive(false);
				isMoveShoot = false;
				lvlScript.RemoveStarsToPool(gameObject, false);
			}
		}
	}

	/// <summary>
	/// True when the ball's top is at or below the bottom edge scaled by GameMenu.scaleFactor and
	/// shifted by GameMenu.fixUp.
	/// </summary>
	public override bool IsInZombiArea()
	{
		return GetTmpPosition().y + GetRadius() <=
			   -ObjPhysics.fieldSize.y * GameMenu.scaleFactor +
			   GameMenu.fixUp;
	}

	/// <summary>
	/// Fires the shock instead of the base fly-away and returns true, where the base returns false.
	/// </summary>
	public override bool MoveShootStar(LvlScript _lvlScript, bool byBlast = false)
	{
		TaskCheckers.dataPerRound.shock ++;

        lvlScript = _lvlScript;
		lvlScript.physicController.RemoveStarFromPhysic(gameObject);
		currentTap = lvlScript.gameController.GetTapController().GetCurrentTap();

        // totalShocks is counted only when a tap is current.
        if (currentTap != null)
            currentTap.totalShocks++;

        lvlScript.gameController.ShakeCameraExplosion();

		isMoveShoot = true;
		moveLife = maxShockedLife;
		tmpScale = _transform.localScale.x;
		tmpRotation.Set(0, 0, 0);

		// The lights move to the ball's parent and are reset, so the ball's own scale and
		// rotation, reset below, no longer change them.
		leftLight.gameObject.SetActive(true);
		leftLight.transform.SetParent(_transform.parent);
		leftLight.transform.position = Vector3.zero;
		leftLight.transform.localScale = Vector3.one;
		leftLight.transform.rotation = Quaternion.identity;

		rightLight.gameObject.SetActive(true);
		rightLight.transform.SetParent(_transform.parent);
		rightLight.transform.position = Vector3.zero;
		rightLight.transform.localScale = Vector3.one;
		rightLight.transform.rotation = Quaternion.identity;

		_transform.localScale = new Vector3(1, 1, 1);
		_transform.rotation = Quaternion.identity;

		// Pitch varies by up to ±15% per blast.
		_lvlScript.gameController.GetShockBlowAudio().pitch = UnityEngine.Random.Range(0.85f, 1.15f);
		_lvlScript.gameController.GetShockBlowAudio().Play();

		// The left light runs to 30% beyond the left edge and the right light to 30% beyond the
		// right edge, both at the ball's height.
		leftLight.MakeLineMiddleDisp(new Vector2(GetTmpPosition().x, GetTmpPosition().y),
			new Vector2(-ObjPhysics.fieldSize.x * 1.3f, GetTmpPosition().y));
		rightLight.MakeLineMiddleDisp(new Vector2(GetTmpPosition().x, GetTmpPosition().y),
			new Vector2(ObjPhysics.fieldSize.x * 1.3f, GetTmpPosition().y));

		// Cleared here, then built up by CalculateBlows and ShowEndBlowScore.
		scoreCount = 0;

		return true;
	}

	/// <summary>
	/// Adds the tap's lastScore and zeroes it so it is not counted again. Shows the total times
	/// xMode, 90 units above the ball, only when it exceeds ComboMinRange; for example, 12 with
	/// xMode 2 shows +24.
	/// </summary>
	private void ShowEndBlowScore()
	{
		if (isScoreShow)
		{
			return;
		}

		isScoreShow = true;

		if (!currentTap)
		{
			return;
		}

		Vector3 pos = _transform.position;

		scoreCount += currentTap.lastScore;
		currentTap.lastScore = 0;
		if (scoreCount > TapInterface.ComboMinRange)
		{
			lvlScript.FireTextUnder(scoreCount * currentTap.xMode,
				new Vector3(pos.x, pos.y + 90, pos.z),
				"+" + scoreCount * currentTap.xMode,
				lightningColor, 50);
		}
	}

	/// <summary>
	/// Spawns at a random x, 1.2 half heights above the centre, with a fixed radius of
	/// 0.65·maxRadius.
	/// </summary>
	public override void ShootMe(float defaultSize)
	{
		localIronWill = shockIronWill;

		// Restores the glow size and colour cached in Awake.
		glow.transform.localScale = glowTmpScale = glowTmpDefScale;
		glow.GetComponent<SpriteRenderer>().color = glowTmpColor;

		radius = maxRadius * shockMul;
		// The scale is truncated to a whole number; for example, 6.9 becomes 6.
		float scale = (int)(2 * radius / defaultSize);
        _transform.localScale = new Vector3(scale, scale, scale);

		float x = Random.Range(-ObjPhysics.fieldSize.x, ObjPhysics.fieldSize.x);
		float y = 1.2f * ObjPhysics.fieldSize.y;
		float z = _transform.position.z;
		tmpPosition.Set(x, y, z);
		
		// tmpPosition is set before Shoot and copied to the transform after it.
		Shoot();

		_transform.position = tmpPosition;

		leftLight.gameObject.SetActive(false);
		rightLight.gameObject.SetActive(false);
		// Re-arms the one-time score display.
		isScoreShow = false;
	}

	/// <summary>
	/// Blasts around endPoint. Corns and coals with centres closer than hArea are removed with
	/// particles, and each coal leaves a 4.5-second bonus star. Bomb-tagged stars near the area are
	/// fired in turn. Lists are walked from the end, so if the pool calls remove the current
	/// element, nothing is skipped.
	/// </summary>
	private void CalculateBlows(Vector2 endPoint)
	{

		List<ObjPhysics> corns = lvlScript.physicController.corns;

		for (int i = corns.Count - 1; i > -1; i--)
		{
			ObjPhysics ball = corns[i];
			var diffPos = new Vector2(ball.GetTmpPosition().x, ball.GetTmpPosition().y);
			diffPos -= endPoint;
			// For example, a corn 200 units away gives 40000 < 72900, so it is destroyed.
			if (diffPos.sqrMagnitude < hArea * hArea)
			{
				TaskCheckers.dataPerRound.corns++;
                TaskCheckers.dataPerRound.cornPerShocks++;
				++scoreCount;
				

				lvlScript.RemoveCornToPool(ball.gameObject);
				// Particle.maxlife is 20 only for these three particles and is then restored.
				var mpl = Particle.maxlife;
				Particle.maxlife = 20;
				lvlScript.AddParticleWithScale(ball.GetTmpPosition(), 10, explosionParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithScale(ball.GetTmpPosition(), 10, explosionParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithScale(ball.GetTmpPosition(), 10, explosionParticleColor, 0, 1.0f);

				Particle.maxlife = mpl;
			}
		}

		List<ObjPhysics> coals = lvlScript.physicController.coals;

		for (int i = coals.Count - 1; i >= 0; i--)
		{
			ObjPhysics ball = coals[i];
			Vector2 diffPos = new Vector2(ball.GetTmpPosition().x, ball.GetTmpPosition().y);
			diffPos -= endPoint;
			if (diffPos.sqrMagnitude < hArea * hArea)
			{
				TaskCheckers.dataPerRound.coals++;
                TaskCheckers.dataPerRound.coalPerShock++;

				lvlScript.FireTextUnder(lvlScript.coalScore,
					new Vector3(ball.GetTmpPosition().x, ball.GetTmpPosition().y + 90,
						ball.GetTmpPosition().z),
					"+" + lvlScript.coalScore, lvlScript.coalParticleScoreColor, 50);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), lvlScript.coalParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), lvlScript.coalParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), lvlScript.coalParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), lvlScript.coalParticleColor, 0, 1.0f);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), lvlScript.coalParticleColor, 0, 1.0f);

				lvlScript.RemoveCoalToPool(ball.gameObject, false, false);
				lvlScript.AddParticleWithColor(ball.GetTmpPosition(), explosionParticleColor, 0, 1.0f);

				// BONUS 4.5s STARS BLOOWN IN COAL PLACE

				float cur_maxStarsOnLvl = lvlScript.difficultyManager.curr_maxStarsOnLvl;
				// The star cap is set to 50 around CreateStar and restored afterwards.
				lvlScript.difficultyManager.curr_maxStarsOnLvl = 50;

				StarMyPhysic starMyPhysic = (StarMyPhysic)lvlScript.CreateStar();
				// A null result means no star was made. Otherwise the new star gets a 4.5 s life,
				// the coal's position and its grid cell.
				if (starMyPhysic != null)
				{
					starMyPhysic.SetStarShowLife(4.5f);
					starMyPhysic.ChangePhysicPos(ball.GetTmpPosition());
					lvlScript.physicController.CheckLocals(starMyPhysic);
				}
				lvlScript.difficultyManager.curr_maxStarsOnLvl = cur_maxStarsOnLvl;
			}
		}

		List<ObjPhysics> stars = lvlScript.physicController.stars;

		for (int i = stars.Count - 1; i >= 0; i--)
		{
			StarMyPhysic ball = (StarMyPhysic) stars[i];
			var diffPos = new Vector2(ball.GetTmpPosition().x, ball.GetTmpPosition().y);
			diffPos -= endPoint;
			// Subtracting the star's squared radius widens the test for bigger stars, since it
			// equals distance² < hArea² + r². The IsMoveShoot check keeps a star that is already
			// flying from being fired again. Only type 0 counts into bombsPerShocks.
			if (ball != this && !ball.IsMoveShoot()
							 && diffPos.sqrMagnitude - ball.GetRadius() * ball.GetRadius() < hArea * hArea && ball.tag == "Bomb")
			{
				ball.MoveShootStar(lvlScript, true);
				if (ball.type == 0)
				{
					TaskCheckers.dataPerRound.bombsPerShocks++;
				}
			}
		}
	}

	/// <summary>
	/// Rotations between 15 and 345 degrees are steered back toward upright the shorter way round,
	/// at a rate of 10% of the angle.
	/// </summary>
	public override void UpdateTransform()
	{
		_transform.position = tmpPosition;
		float rot = _transform.eulerAngles.z;
		if (rot > 15 && rot < 345)
		{
			if (rot < 180)
			{
				angularVelocity = -rot * 0.1f;
			}
			else
			{
				angularVelocity = (360 - rot) * 0.1f;
			}
		}

		tmpRotate.z = angularVelocity;
		_transform.Rotate(tmpRotate);
	}
}
