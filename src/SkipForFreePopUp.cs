/*
 * Drives a popup offering ways to skip a challenge or pick up stars, including a rewarded-video
 * button with a growing, persisted cooldown. WaitConfirm loads the last video time and a use count
 * from SPlayerPrefs, then RebuildSkipinterval turns that count into a wait of 1 to 10 minutes. The
 * count resets after 20 idle minutes. OnUpdateRewardDelay records a new use and lengthens the
 * wait. Update shows an mm:ss countdown until the button unlocks and animates the panel sliding
 * and fading in or out. The show and hide methods set the animation state that Update plays. While
 * a fade runs, the UI event system can be switched off and is turned back on when the fade ends.
 */
using Cloner_Device;
using System;
using UnityEngine;

using UnityEngine.UI;

public class SkipForFreePopUp : PopUpScript
{
    public GameController gameController;

    protected SkipReturn _skipReturn = null;

    public delegate void SkipReturn(int v);

    public Button rateBtn;
    public Button facebookBtn;
    public Button watchVideoBtn;
    public Button skinFacebookBtn;
    public Button skinPurchaseBtn;
    public Button skinRestoreBtn;

    public GameObject skinBtnSet;
    public GameObject challengeBtnSet;

    public GameObject skipChallengePlane;

    public GameObject pickStarsPlane;

    public Sprite PurchImg;

    public Sprite RateImg;

    /// <summary>
    /// Time of the last rewarded video; moved back by one interval when the button should be ready
    /// at once.
    /// </summary>
    public DateTime lastSkipDate;

    public TimeSpan skipInterval;

    /// <summary>
    /// Idle period after which the use count falls back to 1; set to 20 minutes in WaitConfirm.
    /// </summary>
    TimeSpan refreshSkipInterval;

    public CanvasGroup canvasGroup;

    public Image blackImage;

    public RectTransform plane;

    public AnimationCurve fadeInCurve;
    public AnimationCurve fadeOutCurve;
    public float fadeShift = 0;
    public Color blackFade;

    float timeForShift = 0;
    AnimationCurve currentMoveCurve;
    Vector2 anchoredPos;

    Text watchWaitText;

    void Awake()
    {
        watchWaitText = watchVideoBtn.transform.FindChild("Text").GetComponent<Text>();
    }

    int skipTimeMul = 1;

    /// <summary>
    /// Maps the use count to minutes: 1 or 2 gives 1, 3 gives 3, 4 gives 5, 5 gives 7, and anything
    /// above 5 gives 10.
    /// </summary>
    void RebuildSkipinterval()
    {
        int minutes = 1;

        if (skipTimeMul == 2)
            minutes = 1;
        else if (skipTimeMul == 3)
            minutes = 3;
        else if (skipTimeMul == 4)
            minutes = 5;
        else if (skipTimeMul == 5)
            minutes = 7;
        else if (skipTimeMul > 5)
            minutes = 10;

        minutes = minutes > 60 * 3 ? 60 * 3 : minutes;
        skipInterval = new TimeSpan(0, minutes, 0);
    }

    public void WaitConfirm(WaitReturn waitReturn, SkipReturn skipReturn, bool isSkipChallenge)
    {
        isChangeVideoState = false;

        refreshSkipInterval = new TimeSpan(0, 20, 0);

        // The last video time is stored as a file-time number written as a string; an empty string
        // means no video has been recorded.
        string lastSkipTime = SPlayerPrefs.GetString("DaySkipTime", string.Empty);

        skipTimeMul = SPlayerPrefs.GetInt("DaySkipTimeMul", 1);

        RebuildSkipinterval();

        if (lastSkipTime != string.Empty)
        {
            lastSkipDate = DateTime.FromFileTime(long.Parse(lastSkipTime));

            DateTime cur = DateTime.Now;

            TimeSpan time = cur - lastSkipDate;

            // After 20 idle minutes the count goes back to 1. Backdating by one interval makes the
            // button ready right away, for example with a 1-minute interval the date becomes one
            // minute ago.
            if (time >= refreshSkipInterval)
            {
                skipTimeMul = 1;
                RebuildSkipinterval();
                lastSkipDate = cur - skipInterval;
            }
        }
        else
        {
            DateTime cur = DateTime.Now;

            lastSkipDate = cur - skipInterval;
        }

        _waitReturn = waitReturn;
		_skipReturn = skipReturn;


        cancelBtn.GetComponent<Button>().interactable = true;

        gameObject.SetActive(true);

        if (isSkipChallenge)
        {
            skipChallengePlane.SetActive(true);
            pickStarsPlane.SetActive(false);
        }
        else
        {
            skipChallengePlane.SetActive(false);
            pickStarsPlane.SetActive(true);
        }

        // SetBtnUnactive takes the enabled state, so the rate button is enabled only while the
        // game is unrated.
        SetBtnUnactive(rateBtn, !gameController.IsGameRated);

        SetBtnUnactive(facebookBtn, gameController.IsFaceBookReward());
        SetBtnUnactive(skinFacebookBtn, gameController.IsFaceBookReward());

        DateTime cur1 = DateTime.Now;
        TimeSpan sinceLastSkip = cur1 - lastSkipDate;
        // With count 4 (5 minutes) and a video 8 minutes ago, the button is enabled if a video is
        // available; 3 minutes ago, it stays locked and Update shows the countdown.
        if (sinceLastSkip >= skipInterval)
        {
           
            SetBtnUnactive(watchVideoBtn, CommercialController.Instance.IsRewardVideoAwailable());
            watchWaitText.text = "TRY\nLATER";
        }
        else
        {
            SetBtnUnactive(watchVideoBtn, false);
        }

        if (isSkipChallenge)
        {
            challengeBtnSet.SetActive(true);
            skinBtnSet.SetActive(false);

            // Past level 20 or once rated, the rate slot shows the purchase image and is always
            // enabled.
            if (gameController.GetChallengeController()._lvl.GetValue() > 20 || gameController.IsGameRated)
            {
                rateBtn.GetComponent<Image>().sprite = PurchImg;
                SetBtnUnactive(rateBtn, true);
            }
            else
            {
                rateBtn.GetComponent<Image>().sprite = RateImg;
            }
        }
        else
        {
            challengeBtnSet.SetActive(false);
            skinBtnSet.SetActive(true);
        }

        ShowFromCenter();
    }

    /// <summary>
    /// The argument means enabled; the child label shows only while disabled, and it holds the
    /// countdown or the try-later text.
    /// </summary>
    public void SetBtnUnactive(Button btn, bool isActive)
    {
        btn.interactable = isActive;
        btn.transform.FindChild("Text").gameObject.SetActive(!isActive);
    }

    protected override void ClearState()
    {
        base.ClearState();

        _skipReturn = null;
    }

    /// <summary>
    /// OK and skip close without stopping the event system, while cancel passes true so input is
    /// blocked until the fade finishes.
    /// </summary>
    public override void OnOkPress()
    {
        if (_waitReturn != null)
        {
            _waitReturn(true);
        }

        guiController.ClickSource0.Play();
        HideFromPos(false);
    }

    public override void OnCancelPress()
    {
        if (_waitReturn != null)
        {
            _waitReturn(false);
        }

        guiController.ClickSource0.Play();
        HideFromPos(true);
    }

    public void OnSkipForFreePress(int value)
    {
        if (_skipReturn != null)
        {
            _skipReturn(value);
        }
        HideFromPos(false);
    }

    /// <summary>
    /// Call after a rewarded video is watched: stores the time as a file time, persists the
    /// incremented count, and lengthens the wait, for example count 2 becomes 3 for a 3-minute
    /// wait.
    /// </summary>
    public void OnUpdateRewardDelay()
    {
        DateTime cur = DateTime.Now;

        lastSkipDate = cur;

        string curFileTime = string.Empty + lastSkipDate.ToFileTime();

        SPlayerPrefs.SetString("DaySkipTime", curFileTime);

        SPlayerPrefs.SetInt("DaySkipTimeMul", ++skipTimeMul);

        RebuildSkipinterval();
    }

    /// <summary>
    /// Makes the unlock step in Update run once per WaitConfirm, so availability is checked only
    /// when the countdown ends.
    /// </summary>
    bool isChangeVideoState = false;

    void Update()
    {
        DateTime cur = DateTime.Now;

        TimeSpan sinceLastSkip = cur - lastSkipDate;

        if (sinceLastSkip >= skipInterval)
        {
            if (!isChangeVideoState)
            {
                isChangeVideoState = true;

                SetBtnUnactive(watchVideoBtn, CommercialController.Instance.IsRewardVideoAwailable());
                watchWaitText.text = "TRY\nLATER";
            }
        }
        else
        {
            TimeSpan dt = skipInterval - sinceLastSkip;

            // Uses only the minutes and seconds parts, which is enough for waits of at most 10
            // minutes; 2 minutes 5 seconds shows as "02:05".
            watchWaitText.text = (dt.Minutes < 10 ? "0" : string.Empty) + dt.Minutes + (dt.Seconds < 10 ? ":0" : ":") + dt.Seconds;
        }


        if (currentMoveCurve != null)
        {
            // If gameplay resumes while the popup is animating, it is closed immediately.
            if (gameController.gameState == GameController.GameState.GAME_PLAY)
            {
                gameObject.SetActive(false);
            }

            if (timeForShift <= 1)
            {
                // Progress grows by 3 per second, so a fade lasts about a third of a second before
                // the final state below is applied.
                timeForShift += Time.deltaTime * 3;

                float curVal = fadeShift * currentMoveCurve.Evaluate(timeForShift);

                plane.anchoredPosition = new Vector2(0, anchoredPos.y + curVal);

                if (currentMoveCurve == fadeOutCurve)
                {
                    // Fading out reaches zero opacity halfway through, at progress 0.5, while the
                    // panel keeps moving along the curve.
                    canvasGroup.alpha = 1 - timeForShift * 2;

                    blackFade.a = 0.75f * (1 - timeForShift * 2);

                    if (blackFade.a > 0.75f)
                        blackFade.a = 0.75f;

                    blackImage.color = blackFade;
                }
                else
                {
                    // Fading in reaches full opacity at progress 0.25; the backdrop is capped at
                    // 0.75 alpha.
                    canvasGroup.alpha = timeForShift * 4;

                    blackFade.a = 0.75f * timeForShift * 4;

                    if (blackFade.a > 0.75f)
                        blackFade.a = 0.75f;

                    blackImage.color = blackFade;
                }
            }
            else
            {
                // Turns input back on once the fade ends, but only if the fade switched it off;
                // this runs a single time per fade.
                if (!isEventSystemChanged)
                {
                    guiController.EventSystemSetActive(true);
                    isEventSystemChanged = true;
                }

                if (currentMoveCurve == fadeOutCurve)
                {
                    gameObject.SetActive(false);
                    canvasGroup.alpha = 0;
                    blackFade.a = 0;
                    blackImage.color = blackFade;
                }
                else
                {
                    canvasGroup.alpha = 1;
                    blackFade.a = 0.75f;
                    blackImage.color = blackFade;
                }
            }
        }
    }

    /// <summary>
    /// True means the end of the fade must not re-enable the event system, because it was never
    /// disabled or has already been re-enabled.
    /// </summary>
    bool isEventSystemChanged = false;

    public void HideFromPos(bool isEventSystemStop = false)
    {
        // Ignored while a fade-out is already running, so repeated presses do not restart it.
        if (currentMoveCurve != fadeOutCurve)
        {
            timeForShift = 0;
            currentMoveCurve = fadeOutCurve;
            anchoredPos = plane.anchoredPosition;

            canvasGroup.alpha = 1;
            blackFade.a = 0.75f;
            blackImage.color = blackFade;

            if (!isEventSystemStop)
            {
                isEventSystemChanged = true;
            }
            else
            {
                isEventSystemChanged = false;

                guiController.EventSystemSetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts the fade-in from lower on screen than ShowFromCenter; input stays off until the
    /// fade-in completes.
    /// </summary>
    public void ShowFromDown()
    {
        canvasGroup.alpha = 0;
        blackFade.a = 0;
        blackImage.color = blackFade;

        timeForShift = 0;
        currentMoveCurve = fadeInCurve;
        plane.anchoredPosition = anchoredPos = new Vector2(0, -185);

        isEventSystemChanged = false;

        guiController.EventSystemSetActive(false);
    }

    public void ShowFromCenter()
    {
        canvasGroup.alpha = 0;
        blackFade.a = 0;
        blackImage.color = blackFade;

        timeForShift = 0;
        currentMoveCurve = fadeInCurve;
        plane.anchoredPosition = anchoredPos = new Vector2(0, -50);

        isEventSystemChanged = false;

        guiController.EventSystemSetActive(false);
    }
}
