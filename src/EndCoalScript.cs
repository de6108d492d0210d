using UnityEngine;

/// <summary>
/// Fires a fan of coloured rays 11 degrees apart and adds matching particles, then shrinks the rays
/// and hands itself back to the pool.
/// </summary>
public class EndCoalScript : MonoBehaviour {

    public Color rayColor;
    public Color rayColor2;
    public Color rayColor3;

    public Ray[] downRays;
    public LvlScript lvlScript;

    Color[] rayColors;
    public static float maxLife = 9;
    public static float rayScale = 5;
    public bool isShooting;
    float life = 0;

    // Use this for initialization
    public void Awake() {
        rayColors = new Color[3];
        rayColors[0] = rayColor;
        rayColors[1] = rayColor2;
        rayColors[2] = rayColor3;
    }
	
    public void Shoot(){
        life = 0;
        int rayDelay = 0;
        float rayAngle = -11;
    	foreach(Ray ray in downRays){

            // Each ray gets a random start delay of 0 to 4 on top of rayDelay.
            ray.Shoot(rayColors, rayDelay + Random.Range(0, 5), rayAngle);
            lvlScript.AddParticleWithColor(transform.position, ray.tmpColor, 0, 5f);
            rayAngle += 11;
        }
        isShooting = true;
    }
    // Update is called once per frame
    void Update () {
        if (isShooting){

            // life counts frames: rays grow for 9 frames, then shrink until frame 12.6, after
            // which shooting stops.
            life++;
            if (life >= maxLife)
            {
                foreach (Ray ray in downRays) {
                    ray.life++;
                    ray.tmpScale.y = Mathf.Lerp(ray.tmpScale.y, 0, 0.25f);
                    ray.transform.localScale = ray.tmpScale;
                }
                if (life >= maxLife*1.4f) {
                    isShooting = false;
                    if(lvlScript != null)
                        lvlScript.RemoveDeadAnimToPool(gameObject);
                }
            }else{
                foreach (Ray ray in downRays) {
                    ray.life++;
                    ray.tmpScale.x = Mathf.Lerp(ray.tmpScale.x, rayScale * 0.05f, 0.15f);
                    ray.tmpScale.y = Mathf.Lerp(ray.tmpScale.y, rayScale , 0.15f);
                    ray.transform.localScale = ray.tmpScale;
                }
            }
        }
	}
}
