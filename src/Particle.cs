/*
 * Simulates one particle per fixed step. Shoot gives it a random upward velocity plus the given
 * force, an optionally jittered position at z -1800, full life and a material. Each update adds
 * acceleration to velocity and velocity to position. Color then moves 3% toward endColor and scale
 * 7% toward a quarter of the start scale. ReShoot works like Shoot, but life drains
 * reshootLifeSpeedUp per step instead of 1.
 */
using UnityEngine;

public class Particle : MonoBehaviour
{
	public static Color endColor = new Color (32f / 255f, 28f / 255f, 72f / 255f, 255f / 255f);
	public static float maxlife = 40;

	private float lifespan;

	// acceleration (changes velocity)
	public static Vector2 startAcceleration = new Vector2 (0f, -6.9f);

	// velocity (changes position of particle)
	// wide explosion
	public static Vector2 startVelocityXRange = new Vector2 (-11f, 11f);
	// focus up
	public static Vector2 startVelocityYRange = new Vector2 (20f, 59f);

	public Vector3 tmpPosition = new Vector3 ();
	public Vector2 acceleration = new Vector2 ();
	public Vector2 velocity = new Vector2 ();
	private Material _material;

	private Color tmpColor;

	public static float startRndRange = 100;

	private Vector3 tmpScale = new Vector3 (1, 1, 1);
	public static float startScaleDefault = 30;
	private float _startScale = startScaleDefault;
	/// <summary>
	/// 30 * 0.25 = 7.5.
	/// </summary>
	private static float endScaleDefault = startScaleDefault * .25f;
	private float _endScale = endScaleDefault;

	Vector3 rotationVelocity = new Vector3 ();
	private Transform tmpTransform;

	private bool isReShoot = false;
	public static float reShootLifeSpeedUp = 5f;

	public static bool isBorderExist = false;

	public void Shoot (ref Vector3 origin, ref Vector2 startForce, ref Color startColor, Material in_material)
	{
		Shoot (ref origin, ref startForce, ref startColor, startScaleDefault, in_material);
	}

	public void Shoot (ref Vector3 origin, ref Vector2 startForce, ref Color color, float startScale, Material in_material, bool isRandomShift = true)
	{
		
		// for particle system
		acceleration.Set (startAcceleration.x, startAcceleration.y);
		velocity.Set (UnityEngine.Random.Range (startVelocityXRange.x, startVelocityXRange.y), 
			UnityEngine.Random.Range (startVelocityYRange.x, startVelocityYRange.y));

		if (isRandomShift) {
			tmpPosition.Set (origin.x + UnityEngine.Random.Range (-startRndRange, startRndRange), 
				origin.y + UnityEngine.Random.Range (-startRndRange, startRndRange), -1800);
		} else {
			tmpPosition.Set (origin.x, origin.y, -1800);
		}

		// A normal particle lives 40 steps. A reshot one with speed-up 5 lives 8.
		lifespan = maxlife;

		// apply speed from outside
		velocity += startForce;
		// scale
		_startScale = startScale;
		_endScale = _startScale * .25f;

		// material
		_material = in_material;
		GetComponent<Renderer> ().material = _material;
		tmpColor.r = color.r;
		tmpColor.g = color.g;
		tmpColor.b = color.b;
		tmpColor.a = color.a;
		// This material may be shared by every particle of the same color.
		_material.color = tmpColor;
		// transform
		tmpScale.Set (startScale, startScale, startScale);
		tmpTransform = transform;
		isReShoot = false;
		tmpTransform.rotation = Quaternion.identity;
		rotationVelocity.Set (Random.Range (-15f, 15f), Random.Range (-15f, 15f), Random.Range (-15f, 15f));
	}

	public void ReShoot (ref Vector3 origin, ref Vector2 startForce, ref Color color, float startScale, bool isRndShift, Material in_material)
	{
		Shoot (ref origin, ref startForce, ref color, startScale, in_material, isRndShift);
		isReShoot = true;
	}

	public void updateParticle ()
	{
		// position by Velocity
		velocity += acceleration;
		tmpPosition.x += velocity.x;
		tmpPosition.y += velocity.y;
		tmpTransform.position = tmpPosition;
		if (!isReShoot) {
			lifespan--;
		} else {
			lifespan -= reShootLifeSpeedUp;
			if (lifespan < 0) {
				lifespan = 0;
			}
		}
		// The color is applied before it is lerped, so the material shows the previous step's
		// color.
		_material.color = tmpColor;
		// color by lifespan
		tmpColor.r = Mathf.Lerp (tmpColor.r, endColor.r, .03f);
		tmpColor.g = Mathf.Lerp (tmpColor.g, endColor.g, .03f);
		tmpColor.b = Mathf.Lerp (tmpColor.b, endColor.b, .03f);
		// size by lifespan
		float scale = Mathf.Lerp (tmpScale.x, _endScale, 0.07f);
		tmpScale.Set (scale, scale, scale);
		tmpTransform.localScale = tmpScale;
		tmpTransform.Rotate (rotationVelocity);
	}

	public void updateBorderParticle ()
	{
		// position by Velocity
		velocity += acceleration;
		tmpPosition.x += velocity.x;
		tmpPosition.y += velocity.y;

		// border reflection
		if (tmpPosition.x < -ObjPhysics.fieldSize.x + 200) {
			velocity.x = Mathf.Max (25f, Mathf.Abs (velocity.x));
		} else if (tmpPosition.x >= ObjPhysics.fieldSize.x - 200) {
			velocity.x = Mathf.Min (-25f, -Mathf.Abs (velocity.x));
		}
		tmpTransform.position = tmpPosition;
		if (!isReShoot) {
			lifespan--;
		} else {
			lifespan -= reShootLifeSpeedUp;
			if (lifespan < 0) {
				lifespan = 0;
			}
		}
		_material.color = tmpColor;
		// color by lifespan
		tmpColor.r = Mathf.Lerp (tmpColor.r, endColor.r, .03f);
		tmpColor.g = Mathf.Lerp (tmpColor.g, endColor.g, .03f);
		tmpColor.b = Mathf.Lerp (tmpColor.b, endColor.b, .03f);
		// size by lifespan
		float scale = Mathf.Lerp (tmpScale.x, _endScale, 0.07f);
		tmpScale.Set (scale, scale, scale);
		tmpTransform.localScale = tmpScale;
		tmpTransform.Rotate (rotationVelocity);
	}

	public bool IsReShoot ()
	{
		return isReShoot;
	}

	// is particle alive
	public bool isDead ()
	{
		if (lifespan <= 0) {
			return true;
		}
		return false;
	}
}
