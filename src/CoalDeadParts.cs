/*
 * Moves one death particle outward along its direction from a fixed base point. Its speed drops by
 * accelCooldown per second, then creeps down toward a floor of 0.1, while its scale eases toward
 * endScale.
 */
using UnityEngine;

public class CoalDeadParts : MonoBehaviour {

	public static float defAccelCooldown = 150;
	public static float defAcceleration = 45;
	public Vector3 direction;
	public float acceleration = defAcceleration;
	public float accelCooldown = defAccelCooldown;
	float accelerationSmall=1;
	Vector3 rotAcel;
	Vector3 rotAcelDefault;
	Vector3 tmpPos=new Vector3(0, 0, -2000f);
	public float endScale=CoalDeadAnimation.EndPartsScale;

	// Use this for initialization
	void Awake () {
		rotAcel.Set(0, 0,0);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// The position is kept in tmpPos without the fixUp offset, which is added fresh each step
		// so it never accumulates.
		Vector3 pos = tmpPos;
		acceleration-=accelCooldown*Time.deltaTime;
		// Once speed falls to 1, it switches to accelerationSmall, which shrinks 0.5% per step;
		// with a 0.02 s step, the default 45 minus 3 per step gets there in about 15 steps.
		if(acceleration<=1){
			acceleration=accelerationSmall;
			accelerationSmall*=0.995f;
			if(accelerationSmall<=0.1f){
				accelerationSmall=0.1f;
			}
		}
		pos.x += acceleration * direction.x;
		pos.y += acceleration * direction.y;
		tmpPos.Set(pos.x, pos.y, pos.z);
		pos.y+=GameMenu.fixUp;
		transform.position = pos;
		Vector3 scale=transform.localScale;
		scale.x=Mathf.Lerp(scale.x, endScale, 0.1f);
		scale.y=Mathf.Lerp(scale.y, endScale, 0.1f);
		scale.z=Mathf.Lerp(scale.z, endScale, 0.1f);		
		transform.localScale=scale;
		rotAcel.z=Mathf.Lerp(rotAcel.z, rotAcelDefault.z, 0.1f);
		rotAcelDefault.z=Mathf.Lerp(rotAcelDefault.z, 0, 0.01f);
		transform.Rotate(rotAcel);
		
	}
}
