/*
 * Displays a star cost as a minus sign before the value; DestroySelf removes the object.
 */
using UnityEngine;
using UnityEngine.UI;


public class SubStarsScript : MonoBehaviour {

    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }
	
    public void ChangeText(int value)
    {
        // Negative input is clamped, so -5 shows "-0".
        if (value < 0) value = 0;

        
        text.text = "-" + value;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
