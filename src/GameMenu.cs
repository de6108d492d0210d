/*
 * Drives the in-game header and a pulsing warning overlay. Callers raise and lower a counter with
 * AddToDeadFade and RemoveFromDeadFade. While the counter is above zero, or until the current
 * cycle ends after it drops to zero, Update fades the overlay in and out over deadFadeMaxPeriod
 * seconds. Each cycle grows the overlay's height and can play an alert as the fade-out begins.
 * After maxDeadFadeStep cycles the overlay is cleared and further additions are ignored until
 * ClearDeadFade runs. Header positions are recomputed every frame from the static zoom
 * scaleFactor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
    private int deadFadeCount = 0;
    private bool isDeadFadeActive = false;

    public float deadFadeMaxPeriod = 1.0f;
    /// <summary>
    /// Static, and read by MainMenu to place its logo.
    /// </summary>
    public static float fixUp = 0.0f;
    public GameController gameController;
    public RectTransform upCaptionTransform;
    public Button pauseBtn;
    public Text pauseText;
    public GameObject upCaption;
    public GameObject upTotalStar;
    public GameObject upTotalImg;
    public static float scaleFactor = 1.0f;
    public int maxDeadFadeStep = 5;
    private float unFadeStartInPercent = 0.5f;
    private float minDeadFadeHeight = 400;
    private float nextFadeSizeStep = 200;
    public Text score;
    public Text bestScore;
    public Text xMulText;
    public Text stars;

    public Image starsImg;
    public Image DeadFade;
    private float fadeDuration;
    private int fadeCount;
    private bool isLastUnFade;

    public Text SkinName;
    private RectTransform upTotalStarTransf;
    private RectTransform upTotalImgTransf;
    /// <summary>
    /// Static, so the state of ignoring further additions is shared by every GameMenu.
    /// </summary>
    public static bool isDeadFadeEnd = false;

    public AudioSource alertSource;

    private bool isStartFadeOutAlert = false;

    void Awake()
    {
        upTotalStarTransf = upTotalStar.GetComponent<RectTransform>();
        upTotalImgTransf = upTotalImg.GetComponent<RectTransform>();
    }

    public void AddToDeadFade(GameObject obj)
    {
        // Once the cycle limit is hit, new sources are refused until ClearDeadFade resets this
        // flag.
        if (isDeadFadeEnd)
            return;

        DeadFade.gameObject.SetActive(true);

        isDeadFadeActive = true;
        isLastUnFade = false;

        if(deadFadeCount++==0)
            isLastUnFade = false;
    }

    public void ToGameMenu()
    {
        upCaption.SetActive(false);
    }


    public void ToPlayMenu()
    {
        upCaption.SetActive(true);
    }

    public void RemoveFromDeadFade(GameObject obj)
    {
        DeadFade.gameObject.SetActive(true);

        // Extra removals clamp the count at zero. isLastUnFade lets Update finish the current
        // cycle before it clears the overlay.
        if (--deadFadeCount <= 0)
        {
            deadFadeCount = 0;

            isDeadFadeActive = false;

            isLastUnFade = true;

        }
    }


    public void ClearDeadFade()
    {
        DeadFade.gameObject.SetActive(false);

        deadFadeCount = 0;

        isDeadFadeActive = false;

        isLastUnFade = false;

        fadeCount = 0;
        fadeDuration = 0;
        
        isDeadFadeEnd = false;
    }

    public int GetDeadFadeCount()
    {
        return deadFadeCount;
    }

    void UpdateCaptions()
    {
        if (upCaptionTransform)
        {
            // Maps the zoom into 0..1 and uses 0 when maxZooming is 1, which avoids dividing by
            // zero. With maxZooming 0.8 and scaleFactor 0.9 the factor is 0.5, which puts the
            // caption at y 729 and the star items at 152.5.
            float leftupCaptionTransformFactor = ControllingCameraAspectScript.maxZooming==1.0f?0.0f:(Mathf.Clamp((scaleFactor - ControllingCameraAspectScript.maxZooming) / (1.0f - ControllingCameraAspectScript.maxZooming), 0.0f, 1.0f));
            Vector3 oldP = upCaptionTransform.localPosition;

            oldP.y = Mathf.Lerp(678.0f, 780.0f, leftupCaptionTransformFactor);


            upCaptionTransform.localPosition=oldP;

            oldP = upTotalStarTransf.localPosition;

            oldP.y = Mathf.Lerp(145, 160, leftupCaptionTransformFactor);

            upTotalStarTransf.localPosition = oldP;

            oldP = upTotalImgTransf.localPosition;

            oldP.y = Mathf.Lerp(145, 160, leftupCaptionTransformFactor);

            upTotalImgTransf.localPosition = oldP;
        }

       

    }

    void Update()
    {
        // Runs before the pause and state checks, so the header keeps tracking the zoom while
        // paused. The fade timer, by contrast, is frozen.
        UpdateCaptions();

        if (PhysicController.isPause)
            return;

        if (gameController.gameState != GameController.GameState.GAME_PLAY)
            return;

        if (isDeadFadeActive || isLastUnFade)
        {
            fadeDuration += Time.deltaTime;

            float unfadeStartDuration = deadFadeMaxPeriod * unFadeStartInPercent;

            // With deadFadeMaxPeriod 1, the first 0.5 seconds fade in. At 0.25 seconds alpha is
            // 0.5, and on the third cycle (fadeCount 2) the height is 400 + 0.5 * 200 * 2 = 600.
            if (fadeDuration < unfadeStartDuration)
            {
                // Arms the alert so that it fires once, on the first frame of the fade-out half. A
                // frame that jumps straight past the whole second half skips it for that cycle.
                isStartFadeOutAlert = true;

                float alpha = fadeDuration / unfadeStartDuration;
                DeadFade.color = new Color(1.0f, 1.0f, 1.0f, alpha);

                Vector2 oldSizeDelta = DeadFade.rectTransform.sizeDelta;
                DeadFade.rectTransform.sizeDelta = new Vector2(oldSizeDelta.x, minDeadFadeHeight + alpha * nextFadeSizeStep*Mathf.Min(fadeCount, maxDeadFadeStep));

            }
            else if (fadeDuration >= deadFadeMaxPeriod)
            {
                fadeDuration = 0;

                fadeCount++;
                if (fadeCount >= maxDeadFadeStep)
                {
                    // ClearDeadFade zeroes these flags, so they are set again afterwards to record
                    // that the limit was reached.
                    ClearDeadFade();
                    deadFadeCount = 0;

                    isDeadFadeActive = false;

                    isLastUnFade = true;

                    isDeadFadeEnd = true;
                }
                else if (isLastUnFade && !isDeadFadeActive)
                {
                    ClearDeadFade();
                }
            }
            else
            {
                if (isStartFadeOutAlert)
                {
                    // The alert and the overfilled tally only count while the overlay is shown.
                    if(DeadFade.gameObject.activeInHierarchy)
                    {
                        TaskCheckers.dataPerRound.overfilled++;
                        alertSource.Play();
                    }
                    isStartFadeOutAlert = false;
                }


                // Falls from 1 to 0 across the second half. At 0.75 seconds of a 1 second period,
                // alpha is 1 - 0.25 / 0.5 = 0.5.
                float alpha = 1.0f - (fadeDuration - unfadeStartDuration) / (deadFadeMaxPeriod - unfadeStartDuration);

                DeadFade.color = new Color(1.0f, 1.0f, 1.0f, alpha);

                Vector2 oldSizeDelta = DeadFade.rectTransform.sizeDelta;
                DeadFade.rectTransform.sizeDelta = new Vector2(oldSizeDelta.x, minDeadFadeHeight + alpha * nextFadeSizeStep * Mathf.Min(fadeCount, maxDeadFadeStep));

            }

           

        }
    }
}
