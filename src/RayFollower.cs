/*
 * Spawns a set of ray sprites from a prefab and, each frame, grows them outward from a parent
 * object's position. Awake creates the rays as children, Start gives each one a random angle
 * within rayAngleRange and every ray after the first a random start delay, and Update advances
 * each ray's life. Update scales each ray in proportion to its elapsed life and places its center
 * half its length along its angle. When a ray reaches full life it either reverses the shared life
 * direction, respawns with a new angle, or is held at full size.
 */
using UnityEngine;

public class RayFollower : MonoBehaviour {
	
	public int rayCount = 3;
	public GameObject rayPrefab;
	public bool isOneShootOnly = true;
	public float rayMaxLife = 3.0f;//in sec
	public float rayDelayRnd = 1.0f;
	/// <summary>
	/// Per-frame multiplier on each growing ray's RGB that compounds, so 1.005 over 60 frames gives
	/// about 1.35 times the colour.
	/// </summary>
	public float rayGlowIncrease = 1.005f;
	public bool isRespawning = false;
	public bool isRelateRot = false;
	public Vector2 rayAngleRange = new Vector2(-30.0f, 30.0f);//in degrees
	/// <summary>
	/// The sign sets the direction of life: positive grows rays, negative (set by one-shot mode)
	/// runs rayLife back toward zero so the rays shrink.
	/// </summary>
	public float lifeTimeMul = 1.0f;
	public float rayLifeRnd = 0.0f;
	public Color color;
	public float prevYPos;
	
	public float maxScale = 200.0f;
	
	public GameObject parent;
	
	Vector3 parentPos = new Vector3(0, 0, 0);
	Vector3 parentRotate = new Vector3(0, 0, 0);
	
	Vector3 tmpCoalPartPos = new Vector3(0, 0, 0);
	
	RayPart[] rays;
	
	void Awake () {
		rays = new RayPart[rayCount];
		Vector3 startPos = this.transform.position;
		for(int i = 0; i < rays.Length; i++)
		{
			// rayPrefab must carry a RayPart component, or GetComponent returns null here.
			rays[i] = Instantiate(rayPrefab).GetComponent<RayPart>();
			rays[i].transform.position = startPos;
			rays[i].transform.SetParent(gameObject.transform);
		}
	}
	
	void Start () {
		float angle = Random.Range(rayAngleRange.x, rayAngleRange.y);
		int counter = 0;
		foreach(RayPart ray in rays)
		{
			// Only the first ray starts at once; the others wait a random delay.
			if(counter == 0){
				SpawnRay(ray, angle, false);
			} else {
				SpawnRay(ray, angle, true);
			}
			angle = Random.Range(rayAngleRange.x, rayAngleRange.y);
			counter++;
		}
	}
	 
	void SpawnRay(RayPart ray, float angle, bool withDelay)
	{
		ray.angle = angle;
		ray.scale = 1.0f;
		ray.rayDelay = withDelay ? Random.Range(0, rayDelayRnd) : 0;
		ray.raySpeedMul = Random.Range(1.3f, 1.5f);
		// Reading .material gives each ray its own material instance, so the colour changes in
		// Update stay per ray.
		ray.GetComponent<Renderer>().material.color = color;
		ray.rayLife = 0.0f;
		// Zero scale hides the ray until Update first sizes it.
		ray.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		if(isRelateRot && parent){
			// Adds 90 degrees because the sprite's length runs along local y (rayStep is the
			// bounds height), which turns y to point along the ray's angle.
			ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f + parent.transform.rotation.eulerAngles.z));
		} else {
			ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f));
		}
		ray.colorGlowMul = rayGlowIncrease;
	}

	// Update is called once per frame
	void Update () {
		parentPos.Set(0, 0, 0);
		parentRotate.Set(0, 0, 0);
		
		if(parent){
			parentPos = parent.transform.position;
			parentRotate = parent.transform.rotation.eulerAngles;
		}
		// Length of the prefab at scale 1; a ray of scale s spans rayStep*s, so its center is
		// offset by half of that.
		float rayStep = rayPrefab.GetComponent<Renderer>().bounds.size.y;
		foreach(RayPart ray in rays)
		{
			ray.rayLife += Time.deltaTime * lifeTimeMul;
			// Computed before clamping, so once a ray hits the cap this stays at or above
			// rayMaxLife and the ray stays in the full-life branch.
			float rayCurLife = ray.rayLife - ray.rayDelay;
			ray.rayLife = Mathf.Clamp(ray.rayLife, 0, rayMaxLife + ray.rayDelay);
			// While lifeTimeMul is negative the delay is ignored, so shrinking rays keep updating
			// down to zero.
			if(lifeTimeMul >= 0 && ray.rayLife < ray.rayDelay)
			{
				continue;
			} else {
				if(rayCurLife >= rayMaxLife){
					if(isOneShootOnly){
						// Flips the shared multiplier, so every ray then runs its life backward;
						// next frame rayCurLife falls below rayMaxLife and the growing branch
						// scales it down.
						lifeTimeMul = -lifeTimeMul;
					} else if(isRespawning) {
						SpawnRay(ray, Random.Range(rayAngleRange.x, rayAngleRange.y), false);
					} else {
						ray.gameObject.SetActive(true);
						tmpCoalPartPos.Set(parentPos.x, parentPos.y, parentPos.z);
						if(isRelateRot){
							tmpCoalPartPos.x += rayStep*ray.scale*Mathf.Cos((0.0174532925f)*(ray.angle + parentRotate.z))/2.0f;
							tmpCoalPartPos.y += rayStep*ray.scale*Mathf.Sin((0.0174532925f)*(ray.angle + parentRotate.z))/2.0f;
							ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f + parentRotate.z));
						} else {
							tmpCoalPartPos.x += rayStep*ray.scale*Mathf.Cos((0.0174532925f)*(ray.angle))/2.0f;
							tmpCoalPartPos.y += rayStep*ray.scale*Mathf.Sin((0.0174532925f)*(ray.angle))/2.0f;
							ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f));
						}
						ray.transform.position = tmpCoalPartPos;
						// x equals scale unless scale exceeds about 222, where scale becomes
						// larger than 200+scale/10.
						ray.transform.localScale = new Vector3(Mathf.Min(ray.scale, 200 + ray.scale/10), ray.scale, 1.0f);
					}
				} else {
					ray.gameObject.SetActive(true);
					tmpCoalPartPos.Set(parentPos.x, parentPos.y, parentPos.z);
					// Linear growth: maxScale 200, rayMaxLife 3 and rayCurLife 1.5 give scale 100;
					// a negative rayCurLife while shrinking clamps to 0.
					ray.scale = maxScale*rayCurLife/rayMaxLife;
					ray.scale = Mathf.Clamp(ray.scale, 0, maxScale);
					
					Color tmpColor = ray.GetComponent<Renderer>().material.color;
					tmpColor.r *= ray.colorGlowMul;
					tmpColor.g *= ray.colorGlowMul;
					tmpColor.b *= ray.colorGlowMul;
					// Lerps from the previous frame's alpha by a fraction of life, so opacity
					// approaches 1 faster than linearly.
					tmpColor.a = Mathf.Lerp(tmpColor.a , 1.0f, (rayCurLife)/(rayMaxLife));
					ray.GetComponent<Renderer>().material.color = tmpColor;
					if(isRelateRot){
						tmpCoalPartPos.x += rayStep*ray.scale*Mathf.Cos((0.0174532925f)*(ray.angle + parentRotate.z))/2.0f;
						tmpCoalPartPos.y += rayStep*ray.scale*Mathf.Sin((0.0174532925f)*(ray.angle + parentRotate.z))/2.0f;
						ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f + parentRotate.z));
					} else {
						tmpCoalPartPos.x += rayStep*ray.scale*Mathf.Cos((0.0174532925f)*(ray.angle))/2.0f;
						tmpCoalPartPos.y += rayStep*ray.scale*Mathf.Sin((0.0174532925f)*(ray.angle))/2.0f;
						ray.transform.rotation = Quaternion.Euler( new Vector3(0, 0, ray.angle + 90.0f));
					}
					ray.transform.position = tmpCoalPartPos;
					ray.transform.localScale = new Vector3(Mathf.Min(ray.scale, 200 + ray.scale/10), ray.scale, 1.0f);
				}
			}
		}
	}
}
