/*
 * Copies the position from the physics step onto the transform and spins the body around its own
 * centre by angularVelocity degrees on each axis; the x and y turns reverse sign whenever that
 * Euler angle lies more than 5 degrees from zero.
 */
using UnityEngine;

public class CoinPhysic : MyPhysic
{
	private Vector3 localRotate;
	public override void UpdateTransform()
	{
		_transform.position = tmpPosition;
		
		localRotate = _transform.eulerAngles;
		
		tmpRotate.z = angularVelocity;
		
		if (localRotate.x < 355f && localRotate.x > 5f)
		{
			tmpRotate.x = -angularVelocity;
		}
		else
		{
			tmpRotate.x = angularVelocity;
		}
		
		if (localRotate.y < 355f && localRotate.y > 5f)
		{
			tmpRotate.y = -angularVelocity;
		}
		else
		{
			tmpRotate.y = angularVelocity;
		}
		
		_transform.RotateAround(tmpPosition, Vector3.right, tmpRotate.x);
		_transform.RotateAround(tmpPosition, Vector3.up, tmpRotate.y);
		_transform.RotateAround(tmpPosition, Vector3.forward, tmpRotate.z);
	}
	
	void OnDrawGizmos()
	{	
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(_transform.position, radius);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(_transform.position, _transform.position + new Vector3(velocity.x*10, velocity.y*10, 0));
	}
	
}
