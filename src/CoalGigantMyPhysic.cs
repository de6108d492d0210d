/*
 * Runs a large boss body that sinks toward a point that moves over time, absorbs blasts and then
 * bursts into coals. ShootMe resets every per-spawn value and sets moveLife to startLife, which
 * here works as the boss's remaining hits. Blasts reach it through MoveShootStar with byBlast set:
 * each one takes a hit and flashes the shader's destruct area, while a direct tap ends the run
 * instead. Update animates that area every frame, grows the glow as hits are lost, and plays the
 * death burst once moveLife reaches zero. ApplyForge steers the body toward a target height
 * shifted by centerShift, and the burst of one boss raises the centerShift of every boss left in
 * the stars list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoalGigantMyPhysic : StarMyPhysic
{
	/// <summary>
	/// Copied into localIronWill; at 0 the clamps in Colide let collisions add nothing to the
	/// boss's own velocity.
	/// </summary>
	public static float coalGigantIronWill = 0f;

	public static float coalGigantRadius = 300f;

	public static float gravityCoalGigantOnShoot = 3f;

	/// <summary>
	/// Seconds of play after which centerShift starts to fall by 1 each frame, pulling the boss's
	/// target lower.
	/// </summary>
	public static float bigCoalTimeDelay = 10f;

	/// <summary>
	/// Number of blasts the boss takes before it bursts.
	/// </summary>
	public static int startLife = 15;

	/// <summary>
	/// Smallest and largest glow scale, reached at full and at zero hits left.
	/// </summary>
	private static Vector2 glowScaleRange = new Vector2(0.05f, 0.25f);

	public Color endDestructColor;

	public Color startDestructColor;

	/// <summary>
	/// Vertical offset added to the target point in ApplyForge; lowered over time and raised,
	/// capped at 0, when another boss bursts.
	/// </summary>
	public float centerShift;

	/// <summary>
	/// Working copies of the public colours; blasts shift the start colour toward the end colour
	/// without touching the public fields.
	/// </summary>
	private Color _endDestructColor;

	private Color _startDestructColor;

	/// <summary>
	/// Set once the burst coals are spawned, so the burst happens only once.
	/// </summary>
	private bool isShotCoals;

	/// <summary>
	/// Play time since spawn; it counts only while the game state is GAME_PLAY.
	/// </summary>
	private float bigCoalTime;

	private Material tmpCoalMaterial;

	private Material tmpGlowMaterial;

	private Color destructColor = Color.white;

	/// <summary>
	/// Destruct-clip value sent to the shader, bouncing between destructAreaMin and
	/// destructAreaMax.
	/// </summary>
	private float destructArea = 0.8f;

	private float destructAreaMax = 1.2f;

	private float destructAreaMin = 1.1f;

	private float destructAreaSpeed = 0.06f;

	/// <summary>
	/// Factor applied to destructArea each frame: below 1 while shrinking, above 1 while growing.
	/// </summary>
	private float currDestructClipDirect = 0.94f;

	public override bool IsInZombiArea()
	{
		// Counts a boss for the round whenever it is found below the field, on every call that
		// finds it there.
		bool inArea = GetTmpPosition().y + GetRadius() <= (0f - ObjPhysics.fieldSize.y) * GameMenu.scaleFactor + GameMenu.fixUp;
		if (inArea)
		{
			TaskCheckers.dataPerRound.boss++;
		}
		return inArea;
	}

	public void SetLvlScript(LvlScript _lvlScript)
	{
		lvlScript = _lvlScript;
	}

	public override void ShootMe(float defaultSize)
	{
		_endDestructColor = endDestructColor;
		_startDestructColor = startDestructColor;
		tmpCoalMaterial = GetComponent<Renderer>().material;
		destructColor = Color.white;
		destructArea = 0.8f;
		// Max equal to min makes the clip hold near 1.1 until blasts raise the max.
		destructAreaMax = 1.1f;
		destructAreaMin = 1.1f;
		destructAreaSpeed = 0.06f;
		currDestructClipDirect = 0.94f;
		bigCoalTime = 0f;
		tmpGlowMaterial = glow.GetComponent<Renderer>().material;
		float glowScale = glowScaleRange.x;
		glow.transform.localScale = new Vector3(glowScale, glowScale, 1f);
		localIronWill = coalGigantIronWill;
		radius = Random.Range(coalGigantRadius * 0.9f, coalGigantRadius);
		// The scale is truncated to a whole number; with defaultSize 10 and a radius of 285 it is
		// 37.
		float scale = (int)(1.3f * radius / defaultSize);
		centerShift = 0f;
		moveLife = startLife;
		isShotCoals = false;
		_transform.localScale = new Vector3(scale, scale, scale);
		tmpPosition.Set(Random.Range(0f - ObjPhysics.fieldSize.x, ObjPhysics.fieldSize.x), 1.2f * ObjPhysics.fieldSize.y, _transform.position.z);
		Shoot();
		_transform.position = tmpPosition;
	}

	private void Update()
	{
		if (lvlScript.gameController.gameState == GameController.GameState.GAME_PLAY)
		{
			bigCoalTime += Time.deltaTime;
		}
		if (bigCoalTime >= bigCoalTimeDelay)
		{
			centerShift -= 1f;
		}
		// Starting from 0.8, the first frame falls below the minimum, so the value clamps to 1.1
		// and turns upward. From then on it bounces between the bounds.
		destructArea *= currDestructClipDirect;
		if (destructArea <= destructAreaMin)
		{
			destructArea = destructAreaMin;
			currDestructClipDirect = 1f + destructAreaSpeed;
		}
		else if (destructArea >= destructAreaMax)
		{
			destructArea = destructAreaMax;
			currDestructClipDirect = 1f - destructAreaSpeed;
		}
		// Example: with min 1.1, an area of 1.155 gives (0.055 / 4.9), about 0.011, so the colour
		// sits close to the start colour.
		float colorT = (destructArea - destructAreaMin) / (6f - destructAreaMin);
		destructColor.r = Mathf.Lerp(_startDestructColor.r, _endDestructColor.r, colorT);
		destructColor.g = Mathf.Lerp(_startDestructColor.g, _endDestructColor.g, colorT);
		destructColor.b = Mathf.Lerp(_startDestructColor.b, _endDestructColor.b, colorT);
		destructColor.a = Mathf.Lerp(_startDestructColor.a, _endDestructColor.a, colorT);
		tmpCoalMaterial.SetFloat("_DestructClip", destructArea);
		destructColor.r *= destructArea;
		// The body gets a faint tint (alpha 0.1), while the glow gets the same colour fully
		// opaque.
		destructColor.a = 0.1f;
		tmpCoalMaterial.color = destructColor;
		destructColor.a = 1f;
		tmpGlowMaterial.color = destructColor;
		// Death burst: moveLife keeps falling past zero, and the body swells by 15% a frame for
		// 0.1 s, then shrinks by 30% a frame.
		if (moveLife <= 0f && lvlScript.IsLevelPlayable())
		{
			moveLife -= Time.deltaTime;
			if (moveLife > -0.1f)
			{
				_transform.localScale *= 1.15f;
			}
			else
			{
				_transform.localScale *= 0.7f;
			}
			// Once the shrinking scale drops below 100, four coals are spawned at the boss's
			// position and the boss is pooled.
			if (_transform.localScale.x < 100f && !isShotCoals)
			{
				isShotCoals = true;
				for (int i = 0; i <= 3; i++)
				{
					float curr_maxCoalsOnLvl = lvlScript.difficultyManager.curr_maxCoalsOnLvl;
					// The coal limit is raised to 50 only around CreateCoal, so the burst is not
					// held back by a full level.
					lvlScript.difficultyManager.curr_maxCoalsOnLvl = 50f;
					ObjPhysics coal = lvlScript.CreateCoal(-1f);
					lvlScript.difficultyManager.curr_maxCoalsOnLvl = curr_maxCoalsOnLvl;
					coal.ChangePhysicPos(tmpPosition);
					lvlScript.physicController.CheckLocals(coal);
					coal.localIronWill = 0.5f;
				}
				lvlScript.RemoveStarsToPool(base.gameObject, false);
				lvlScript.FireTextUnder(lvlScript.coalBossScore, new Vector3(GetTmpPosition().x, GetTmpPosition().y + 125f, GetTmpPosition().z), "+" + lvlScript.coalBossScore, lvlScript.coalParticleScoreColor, 60);
				// Every boss left in the stars list is lifted by twice coalGigantRadius (600 by
				// default), but never above a centerShift of 0.
				foreach (ObjPhysics star in lvlScript.physicController.stars)
				{
					if (star.type == ObjPhysics.OType.OBJ_COAL_KIND_BOW)
					{
						(star as CoalGigantMyPhysic).centerShift += 2f * coalGigantRadius;
						if ((star as CoalGigantMyPhysic).centerShift > 0f)
						{
							(star as CoalGigantMyPhysic).centerShift = 0f;
						}
					}
				}
			}
		}
		else
		{
			// Glow grows as hits are lost: at moveLife 7.5 of 15 the scale is halfway between 0.05
			// and 0.25, that is 0.15.
			float glowScale = Mathf.Lerp(glowScaleRange.x, glowScaleRange.y, (startLife - moveLife) / startLife);
			glow.transform.localScale = new Vector3(glowScale, glowScale, 1f);
		}
	}

	public override float GetTapRadius()
	{
		// Tap target is 57.5% of the radius: a radius of 300 gives 172.5.
		return GetRadius() * 0.575f;
	}

	public override void ApplyForge(int colisions)
	{
		float damping = airDensity;
		float gravityMul = 1f;
		if (isShoot)
		{
			shootTime += Time.deltaTime;
			gravityMul = 3f * MyPhysic.gravityCoalOnShoot;
			if (shootTime >= MyPhysic.shootDuration)
			{
				isShoot = false;
			}
		}
		else if (colisions <= 1)
		{
			gravityMul = 3f * MyPhysic.gravityCoalOnShoot;
		}
		else
		{
			gravityMul = MyPhysic.gravityCoalOnShoot;
		}
		// The target point is at x 0, at 80% of the level's maximum height, measured from the
		// field bottom and shifted by centerShift.
		float targetHeight = lvlScript.GetMaxHeight() * 0.8f;
		Vector3 toCenter = new Vector3(0f - tmpPosition.x, 0f - tmpPosition.y, 0f - tmpPosition.z);
		// Example: from (0, -200) with a target y of 100, the unit direction is (0, 1), which adds
		// an upward pull on top of gravity.
		toCenter.y += targetHeight - ObjPhysics.fieldSize.y + centerShift;
		toCenter.z = 0f;
		toCenter.Normalize();
		velocity.x += (MyPhysic.gravityForge.x + toCenter.x) * gravityMul;
		velocity.y += (MyPhysic.gravityForge.y + toCenter.y * 0.8f) * gravityMul;
		tmpPosition.x += velocity.x;
		tmpPosition.y += velocity.y;
		velocity *= damping;
		angularVelocity = Mathf.Clamp(angularVelocity * 0.95f, -17.1f, 17.1f);
	}

	public override bool BorderColide()
	{
		bool result = false;
		float leftGap = tmpPosition.x + ObjPhysics.fieldSize.x;
		float rightGap = ObjPhysics.fieldSize.x - tmpPosition.x;
		if (leftGap < 0f)
		{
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
		// Bodies at the same point get a random direction; with integer bounds, Random.Range
		// returns x from -50 to 49 and y as -1 or 0.
		if (magnitude == 0f)
		{
			relativePos.x = Random.Range(-50, 50);
			relativePos.y = Random.Range(-1, 1);
		}
		else
		{
			NormalizePos(ref relativePos, magnitude);
		}
		float deltaX = 0f;
		float deltaY = 0f;
		colider.AdditionalColide(ref relativePos, this);
		// With localIronWill at 0, both clamps become [0, 0], so the boss's own velocity is left
		// unchanged here.
		deltaX = Mathf.Clamp((0f - relativePos.x) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		deltaY = Mathf.Clamp((0f - relativePos.y) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		angularVelocity += 0.5f * relativePos.x;
		velocity.x += deltaX;
		velocity.y += deltaY;
		float pushFactor = 30f;
		// The factor of 3000 saturates almost any direction: a component of 0.01 already gives 30
		// before the ±2 * maxVelocityChange clamp, so the other body is thrown hard.
		deltaX = Mathf.Clamp(pushFactor * relativePos.x * 100f, (0f - MyPhysic.maxVelocityChange) * 2f, MyPhysic.maxVelocityChange * 2f);
		deltaY = Mathf.Clamp(pushFactor * relativePos.y * 100f, (0f - MyPhysic.maxVelocityChange) * 2f, MyPhysic.maxVelocityChange * 2f);
		colider.velocity.x += deltaX;
		colider.velocity.y += deltaY;
	}

	public override bool MoveShootStar(LvlScript _lvlScript, bool byBlast = false)
	{
		lvlScript = _lvlScript;
		// A direct tap on the boss sends it back to the coal pool, plays the die sound and
		// restarts the tap controller.
		if (!byBlast)
		{
			glow.SetActive(false);
			lvlScript.RemoveCoalToPool(base.gameObject, true, true);
			lvlScript.gameController.PlayDie();
			lvlScript.gameController.GetTapController().Restart();
		}
		else
		{
			// A blast takes one hit, nudges the start colour 10% toward the end colour, widens the
			// clip range and shows the area at its new maximum.
			moveLife -= 1f;
			_startDestructColor.r = Mathf.Lerp(_startDestructColor.r, endDestructColor.r, 0.1f);
			_startDestructColor.g = Mathf.Lerp(_startDestructColor.g, endDestructColor.g, 0.1f);
			_startDestructColor.b = Mathf.Lerp(_startDestructColor.b, endDestructColor.b, 0.1f);
			_startDestructColor.a = Mathf.Lerp(_startDestructColor.a, endDestructColor.a, 0.1f);
			destructAreaSpeed *= 1.003f;
			destructAreaMax *= 1.05f;
			currDestructClipDirect = 1f + destructAreaSpeed;
			destructColor = _endDestructColor;
			destructArea = destructAreaMax;
			tmpCoalMaterial.SetFloat("_DestructClip", destructArea);
			tmpCoalMaterial.SetColor("_ColorDestArea", destructColor);
			// With no hits left, the boss leaves physics so that Update's burst can play.
			if (moveLife <= 0f)
			{
				TaskCheckers.dataPerRound.boss++;
				lvlScript.physicController.RemoveStarFromPhysic(base.gameObject);
				lvlScript.gameController.bigBossDead.Play();
			}
		}
		// Always returns false, unlike a bomb's MoveShootStar.
		return false;
	}

	public override void AdditionalColide(ref Vector2 relativePos, ObjPhysics colider)
	{
		// Each axis of the push received from another body is clamped to ±maxVelocityChange.
		velocity.x += Mathf.Clamp(relativePos.x, 0f - MyPhysic.maxVelocityChange, MyPhysic.maxVelocityChange);
		velocity.y += Mathf.Clamp(relativePos.y, 0f - MyPhysic.maxVelocityChange, MyPhysic.maxVelocityChange);
	}

	/// <summary>
	/// Checks the nine cells of the 3×3 block centred on [w + 1][h + 1], in a fixed order. It stops
	/// early once collisions pass maxColisions, but forces are applied on every path.
	/// </summary>
	public override void PhysicUpdate(List<ObjPhysics>[][] locals, List<ObjPhysics> coals, int curNum, float maxHeight)
	{
		tmpPosition = _transform.position;
		BorderColide();
		colisions = 0;
		ColideWithList(locals[current_local_w + 2][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w + 1][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w][current_local_h]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w + 1][current_local_h]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w + 2][current_local_h]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w + 1][current_local_h + 2]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w + 2][current_local_h + 2]);
		if (colisions > ObjPhysics.maxColisions)
		{
			ApplyForge(colisions);
			return;
		}
		ColideWithList(locals[current_local_w][current_local_h + 2]);
		ApplyForge(colisions);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		if (_transform != null)
		{
			// In the editor, draws the tap radius and the velocity, scaled by 10.
			Gizmos.DrawSphere(_transform.position, GetTapRadius());
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(_transform.position, _transform.position + new Vector3(velocity.x * 10f, velocity.y * 10f, 0f));
		}
	}
}
