/*
 * Runs the game-over screen. StartShowUp must be called first each time. It stores the collected
 * stars, takes the multiplier as challenge level plus one, chooses between the normal and the
 * new-best layout, and triggers the show-up animation. RunStarCounter then counts the star total
 * up through self-rescheduling Invoke calls to AddStar. IncreaseScore animates the score toward a
 * higher multiplier the same way, through AddXMul. RunChallenge opens the challenge window at most
 * once per showing, and FixStarsPos re-centers the star label after each change to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Prime31;

public class LoseMenu : MonoBehaviour {
    public GameController gameController;
    public static float maxStartCountingDuration = 3.0f;
    public static float minStartCountingStep = 0.07f;
    public Text scoreValue;
    public Text multiplierValue;
    public Text multiplierValueBest;
    public Text bestScoreValue;

    /// <summary>
    /// Set to the challenge level plus one in StartShowUp and raised by each IncreaseScore.
    /// </summary>
    public int multiplier { get; private set; }
    public bool isNewBestScore { get; private set; }
    /// <summary>
    /// Final score minus the stored best, so it is positive only on a new best.
    /// </summary>
    public int newScoreDiff { get; private set; }
    public Text newBestScoreValue;
    public RectTransform starTextTrans;
    public RectTransform starImgTrans;
    public Text GameOver;

    public Button twiterBtn;
    public Button facebookBtn;
    public GUIStar xMode;

    public GameObject scoreBlock;
    public GameObject bestscoreBlock;
    public GameObject newBestscoreBlock;

    public GameObject leaderBoard;


    private int scoreDelta = 1;
    private int xMulDelta = 1;
    
    private Text starText;

    private Animator animator;

    /// <summary>
    /// Star total that the counter runs up to. AddStarWithNoInvoke and SetStarsWithShift display
    /// values relative to it.
    /// </summary>
    public int _lastSendedStars;
    private int currentStartCounter;

    private bool isStartEndAnim = false;

    /// <summary>
    /// Stars added on top of _lastSendedStars by AddStarWithNoInvoke. It is reset in StartShowUp.
    /// </summary>
    private int extraStar;
    private int nextScore;
    private int prevScore;
    /// <summary>
    /// Score before any multiplier, used as the base for each multiplied target.
    /// </summary>
    public int beginScore;

    int score;
    int bestScore;

	// Use this for initialization
	void Awake () {
        animator = GetComponent<Animator>();
        starText = starTextTrans.gameObject.GetComponent<Text>();

        newScoreDiff = 0;

	}

    public void IncreaseScore(int addXMul = 1)
    {
        multiplier += addXMul;
        // The target comes from the unmultiplied base, while the count starts from the score shown
        // now. With beginScore 120 moving from x2 to x3, the count runs from 240 to 360 in steps
        // of ceil(120 / 10) = 12, about ten ticks of 0.05 seconds.
        nextScore = beginScore * multiplier;
        prevScore = score;
        multiplierValue.text = "MULTIPLIER <color=#f7ebeb>X" + multiplier+"</color>";
        multiplierValueBest.text = "MULTIPLIER <color=#f7ebeb>X" + multiplier+"</color>";
        xMulDelta = (int)Mathf.Ceil((nextScore - prevScore) / 10.0f);
        if(xMulDelta<1)
            xMulDelta = 1;

        AddXMul();
    }


    void AddXMul()
    {
        // When a step lands exactly on nextScore, one more tick is scheduled, which overshoots and
        // then clamps. If the object becomes inactive, the chain stops early without reaching the
        // target.
        prevScore += xMulDelta;
        score = prevScore;
        if (score > nextScore)
        {
            score = nextScore;
            scoreValue.text = "" + score;
            newBestScoreValue.text = "" + score;
        }

        else if (gameObject.activeInHierarchy)
        {
            scoreValue.text = "" + score;
            newBestScoreValue.text = "" + score;
            Invoke("AddXMul", 0.05f);
        }

        // Overwrites the plain text set above with comma-grouped values.
        FixScoreBestScore(score, bestScore);

        gameController.GetStarBlowAudio().Play();
    }

    public void AddStarWithNoInvoke()
    {
        extraStar++;
        if (starText != null)
        {
            // Shows the base total plus every extra star added since StartShowUp, without changing
            // _lastSendedStars.
            starText.text = "" + (_lastSendedStars+extraStar);
            gameController.GetStarBlowAudio().Play();

            FixStarsPos();
        }
    }

    public void SetStarWithNoInvoke(int stars)
    {
        if (starText != null)
        {
            starText.text = "" + stars;
            gameController.GetStarBlowAudio().Play();

            FixStarsPos();
        }
    }



    public void SetStarsWithShift(int shift)
    {
        // Display only. Unlike AddToLastSendetStars, this leaves _lastSendedStars unchanged.
        starText.text = "" + (_lastSendedStars+shift);

        FixStarsPos();
    }

    public void AddToLastSendetStars(int shift)
    {
        _lastSendedStars += shift;
        // The base total never drops below zero.
        if (_lastSendedStars < 0) _lastSendedStars = 0;
        starText.text = "" + _lastSendedStars;

        FixStarsPos();
    }

    void AddStar()
    {
        currentStartCounter += scoreDelta;
        // With 100 stars and scoreDelta 3, the label shows 3, 6 and so on up to 99. The next step,
        // 102, exceeds the total, so the exact 100 is shown and the chain ends.
        if (currentStartCounter > _lastSendedStars)
        {
            currentStartCounter = 0;
            starText.text = "" + _lastSendedStars + "";
        }
        else if(gameObject.activeInHierarchy)
        {
            starText.text = "" + currentStartCounter + "";
            Invoke("AddStar", minStartCountingStep);
        }


        if (_lastSendedStars > 0)
        {
            // The sound plays on every tick, including the last, whenever there are stars to
            // count.
            gameController.GetStarBlowAudio().Play();
        }

        FixStarsPos();
    }

    public void RunChallenge()
    {
        // Guarded so the window opens at most once, until StartShowUp clears the flag.
        if(!isStartEndAnim)
        {
            isStartEndAnim = true;

            if (gameController.GetChallengeController().IsComplited())
            {
                gameController.GetGUIController().ChallengeInfoWindow.WaitConfirm(null);
                gameController.GetGUIController().ChallengeInfoWindow.ShowFromCenter();
                gameController.GetGUIController().ChallengeInfoWindow.RunEndAnim();
                gameController.GetGUIController().ChallengeInfoWindow.backBlack.SetActive(true);
                gameController.GetGUIController().ChallengeInfoWindow.rewardInGamePlane.SetActive(false);
                gameController.GetGUIController().ChallengeInfoWindow.okBtn.gameObject.SetActive(true);

                // A completed challenge advances the level and restarts the skip-offer round
                // counter, which is then saved.
                gameController.GetChallengeController().NextLvlChallenge();

                gameController.roundToShowSkipAtLose = 0;
                SPlayerPrefs.SetInt("roundToShowSkipAtLose", gameController.roundToShowSkipAtLose);
                gameController.GetCurrLvlScript().GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;



            }
            else
            {
                // Skip mode is offered once enough rounds have passed. Otherwise the current
                // counter is saved unchanged.
                if (gameController.roundToShowSkipAtLose >= gameController.periodToShowSkipAtLose)
                {
                    gameController.roundToShowSkipAtLose = 0;
                    SPlayerPrefs.SetInt("roundToShowSkipAtLose", gameController.roundToShowSkipAtLose);
                    gameController.GetGUIController().ChallengeInfoWindow.WaitConfirm(null);
                    gameController.GetGUIController().ChallengeInfoWindow.ShowFromCenter();
                    gameController.GetGUIController().ChallengeInfoWindow.backBlack.SetActive(true);
                    gameController.GetGUIController().ChallengeInfoWindow.backBlack.GetComponent<Button>().interactable=true;
                    gameController.GetGUIController().ChallengeInfoWindow.rewardInGamePlane.SetActive(false);
                    gameController.GetGUIController().ChallengeInfoWindow.okBtn.gameObject.SetActive(true);
                    gameController.GetGUIController().ChallengeInfoWindow.ActivateSkipMode();
                    gameController.GetCurrLvlScript().GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;
                }
                else
                {
                    SPlayerPrefs.SetInt("roundToShowSkipAtLose", gameController.roundToShowSkipAtLose);
                }
            }
        }
    }

    public void RunStarCounter()
    {
        Invoke("AddStar", minStartCountingStep);

        // Input stays off during the count until EventSystemActive turns it back on.
        gameController.GetGUIController().EventSystemSetActive(false);
    }

    public void EventSystemActive()
    {
        gameController.GetGUIController().EventSystemSetActive(true);
    }

    void FixStarsPos()
    {
        // Centers the image, a 6-unit gap and the text as one group around x 0. With an image 40
        // wide and text 60 wide, the group is 106 wide, the image sits at -53 + 20 = -33 and the
        // text at -53 + 40 + 6 = -7.
        float totalStarCaptionSize = starImgTrans.rect.width + starText.preferredWidth + 6.0f;
        float starImgWight = starImgTrans.rect.width;
        Vector3 tmpStarImgPos = starImgTrans.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight / 2.0f;
        starImgTrans.localPosition = tmpStarImgPos;
        tmpStarImgPos = starTextTrans.localPosition;
        tmpStarImgPos.x = -totalStarCaptionSize / 2.0f + starImgWight + 6.0f;
        starTextTrans.localPosition = tmpStarImgPos;
    }

    public void StartShowUp(int lastSendedStars, string gameOverText)
    {
        extraStar = 0;

        twiterBtn.gameObject.SetActive(false);
        facebookBtn.gameObject.SetActive(false);
        xMode.gameObject.SetActive(false);
        twiterBtn.interactable = true;
        facebookBtn.interactable = true;

        isStartEndAnim = false;

        GameOver.text = gameOverText;

        _lastSendedStars = lastSendedStars;
        currentStartCounter = 0;

        multiplier = gameController.GetChallengeController()._lvl.GetValue() + 1;
        prevScore = gameController.score.GetValue();
        beginScore = prevScore;

        // The multiplied score is compared against the stored best, and a tie keeps the normal
        // layout.
        if (gameController.score * multiplier <= gameController.bestScore)
        {
            isNewBestScore = false;
            scoreBlock.gameObject.SetActive(true);
            bestscoreBlock.gameObject.SetActive(true);
            newBestscoreBlock.gameObject.SetActive(false);
            multiplierValueBest.gameObject.SetActive(false);
            multiplierValue.gameObject.SetActive(true);

            score = (int)(gameController.score * multiplier);
            bestScore = (int)gameController.bestScore;

            scoreValue.text = "" + score;
            bestScoreValue.text = "BEST: " + bestScore;
        }
        else
        {
            isNewBestScore = true;
            scoreBlock.gameObject.SetActive(false);
            bestscoreBlock.gameObject.SetActive(false);
            newBestscoreBlock.gameObject.SetActive(true);
            multiplierValueBest.gameObject.SetActive(true);
            multiplierValue.gameObject.SetActive(false);

            score = (int)(gameController.score * multiplier);
            // On a new best, the best value is the new score itself.
            bestScore = score;

            newBestScoreValue.text = "" + score;
        }

        newScoreDiff = score - gameController.bestScore.GetValue();

        // The star label starts at 0 and is counted up later by RunStarCounter.
        starText.text = "" + currentStartCounter;

        multiplierValue.text = "MULTIPLIER <color=#f7ebeb>X" + multiplier+"</color>";
        multiplierValueBest.text = "MULTIPLIER <color=#f7ebeb>X" + multiplier+"</color>";
        // Limits the count-up to about maxStartCountingDuration. For example, 100 stars at 0.07
        // seconds would take 7 seconds, so the step becomes ceil(7 / 3) = 3 stars per tick.
        if (_lastSendedStars * minStartCountingStep > maxStartCountingDuration)
        {
            scoreDelta = (int)Mathf.Ceil(_lastSendedStars * minStartCountingStep / maxStartCountingDuration);
        }
        else
        {
            scoreDelta = 1;
        }

        FixStarsPos();

        FixScoreBestScore(score, bestScore);

        animator.SetTrigger("isShowUp");
    }

    public void FixScoreBestScore(int score, int bestScore)
    {
        scoreValue.text = GetComaScore(score);


        bestScoreValue.text = "BEST: <color=#f7ebeb>" + GetComaScore(bestScore)+"</color>";
        newBestScoreValue.text = "" + GetComaScore(score);
    }

    public int GetStarsCollectonLvl()
    {
        return _lastSendedStars;
    }

    string GetComaScore(int value)
    {
        // Walks the digits from the right and prepends a comma after every third one, so 1234567
        // becomes 1,234,567.
        string ch = value.ToString();
        var ret = "";          // new result
        var numdigit = 0;      // number in group
        for (var k = ch.Length - 1; k >= 0; k--)
        {
            var c = ch[k];
            ret = c + ret;           // prepend char to result
            if (++numdigit % 3 == 0)
                ret = ',' + ret;       // prepend comma every third
        }

        // A digit count that is a multiple of 3 leaves a leading comma, as in 123456 giving
        // ,123,456, and that comma is removed here.
        if (ret[0] == ',')
            ret = ret.Remove(0, 1);
        return ret;
    }
}
