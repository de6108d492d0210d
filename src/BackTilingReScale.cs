/*
 * Fits the object to the screen exactly like its base class, then sets the horizontal texture
 * tiling from the new x scale.
 */
using UnityEngine;

public class BackTilingReScale : BackReScale 
{
    override protected void updateScale()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        Camera.main.transform.position = Vector3.zero;
        Vector2 screenSize = 2f * ControllingCameraAspectScript.screenSizeInUnits;
        tmpScale.Set(screenSize.x/default_size.x, screenSize.y/default_size.y, 1);
        transform.localScale = tmpScale;
        Camera.main.transform.position = cameraPos;
        // Tiling x is the x scale divided by 1024, so a scale of 2 gives about 0.00195; y tiling
        // stays 1.
        float x = tmpScale.x / (512 * 2);
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, 1);
    }
}
