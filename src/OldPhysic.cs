/*
 * Simulates one ball of a pile on a 2D field whose half extents are fieldSize. ShootMe spawns the
 * ball below the bottom edge in appearance mode. Each PhysicUpdate then runs ApplyForge for
 * launch, floor bounce, gravity and integration, then side-wall and ball collisions, then an edge
 * pull, spin and the transform write. All work is done on tmpPosition, which is copied to the
 * transform at the end. The collision count and lowest collider height from one step pick the next
 * step's gravity mode, because ApplyForge reads them before PhysicUpdate resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class OldPhysic : ObjPhysics
{
	/// Маскимальный радиус спавнящихся снежков
	protected static float maxRadius = 80;

	public static float MAX_VELOCITY_CHANGE = 0.5f;
	public static float MAX_ANGULAR_VELOCITY_CHANGE = 9.5f;

	/// <summary>
	/// Half of maxRadius, which is 40 with the default; ShootMe draws radii between 60 and 80 from
	/// it.
	/// </summary>
	static float maxRadius_to_2 = maxRadius / 2.0f;
	protected float minYColider;
	//время в течении которого снежок в режиме появления
	protected float appearanceTime;
	/// <summary>
	/// GRAVITY_FORCE is static and already set when this instance field is initialized, so this is
	/// (0, 1), an upward push added to velocity on each appearance step.
	/// </summary>
	public Vector2 appearVel = new Vector2(0, -GRAVITY_FORCE*2);
	//угловая скорость вращения
	protected float angleVel;

	public static float GRAVITY_FORCE = -0.5f;
	public static float M_PI_2 = Mathf.PI / 2.0f;

	/// <summary>
	/// Scratch vector shared by all instances; the helpers return it by value, so each caller gets
	/// a copy.
	/// </summary>
	protected static Vector3 tmpPos = new Vector3();
	protected static Vector3 tmpRotate = new Vector3(0, 0, 0);

	protected bool isRed = false;

	protected float scale;
	protected float amplitude;
	protected float ticksMult;
	protected float ticksRotation;

	public bool isInAppearance = false;
	public static float minAppearanceTime = 0.35f;
	protected static Vector2 zRange = new Vector2(-500, 0);

	void Awake()
	{
		_transform = transform;
	}



	public override void ShootMe(float defaultSize)
	{
		// The radius is 40 plus 20 to 40, so 60 to 80. The x position keeps the ball 1.1 radii in
		// from each side, and the y position puts it 1.1 radii below the bottom edge.
		radius = maxRadius_to_2 + UnityEngine.Random.Range(0.5f, 1) * maxRadius_to_2;
		transform.position = new Vector3((UnityEngine.Random.Range(0.0f, 1) * 2 - 1) * (fieldSize.x - radius * 1.1f), -fieldSize.y - radius * 1.1f, 0);
		// Maps the prefab's defaultSize diameter to 2*radius; for example, radius 70 with
		// defaultSize 10 gives a scale of 14.
		scale = 2 * radius / defaultSize;
		transform.localScale = new Vector3(scale, scale, scale);
		isInAppearance = true;
		velocity.Set(0, 0);
		// Starting spin is uniform between -11 and 11.
		angleVel = (UnityEngine.Random.Range(0.0f, 1) * 2 - 1) * 11;

		isRed = false;

		// Seeds the working position from the new spawn point.
		tmpPosition = transform.position;
	}

	/// <summary>
	/// Symmetric clamp to [-lim, lim]; for example, 0.8 with lim 0.5 gives 0.5, and -0.8 gives
	/// -0.5.
	/// </summary>
	protected float valCutLim(float val, float lim)
	{
		if (val > lim)
		{
			val = lim;
		}
		else if (val < -lim)
		{
			val = -lim;
		}
		return val;
	}

	/// <summary>
	/// Subtracts v2 from v1's x and y after clamping each v2 component to ±14; v1.z is kept.
	/// </summary>
	protected Vector3 vec3Sub2WithClamp(Vector3 v1, Vector2 v2)
	{
		tmpPos.x = v1.x - Mathf.Clamp(v2.x, -14f, 14f);
		tmpPos.y = v1.y - Mathf.Clamp(v2.y, -14f, 14f);
		tmpPos.z = v1.z;
		return tmpPos;
	}

	protected Vector3 vec3Sub2(Vector3 v1, Vector2 v2)
	{
		tmpPos.x = v1.x - v2.x;
		tmpPos.y = v1.y - v2.y;
		tmpPos.z = v1.z;
		return tmpPos;
	}


	/// <summary>
	/// Handles one overlap. d is the penetration depth and a is the angle from Colide, so (sin a,
	/// cos a)*d points toward b. The ball moves back by half the overlap, spin gets a push from the
	/// horizontal part, and velocity gets a capped sideways shove plus a vertical term scaled by
	/// the current vertical speed. Example: d=10, b directly to the right (a=π/2), angleVel 0. Then
	/// x moves by -5, angleVel becomes -6 and velocity.x changes by -0.1.
	/// </summary>
	protected void hit(float d, float a, ObjPhysics b = null)
	{
		// Once more than maxColisions overlaps have been handled this step, later ones are
		// ignored.
		if (colisions > ObjPhysics.maxColisions) { return; }
		Vector2 c_pos = new Vector2(Mathf.Sin(a) * d, Mathf.Cos(a) * d);
		tmpPosition = vec3Sub2(tmpPosition, c_pos * 0.5f);
		angleVel += (-c_pos.x * 0.1f - angleVel / 110) * 6;
		angleVel = valCutLim(angleVel, MAX_ANGULAR_VELOCITY_CHANGE);
		c_pos.x = valCutLim(-c_pos.x / d * 0.1f, MAX_VELOCITY_CHANGE);
		c_pos.y = valCutLim(c_pos.y * 0.1f * velocity.y, MAX_VELOCITY_CHANGE);

		velocity += c_pos;

		// Keeps the lowest collider centre of this step; ApplyForge compares it with the ball on
		// the next step.
		float yColider = b.transform.position.y;
		if (yColider < minYColider)
		{
			minYColider = yColider;
		}

		colisions++;
	}

	/// <summary>
	/// Wall and floor version of hit: no spin, no collision count, and nothing during appearance.
	/// The horizontal change is the full unit direction, so the side walls always reach the 0.5
	/// cap; for example, the right wall gives velocity.x -0.5.
	/// </summary>
	protected void borderHit(float d, float a, CustomPhysic b = null)
	{
		if (!isInAppearance)
		{
			Vector2 c = new Vector2(Mathf.Sin(a) * d, Mathf.Cos(a) * d);
			tmpPosition = vec3Sub2(tmpPosition, c * 0.5f);
			c.x = valCutLim(-c.x / d, MAX_VELOCITY_CHANGE);
			c.y = valCutLim(c.y * 0.9f * velocity.y, MAX_VELOCITY_CHANGE);
			velocity += c;
		}
	}

	public bool IsRed()
	{
		return isRed;
	}
	/// <summary>
	/// Returns ballHalf, the highest centre y at which the ball's top stays in the field. pos is
	/// the height of the ball's bottom above the bottom edge. position is a copy, so the result
	/// leaves through tmpPosition.
	/// </summary>
	protected virtual float ApplyForge(Vector3 position, float maxHeight)
	{
		float ballHalf = fieldSize.y - radius;
		float pos = position.y + ballHalf;

		if (isInAppearance)
		{
			//сдвиг на экран при катапультировании
			appearanceTime += Time.deltaTime;
			velocity += appearVel;
			position.z = Mathf.Lerp(position.z, zRange.x, 0.2f);
			if (position.y > 0)
			{
				appearanceTime += 0.03f;
			}
			// Appearance ends only when the bottom has risen above gravityCenter and at least
			// minAppearanceTime has built up; the timer runs faster above the field middle.
			if (pos <= gravityCenter || appearanceTime < minAppearanceTime)
			{
				isInAppearance = true;
			}
			else
			{
				appearanceTime = 0;
				isInAppearance = false;
			}
		}
		else
		{

			if (pos < 0)
			{
				// With angle 2π, the ball is pushed up by half the overshoot, and a downward
				// velocity turns upward, capped at 0.5.
				borderHit(pos, Mathf.PI * 2);
				position = tmpPosition;
			}

			float amp = 1;
			// Gravity depends on the previous step's collision count. With fewer than 3 contacts
			// it is 4r/maxRadius times GRAVITY_FORCE; for example, r=60 gives -1.5 per step.
			if (colisions < 3)
			{
				appearanceTime = minAppearanceTime;
				gravityCenter = -radius * 1.5f;
				amp = 4 * radius / maxRadius;
			}
			else if (colisions > 5 && minYColider < (position.y - radius * 0.55f))
			{
				// The ball rests on many others and one of them sits well below it. It re-enters
				// appearance, which lasts until its centre rises 1.1 radii above the current
				// height, for example 66 units for r=60.
				isInAppearance = true;
				gravityCenter = position.y + fieldSize.y + radius * 0.1f;
				amp = 1 * radius / maxRadius;
			}
			else
			{
				// Otherwise amp is zero, so no gravity is applied.
				gravityCenter = -radius * 1.5f;
				amp = 0 * radius / maxRadius;
			}
			position.z = Mathf.Lerp(position.z, zRange.y, 0.1f);
			velocity.y += GRAVITY_FORCE * amp;
		}
		// Damping comes before integration, so the position moves by 95% of the updated velocity.
		velocity *= 0.95f;
		position.x += velocity.x;
		position.y += velocity.y;
		tmpPosition = position;
		return ballHalf;
	}

	/// <summary>
	/// Checks every other ball in one grid cell list. Atan2 is given (x, y), so the angle is
	/// measured from +y, and hit's sin and cos rebuild the direction to the other ball.
	/// </summary>
	protected void Colide(List<ObjPhysics> balls)
	{
		int size = balls.Count;

		ObjPhysics tmp;
		for (int i = 0; i < size; i++)
		{
			tmp = balls[i];
			if (tmp == this)
			{
				continue;
			}
			Vector2 diff = tmp.GetTmpPosition() - tmpPosition;
			float pen = radius + tmp.GetRadius() - diff.magnitude;
			if (pen > 0)
			{
				hit(pen, Mathf.Atan2(diff.x, diff.y), tmp);
			}
		}

	}

	public override void PhysicUpdate(List<ObjPhysics>[][] locals, List<ObjPhysics> coals, int curNum, float maxHeight)
	{

		bool isBorderCheck = false;
		tmpPosition = transform.position;
		float ballHalf = ApplyForge(tmpPosition, maxHeight);

		// If the ball's top is above the top edge and it is not appearing, the wall and collision
		// checks are skipped this step.
		isBorderCheck = tmpPosition.y - ballHalf > 0 && !isInAppearance;

		if (!isBorderCheck)
		{
			float widthHalf = fieldSize.x - radius;
			float diff = 0;

			if (((diff = tmpPosition.x - widthHalf) > 0))
			{
				borderHit(diff, M_PI_2);
			}
			else if (((diff = tmpPosition.x + widthHalf) < 0))
			{
				borderHit(-diff, M_PI_2 * 3);
			}

			// These are reset only after ApplyForge has read the previous step's values.
			minYColider = float.MaxValue;
			colisions = 0;
			// The loop body runs once; the breaks stop the scan of the nine cells at offsets 0 to
			// 2 around current_local_w and current_local_h as soon as the collision limit is
			// passed.
			if (!isInAppearance)
			{
				while (true)
				{
					Colide(locals[current_local_w + 2][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w + 1][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w][current_local_h]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w + 1][current_local_h]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w + 2][current_local_h]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w + 1][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w + 2][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					Colide(locals[current_local_w][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions)
					{
						break;
					}

					break;
				}
			}
			else
			{
				// During appearance, only the coals list is checked.
				Colide(coals);
			}
		}

		// Beyond 80% of the half width, velocity is pulled toward the centre; for example, x at
		// 0.9·fieldSize.x adds -0.18.
		float rim = -tmpPosition.x / fieldSize.x;
		if (Mathf.Abs(rim) > 0.8f)
		{
			velocity.x += rim * 0.2f;
		}

		// Spin is applied around z at half rate and around x at full rate, then decays by 10% per
		// step.
		tmpRotate.z = angleVel * 0.5f;
		tmpRotate.x = +angleVel;
		transform.Rotate(tmpRotate);
		transform.position = tmpPosition;

		angleVel *= 0.9f;
	}

	/// <summary>
	/// Empty, because PhysicUpdate already writes the transform.
	/// </summary>
	public override void UpdateTransform()
	{

	}

	/// <summary>
	/// In the editor, draws the ball and, while it is appearing, a line to the world height its
	/// bottom must pass to leave appearance.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (isInAppearance)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(tmpPosition, new Vector3(tmpPosition.x, gravityCenter - fieldSize.y, 0));
		}

		Gizmos.color = Color.yellow;

		Gizmos.DrawSphere(tmpPosition, radius);
	}


}
