/*
 * Simulates round bodies whose behaviour switches on the shared static mode. ShootMe hides a body
 * below the bottom edge in the appearance phase, where it is pushed upward. Each PhysicUpdate
 * copies the transform into tmpPosition and lets ApplyForge apply gravity or the upward push and
 * integrate. It then resolves side walls and overlaps with the neighbouring grid cells, nudges
 * bodies away from the side edges, and writes position and rotation back. ApplyForge runs before
 * colisions and minYColider are reset, so it reacts to the previous step's contacts.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomPhysic : ObjPhysics
{
	protected float minYColider;
	protected float appearanceTime;
	
	protected float angleVel;
	
	protected bool isRed;
	
	protected float scale;
	protected float amplitude;
	protected bool isInAppearance;
	protected static float maxRadius = 80f;
	private static float maxRadius_to_2 = maxRadius / 2f;

	protected static Vector3 tmpPos = new Vector3();
	
	protected static Vector3 tmpRotate = new Vector3(0,0,0);
	
	protected static float MAX_VELOCITY_CHANGE = 0.5f;
	protected static float MAX_ANGULAR_VELOCITY_CHANGE = 13.5f;
	
	protected static float GRAVITY_FORCE = -0.5f;
	protected static float M_PI_2 = 1.5707964f;
	
	protected static float minAppearanceTime = 0.35f;
	
	public static int mode = 0;
	
	/// <summary>
	/// With GRAVITY_FORCE at -0.5 this is (0, 1), the upward push added each step during
	/// appearance.
	/// </summary>
	protected Vector2 appearVel = new Vector2(0, -GRAVITY_FORCE * 2);
	protected static Vector2 zRange = new Vector2(-500, 0);
	
	void Awake()
	{
		_transform = transform;
	}
	
	public override void ShootMe(float defaultSize)
	{
		// The radius is 60 to 80 normally (40 + r·40 with r in 0.5..1); mode 5 scales that to
		// 45..60.
		if (mode == 5)
		{
			radius = (maxRadius_to_2 + UnityEngine.Random.Range(0.5f, 1f) * maxRadius_to_2)*0.75f;
		}
		else
		{
			radius = maxRadius_to_2 + UnityEngine.Random.Range(0.5f, 1f) * maxRadius_to_2;
		}
		
		// x stays inside ±(fieldSize.x − 1.1·radius) so the body fits between the side walls; y
		// sits 1.1·radius below the bottom edge at −fieldSize.y, fully out of view.
		_transform.position = new Vector3((Random.Range(0f, 1f) * 2 - 1)*(fieldSize.x - radius*1.1f), -fieldSize.y - radius*1.1f, 0);
		
		scale = (2f*radius)/defaultSize;
		_transform.localScale = new Vector3(scale, scale, scale);
		
        isInAppearance = true;
        velocity.Set(0,0);
		
		angleVel = (UnityEngine.Random.Range(0f, 1f) * 2 - 1) * 11;
        isRed = false;
		tmpPosition = _transform.position;
	}
	
	
	protected float valCutLim(float val, float lim)
	{
		if (val > lim)
		{
			val = lim;
		}
		else
		if (val < -lim)
		{
			val = -lim;
		}
		
		return val;
	}
	
	
	protected Vector3 vec3Sub2WithClamp(Vector3 v1, Vector2 v2)
	{
		tmpPos.x = v1.x - Mathf.Clamp(v2.x, -4, 4);
		tmpPos.y = v1.y - Mathf.Clamp(v2.y, -20, 20);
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
	/// d is the overlap depth and a the direction to the other body as an angle from +y, so (sin a,
	/// cos a)·d points at it; every branch moves this body back by half the overlap.
	/// </summary>
	protected void hit(float d, float a, ObjPhysics b=null)
	{
		if (colisions > ObjPhysics.maxColisions) return;
		
		if (mode == 1)
		{
			// Example: the other body is straight above, radii 30 and 30, centres 50 apart. Then d
			// = 10, a = 0 and pos = (0, 10), so y drops by 5.
			Vector2 pos = new Vector2(Mathf.Sin(a)*d, Mathf.Cos(a)*d);
			tmpPosition = vec3Sub2WithClamp(tmpPosition, pos*0.5f);
			angleVel += (-pos.x*0.1f - angleVel/110f) * 6; 
			angleVel = valCutLim(angleVel, MAX_ANGULAR_VELOCITY_CHANGE);
			
			// -pos.x/d is the horizontal part of the unit direction away from the other body,
			// scaled by 0.7; the vertical change grows with the current y speed; both are capped
			// at ±0.5.
			pos.x = valCutLim(-pos.x/d*0.7f, MAX_VELOCITY_CHANGE);
			pos.y = valCutLim(pos.y*0.1f*velocity.y, MAX_VELOCITY_CHANGE);
			
			velocity += pos;
			
			float tmp = b.GetTmpPosition().y;
			if (tmp < minYColider)
			{
				minYColider = tmp;
			}
		}
		else
		if (mode == 4)
		{
			if (!isInAppearance)
			{
				Vector2 pos = new Vector2(Mathf.Sin(a)*d, Mathf.Cos(a)*d);
				tmpPosition = vec3Sub2(tmpPosition, pos*0.5f);
				angleVel += (-pos.x*0.1f - angleVel/110f) * 6; 
				
				pos.x = valCutLim(pos.x*0.1f*velocity.x, MAX_VELOCITY_CHANGE);
				pos.y = valCutLim(pos.y*0.1f*velocity.y, MAX_VELOCITY_CHANGE);
				
				velocity += pos;
				
				float tmp = b.GetTmpPosition().y;
				if (tmp < minYColider)
				{
					minYColider = tmp;
				}
			}
		}
		else
		if (mode == 7)
		{
			Vector2 pos = new Vector2(Mathf.Sin(a)*d, Mathf.Cos(a)*d);
			tmpPosition = vec3Sub2WithClamp(tmpPosition, pos*0.5f);
			angleVel += (-pos.x*0.1f - angleVel/110f) * 6; 
			angleVel = valCutLim(angleVel, MAX_ANGULAR_VELOCITY_CHANGE);
			
			pos.x = valCutLim(-pos.x/d*0.8f, MAX_VELOCITY_CHANGE);
			pos.y = valCutLim(pos.y*0.8f*velocity.y, MAX_VELOCITY_CHANGE);
			
			velocity += pos;
			
			if (b.velocity.y > velocity.y)
			{
				velocity.y = Mathf.Lerp(velocity.y, b.velocity.y, 0.01f);
			}
			
			float tmp = b.GetTmpPosition().y;
			if (tmp < minYColider)
			{
				minYColider = tmp;
			}
		}
		else	
		{
			Vector2 pos = new Vector2(Mathf.Sin(a)*d, Mathf.Cos(a)*d);
			tmpPosition = vec3Sub2(tmpPosition, pos*0.5f);
			angleVel += (-pos.x*0.1f - angleVel/110f) * 6; 
			angleVel = valCutLim(angleVel, MAX_ANGULAR_VELOCITY_CHANGE);
			
			pos.x = valCutLim(-pos.x/d*0.1f, MAX_VELOCITY_CHANGE);
			pos.y = valCutLim(pos.y*0.1f*velocity.y, MAX_VELOCITY_CHANGE);
			
			velocity += pos;
			
			float tmp = b.GetTmpPosition().y;
			if (tmp < minYColider)
			{
				minYColider = tmp;
			}
		}
		
		colisions++;
	}
	
	protected void borderHit(float d, float a, ObjPhysics b = null)
	{
		if (!isInAppearance)
		{
			Vector2 pos = new Vector2(Mathf.Sin(a)*d, Mathf.Cos(a)*d);
			tmpPosition = vec3Sub2(tmpPosition, pos*0.5f);
			
			// -pos.x / d is the unit direction back into the field, ±1 for side walls.
			pos.x = valCutLim(-pos.x/d, MAX_VELOCITY_CHANGE);
			// The vertical change is depth times current y speed. For example, d = −10 and
			// velocity.y = −2 give 18, capped to 0.5.
			pos.y = valCutLim(pos.y*0.9f*velocity.y, MAX_VELOCITY_CHANGE);
			
			
			velocity += pos;
		}
	}
	
	
	public bool IsRed()
	{
		return isRed;
	}
	
	/// <summary>
	/// curHeight is how far the body's lowest point is above the bottom edge, negative when it
	/// pokes below. resultHeight is the highest centre y that keeps the body under the top edge.
	/// position is a copy, so corrections made through tmpPosition are read back into it.
	/// </summary>
	protected virtual float ApplyForge(Vector3 position, float maxHeight)
    {
        float resultHeight = fieldSize.y - radius;
        float curHeight = position.y + resultHeight;
		
		if (mode == 4)
		{
			if (!isInAppearance)
			{
				if (curHeight < 0)
				{
					// Angle 2π makes the push purely vertical: the centre rises by half the
					// overshoot, so curHeight −10 lifts it by 5.
					borderHit(curHeight, M_PI_2*4);
					position = tmpPosition;
				}
				
				float localWeight = 1f;
				velocity.y += GRAVITY_FORCE*localWeight;
				
				if (position.y - resultHeight < 0)
				{
					isInAppearance = false;
				}
				position.z = Mathf.Lerp(position.z, zRange.y, 0.1f);
			}
			else
			{
				velocity.y -= GRAVITY_FORCE*2;
				
				isInAppearance = curHeight <= 0;
			}
		}
		else
		if (!isInAppearance)
		{
			if (curHeight < 0)
			{
				borderHit(curHeight, M_PI_2*4);
				position = tmpPosition;
			}
			
			float localWeight = 1f;
			// With few contacts the body falls hard, with weight 4·radius/80, which is 3 for
			// radius 60. appearanceTime is preset so a later appearance need not wait for the
			// minimum time.
			if (colisions < 3)
			{
				appearanceTime = minAppearanceTime;
				
				gravityCenter = -radius*1.5f;
				localWeight = (4*radius/maxRadius);
			}
			else
			if (colisions > 5
				&& minYColider < position.y - radius*0.55f
				)
			{
				// A crowded body with a contact centre more than 0.55·radius below its own
				// re-enters appearance. The gravityCenter set here keeps it rising at least until
				// its centre is 1.1·radius above where it started.
				isInAppearance = true;
				gravityCenter = position.y + ObjPhysics.fieldSize.y + radius*0.1f;
				localWeight = (1*radius/maxRadius);
			}
			else
			{
				gravityCenter = -radius*1.5f;
				localWeight = (0*radius/maxRadius);
			}
			
			// Mode 3 gets this half-weight term and also the full term in the else below, 1.5
			// times gravity in total.
			if (mode == 3)
			{
				velocity.y += GRAVITY_FORCE*localWeight*0.5f;
			}
			
			if (mode == 7)
			{
				velocity.y += GRAVITY_FORCE*localWeight*0.8f;
			}
			else
			{
				velocity.y += GRAVITY_FORCE*localWeight;
			}
			
			if (mode != 6)
			{
				position.z = Mathf.Lerp(position.z, zRange.y, 0.07f);
			}
		}
		else
		{
			if (mode == 7 && colisions <= 1 && appearanceTime > minAppearanceTime*2)
			{
				isInAppearance = false;
				gravityCenter = -ObjPhysics.fieldSize.y;
			}
			appearanceTime += Time.deltaTime;
			
			velocity += appearVel;
			
			if(position.y > 0)
			{
				appearanceTime += 0.03f;
			}
			if (mode != 6)
			{
				position.z = Mathf.Lerp(position.z, zRange.x, 0.2f);
			}
			if (curHeight <= gravityCenter || appearanceTime < minAppearanceTime)
			{
				isInAppearance = true;
			}
			else
			{
				appearanceTime = 0;
				isInAppearance = false;
			}
			
		}
		
        velocity *= 0.95f;
        position.x += velocity.x;
        position.y += velocity.y;
		tmpPosition = position;
		
        return resultHeight;
    }
	
	/// <summary>
	/// Tests this body against every other body in the list. d is the sum of radii minus the centre
	/// distance in x and y only, and any positive overlap calls hit. Atan2(x, y) measures the angle
	/// from +y, matching the sin/cos order in hit.
	/// </summary>
	protected void Colide(List<ObjPhysics> balls)
	{
		int cnt = balls.Count;
		for(int i = 0; i < cnt; i++)
		{
			ObjPhysics tmpBall = balls[i];
			if (tmpBall != this)
			{
				Vector2 relativePos = (Vector2)(tmpBall.GetTmpPosition() - tmpPosition);
				float d = radius + tmpBall.GetRadius() - relativePos.magnitude;
				if (d > 0.0)
				{
					hit(d, Mathf.Atan2(relativePos.x, relativePos.y), tmpBall);
				}
			}
		}
	}
	
	public override void PhysicUpdate(List<ObjPhysics>[][] locals, List<ObjPhysics> coals, int curNum, float maxHeight)
    {
		bool tmpInAppearance = false;
		tmpPosition = _transform.position;
		
		float tmpResultHeight = ApplyForge(tmpPosition, maxHeight);
		
		// True when the centre is above resultHeight (the body sticks out the top) and it is not
		// appearing; such a body skips walls and contacts this step.
		tmpInAppearance = tmpPosition.y - tmpResultHeight > 0 && !isInAppearance;
		
        if (!tmpInAppearance)
        {
			float widthHalf = ObjPhysics.fieldSize.x - radius;
            if (tmpPosition.x - widthHalf > 0.0)
            {
				borderHit(tmpPosition.x - widthHalf, M_PI_2);
            }
            else
            if (tmpPosition.x + widthHalf < 0.0)
            {
				borderHit(-(tmpPosition.x + widthHalf), M_PI_2*3);
            }
            minYColider = float.MaxValue;
			colisions = 0;
			if (mode == 7)
			{
				// Makes one pass over the 3×3 block of cells at offsets 0..2 from current_local_w
				// and current_local_h, with the centre cell third; the loop only lets break stop
				// once contacts exceed maxColisions. Mode 7 checks cells even while appearing;
				// other modes fall back to the coals list while appearing.
				do
				{
					Colide(locals[current_local_w + 2][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 1][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;

					Colide(locals[current_local_w][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 1][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 2][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;

					Colide(locals[current_local_w + 1][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 2][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					break;
				}while(true);
			}
			else
			if (!isInAppearance)
			{
				do
				{
					Colide(locals[current_local_w + 2][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 1][current_local_h + 1]);
					if (colisions > ObjPhysics.maxColisions) break;

					Colide(locals[current_local_w][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 1][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 2][current_local_h]);
					if (colisions > ObjPhysics.maxColisions) break;

					Colide(locals[current_local_w + 1][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w + 2][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					Colide(locals[current_local_w][current_local_h + 2]);
					if (colisions > ObjPhysics.maxColisions) break;
					break;
				}while(true);
			}
			else
				Colide(coals);
        }
		
		// tmpX is −x as a fraction of the half-width, and beyond 80% the body is nudged inward.
		// For example, x = 450 with half-width 500 gives tmpX −0.9 and velocity.x −0.18.
		float tmpX = -tmpPosition.x/ObjPhysics.fieldSize.x;
		
		if (Mathf.Abs(tmpX) > 0.8f)
		{
			velocity.x += tmpX*0.2f;
		}
		
		tmpRotate.z = angleVel*0.5f;
		tmpRotate.x = angleVel;
		
		_transform.position = tmpPosition;
		
		_transform.Rotate(tmpRotate);
		angleVel *= 0.9f;
    }
	
	public override void UpdateTransform()
	{
	}
	
	void OnDrawGizmosSelected()
	{	
		if (isInAppearance)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(tmpPosition, new Vector3(tmpPosition.x, gravityCenter - ObjPhysics.fieldSize.y, 0));
		}
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(tmpPosition, radius);
	}
}
