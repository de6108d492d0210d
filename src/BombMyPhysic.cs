/*
 * Runs a falling bomb body that, once triggered, plays a short blast that clears nearby field
 * objects and can set off other bombs. ShootMe sizes the bomb and drops it from above the field.
 * While it is in the physics lists, ApplyForge, BorderColide, Colide and UpdateTransform move it.
 * MoveShootStar takes it out of physics, starts the blast sprite and sets moveLife. Update then
 * drives three timed phases from moveLife and calls FireElements on each frame of the first two.
 * scoreCount gathers the corn hits until ShowEndBlowScore reports them, just before the bomb
 * returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombMyPhysic : StarMyPhysic
{
	/// <summary>
	/// Blast sprite shown during the explosion; it is detached from the bomb while the blast runs
	/// and parented back when the blast ends.
	/// </summary>
	public GameObject blow;

	public GameObject blowPrefab;

	/// <summary>
	/// Copied into localIronWill by ShootMe; it bounds how much a collision may change the bomb's
	/// own velocity in Colide.
	/// </summary>
	public static float bombIronWill = 0.4f;

	/// <summary>
	/// Fraction of MyPhysic.maxRadius used as the bomb's radius.
	/// </summary>
	public static float bombMul = 0.68f;

	public static float gravityForBombsOnShoot = 1f;

	public static Color lightningColor = new Color(0.19607843f, 0.5803922f, 0.8392157f, 1f);

	/// <summary>
	/// Length in seconds of the growing phase; the fading phase after it lasts the same time again.
	/// </summary>
	protected static float maxExplodesLife = 0.1f;

	/// <summary>
	/// Corns destroyed by this blast; ShowEndBlowScore adds the tap's last score to it.
	/// </summary>
	protected int scoreCount;

	/// <summary>
	/// Blast tint: 15 times the prefab colour at detonation, shrunk every frame by Update so the
	/// sprite fades.
	/// </summary>
	protected Color defBlowColor;

	/// <summary>
	/// World width of the blast prefab at unit scale, used to turn explodeRadius into a sprite
	/// scale.
	/// </summary>
	protected float defUnitBlowSize;

	/// <summary>
	/// Blast radius reached at the end of the growing phase, in world units.
	/// </summary>
	private static float explodeEndRadius = 300f;

	public Color explosionParticleColor = new Color(0.7f, 0f, 0f, 1f);

	/// <summary>
	/// Current blast radius; Update writes it each frame before FireElements reads it.
	/// </summary>
	protected float explodeRadius;

	protected Material _blowRenderMaterial;

	protected Vector3 tmpBlowScale = default(Vector3);

	protected TapInterface currentTap;

	public override bool IsInZombiArea()
	{
		// True once the bomb's top edge is at or below the field's lower bound, scaled by
		// GameMenu.scaleFactor and shifted by GameMenu.fixUp.
		return GetTmpPosition().y + GetRadius() <= (0f - ObjPhysics.fieldSize.y) * GameMenu.scaleFactor + GameMenu.fixUp;
	}

	private Material GetBlowRenderMaterial()
	{
		if (_blowRenderMaterial == null)
		{
			_blowRenderMaterial = blow.GetComponent<Renderer>().material;
		}
		return _blowRenderMaterial;
	}

	public override void ShootMe(float defaultSize)
	{
		localIronWill = bombIronWill;
		radius = MyPhysic.maxRadius * bombMul;
		// The scale is truncated to a whole number, so the drawn size can be a little smaller than
		// 2 * radius.
		float scale = (int)(2f * radius / defaultSize);
		_transform.localScale = new Vector3(scale, scale, scale);
		// Spawns at a random x across the field width, at 1.2 times the half-height, which is
		// above the top of the field.
		tmpPosition.Set(Random.Range(0f - ObjPhysics.fieldSize.x, ObjPhysics.fieldSize.x), 1.2f * ObjPhysics.fieldSize.y, _transform.position.z);
		Shoot();
		_transform.position = tmpPosition;
	}

	public override bool MoveShootStar(LvlScript _lvlScript, bool byBlast = false)
	{
		TaskCheckers.dataPerRound.bombs++;
		lvlScript = _lvlScript;
		// The bomb leaves the physics lists at once, so it no longer collides or falls while it
		// explodes.
		lvlScript.physicController.RemoveStarFromPhysic(base.gameObject);
		currentTap = lvlScript.gameController.GetTapController().GetCurrentTap();
		if (currentTap != null)
		{
			currentTap.totalBombs++;
		}
		lvlScript.gameController.ShakeCameraExplosion();
		isMoveShoot = true;
		// Starts the blast timeline that Update counts down from 0.1 s.
		moveLife = maxExplodesLife;
		tmpScale = _transform.localScale.x;
		tmpRotation.Set(0f, 0f, 0f);
		_lvlScript.gameController.GetBombBlowAudio(0).pitch = Random.Range(0.89f, 1.11f);
		_lvlScript.gameController.GetBombBlowAudio(0).Play();
		if (blow)
		{
			blow.SetActive(true);
			tmpBlowScale.Set(1f, 1f, 1f);
			// Moving the sprite to the bomb's parent keeps it from taking on the bomb's shrinking
			// scale and spin during the blast.
			blow.transform.SetParent(_transform.parent);
			blow.transform.localScale = tmpBlowScale;
			defUnitBlowSize = blowPrefab.GetComponent<Renderer>().bounds.size.x;
			defBlowColor = 15f * blowPrefab.GetComponent<Renderer>().sharedMaterial.color;
		}
		scoreCount = 0;
		return true;
	}

	private void ShowEndBlowScore()
	{
		// With no current tap there is no score to show.
		if (!currentTap)
		{
			return;
		}
		Vector3 position = _transform.position;
		// The tap's pending score is folded into this blast's total and then zeroed, so it is not
		// counted twice.
		scoreCount += currentTap.lastScore;
		currentTap.lastScore = 0;
		// Example: 3 corns plus a lastScore of 5 gives 8; if that is above ComboMinRange and xMode
		// is 2, the text reads "+16".
		if (scoreCount > TapInterface.ComboMinRange)
		{
			lvlScript.FireTextUnder(scoreCount * currentTap.xMode, new Vector3(position.x, position.y + 90f, position.z), "+" + scoreCount * currentTap.xMode, lightningColor, 50);
		}
	}

	private void FireElements()
	{
		List<ObjPhysics> corns = lvlScript.physicController.corns;
		// Walks each list from the end, so indices stay valid if the pool calls shrink these lists
		// during the loop.
		for (int i = corns.Count - 1; i >= 0; i--)
		{
			ObjPhysics corn = corns[i];
			Vector2 cornPos = corn.transform.position;
			// Objects below the bottom of the field are ignored.
			if (!(cornPos.y < (0f - ObjPhysics.fieldSize.y)))
			{
				Vector2 pushDir = new Vector2(cornPos.x - GetTmpPosition().x, cornPos.y - GetTmpPosition().y);
				// Particles fly outward from the blast centre at speed 20; if the two centres
				// coincide, Unity's Normalize leaves a zero vector and the particles get no push.
				pushDir.Normalize();
				pushDir *= 20f;
				float distance = Vector2.Distance(cornPos, GetTmpPosition());
				// Positive when the blast circle and the object's circle overlap; for example,
				// radius 150, object radius 40 and distance 180 give 10, so the object is hit.
				float overlap = explodeRadius + corn.GetRadius() - distance;
				if (overlap > 0f)
				{
					scoreCount++;
					TaskCheckers.dataPerRound.corns++;
					TaskCheckers.dataPerRound.cornPerBombs++;
					lvlScript.RemoveCornToPool(corn.gameObject);
					lvlScript.AddParticleWithColor(corn.GetTmpPosition(), explosionParticleColor, pushDir.x, pushDir.y);
					lvlScript.AddParticleWithColor(corn.GetTmpPosition(), explosionParticleColor, pushDir.x, pushDir.y);
					lvlScript.AddParticleWithColor(corn.GetTmpPosition(), explosionParticleColor, pushDir.x, pushDir.y);
					lvlScript.AddParticleWithColor(corn.GetTmpPosition(), explosionParticleColor, pushDir.x, pushDir.y);
					lvlScript.AddParticleWithColor(corn.GetTmpPosition(), explosionParticleColor, pushDir.x, pushDir.y);
				}
			}
		}
		List<ObjPhysics> coals = lvlScript.physicController.coals;
		for (int j = coals.Count - 1; j >= 0; j--)
		{
			ObjPhysics coal = coals[j];
			Vector2 coalPos = coal.transform.position;
			if (!(coalPos.y < (0f - ObjPhysics.fieldSize.y)))
			{
				Vector2 coalPushDir = new Vector2(coalPos.x - GetTmpPosition().x, coalPos.y - GetTmpPosition().y);
				coalPushDir.Normalize();
				coalPushDir *= 20f;
				float coalDistance = Vector2.Distance(coalPos, GetTmpPosition());
				float coalOverlap = explodeRadius + coal.GetRadius() - coalDistance;
				if (coalOverlap > 0f)
				{
					TaskCheckers.dataPerRound.coals++;
					TaskCheckers.dataPerRound.coalPerBomb++;
					lvlScript.FireTextUnder(lvlScript.coalScore, new Vector3(coal.GetTmpPosition().x, coal.GetTmpPosition().y + 90f, coal.GetTmpPosition().z), "+" + lvlScript.coalScore, lvlScript.coalParticleScoreColor, 50);
					lvlScript.RemoveCoalToPool(coal.gameObject, false, false);
					lvlScript.AddParticleWithColor(coal.GetTmpPosition(), lvlScript.coalParticleColor, coalPushDir.x, coalPushDir.y);
					lvlScript.AddParticleWithColor(coal.GetTmpPosition(), lvlScript.coalParticleColor, coalPushDir.x, coalPushDir.y);
					lvlScript.AddParticleWithColor(coal.GetTmpPosition(), lvlScript.coalParticleColor, coalPushDir.x, coalPushDir.y);
					lvlScript.AddParticleWithColor(coal.GetTmpPosition(), lvlScript.coalParticleColor, coalPushDir.x, coalPushDir.y);
					lvlScript.AddParticleWithColor(coal.GetTmpPosition(), lvlScript.coalParticleColor, coalPushDir.x, coalPushDir.y);
					// The star limit is raised to 50 only around CreateStar, so a destroyed coal
					// can leave a star even on a full level. The old limit is restored right
					// after.
					float curr_maxStarsOnLvl = lvlScript.difficultyManager.curr_maxStarsOnLvl;
					lvlScript.difficultyManager.curr_maxStarsOnLvl = 50f;
					StarMyPhysic newStar = (StarMyPhysic)lvlScript.CreateStar();
					if (newStar != null)
					{
						newStar.SetStarShowLife(4.3f);
						newStar.ChangePhysicPos(coal.GetTmpPosition());
					}
					lvlScript.physicController.CheckLocals(newStar);
					lvlScript.difficultyManager.curr_maxStarsOnLvl = curr_maxStarsOnLvl;
				}
			}
		}
		List<ObjPhysics> stars = lvlScript.physicController.stars;
		for (int k = stars.Count - 1; k >= 0; k--)
		{
			StarMyPhysic star = (StarMyPhysic)stars[k];
			Vector2 starPos = star.transform.position;
			if (!(starPos.y < (0f - ObjPhysics.fieldSize.y)))
			{
				float starDistance = Vector2.Distance(starPos, GetTmpPosition());
				float starOverlap = explodeRadius + star.GetRadius() - starDistance;
				// Chain reaction: only other bombs that are not already exploding are triggered.
				if (starOverlap > 0f && star != this && !star.IsMoveShoot() && star.tag == "Bomb")
				{
					// byBlast true marks a bomb set off by another bomb rather than by a tap.
					star.MoveShootStar(lvlScript, byBlast: true);
				}
			}
		}
	}

	private void Update()
	{
		if (!isMoveShoot)
		{
			return;
		}
		moveLife -= Time.deltaTime;
		if (moveLife >= 0f)
		{
			defBlowColor *= 0.9f;
			// progress runs from 1 down to 0 over the first 0.1 s, so explodeRadius grows linearly
			// from 0 to 300. At moveLife 0.05 it is 150.
			float progress = moveLife / maxExplodesLife;
			// Each frame the bomb's own scale drops to a tenth of its value, so the body all but
			// vanishes within a few frames.
			tmpScale = Mathf.Lerp(tmpScale, 0f, 0.9f);
			tmpRotation.z = Mathf.Lerp(tmpRotation.z, 10f, 0.01f);
			_transform.Rotate(tmpRotation);
			_transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
			explodeRadius = explodeEndRadius * (1f - progress);
			if (blow)
			{
				GetBlowRenderMaterial().color = defBlowColor;
				float blowScale = 2f * explodeRadius / defUnitBlowSize;
				tmpBlowScale.Set(blowScale, blowScale, 1f);
				blow.transform.localScale = tmpBlowScale;
			}
			FireElements();
		}
		else if (moveLife <= (0f - maxExplodesLife))
		{
			// Final phase, from moveLife -0.1 on: report the score, give the sprite back to the
			// bomb and return the bomb to the pool.
			ShowEndBlowScore();
			if (blow)
			{
				blow.transform.SetParent(_transform);
				blow.SetActive(false);
			}
			isMoveShoot = false;
			lvlScript.RemoveStarsToPool(base.gameObject, false);
		}
		else
		{
			// Fading phase, with moveLife between 0 and -0.1. The factor climbs from 1 to 1.25, so
			// the radius keeps growing to 375, and at moveLife -0.05 it is 337.5.
			float radiusFactor = 1f - 0.25f * moveLife / maxExplodesLife;
			explodeRadius = explodeEndRadius * radiusFactor;
			FireElements();
			defBlowColor *= 0.8f;
			// Alpha is scaled twice this frame, by 0.64 in all, so the sprite fades faster than
			// its colour darkens.
			defBlowColor.a *= 0.8f;
			if (blow)
			{
				GetBlowRenderMaterial().color = defBlowColor;
				float fadeBlowScale = 2f * explodeRadius / defUnitBlowSize;
				tmpBlowScale.x = fadeBlowScale;
				tmpBlowScale.y = tmpBlowScale.x;
				blow.transform.localScale = tmpBlowScale;
			}
		}
	}

	public override void ApplyForge(int colisions)
	{
		float damping = airDensity;
		float gravityMul = 1f;
		// Gravity is tripled during the shoot window and while the bomb touches at most one body.
		// It is normal only when the bomb rests on two or more.
		if (isShoot)
		{
			shootTime += Time.deltaTime;
			gravityMul = 3f * gravityForBombsOnShoot;
			if (shootTime >= MyPhysic.shootDuration)
			{
				isShoot = false;
			}
		}
		else if (colisions <= 1)
		{
			gravityMul = 3f * gravityForBombsOnShoot;
		}
		else
		{
			gravityMul = gravityForBombsOnShoot;
		}
		// Velocity moves the position before damping is applied, so damping takes effect from the
		// next step.
		velocity += MyPhysic.gravityForge * gravityMul;
		tmpPosition.x += velocity.x;
		tmpPosition.y += velocity.y;
		velocity *= damping;
		// Spin decays by 5% per step and is capped at ±17.1.
		angularVelocity = Mathf.Clamp(angularVelocity * 0.95f, -17.1f, 17.1f);
	}

	public override bool BorderColide()
	{
		bool result = false;
		// A gap turns negative once the centre is past a side wall. Only one wall is handled per
		// call.
		float leftGap = tmpPosition.x + ObjPhysics.fieldSize.x;
		float rightGap = ObjPhysics.fieldSize.x - tmpPosition.x;
		if (leftGap < 0f)
		{
			// The push grows with the cube of the overshoot: being 2 units past the left wall
			// gives leftGap -2 and a strength of 8.
			ColideBorder(new Vector3(-1f, 0f, 0f), 0f - leftGap * leftGap * leftGap);
			result = true;
		}
		else if (rightGap < 0f)
		{
			ColideBorder(new Vector3(1f, 0f, 0f), 0f - rightGap * rightGap * rightGap);
			result = true;
		}
		return result;
	}

	public override void Colide(ref Vector2 relativePos, float magnitude, float penetrate, ObjPhysics colider)
	{
		NormalizePos(ref relativePos, magnitude);
		float deltaX = 0f;
		float deltaY = 0f;
		// The bomb's own change is limited to ±maxVelocityChange * 0.4, because localIronWill
		// comes from bombIronWill.
		deltaX = Mathf.Clamp(0.2f * (0f - relativePos.x) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		deltaY = Mathf.Clamp(0.2f * (0f - relativePos.y) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		// Runs after the bomb's own deltas are computed but before any velocity is changed.
		colider.AdditionalColide(ref relativePos, this);
		angularVelocity += 2.5f * relativePos.x;
		velocity.x += deltaX;
		velocity.y += deltaY;
		float pushFactor = 0.5f;
		// The other body's push is limited to ±maxVelocityChange * (5 - 0.4) = ±4.6 times
		// maxVelocityChange, so the bomb shoves others far harder than it is shoved.
		deltaX = Mathf.Clamp(pushFactor * relativePos.x * penetrate, (0f - MyPhysic.maxVelocityChange) * (5f - localIronWill), MyPhysic.maxVelocityChange * (5f - localIronWill));
		deltaY = Mathf.Clamp(pushFactor * relativePos.y * penetrate, (0f - MyPhysic.maxVelocityChange) * (5f - localIronWill), MyPhysic.maxVelocityChange * (5f - localIronWill));
		colider.velocity.x += deltaX;
		colider.velocity.y += deltaY;
	}

	public override void UpdateTransform()
	{
		// Below two thirds of the way down the field, the bomb sinks an extra 3 units each frame.
		if (tmpPosition.y < -0.67f * ObjPhysics.fieldSize.y)
		{
			tmpPosition.y -= 3f;
		}
		_transform.position = tmpPosition;
		float z = _transform.eulerAngles.z;
		// Any tilt beyond 50 degrees either way is turned back toward upright the shorter way round,
		// at one tenth of the angle per frame.
		if (z > 50f && z < 310f)
		{
			if (z < 180f)
			{
				angularVelocity = (0f - z) * 0.1f;
			}
			else
			{
				angularVelocity = (360f - z) * 0.1f;
			}
		}
		tmpRotate.z = angularVelocity;
		_transform.Rotate(tmpRotate);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		if (_transform)
		{
			// In the editor, draws the current blast radius.
			Gizmos.DrawSphere(_transform.position, explodeRadius);
		}
	}
}
