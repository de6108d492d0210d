/*
 * Animates one star sprite from a start to an end local position along a randomized curved path,
 * growing it in, spinning it, shrinking it near the end, then removing it and reporting back.
 * Shoot builds the random offset curves and resets the shared state. Update, called by Unity each
 * frame, advances a progress value from 0 and moves the star until that value passes 1. The
 * callback given to Shoot runs once, when the flight ends, with the flag saying whether this was
 * the last star.
 */
using UnityEngine;

public class GUIStar : MonoBehaviour {
    /// <summary>
    /// Receives the isLastStar flag that was passed to Shoot.
    /// </summary>
    public delegate void StarLifeEnd(bool v);


    public float speed = 2f;
    public AnimationCurve starMoveShiftX;
    public AnimationCurve starMoveShiftY;

    public bool destroyAtEnd = true;

    private Vector3 movePos = new Vector3();

    public float shiftDst;
    public Vector3 rndRotate = new Vector3();


    private float time;

    private Vector3 from;
    private Vector3 to;

    private bool isShoot;
    private bool isLastStar;

    private Vector3 shiftDirect;

    private Vector3 baseScale;

    private StarLifeEnd starLifeEnd;

    public void Shoot(Vector3 from, Vector3 to, StarLifeEnd starLifeEnd, bool isLastStar = false, float curveScale = 1.0f)
    {
        this.starLifeEnd = starLifeEnd;

        this.isLastStar = isLastStar;

        // The difference of these two points is (from.x - to.x, to.y - from.y, 0). For from (0,0)
        // and to (3,4) it normalizes to (-0.6, 0.8), and the X curve offset is applied along that
        // direction. If from and to coincide, the vector is zero and so is that offset.
        Vector3 right = new Vector3(from.x, to.y, to.z);
        Vector3 left = new Vector3(to.x, from.y, to.z);

        shiftDirect = right - left;
        shiftDirect.Normalize();


        time = 0.0f;
        isShoot = true;

        float leftDesiredX = Random.Range(0.4f, 0.6f); ;
        if (Random.Range(0, 2) == 0)
            leftDesiredX = -leftDesiredX;

        float rightDesiredX = Random.Range(0.4f, 0.6f); ;
        if (Random.Range(0, 2) == 0)
            rightDesiredX = -rightDesiredX;

        Keyframe[] keys = new Keyframe[3];

        // Both curves start and end at zero, so the offsets vanish at the endpoints and the star
        // leaves from and lands on to. Only the middle key is random, giving a bulge of 0.4 to 0.6
        // of shiftDst to either side.
        keys[0] = new Keyframe(0.0f, 0.0f);
        keys[1] = new Keyframe(Random.Range(0.45f, 0.55f), leftDesiredX);
        keys[2] = new Keyframe(1.0f, 0.0f);
        starMoveShiftX = new AnimationCurve(keys);

        for (int i = 0; i < starMoveShiftX.keys.Length; i++)
            starMoveShiftX.SmoothTangents(i, 0.0f);

        keys[0] = new Keyframe(0.0f, 0.0f);
        // The vertical wobble is much smaller, at most 0.1 of shiftDst either way.
        keys[1] = new Keyframe(0.5f, Random.Range(-0.1f, 0.1f));
        keys[2] = new Keyframe(1.0f, 0.0f);
        starMoveShiftY = new AnimationCurve(keys);



        for (int i = 0; i < starMoveShiftY.keys.Length; i++)
            starMoveShiftY.SmoothTangents(i, 0.0f);

        // Offsets are measured in units of the flight distance, so a path of length 10 with
        // curveScale 1 can bulge up to 6 units sideways.
        shiftDst = curveScale * Vector3.Distance(from, to);

        this.from = from;
        this.to = to;

        // Degrees about z added on every frame, not per second.
        rndRotate.Set(0.0f, 0.0f, Random.Range(-25.0f, 25.0f));

        transform.localPosition = from;

        transform.localRotation = Quaternion.identity;
        // The full size is taken from the scale at the moment of the call, then set to zero so
        // Update can grow the star back to it.
        baseScale = transform.localScale;

        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    }
	
	// Update is called once per frame
	void Update () {
        if (isShoot)
        {
            // With speed 2, progress reaches 1 after about half a second.
            time += Time.deltaTime*speed;
            if (time <= 0.95f)
            {
                Vector3 tmpScale = transform.localScale;
                // The Lerp factor is clamped to 1, so the star reaches its full scale once time
                // passes 0.25 and then holds it.
                tmpScale.x = Mathf.Lerp(tmpScale.x, baseScale.x, time/0.25f);
                tmpScale.y = Mathf.Lerp(tmpScale.y, baseScale.y, time / 0.25f);
                tmpScale.z = Mathf.Lerp(tmpScale.z, baseScale.z, time / 0.25f);
                transform.localScale=tmpScale;
            }
            else
            {
                Vector3 tmpScale = transform.localScale;
                // Removes 30 percent of the remaining scale per frame, so the shrink rate depends
                // on the frame rate.
                tmpScale.x = Mathf.Lerp(tmpScale.x, 0.0f, 0.3f);
                tmpScale.y = Mathf.Lerp(tmpScale.y, 0.0f, 0.3f);
                tmpScale.z = Mathf.Lerp(tmpScale.z, 0.0f, 0.3f);
                transform.localScale = tmpScale;
            }

            if (time <= 1.0f)
            {
                float shiftCurrentFForX = shiftDst * starMoveShiftX.Evaluate(time);
                float shiftCurrentFForY = shiftDst * starMoveShiftY.Evaluate(time);
                movePos.x = Mathf.Lerp(from.x, to.x, time);
                movePos.y = Mathf.Lerp(from.y, to.y, time);
                movePos.z = Mathf.Lerp(from.z, to.z, time);
                // Y receives both its own curve and the Y part of the sideways X-curve offset.
                movePos.y += shiftCurrentFForY;
                movePos.x += shiftDirect.x * shiftCurrentFForX;
                movePos.y += shiftDirect.y * shiftCurrentFForX;

                transform.localPosition = movePos;
                transform.Rotate(rndRotate);
            }
            else
            {
                // Cleared and hidden before the callback so a callback that reactivates or reshoots
                // this star is not undone.
                isShoot = false;

                if (destroyAtEnd)
                    Destroy(gameObject);
                else
                    gameObject.SetActive(false);

                starLifeEnd(isLastStar);
            }
        }
	}
}
