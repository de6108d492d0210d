using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic confirm dialog. The callback is given true for OK and false for Cancel, and the dialog
/// then hides and forgets the callback.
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
        // The callback runs before ClearState. A callback that reopens this dialog with a new
        // callback will have that callback cleared, and the dialog hidden, right afterwards.
        if (_waitReturn != null)
            _waitReturn(true);

        ClearState();
        guiController.ClickSource0.Play();
    }

    public virtual void OnCancelPress()
    {
        if (_waitReturn != null)
            _waitReturn(false);

        ClearState();
        guiController.ClickSource0.Play();
    }
}
