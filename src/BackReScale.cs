/*
 * Stretches this object to fill the screen. Start records the renderer's initial world bounds, and
 * every frame the scale is set to twice ControllingCameraAspectScript.screenSizeInUnits divided by
 * those bounds.
 */
using UnityEngine;

public class BackReScale : MonoBehaviour {
    protected Vector2 default_size;
    protected Vector3 tmpScale = new Vector3();

    virtual protected void updateScale() {
        Vector3 cameraPos = Camera.main.transform.position;
        // The main camera is moved to the origin only for the scale calculation and is put back at
        // its saved position afterward.
        Camera.main.transform.position = Vector3.zero;
        Vector2 screenSize = 2f * ControllingCameraAspectScript.screenSizeInUnits;
        // For example, a doubled screen size of 20x10 over bounds of 10x5 gives a scale of (2, 2,
        // 1).
        tmpScale.Set(screenSize.x / default_size.x, screenSize.y / default_size.y, 1);
        transform.localScale = tmpScale;
        Camera.main.transform.position = cameraPos;
    }
    
    void Start()
    {
        default_size = GetComponent<Renderer>().bounds.size;
        updateScale();
    }
	
	public Vector2 GetDefaultSize()
	{
		return default_size;
	}
	
	void Update()
	{
        updateScale();
	}
}
