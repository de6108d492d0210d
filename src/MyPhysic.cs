/*
 * Moves a body that is launched upward from below the field and then falls back among others.
 * ShootMe picks a radius, places the body under the bottom edge and calls Shoot, which starts a
 * launch phase with upward speed 10. Each PhysicUpdate pushes the body off the side walls or
 * relaunches it below cornsDownArea, and tests overlaps every ColisionsUpdateEvery ticks.
 * ApplyForge then picks a gravity weight from the phase and contact count and integrates
 * tmpPosition, which UpdateTransform later copies to the transform. The public statics are tuning
 * values shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPhysic : ObjPhysics
{
	public float angularVelocity;
	
	protected Vector3 tmpRotate = new Vector3();
	
	public static Vector2 gravityForge = new Vector2(0, -0.5f);
	
	public static float maxRadius = 90.718f;
	
	public static float starRadius = 45f;
	
	public static float maxVelocityChange = 3.771f;
	public static float maxVelocityByBorderChange = 10.19f;
	
	//multiply every update loop for all velocity components
	public static float airForgeDef = 0.894f;
	
	//type of shoot during the coal will be UP to fall down
	public bool isShoot;
	
	protected float shootTime;
	
	//time when isShoot == true;
	public static float shootDuration = 0.5f;
	
	public static float gravityCoalOnShoot = 1;
	public static float gravityOnShoot = 0.5f;
	public static float gravityOnOneColisions = 9.5f;
	public static float gravityOnManyColisions = -0.25f;
	
	public static int ColisionsUpdateEvery = 2;
	
	public static float maxAngularVelocity = 9f;
	
	public static float minRandomRadius = 0.65f;
	
	public static float penetrateFactor = 0.374f;

	public static float cornsDownArea = -100f;
	
	public static int ColideMode = 5;
	
	public static float ColideFactor = 0.05f;
	
	public override void ShootMe(float defaultSize)
	{
		// The int overload of Random.Range excludes its upper bound, so tmpSel is 1 or 2, giving
		// radius 74 ((58.97 + 90.718)/2 truncated) or 90.
		int tmpSel = UnityEngine.Random.Range(1, 3);
		switch (tmpSel)
		{
			case 0 :
				radius = (int)MyPhysic.maxRadius*MyPhysic.minRandomRadius;
			break;
			case 1 :
				radius = (int)((MyPhysic.maxRadius*MyPhysic.minRandomRadius + MyPhysic.maxRadius)/2f);
			break;
			case 2 :
				radius = (int)MyPhysic.maxRadius;
			break;
		}
		
		// The scale is truncated to a whole number: radius 74 with defaultSize 50 gives 3.256, so
		// 3.
		float scale = (int)(2.2f*radius/defaultSize);

		_transform.localScale = new Vector3(scale, scale, scale);
		
		tmpPosition.Set(UnityEngine.Random.Range(-fieldSize.x, fieldSize.x), -fieldSize.y - MyPhysic.maxRadius*2f, _transform.position.z);
		
		Shoot();
		
		_transform.position = tmpPosition;
	}
	
	protected void Shoot()
	{
		shootTime = 0f;
		isShoot = true;
		
		angularVelocity = UnityEngine.Random.Range(-5f, 5f);
		
		// Keeps only a small sideways drift of at most 0.4 while setting vertical speed to 10
		// upward.
		velocity.x = Mathf.Clamp(velocity.x, -0.4f, 0.4f);
	
		velocity.y = 10;
	}
	
	
	public virtual void Colide(ref Vector2 relativePos, float magnitude, float penetrate, ObjPhysics colider)
	{
		// relativePos is normalised in place, so the caller's shared tmpRelativePos changes too.
		NormalizePos(ref relativePos, magnitude);
		
		float x = 0f;
		float y = 0f;
		
		{
			// Example: penetrate 60 becomes 22.44 and tmpCompareMax becomes 22.44²/300 ≈ 1.68.
			// Each component then changes by at most 3.771 + 1.68 ≈ 5.45 away from the other body.
			// A bonus above 5·maxVelocityChange is replaced by maxVelocityChange.
			penetrate *= penetrateFactor;
			
			float tmpCompareMax = penetrate*penetrate/300;
			if (tmpCompareMax > maxVelocityChange*5)
			{
				tmpCompareMax = maxVelocityChange;
			}
			
			float tmpMAX = maxVelocityChange + tmpCompareMax;
			
			x = Mathf.Clamp(-relativePos.x*penetrate, -tmpMAX, tmpMAX);
			y = Mathf.Clamp(-relativePos.y*penetrate, -tmpMAX, tmpMAX);
			
			angularVelocity += 5*relativePos.x;
		}
		
		velocity.x += x;
		velocity.y += y;
	}
	
	public void ColideBorder(Vector3 relativePos, float penetrate)
	{
		float x = Mathf.Clamp(-relativePos.x*penetrate, -maxVelocityByBorderChange, maxVelocityByBorderChange);
		float y = Mathf.Clamp(-relativePos.y*penetrate, -maxVelocityByBorderChange, maxVelocityByBorderChange);
		
		velocity.x += x;
		velocity.y += y;
	}
	
	
	/// <summary>
	/// Integer estimate of sqrt(dx² + dy²) from the larger and smaller axis, scaled by 1024 and
	/// rounded. For dx 30, dy 40: 40·1007 + 30·441 = 53510, minus 1600 since 40 &lt; 480, then
	/// (51910 + 512) &gt;&gt; 10 = 51, against a true 50.
	/// </summary>
	private int approx_distance(int dx, int dy)
	{
		if (dx < 0) dx = -dx;
		if (dy < 0) dy = -dy;
		
		int min, max;
		if (dx < dy)
		{
			min = dx;
			max = dy;
		}
		else
		{
			min = dy;
			max = dx;
		}
		
		int BIG_MIZE = 1007;
		int SMALL_MIZE = 441;
		int approx = (max * BIG_MIZE + (min * SMALL_MIZE));
		
		if (max < (min << 4))
		{
			approx -= max * 40;
		}
		
		// add 512 for proper rounding
		return (approx + 512) >> 10;
	}
	
	
	private Vector2 tmpRelativePos = new Vector2();
	
	protected void ColideWithList(List<ObjPhysics> balls)
	{
		int cnt = balls.Count;
		for(int i = 0; i < cnt; i++)
		{
			ObjPhysics tmpBall = balls[i];
			if (tmpBall != this)
			{
				tmpRelativePos.Set(tmpBall.GetTmpPosition().x - tmpPosition.x, tmpBall.GetTmpPosition().y - tmpPosition.y);
				// The offsets are truncated to int first; tmpPenetrate ≥ 0 also counts bodies that
				// just touch.
				float tmpDistance = approx_distance((int)tmpRelativePos.x, (int)tmpRelativePos.y);
				float tmpPenetrate = tmpBall.GetRadius() + radius - tmpDistance;
				
				if (tmpPenetrate >= 0)
				{
					Colide(ref tmpRelativePos, tmpDistance, tmpPenetrate, tmpBall);
					colisions++;
				}
			}
		}
	}
	
	/// <summary>
	/// The parameter hides the field. During the launch the gravity weight is 0.5 until
	/// shootDuration has passed. After that, one or no contacts give 9.5 for a fast fall, and two
	/// or more give −0.25, a slight lift of 0.125 per step.
	/// </summary>
	public virtual void ApplyForge(int colisions){
		float tmpDensity = airDensity;
		
		float tmpGravityWeight = 1f;
		
		if (isShoot)
		{
			shootTime += Time.deltaTime;
			tmpGravityWeight = gravityOnShoot;
			if (shootTime >= shootDuration)
			{
				isShoot = false;
			}
		}
		else
		{
			if (colisions <= 1)
			{
				tmpGravityWeight = gravityOnOneColisions;
			}
			else
			{
				tmpGravityWeight = gravityOnManyColisions;
			}
		}
		
			velocity += gravityForge*tmpGravityWeight;
			tmpPosition.x += velocity.x;
			tmpPosition.y += velocity.y;
			
			velocity *= tmpDensity;
			
			angularVelocity = Mathf.Clamp(angularVelocity*0.95f, -maxAngularVelocity, maxAngularVelocity);
	}
	
	public virtual bool BorderColide()
	{
		bool tmpResult = false;
		
		// lBorder is the centre's height above the bottom edge. Below cornsDownArea (−100) the
		// body is relaunched, and Shoot overwrites velocity.y with 10 after the border push.
		float lBorder = tmpPosition.y + ObjPhysics.fieldSize.y;
		if (lBorder < cornsDownArea)
		{
			ColideBorder(new Vector3(0, -1, 0), lBorder*lBorder);
			tmpResult = true;
			
			Shoot();
		}
		
		float tmpLCenter = tmpPosition.x + ObjPhysics.fieldSize.x;
		float tmpRCenter = ObjPhysics.fieldSize.x - tmpPosition.x;
		
		if (tmpLCenter < 0)
		{
			// The push is the cube of the overshoot, so small overshoots are gentle: 2 units out
			// gives 8, capped at 10.19.
			ColideBorder(new Vector3(-1, 0, 0), -(tmpLCenter*tmpLCenter*tmpLCenter));
			
			tmpResult = true;
		}
		else
		if (tmpRCenter < 0)
		{
			ColideBorder(new Vector3(1, 0, 0), -(tmpRCenter*tmpRCenter*tmpRCenter));
			
			tmpResult = true;
		}
		
		return tmpResult;
	}
	
	public override void PhysicUpdate(List<ObjPhysics>[][] locals, List<ObjPhysics> coals, int curNum, float maxHeight)
    {
		tmpPosition = _transform.position;
		
		BorderColide();
		// Contacts are recounted only every ColisionsUpdateEvery ticks, and on other ticks
		// ApplyForge reuses the last count. The do/while is a single pass over the 3×3 cells that
		// break can cut short.
		if (ObjPhysics.ticks % ColisionsUpdateEvery == 0)
		do{
		colisions = 0;
		
		ColideWithList(locals[current_local_w + 2][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 0][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 1][current_local_h + 1]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 0][current_local_h + 0]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 1][current_local_h + 0]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 2][current_local_h + 0]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 1][current_local_h + 2]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 2][current_local_h + 2]);
		if (colisions > ObjPhysics.maxColisions) break;	
		ColideWithList(locals[current_local_w + 0][current_local_h + 2]);
		break;}while(true);
		
		ApplyForge(colisions);
    }
	
	public override void UpdateTransform()
	{
		_transform.position = tmpPosition;
		
		tmpRotate.z = angularVelocity;
		_transform.RotateAround(tmpPosition, Vector3.forward, angularVelocity);
	}
	
	void OnDrawGizmos()
	{	
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(_transform.position, radius);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(_transform.position, _transform.position + new Vector3(velocity.x*10, velocity.y*10, 0));
	}
}
