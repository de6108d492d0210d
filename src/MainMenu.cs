/*
 * Handles the main menu buttons. It toggles between tap and slide controls, shows or hides the
 * sound and music buttons, runs the no-ads purchase and restore flow, and centers the star
 * captions. RemoveAds starts the purchase through InApp, and RemoveAdsCallback applies the result.
 * On success that means a one-time 5000-star bonus, the saved no-ads flag, a disabled button and a
 * result pop-up. Update ties the logo height to GameMenu.fixUp every frame.
 */
using UnityEngine;

using UnityEngine.UI;


using Prime31;

public class MainMenu : MonoBehaviour {
    public GameController gameController;
    public Button playBtn;
    public Button prevBtn;
    public Button nextBtn;

    public Button soundBtn;
    public Button musicBtn;

    public Button leaderBoard;
    public Button MainMenuBtn;
    public Button OptionBtn;
    public Button unlockBtn;
    public Button noAdsBtn;

    public GameObject stars;
    public GameObject starsImg;
    public Text starsText;
    public RectTransform starsImgTransform;
    public RectTransform starsTextTransform;
    public Color lockCanOpenColor;
    public Color lockCantOpenColor;
    public GameObject starsToUnlock;
    public GameObject starsImgToUnlock;
    public Text starsToUnlockText;
    public RectTransform starsImgToUnlockTransform;
    public RectTransform starsToUnlockTextTransform;
    public Transform logo;

    public Sprite musicOn;
    public Sprite soundOn;

    public Sprite musicOff;
    public Sprite soundOff;
    public Sprite lockedOn;
    public Sprite lockedOff;

    public Color noAdsColor;

    private float totalStarCaptionSize;
    private float starImgWight;
    public bool isMenuOpen=false;

    private Vector2 tmpNoAdsPos = new Vector2();

    public Sprite regularTapImg;
    public Sprite slideTapImg;
    public Image tapTypeImg;
    /// <summary>
    /// Starts true, so the first ChangeTap switches to slide mode.
    /// </summary>
    public bool isRegularTap = true;

    void Awake()
    {
        BtnArrowAllowCheck();
    }
    void OnEnable()
    {
        KindleCheck();
    }

    public void KindleCheck()
    {

    }

    public void ChangeTap()
    {
        // Each press flips the mode. It sets the tap controller's single tap ID and the difficulty
        // chill-zone start together, then calls Restart.
        isRegularTap = !isRegularTap;

        if (isRegularTap)
        {
            gameController.GetTapController().usingOnlyTapID = 0;
            tapTypeImg.sprite = regularTapImg;
            // Static, so this setting is shared with every other user of DifficultyManager.
            DifficultyManager.chillZoneBegin = 0.75f;
        }
        else
        {
            gameController.GetTapController().usingOnlyTapID = 1;
            tapTypeImg.sprite = slideTapImg;
            DifficultyManager.chillZoneBegin = 0.82f;
        }

        gameController.GetTapController().Restart();
    }

    public void CheckForSkipPurchase()
    {
        // This only ever disables the button; nothing here enables it again.
        if (gameController.isCommercialSkip.GetValue()==1)
        {
            noAdsBtn.interactable = false;
            noAdsBtn.GetComponent<Image>().color = noAdsColor;
        }
    }

    public void OpenMenuBtnPress()
    {
        // One press shows both the sound and music buttons, and the next press hides them.
        isMenuOpen = !isMenuOpen;

        soundBtn.gameObject.SetActive(isMenuOpen);
        musicBtn.gameObject.SetActive(isMenuOpen);

        gameController.GetGUIController().ClickSource0.Play();
    }

    public void RemoveAdsPopUp()
    {
        gameController.GetGUIController().PurchasePopUp.WaitConfirm(null);
    }

    public void RemoveAds()
    {
        InApp.Instance.PurchaceNonConsumable(InApp.PURCHASE_COMMERCIAL_ID, null, true);
    }

    public void RemoveAdsCallback(string id, bool didSuccsed)
    {
        if (didSuccsed)
        {

            // The saved 5000 marker lets the star bonus be granted only once, even if a later
            // restore or repeated callback reports success again.
            if (gameController.noAddsStarsAdded.GetValue() != 5000)
            {
                gameController.totalStars.AddValue(5000);
                gameController.noAddsStarsAdded = 5000;

                // Both the marker and the new total are saved, so the bonus survives a restart.
                gameController.noAddsStarsAdded.SerializeStr("noAddsStarsAdded");
                SPlayerPrefs.SetInt("totalStars", gameController.totalStars.GetValue());
            }

            // Set before CheckForSkipPurchase runs, so that call reads 1 and disables the button.
            gameController.isCommercialSkip=1;
            gameController.isCommercialSkip.SerializeStr("isCommercialSkip");

            CheckForSkipPurchase();

            

            gameController.GetGUIController().SetTotalStars(gameController.totalStars.GetValue());

            gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE SUCCEEDED");
        }
        else
        {
            gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE FAILED");
        }
    }
    public void CenteredMenuInfo()
    {
        // Uses the same centering as LoseMenu's star caption, done first for the star total and
        // then for the unlock cost. The two fields are reused between the passes.
        totalStarCaptionSize = starsImgTransform.rect.width + starsText.preferredWidth + 6.0f;

        starImgWight = starsImgTransform.rect.width;
        Vector3 tmpStarImgPos = starsImgTransform.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight / 2.0f;
        starsImgTransform.localPosition = tmpStarImgPos;
        tmpStarImgPos = starsTextTransform.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight + 6.0f;
        starsTextTransform.localPosition = tmpStarImgPos;
        totalStarCaptionSize = starsImgToUnlockTransform.rect.width + starsToUnlockText.preferredWidth + 6.0f;

        starImgWight = starsImgToUnlockTransform.rect.width;
        tmpStarImgPos = starsImgToUnlockTransform.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight / 2.0f;
        starsImgToUnlockTransform.localPosition = tmpStarImgPos;
        tmpStarImgPos = starsToUnlockTextTransform.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight + 6.0f;
        starsToUnlockTextTransform.localPosition = tmpStarImgPos;
    }
    void Update()
    {
        Vector3 oldPos = logo.transform.position;
        // Sets the world-space y rather than the local one, placing the logo at 714 plus twice the
        // shared offset.
        oldPos.y = 714.0f + (GameMenu.fixUp * 2.0f);
        logo.transform.position = oldPos;
    }

    public void BtnArrowAllowCheck()
    {
    }
    public void RestorePurchase()
    {
        InApp.Instance.Restore();
    }


    private void EnablePrevBtn()
    {
        prevBtn.GetComponent<Button>().interactable = true;
    }

    private void EnableNextBtn()
    {
        nextBtn.GetComponent<Button>().interactable = true;
    }
}
