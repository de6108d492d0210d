/*
 * Resizes and positions two end quads so they fill the screen beyond a fixed horizontal edge, on
 * both sides. The screen width in units is truncated to a whole number, and the quads are updated
 * only when that size changes. The right quad is centred at (width + 700) / 2 with width minus 700
 * as its x scale, so with width 1000 it is centred at 850 with scale 300. The left quad is its
 * mirror image. A width of 700 or less gives zero scale.
 */
using UnityEngine;

public class StaticBackGround : MonoBehaviour {

    public Transform leftEndQuad;
    public Transform rightEndQuad;

    public Transform leftCurtains;
    public Transform rightCurtains;

    public static float startQuad = 700;

    Vector2 prevScreenSizeInUnits = new Vector2();

    void Update()
    {
        Vector2 screenSizeInUnits = ControllingCameraAspectScript.screenSizeInUnits;

        screenSizeInUnits.x = (int)screenSizeInUnits.x;
        screenSizeInUnits.y = (int)screenSizeInUnits.y;

        if (screenSizeInUnits.x != prevScreenSizeInUnits.x || screenSizeInUnits.y != prevScreenSizeInUnits.y)
        {
            prevScreenSizeInUnits.Set(screenSizeInUnits.x, screenSizeInUnits.y);

            Vector3 newPos = rightEndQuad.transform.position;

            newPos.x = (screenSizeInUnits.x + startQuad) / 2.0f;

            rightEndQuad.transform.position = newPos;

            Vector3 newScale = rightEndQuad.transform.localScale;

            newScale.x = screenSizeInUnits.x - startQuad;

            if (newScale.x < 0) newScale.x = 0;

            rightEndQuad.transform.localScale = newScale;

            Vector3 newLeftPos = leftEndQuad.transform.position;

            newLeftPos.x = -(screenSizeInUnits.x + startQuad) / 2.0f;

            leftEndQuad.transform.position = newLeftPos;

            Vector3 newLeftScale = leftEndQuad.transform.localScale;

            newLeftScale.x = screenSizeInUnits.x - startQuad;

            if (newLeftScale.x < 0) newLeftScale.x = 0;

            leftEndQuad.transform.localScale = newLeftScale;
        }
    }

}
