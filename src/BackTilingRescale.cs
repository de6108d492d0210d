using UnityEngine;

public class BackTilingReScale : BackReScale 
{
    override protected void updateScale()
    {
        Vector3 __t = Camera.main.transform.position;
        Camera.main.transform.position = Vector3.zero;
        Vector2 v2 = 2f * ControllingCameraAspectScript.screenSizeInUnits;
        tmpScale.Set(v2.x/default_size.x, v2.y/default_size.y, 1);
        transform.localScale = tmpScale;
        Camera.main.transform.position = __t;
        // The horizontal texture scale follows the stretch; for example, a stretch of 2048 gives x
        // = 2.
        float x = tmpScale.x / (512 * 2);
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, 1);
    }
}
