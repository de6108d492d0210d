/*
 * Floating text caption. Init fetches the Text component. Shoot places the caption at the screen
 * position of a world point, and each Update then moves it upward and fades its alpha from 1 to 0
 * over maxLife seconds. When that time runs out, the caption deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class CaptionScript : MonoBehaviour {
    /// <summary>
    /// Seconds a caption stays visible. It also divides the alpha and multiplies the movement.
    /// </summary>
    static public float maxLife = 1.2f;
    static public float distance = 150f;
    public int ID = 0;
    public CaptionsMenu captionMenu;
    bool isShoot;
    float life;
    Vector3 startPos;
    Vector3 endPos;
    Animator _animator;
    Transform _transform;
    public Text text; 
    Vector3 direction = new Vector3(0f, 1f, 0);
    Color tmpColor = new Color(1, 1, 1, 1);

    void Awake() {
        _animator = GetComponent<Animator>();
        _transform = GetComponent<Transform>();
    }
    public void Init()
    {
        text = GetComponent<Text>();
        tmpColor = text.color;
        text.color = tmpColor;
    }
    public void Shoot(Vector3 pos, string message, Color color, int size)
    {
        life = maxLife;
        tmpColor = color;
        tmpColor.a = 1;
        isShoot = true;
        gameObject.SetActive(true);
        // isShowUp is raised only when it is off, but isTryShow fires on every call, including
        // reuse of a caption that is still visible.
        if (!_animator.GetBool("isShowUp")) 
        {
            _animator.SetBool("isShowUp", true);
        }
        _animator.SetTrigger("isTryShow");
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        // Depth is zeroed so the caption sits exactly at the screen-space point.
        screenPos.z = 0;
        text.text = message;
        text.fontSize = size;
        text.color = tmpColor;
        _transform.position = screenPos;
        startPos = _transform.position;
        endPos = startPos + direction * CaptionScript.distance;
    }


    void Update() {
        if (isShoot)
        {
            life -= Time.deltaTime;
            if (life >= 0) 
            {
                tmpColor.a = life / maxLife;
                // Progress is maxLife - life in seconds, not a 0..1 fraction. With maxLife 1.2 the
                // caption ends 1.2 × 150 = 180 units above its start.
                _transform.position = startPos + (endPos - startPos) * (maxLife - life);
                if (text) 
                {
                    text.color = tmpColor;
                }
            }
            else
            {
                // Clearing the flag lets the next Shoot raise it again before the object is
                // hidden.
                _animator.SetBool("isShowUp", false);
                gameObject.SetActive(false);
                isShoot = false;
            }
        }
    }
}
