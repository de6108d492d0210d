/*
 * Runs a star pickup. ShootMe spawns it below the bottom edge with an 8-second life. ApplyForge
 * and Colide move it with gravity that depends on collisions, plus clamped contact pushes. In the
 * last 20% of its life Update pulses its scale, and after expiry it shrinks until IsInZombiArea
 * reports it. MoveShootStar takes it out of physics and flies it to endPos over one second before
 * pooling it.
 */
using UnityEngine;

public class StarMyPhysic : MyPhysic
{
	protected Vector3 tmpRotation = new Vector3();
	public GameObject glow;
	protected float tmpScale = 1;
	public float radiusMultiple = 1;
	protected LvlScript lvlScript;
    protected bool isMoveShoot;
    protected Vector3 startPos;

    protected float moveLife;
	protected float starShowLife;

	protected float closeToDeadTime = 0;
	protected float deadFadeDirect = 1.1f;

	public static float starIronWill = 0.1f;

	public static float gravityForStarsOnOneColision = 0.5f;
	public static float gravityForStarsOnManyColision = -3f;

	/// <summary>
	/// Target of the collect flight; Update adds GameMenu.fixUp to its y.
	/// </summary>
	public static Vector3 endPos = new Vector3(347, 669, -150);
	/// <summary>
	/// Length of the collect flight in seconds.
	/// </summary>
	protected static float maxMoveLife = 1;


	/// <summary>
	/// Lifetime in seconds; the last 20%, which is 1.6 s, pulses.
	/// </summary>
	public static float starShowMaxLife = 8.0f;

	/// <summary>
	/// Time between pulse direction flips.
	/// </summary>
	public static float closeToDeadFadePeriod = 0.05f;

	/// <summary>
	/// Removes the star from physics, counts it, and records its start position and scale so Update
	/// can run the flight; returns false.
	/// </summary>
	public virtual bool MoveShootStar(LvlScript _lvlScript, bool byBlast = false)
	{
		TaskCheckers.dataPerRound.stars ++;

        lvlScript = _lvlScript;
        lvlScript.physicController.RemoveStarFromPhysic(gameObject);
        lvlScript.gameController.GetTapController().GetCurrentTap().totalStars++;
        isMoveShoot = true;
        moveLife = maxMoveLife;
        tmpScale = _transform.localScale.x;
        startPos = _transform.position;
        tmpRotation.Set(0, 0, 0);

        _lvlScript.gameController.GetStarBlowAudio().Play();
		return false;
    }

    void Update()
    {
		if (isMoveShoot)
		{
            moveLife -= Time.deltaTime;
            if (moveLife >= 0)
            {
                // v falls from 1 to 0 over the flight, so the position moves linearly from
                // startPos to end; at v=0.5 it is halfway.
                float v = moveLife / maxMoveLife;

                Vector3 end = endPos;
                end.y += GameMenu.fixUp;


				_transform.position = startPos + (end - startPos) * (1 - v);

				// For the first 13% of the flight the scale eases toward 1390.4, then toward 70.4;
				// dividing deltaTime by 0.16666 scales each step's easing by frame time.
				if (v > 0.87f)
				{
					tmpScale = Mathf.Lerp(tmpScale, 1390.4f, 0.47f * Time.deltaTime / 0.16666f);
				}
				else
				{
					tmpScale = Mathf.Lerp(tmpScale, 70.4f, 0.55f * Time.deltaTime / 0.16666f);
				}

				// Spin eases toward 10 degrees per frame.
				tmpRotation.z = Mathf.Lerp(tmpRotation.z, 10f, 0.01f);

				_transform.Rotate(tmpRotation);
				_transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);

			}
            else
            {
                isMoveShoot = false;
                lvlScript.RemoveStarsToPool(gameObject, true);
            }
			
		}
		else
		{
			// Lifetime only runs while physics is not paused.
			if (!PhysicController.isPause)
			{
				starShowLife -= Time.deltaTime;
				if (starShowLife < 0)
				{
					
						// Once expired, closeToDeadTime stays at or below zero, so the scale is
						// multiplied by 0.6 every frame. For example, 100 drops below 10 after
						// five frames, and then IsInZombiArea becomes true.
						if (closeToDeadTime <= 0)
						{
							deadFadeDirect = 0.6f;
							_transform.localScale *= deadFadeDirect;
						}

						closeToDeadTime -= Time.deltaTime;
				}
				else if (starShowLife < 0.2f * starShowMaxLife)
				{
					// In the last 20% of life, the scale is clamped to 25–350 and the factor flips
					// between 1.1 and 0.9 each closeToDeadFadePeriod, or sooner if the scale
					// leaves that range. Between flips, the factor is applied every frame.
					var tmp = _transform.localScale.x;
					if (closeToDeadTime <= 0 || tmp < 25 || tmp > 350)
					{
						tmp = Mathf.Clamp(tmp, 25, 350);
						_transform.localScale = new Vector3(tmp, tmp, tmp);
						closeToDeadTime = closeToDeadFadePeriod;
						if (deadFadeDirect < 1)
						{
							deadFadeDirect = 1.1f;
						}
						else
						{
							deadFadeDirect = 0.9f;
						}
					}

					_transform.localScale *= deadFadeDirect;
					closeToDeadTime -= Time.deltaTime;
				}
			}
		}
	}

	public override bool IsInZombiArea()
	{
		return starShowLife < 0 && _transform.localScale.x < 10; 
	}

	public override void ShootMe(float defaultSize)
	{
		radius = MyPhysic.starRadius;
		// The scale comes from starRadius and radiusMultiple and is truncated to a whole number.
		float scale = (int)(radiusMultiple * 2 * radius / defaultSize);
		_transform.localScale = new Vector3(scale, scale, scale);
		tmpPosition.Set(Random.Range(-ObjPhysics.fieldSize.x, ObjPhysics.fieldSize.x),
			-ObjPhysics.fieldSize.y - maxRadius * 2, _transform.position.z);

		// The transform sits at the origin while Shoot runs and is then moved to tmpPosition.
		_transform.position = new Vector3();

		Shoot();

		_transform.position = tmpPosition;

		starShowLife = starShowMaxLife;

		{
			// Restarts the pulse state for the fresh lifetime.
			closeToDeadTime = 0;
			deadFadeDirect = 1.1f;
		}
	}

    public override void ApplyForge(int colisions)
    {
        float _airDensity = airDensity;
        float gravityFactor = 1;

        // The gravity factor is gravityOnShoot until shootTime reaches shootDuration. After that
        // it is 0.5 with at most one collision and -3 with more, which reverses gravityForge.
        if (isShoot)
        {
            shootTime += Time.deltaTime;
            gravityFactor = gravityOnShoot;
            if (shootTime >= shootDuration)
            {
                isShoot = false;
            }
        }
        else if (colisions <= 1)
        {
            gravityFactor = gravityForStarsOnOneColision;
        }
		else
		{
            gravityFactor = gravityForStarsOnManyColision;
		}

		velocity += gravityForge * gravityFactor;

		// Position moves before airDensity damping, so this step uses the undamped velocity; spin
		// then decays 5% and is clamped.
		tmpPosition.x += velocity.x;
		tmpPosition.y += velocity.y;
        velocity *= _airDensity;
		angularVelocity = Mathf.Clamp(angularVelocity * 0.95f, -maxAngularVelocity, maxAngularVelocity);
	}

	public override void Colide(ref Vector2 relativePos, float magnitude, float penetrate, ObjPhysics colider)
	{
		//Surface friction
		NormalizePos(ref relativePos, magnitude);
		float deltaY = 0;
		float deltaX = 0;
        // The change is opposite relativePos and scaled by penetrate, with each axis clamped to
        // 10% of maxVelocityChange; spin gains 5 per unit of the horizontal part.
        deltaX = Mathf.Clamp(-relativePos.x * penetrate,
            -maxVelocityChange * starIronWill,
            maxVelocityChange * starIronWill);
        deltaY = Mathf.Clamp(-relativePos.y * penetrate,
            -maxVelocityChange * starIronWill,
            maxVelocityChange * starIronWill);
        angularVelocity += 5.0f * relativePos.x;
		velocity.x += deltaX;
		velocity.y += deltaY;
	}

    public void SetStarShowLife(float _starShowLife)
    {
        // ShockMyPhysic sets 4.5 s here for stars made from blown coals, in place of the 8 s given
        // by ShootMe.
        starShowLife = _starShowLife;
    }

    public float getMoveLife()
    {
        return moveLife;
    }
	
	public bool IsMoveShoot()
	{
		return isMoveShoot;
	}
}
