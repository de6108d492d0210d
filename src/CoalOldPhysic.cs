/*
 * Spawns a red body just above the top edge of the field and lets it fall. Each step adds gravity,
 * four times as strong while colisions is zero. It then damps velocity by 5%, moves the position
 * and pins z at -100.
 */
using UnityEngine;

public class CoalOldPhysic : OldPhysic
{
    private static float maxRadius_to_2 = OldPhysic.maxRadius / 2f;

    public override void ShootMe(float defaultSize)
	{
        // With r from 0.5 to 1, the radius falls between 0.75 and 1.0 times maxRadius_to_2.
        radius = 0.5f * (maxRadius_to_2 + UnityEngine.Random.Range(0.5f, 1f) * maxRadius_to_2);
		
		_transform.position = new Vector3((Random.Range(0f, 1f) * 2 - 1)*(fieldSize.x - radius*1.1f), fieldSize.y + radius*1.1f, 0);
		
		scale = (2f*radius)/defaultSize;
		_transform.localScale = new Vector3(scale, scale, scale);
		
        isInAppearance = true;
        velocity.Set(0,0);
		
		angleVel = (UnityEngine.Random.Range(0f, 1f) * 2 - 1) * 11;
        isRed = true;
		tmpPosition = _transform.position;
    }
	
	protected override float ApplyForge(Vector3 position, float maxHeight)
    {
        float resultHeight = fieldSize.y - radius;
        float curHeight = position.y + resultHeight;
		
		if(!isInAppearance)
		{
			if (colisions == 0)
			{
				velocity.y += GRAVITY_FORCE*4;
			}
			else
			{
				velocity.y += GRAVITY_FORCE*1;
			}
		}
		else
		{
			appearanceTime += Time.deltaTime;
			
			velocity.y += GRAVITY_FORCE*1;
			// The appearance phase ends only once the lowest point is above gravityCenter and
			// minAppearanceTime has passed.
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
		
        position.z = -100f;
		tmpPosition = position;
        return resultHeight;
    }
}
