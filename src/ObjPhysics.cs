/*
 * Abstract base shared by the body types. Each body keeps a velocity, a radius, a working position
 * tmpPosition that the physics step updates apart from the transform, and the grid cell indices
 * used to pick neighbours. fieldSize holds half-extents, so the field spans ±500 by ±900 around
 * the origin. The static flags are shared by every body and set through the virtual setters.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ObjPhysics : MonoBehaviour
{
    public Vector2 velocity = new Vector2();

    public static Vector2 fieldSize = new Vector2(500f, 900f);
    public static int ticks = 0;

    protected Transform _transform;

    public float localIronWill = 1f;
    public float airDensity = MyPhysic.airForgeDef;
    public float lifeTime = -1f;

    protected float radius = 70f;
	
	public float gravityCenter;

    protected Vector3 tmpPosition = new Vector3();
	
	public bool isZombi = false;

    public int current_local_w;
	public int current_local_h;

    public int type = 0;
    public static class OType { public const int OBJ_COAL_KIND_BOW = 2; } // type of the giant coal (boss), bombs prefab index 2
    public Color particleColor;

    public abstract void ShootMe(float defaultRadius);
    public abstract void PhysicUpdate(List<ObjPhysics>[][] locals, List<ObjPhysics> coals, int curNum, float maxHeight);

    public abstract void UpdateTransform();
    
    /// <summary>
    /// Neighbour loops stop once the count exceeds this, which is after 7 contacts.
    /// </summary>
    public static int maxColisions = 6;
    protected int colisions;

    public static bool isShootDeadParts = false;
	public static bool isFadeBegin = false;
	
	
	public static bool isStartCooling = false;
	
	public static bool isRestartAnimLvl = false;
	
	public static bool isStartAnimRay = false;
    public virtual void AdditionalColide(ref Vector2 relativePos, ObjPhysics colider) { }

    /// <summary>
    /// _transform is set only in Awake (here, or in a subclass's own), so calling ShootMe or SetPosition before Awake runs
    /// dereferences null.
    /// </summary>
    void Awake()
    {
        _transform = this.transform;
    }

	
	public virtual void SetIsShootDeadParts() { isShootDeadParts=true; }
	public virtual void SetIsRestartAnimLvl() { isRestartAnimLvl=true; }
	public virtual void SetIsFadeBegin() { isFadeBegin=true; }
	public virtual void SetIsStartCooling() { isStartCooling=true; }
	public virtual void SetIsStartAnimRay() { isStartAnimRay=true; }
	public virtual bool IsInZombiArea() { return false; }
	
	public void ChangePhysicPos(Vector3 newPos)
	{
		tmpPosition.Set(newPos.x, newPos.y, newPos.z);
		_transform.position = tmpPosition;
	}

    /// <summary>
    /// Normalises in place; Unity sets a vector too small to normalise to zero.
    /// </summary>
    protected void NormalizePos(ref Vector2 pos, float magnitude)
    {
        pos.Normalize();
    }

    public float GetRadius() { return radius; } 
    public virtual float GetTapRadius() { return GetRadius(); }

    /// <summary>
    /// Returns a copy, since Vector3 is a struct.
    /// </summary>
    public Vector3 GetTmpPosition() { return tmpPosition; }
   
    /// <summary>
    /// Keeps the transform and tmpPosition in step, as ChangePhysicPos does.
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
        _transform.position = tmpPosition = pos;
    }
}
