/*
 * Holds a fixed pool of captions. Awake numbers and hides them, and GetNext hands them out
 * round-robin.
 */
using UnityEngine;

public class CaptionsMenu : MonoBehaviour {
    public CaptionScript[] texts;
    /// <summary>
    /// Starts at -1, so the first GetNext returns index 0. It wraps back to 0 past the last
    /// caption.
    /// </summary>
    int nextID = -1;

    void Awake()
    {
        int i = 0;
        foreach (CaptionScript x in texts)
        {
            x.ID = i++;
            x.gameObject.SetActive(false);
            x.Init();
        }
    }

    public CaptionScript GetNext()
    {
        if (++nextID >= texts.Length)
        {
            nextID = 0;
        }
        return texts[nextID];

    }
}
