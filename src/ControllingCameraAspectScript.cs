/*
 * Each frame, this resizes the orthographic camera so a layout built for a narrow portrait aspect
 * still fits as the screen gets wider, and it shares the result through static fields. Start
 * stores the camera's starting size. Each Update calls SetOrientation, which measures the screen
 * in world units with the main camera moved to the origin for a moment, notes whether the aspect
 * changed since last frame, and clamps the aspect between targetaspect and maxAspect. It then
 * scales the size by targetaspect/aspect and passes that factor, plus an offset derived from it,
 * to GameMenu.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class ControllingCameraAspectScript : MonoBehaviour
{
    public float maxAspect;

    public static Vector2 screenSizeInUnits = new Vector2();
    public static float targetaspect = 0.5622189f;

    public static float cameraMaxShift = 221.0f;
    public static float maxZooming = 0.86f;

    private static bool isAspectChange = true;

    float defaultCameraSize;

    Camera _camera;

    float prevAspect = -1.0f;

    public static float realAspect = targetaspect;

    // Use this for initialization
    void Start()
    {
        _camera = GetComponent<Camera>();

        defaultCameraSize = _camera.orthographicSize;
        maxZooming = targetaspect / maxAspect;
    }

    public static bool IsAspectChange()
    {
        return isAspectChange;
    }

    void SetOrientation()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        // ScreenToWorldPoint depends on the camera position, so the camera is moved to the origin
        // first; this gives screenSizeInUnits as a half-extent from the center, and the saved
        // position is restored at the end.
        Camera.main.transform.position = Vector3.zero;

        screenSizeInUnits = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

        realAspect = (float)Screen.width / Screen.height;

        isAspectChange = realAspect != prevAspect;
        prevAspect = realAspect;

        float aspect = Mathf.Clamp(realAspect, targetaspect, maxAspect);

        // The factor is 1 at targetaspect and falls as the screen widens. For example, with
        // realAspect 0.75 and maxAspect 0.75, the factor is about 0.7496, the size shrinks to
        // match, and fixUp = 221 * (0.7496 - 1) / 0.25 ≈ -221.3.
        float zoominFactor = targetaspect / aspect;

        _camera.orthographicSize = defaultCameraSize * zoominFactor;

        GameMenu.scaleFactor = zoominFactor;
        GameMenu.fixUp = cameraMaxShift * (zoominFactor - 1.0f) / 0.25f;

        Camera.main.transform.position = cameraPos;
    }

    // Update is called once per frame
    void Update()
    {
        SetOrientation();
    }
}
