using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic confirm dialog. The dialog hides and forgets the callback, then the callback is given
/// true for OK and false for Cancel.
/// </summary>
public class PopUpScript : MonoBehaviour {
    public delegate void WaitReturn(bool v);

    public Image captionImg;
    public Sprite defaultCaption;

    public Text captionText;
    public Text additionalText;

    public RectTransform cancelBtn;
    public RectTransform okBtn;

    public GUIController guiController;

    protected WaitReturn _waitReturn;

	public virtual void WaitConfirm (WaitReturn waitReturn, string message =null, string addMess=null, Sprite backSprite=null)
    {

        // A null callback leaves any earlier callback in place instead of clearing it.
        if (waitReturn != null)
        {
            _waitReturn = waitReturn;
        }



        gameObject.SetActive(true);

        if (message != null)
        {
            captionText.text = message;
        }

        if (additionalText != null && addMess!=null)
        {
            additionalText.text = addMess;
        }

        // The caption sprite is always reset, so a custom sprite does not carry over into the next
        // call.
        if (backSprite != null)
        {
            captionImg.gameObject.GetComponent<Image>().sprite = backSprite;
        }
        else
        {
            captionImg.gameObject.GetComponent<Image>().sprite = defaultCaption;
        }
    }

    protected virtual void ClearState()
    {
        gameObject.SetActive(false);

        _waitReturn = null;
    }

    public virtual void OnOkPress()
    {
        // The callback runs after ClearState, so a callback that reopens this dialog with a new
        // callback keeps it open with that callback.
        WaitReturn waitReturn = _waitReturn;
        ClearState();

        if (waitReturn != null)
            waitReturn(true);

        guiController.ClickSource0.Play();
    }

    public virtual void OnCancelPress()
    {
        WaitReturn waitReturn = _waitReturn;
        ClearState();

        if (waitReturn != null)
            waitReturn(false);

        guiController.ClickSource0.Play();
    }
}
