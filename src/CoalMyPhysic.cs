/*
 * Runs a falling coal body: ShootMe picks one of three sizes and drops it from above the field,
 * ApplyForge and BorderColide move it, Colide only changes the coal's own velocity, and
 * UpdateTransform gives it a tilted spin.
 */
using UnityEngine;

public class CoalMyPhysic : MyPhysic
{
	public static float coalIronWill = 0.3f;

	public static Vector2 coalMulRange = new Vector2(0.6f, 0.65f);

	private Vector3 tpmRotateVector = new Vector3(0.3f, 0.3f, 1f);

	public override bool IsInZombiArea()
	{
		// Uses the coal's centre, not its top edge, for the bottom test.
		return GetTmpPosition().y <= (0f - ObjPhysics.fieldSize.y) * GameMenu.scaleFactor + GameMenu.fixUp;
	}

	public override void ShootMe(float defaultSize)
	{
		localIronWill = coalIronWill;
		// Random.Range(0, 3) yields 0, 1 or 2, each mapped to a size. Cases 0 and 2 truncate
		// maxRadius before multiplying, while case 1 truncates the whole product.
		switch (Random.Range(0, 3))
		{
		case 0:
			radius = (int)MyPhysic.maxRadius * coalMulRange.x;
			break;
		case 1:
			radius = (int)(MyPhysic.maxRadius * (coalMulRange.x + coalMulRange.y) / 2f);
			break;
		case 2:
			radius = (int)MyPhysic.maxRadius * coalMulRange.y;
			break;
		}
		// The scale is truncated to a whole number before it is applied.
		float scale = (int)(2f * radius / defaultSize);
		_transform.localScale = new Vector3(scale, scale, scale);
		tmpPosition.Set(Random.Range(0f - ObjPhysics.fieldSize.x, ObjPhysics.fieldSize.x), 1.2f * ObjPhysics.fieldSize.y, _transform.position.z);
		Shoot();
		_transform.position = tmpPosition;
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
		velocity += MyPhysic.gravityForge * gravityMul;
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
		// Coincident bodies get a random direction, with x from -50 to 49 and y as -1 or 0.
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
		// The other body reacts through its own AdditionalColide; this method pushes nothing onto
		// it directly.
		colider.AdditionalColide(ref relativePos, this);
		deltaX = Mathf.Clamp((0f - relativePos.x) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		deltaY = Mathf.Clamp((0f - relativePos.y) * penetrate, (0f - MyPhysic.maxVelocityChange) * localIronWill, MyPhysic.maxVelocityChange * localIronWill);
		angularVelocity += 2.5f * relativePos.x;
		velocity.x += deltaX;
		velocity.y += deltaY;
	}

	public override void AdditionalColide(ref Vector2 relativePos, ObjPhysics colider)
	{
		velocity.x += Mathf.Clamp(relativePos.x, 0f - MyPhysic.maxVelocityChange, MyPhysic.maxVelocityChange);
		velocity.y += Mathf.Clamp(relativePos.y, 0f - MyPhysic.maxVelocityChange, MyPhysic.maxVelocityChange);
	}

	public override void UpdateTransform()
	{
		_transform.position = tmpPosition;
		tmpRotate.z = angularVelocity;
		// Spinning around the tilted axis (0.3, 0.3, 1) gives a wobble rather than a flat spin;
		// the angle comes directly from angularVelocity.
		_transform.RotateAround(tmpPosition, tpmRotateVector, angularVelocity);
	}
}
