/*
 * Runs the challenge popup. WaitConfirm fills it from the current challenge: colours for
 * completed, failed or regular, the caption, the slider and the skip costs. RunEndAnim then makes
 * Update count the slider up and fire reward stars once the count passes the limit. OnOkPress
 * works through stages: first spawn the reward stars, then apply the score multiplier and reshow
 * the panel. The skip paths either pay stars and fly skip stars through Invoke chains, or open
 * SkipForFreeWindow, whose rate, share, video and purchase callbacks end in ReshowAfterSkip.
 * Update also plays the slide-and-fade chosen by HideFromPos, ShowFromDown or ShowFromCenter.
 * WaitConfirm must run before RunEndAnim, because it sets limit and maxCounter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeInfo : PopUpScript
{
	/// <summary>
	/// Upper bound on the number of slider steps in the end animation. RunEndAnim raises vStep so a
	/// large counter still finishes in about this many steps.
	/// </summary>
	[SerializeField]
	private float maxSteps = 75f;
    /// <summary>
    /// Amount added to endcounter per frame once the animation starts. RunEndAnim overwrites it,
    /// for example maxCounter 150 with maxSteps 75 gives 2.
    /// </summary>
    [SerializeField]
    private float vStep = 1f;
    /// <summary>
    /// Stars represented by each flying skip star. The skip paths raise it when the cost is above
    /// 20, and it keeps that value for later skips.
    /// </summary>
    [SerializeField]
	private int skipAmount = 1;

	public LoseMenu loseMenu;

	public GameMenu gameMenu;

	/// <summary>
	/// Update tells the fade curves apart by reference comparison with fadeOutCurve, which picks
	/// the alpha formula and the end action.
	/// </summary>
	public AnimationCurve fadeInCurve;

	public AnimationCurve fadeOutCurve;

	/// <summary>
	/// Vertical distance scale; the curve value times this is added to anchoredPos.y while sliding.
	/// </summary>
	public float fadeShift;

	public CanvasGroup canvasGroup;

	public RectTransform plane;

	public GameController gameController;

	public GameObject challengeChangePlane;

	public GameObject rewardStarPlane;

	public GameObject rewardMultPlane;

	public GameObject rewardSkipPlane;

	public GameObject backBlack;

	public GameObject backGround;

	public GameObject backHead;

	public GameObject backLeft;

	public GameObject backRight;

	public GameObject backSlider;

	public Slider slider;

	public Text sliderText;

	public Text sliderOverAllText;

	public Button skipBtn;

	public Text skipCostText;

	public Text skipInRewardCostText;

	public Image skipCostImg;

	public Image skipInRewardCostImg;

	public GUIStar star;

	public GUIStar starLoseCentered;

	public GameObject rewardInGamePlane;

	public GraphicRaycaster graphicRaycaster;

	public GameObject starSpawner;

	public GameObject starSpawnerCenter;

	public Text RewardMulMiniCountText;

	public Text RewardMulCountText;

	public Text rewStarCount;

	public Color textComplitedColor;

	public Color textFailedColor;

	public Color backBlackColor;

	public Color btnGlowColor;

	public Color btnMulColor;

	public Color btnStarColor;

	public Color complitedColor;

	public Color regularColor;

	public Color failedColor;

	public Color complitedPlanesColor;

	public Color regularPlanesColor;

	public Color failedPlanesColor;

	/// <summary>
	/// Target value of the main task, from curr_limmit truncated to int. It is also the slider's
	/// maxValue.
	/// </summary>
	private float limit;

	/// <summary>
	/// While true, Update advances the slider count-up.
	/// </summary>
	private bool isAnim;

	/// <summary>
	/// Value animated from 0 towards maxCounter by RunEndAnim and Update.
	/// </summary>
	private float endcounter;

	/// <summary>
	/// Counter reached in the task, which can exceed limit. The excess is the stretch during which
	/// reward stars are shot.
	/// </summary>
	private float maxCounter;

	/// <summary>
	/// Selects the reward branch of OnOkPress; AddFinalSkipStars also sets it after a paid skip.
	/// </summary>
	private bool isComplited;

	/// <summary>
	/// Number of reward stars that have landed. AddStar uses it to blend the OK button from the
	/// multiplier look to the star look.
	/// </summary>
	private float starForMetamorf;

	/// <summary>
	/// Reward star count captured on the first OK press. A nonzero value makes the next press go to
	/// the multiplier stage.
	/// </summary>
	private int endStarsForTask;

	/// <summary>
	/// Countdown used by SpawnStar to decide which star is the last.
	/// </summary>
	private float starsForTask;

	/// <summary>
	/// Progress along the current move curve. It grows by three per second, so a transition takes
	/// about a third of a second.
	/// </summary>
	private float timeForShift;

	/// <summary>
	/// Null until the first Show or Hide call; while null, Update does no sliding or fading.
	/// </summary>
	private AnimationCurve currentMoveCurve;

	/// <summary>
	/// Base position that the curve offset is added to.
	/// </summary>
	private Vector2 anchoredPos;

	/// <summary>
	/// Set by ActivateSkipMode so that OnOkPress treats the press as a skip purchase.
	/// </summary>
	private bool isCanSkipByOkBtn;

	/// <summary>
	/// SpawnStar keeps rescheduling itself only while this is true.
	/// </summary>
	private bool isStarSpawn;

	/// <summary>
	/// Set once the multiplier stage has run, so that stage runs once per showing.
	/// </summary>
	private bool isXMulSpawn;

	/// <summary>
	/// AddStar ignores landed stars unless RunEndAnim has set this. WaitConfirm clears it.
	/// </summary>
	private bool isScoreAnim;

	/// <summary>
	/// Set by ReshowPlane on the lose screen, and read by WaitConfirm and FaceBookSkipConfirm.
	/// WaitConfirm clears it after use.
	/// </summary>
	private bool isSkipBtnAwailable;

	/// <summary>
	/// Frames counted while animating. It gives the 15-frame start delay and is the number that the
	/// star spacing is taken modulo. Only WaitConfirm resets it.
	/// </summary>
	private int frameToDelay;

	/// <summary>
	/// Stars still to be flown in the current skip. SpawnSkipStar lowers it by skipAmount per call.
	/// </summary>
	private int starsToSkip;

	/// <summary>
	/// Number of skip stars to fly, used to split the slider distance.
	/// </summary>
	private int skippingsStars;

	/// <summary>
	/// Slider increase applied by each non-final skip star.
	/// </summary>
	private float sliderSkipDelta;

	/// <summary>
	/// Set when the last reward star lands. OnOkPress then skips its final SpawnStar call.
	/// </summary>
	private bool isStarsEnd;

	/// <summary>
	/// Guards RewardConfirm so only the first callback after a video request is handled.
	/// </summary>
	private bool endRewardVideo;

    /// <summary>
    /// Resets every flag and visual and rebuilds the panel from the current challenge. UpdateGUI,
    /// DebugReRoll, DebugDeSkip, OnSkipCancelPress and the skip callbacks reuse it to refresh.
    /// </summary>
    public override void WaitConfirm(PopUpScript.WaitReturn waitReturn, string message = null, string addMess = null, Sprite backSprite = null)
    {
        base.WaitConfirm(waitReturn, message, addMess, backSprite);
        this.skipBtn.gameObject.SetActive(false);
        this.rewardInGamePlane.SetActive(true);
        this.okBtn.gameObject.SetActive(false);
        this.SetActiveBtnState(false);
        this.backBlack.SetActive(false);
        // Restores the full overlay colour, because the skip paths lower its alpha to 0.1.
        this.backBlack.GetComponent<Image>().color = this.backBlackColor;
        this.skipBtn.GetComponent<CanvasGroup>().alpha = 1f;
        this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha = 1f;
        this.okBtn.GetComponent<CanvasGroup>().alpha = 1f;
        this.okBtn.GetComponent<Button>().interactable = true;
        this.backBlack.GetComponent<Button>().interactable = false;
        // Width goes back to 550, because ReshowPlane widens the head to 585 for the "NEW
        // CHALLENGE" caption.
        this.backHead.GetComponent<RectTransform>().sizeDelta = new Vector2(550f, this.backHead.GetComponent<RectTransform>().sizeDelta.y);
        this.sliderOverAllText.gameObject.SetActive(false);
        this.isStarsEnd = false;
        this.isStarSpawn = false;
        this.isXMulSpawn = false;
        this.isScoreAnim = false;
        this.isAnim = false;
        this.isCanSkipByOkBtn = false;
        Challenge challenge = this.gameController.GetChallengeController().challenge;
        int counter = this.gameController.GetChallengeController().challenge.mainTask.counter;
        // Truncated through an int cast, so a fractional limit such as 12.7 becomes 12.
        this.limit = (int)this.gameController.GetChallengeController().challenge.mainTask.curr_limmit;
        this.maxCounter = challenge.mainTask.counter;
        // Completed is checked first, so a completed challenge never gets the failed colours.
        if (this.gameController.GetChallengeController().IsComplited())
        {
            this.backGround.GetComponent<Image>().color = this.complitedColor;
            this.backHead.GetComponent<Image>().color = this.complitedColor;
            this.backLeft.GetComponent<Image>().color = this.complitedPlanesColor;
            this.backRight.GetComponent<Image>().color = this.complitedPlanesColor;
            this.backSlider.GetComponent<Image>().color = this.complitedColor;
            this.rewardInGamePlane.GetComponent<Image>().color = this.complitedColor;
            string text = challenge.GetChallengeDescription();
            // Strips opening colour tags while "<color" is found past position 0. Each pass
            // removes from the first "<color" through the next ">", so "Get <color=x>5</color>"
            // becomes "Get 5</color>".
            while (text.LastIndexOf("<color") > 0)
            {
                int tagStart = text.IndexOf("<color");
                int tagEnd = text.IndexOf(">", tagStart);
                text = text.Remove(tagStart, tagEnd - tagStart + 1);
            }
            // Closing tags are removed in one pass after the opening tags are gone.
            text = text.Replace("</color>", string.Empty);
            this.additionalText.text = text;
            this.additionalText.color = this.textComplitedColor;
        }
        else
        {
            this.backGround.GetComponent<Image>().color = this.regularColor;
            this.backHead.GetComponent<Image>().color = this.regularColor;
            this.backLeft.GetComponent<Image>().color = this.regularPlanesColor;
            this.backRight.GetComponent<Image>().color = this.regularPlanesColor;
            this.backSlider.GetComponent<Image>().color = this.regularColor;
            this.rewardInGamePlane.GetComponent<Image>().color = this.regularColor;
            // Failed state overwrites the regular colours set just above and shows plain text in
            // the failed colour.
            if (this.gameController.GetChallengeController().isFailed)
            {
                string text = challenge.GetChallengeDescription();
                while (text.LastIndexOf("<color") > 0)
                {
                    int tagStart = text.IndexOf("<color");
                    int tagEnd = text.IndexOf(">", tagStart);
                    text = text.Remove(tagStart, tagEnd - tagStart + 1);
                }
                text = text.Replace("</color>", string.Empty);
                this.additionalText.color = this.textFailedColor;
                this.additionalText.text = text;
                this.backGround.GetComponent<Image>().color = this.failedColor;
                this.backHead.GetComponent<Image>().color = this.failedColor;
                this.backLeft.GetComponent<Image>().color = this.failedPlanesColor;
                this.backRight.GetComponent<Image>().color = this.failedPlanesColor;
                this.backSlider.GetComponent<Image>().color = this.failedColor;
                this.rewardInGamePlane.GetComponent<Image>().color = this.failedPlanesColor;
            }
            else
            {
                // Regular state keeps the description's markup and shows it in white.
                this.additionalText.color = Color.white;
                this.additionalText.text = challenge.GetChallengeDescription();
            }
        }
        // Outside GAME_DIE the flag is cleared first, so only the lose screen can use the value
        // left by ReshowPlane in the test below.
        if (this.gameController.gameState != GameController.GameState.GAME_DIE)
        {
            this.isSkipBtnAwailable = false;
        }
        // Text wider than 201 is shifted 20 units left while the skip button can be present;
        // otherwise it is centred at 0.
        if ((this.isSkipBtnAwailable || this.gameController.gameState == GameController.GameState.GAME_PLAY) && this.additionalText.preferredWidth > 201f)
        {
            this.additionalText.rectTransform.anchoredPosition = new Vector2(-20f, this.additionalText.rectTransform.anchoredPosition.y);
        }
        else
        {
            this.additionalText.rectTransform.anchoredPosition = new Vector2(0f, this.additionalText.rectTransform.anchoredPosition.y);
        }
        this.isSkipBtnAwailable = false;
        // Removes stars left over from a previous showing before new ones can spawn.
        this.DeleteStars();
        this.endcounter = 0f;
        this.starForMetamorf = 0f;
        this.endStarsForTask = 0;
        this.frameToDelay = 0;
        // Level index is zero-based, so it is shown plus one.
        this.captionText.text = "CHALLENGE " + (this.gameController.GetChallengeController()._lvl.GetValue() + 1);
        this.RewardMulMiniCountText.text = "X" + this.gameController.GetChallengeController().nextLvlReward;
        this.RewardMulCountText.text = "X" + this.gameController.GetChallengeController().nextLvlReward;
        // Slider first shows the current progress. RunEndAnim later restarts it from zero.
        this.sliderText.text = string.Empty + counter;
        this.slider.maxValue = this.limit;
        this.slider.value = challenge.mainTask.counter;
        this.isComplited = this.gameController.GetChallengeController().IsComplited();
        this.skipCostText.text = string.Empty + this.gameController.GetChallengeController().skipLvlCost;
        this.skipInRewardCostText.text = string.Empty + this.gameController.GetChallengeController().skipLvlCost;
        // Runs after the cost texts are set, because its layout depends on their preferredWidth.
        this.CenteredMenuInfo();
    }

    /// <summary>
    /// Turns the OK button into a pay-to-skip button. It shows only the skip plane and lets
    /// OnOkPress take the skip branch.
    /// </summary>
    public void ActivateSkipMode()
	{
		this.rewardSkipPlane.SetActive(true);
		this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha = 1f;
		this.rewardMultPlane.SetActive(false);
		this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 0f;
		this.rewardStarPlane.SetActive(false);
		this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 0f;
		this.okBtn.gameObject.SetActive(true);
		this.okBtn.GetComponent<Image>().color = this.regularColor;
		this.rewardInGamePlane.SetActive(false);
		this.isCanSkipByOkBtn = true;
	}

	/// <summary>
	/// Starts the count-up that Update drives. For maxCounter 30, vStep is 1 and takes 30 steps;
	/// for 300, vStep is 4 and takes 75 steps.
	/// </summary>
	public void RunEndAnim()
	{
		this.slider.value = 0f;
		this.slider.maxValue = this.limit;
		if (this.maxCounter > this.maxSteps)
		{
			this.vStep = this.maxCounter / this.maxSteps;
		}
		else
		{
			this.vStep = 1f;
		}
		this.isAnim = true;
		this.isScoreAnim = true;
		this.endcounter = 0f;
	}

	/// <summary>
	/// Shoots one reward star under starSpawner with AddStar as its landing callback, but only
	/// while the game controller still has reward stars to give.
	/// </summary>
	public void tryShootStar(bool isLastStar)
	{
		if (this.gameController.addStarsForChallenge > 0)
		{
			this.gameController.starBlowSound2.Play();
            GUIStar star = Instantiate(this.star);
            star.transform.SetParent(this.starSpawner.transform);
            star.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            star.Shoot(new Vector3(80f, -320f, 0f), new Vector3(UnityEngine.Random.Range(-70f, 20f), -380f, 0f), AddStar, isLastStar, 1f);
		}
	}

	/// <summary>
	/// Clears stars under both spawners; Unity's Destroy removes them at the end of the frame.
	/// </summary>
	public void DeleteStars()
	{
        foreach (Transform child in this.starSpawner.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in this.starSpawnerCenter.transform)
        {
            Destroy(child.gameObject);
        }
    }

	/// <summary>
	/// Component-wise blend. Mathf.Lerp clamps v to 0..1, so the result stays between the two
	/// colours.
	/// </summary>
	private Color LerpColor(Color color1, Color color2, float v)
	{
		return new Color
		{
			r = Mathf.Lerp(color1.r, color2.r, v),
			g = Mathf.Lerp(color1.g, color2.g, v),
			b = Mathf.Lerp(color1.b, color2.b, v),
			a = Mathf.Lerp(color1.a, color2.a, v)
		};
	}

	/// <summary>
	/// Landing callback for reward stars. Up to the threshold the multiplier plane fades out and
	/// the button blends towards glow; past it the star plane fades in and the button blends to the
	/// star colour. For maxSteps 75, maxCounter 130 and limit 100, the threshold is min(37.5, 15) =
	/// 15.
	/// </summary>
	public void AddStar(bool isLastStar)
	{
		if (!this.isScoreAnim)
		{
			return;
		}
		this.starForMetamorf++;
		this.gameController.GetStarBlowAudio().Play();
		float threshold = Mathf.Min(this.maxSteps / 2f, (this.maxCounter - this.limit) / 2f);
		// If the counter does not exceed the limit, threshold is zero or negative, so the first branch
		// never runs and the float equality in the next test rarely holds; the last branch then
		// divides by threshold.
		if (this.starForMetamorf < threshold)
		{
			this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, this.starForMetamorf / threshold);
			Color color = this.LerpColor(this.btnMulColor, this.btnGlowColor, this.starForMetamorf / threshold);
			this.okBtn.GetComponent<Image>().color = color;
		}
		else if (this.starForMetamorf == threshold)
		{
			this.SetActiveBtnState(true);
			this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 0f;
			this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha = 0f;
			this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 0f;
		}
		else
		{
			this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, (this.starForMetamorf - threshold) / threshold);
			Color color2 = this.LerpColor(this.btnGlowColor, this.btnStarColor, (this.starForMetamorf - threshold) / threshold);
			this.okBtn.GetComponent<Image>().color = color2;
			this.rewStarCount.text = string.Empty + (int)this.gameController.addStarsForChallenge;
		}
		// The last star snaps to the full star state, whatever the blend has reached.
		if (isLastStar && this.gameController.addStarsForChallenge > 0)
		{
			this.SetActiveBtnState(true);
			this.rewStarCount.text = string.Empty + (int)this.gameController.addStarsForChallenge;
		}
	}

	/// <summary>
	/// Skip plane is always hidden. The flag picks which of the star or multiplier planes is
	/// visible and sets the matching button colour.
	/// </summary>
	public void SetActiveBtnState(bool isStarState)
	{
		this.rewardSkipPlane.SetActive(false);
		this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha = 0f;
		if (isStarState)
		{
			this.rewardMultPlane.SetActive(false);
			this.rewardStarPlane.SetActive(true);
			this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 0f;
			this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 1f;
			this.okBtn.GetComponent<Image>().color = this.btnStarColor;
		}
		else
		{
			this.rewardMultPlane.SetActive(true);
			this.rewardStarPlane.SetActive(false);
			this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 1f;
			this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 0f;
			this.okBtn.GetComponent<Image>().color = this.btnMulColor;
		}
	}

	/// <summary>
	/// Two independent jobs each frame: the score count-up while isAnim, and the slide-and-fade
	/// once a move curve is set.
	/// </summary>
	private void Update()
	{
		if (this.isAnim)
		{
			// Nothing advances until more than 15 frames have been counted.
			if (++this.frameToDelay > 15)
			{
				this.endcounter += this.vStep;
				this.slider.value = this.endcounter;
				// Stars are shot only while the count is past the slider maximum but below
				// maxCounter.
				if (this.endcounter >= this.slider.maxValue && this.endcounter < this.maxCounter)
				{
					// Frames between stars: the overflow steps divided by the reward stars,
					// truncated, with a minimum of 1. For an overflow of 50, vStep 2 and 5 stars:
					// 25/5 = 5, so a star every fifth frame.
					float starSpacing = (this.maxCounter - this.limit) / this.vStep;
					starSpacing = (int)(starSpacing / this.gameController.addStarsForChallenge.GetValue());
					if (starSpacing < 1f)
					{
						starSpacing = 1f;
					}
					if (this.frameToDelay % starSpacing == 0f)
					{
						this.tryShootStar(false);
					}
				}
				else if (this.endcounter >= this.maxCounter)
				{
					// Clamps the final slider value and ends the animation with the star marked as
					// last.
					this.slider.value = Mathf.Min(this.maxCounter, this.slider.maxValue);
					this.isAnim = false;
					this.tryShootStar(true);
				}
			}
			// Main label stops at limit, and the excess is shown separately. With limit 100 and
			// count 137 it shows "100" and "+37".
			if ((int)this.endcounter <= (int)this.limit)
			{
				this.sliderText.text = string.Empty + (int)this.endcounter;
			}
			else
			{
				this.sliderOverAllText.gameObject.SetActive(true);
				this.sliderText.text = string.Empty + (int)this.limit;
				this.sliderOverAllText.text = "+" + ((int)this.endcounter - (int)this.limit);
				// Places the overflow label 3 units beyond half the main label's preferred width
				// from its anchored x.
				float x = this.sliderText.rectTransform.anchoredPosition.x + this.sliderText.preferredWidth / 2f + 3f;
				float y = this.sliderOverAllText.rectTransform.anchoredPosition.y;
				this.sliderOverAllText.rectTransform.anchoredPosition = new Vector2(x, y);
			}
		}
		if (this.currentMoveCurve != null)
		{
			// During play the panel is switched off at once, not faded.
			if (this.gameController.gameState == GameController.GameState.GAME_PLAY)
			{
				base.gameObject.SetActive(false);
			}
			if (this.timeForShift <= 1f)
			{
				this.timeForShift += Time.deltaTime * 3f;
				float shift = this.fadeShift * this.currentMoveCurve.Evaluate(this.timeForShift);
				this.plane.anchoredPosition = new Vector2(0f, this.anchoredPos.y + shift);
				if (this.currentMoveCurve == this.fadeOutCurve)
				{
					// Fade-out reaches zero alpha halfway through the curve; fade-in reaches full
					// alpha at a quarter.
					this.canvasGroup.alpha = 1f - this.timeForShift * 2f;
				}
				else
				{
					this.canvasGroup.alpha = this.timeForShift * 4f;
				}
			}
			else if (this.currentMoveCurve == this.fadeOutCurve)
			{
				base.gameObject.SetActive(false);
				this.canvasGroup.alpha = 0f;
			}
			else
			{
				this.graphicRaycaster.enabled = true;
				this.canvasGroup.alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Calls the base popup's OK handling directly, bypassing this class's staged OnOkPress.
	/// </summary>
	private void BtnContinuePress()
	{
		base.OnOkPress();
		this.guiController.ClickSource0.Play();
	}

	/// <summary>
	/// Centres the cost text and its icon as a pair around x = 0. With width 40 and icon width 20,
	/// the text goes to -13 and the icon to -25. The icon is positioned through localPosition, not
	/// anchoredPosition.
	/// </summary>
	public void CenteredMenuInfo()
	{
		float preferredWidth = this.skipCostText.preferredWidth;
		Vector3 pos = this.skipCostText.rectTransform.anchoredPosition;
		pos.x = -preferredWidth / 2f + this.skipCostImg.rectTransform.sizeDelta.x / 2f + 1f - 4f;
		this.skipCostText.rectTransform.anchoredPosition = pos;
		pos.x = -preferredWidth / 2f - 1f - 4f;
		this.skipCostImg.rectTransform.localPosition = pos;
		// Reward variant adds 14 to the width, so a width of 40 gives 54, the text at -15 and the
		// icon at -27.
		preferredWidth = this.skipInRewardCostText.preferredWidth + 10f + 4f;
		pos = this.skipInRewardCostText.rectTransform.anchoredPosition;
		pos.x = -preferredWidth / 2f + 10f + 2f;
		this.skipInRewardCostText.rectTransform.anchoredPosition = pos;
		pos.x = -preferredWidth / 2f;
		this.skipInRewardCostImg.rectTransform.anchoredPosition = pos;
	}

	/// <summary>
	/// In pay mode, charges the reroll cost or does nothing if stars are short. Then it rebuilds
	/// the challenge at a random level between lvl minus 3 (minus 5 from level 100) and lvl
	/// inclusive, floored at 0. For lvl 2, Random.Range(0, 3) yields 0 to 2.
	/// </summary>
	public void DebugReRoll()
	{
		bool canReroll = !this.gameController.GetChallengeController().payForChallenge;
		if (this.gameController.GetChallengeController().payForChallenge)
		{
			if (this.gameController.totalStars >= this.gameController.GetChallengeController().rerolLvlCost)
			{
				canReroll = true;
				this.gameController.totalStars -= this.gameController.GetChallengeController().rerolLvlCost;
                this.guiController.SetTotalStars(this.gameController.totalStars.GetValue());
			}
			else
			{
				canReroll = false;
			}
		}
		if (canReroll)
		{
			int lvl = this.gameController.GetChallengeController()._lvl.GetValue();
			int minLvl = lvl - ((lvl < 100) ? 3 : 5);
			if (minLvl < 0)
			{
				minLvl = 0;
			}
			lvl = UnityEngine.Random.Range(minLvl, lvl + 1);
			this.gameController.GetChallengeController().ReMakeLvlChallenge(lvl);
			// Refreshes the panel and shows the skip button again, which WaitConfirm hides.
			this.WaitConfirm(null, null, null, null);
			this.skipBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Landing callback for skip stars. Each non-final star eases the colours, alphas and slider
	/// 15% of the way towards the completed look. The last star snaps everything to completed and
	/// sets isComplited.
	/// </summary>
	public void AddFinalSkipStars(bool isLastStar)
	{
		this.gameController.starBlowSound2.Play();
		if (isLastStar)
		{
            this.guiController.SetTotalStars(this.gameController.totalStars.GetValue());
			this.slider.value = this.limit;
			this.sliderText.text = string.Empty + (int)this.limit;
			this.backGround.GetComponent<Image>().color = this.complitedColor;
			this.backHead.GetComponent<Image>().color = this.complitedColor;
			this.backLeft.GetComponent<Image>().color = this.complitedPlanesColor;
			this.backRight.GetComponent<Image>().color = this.complitedPlanesColor;
			this.backSlider.GetComponent<Image>().color = this.complitedColor;
			this.skipBtn.GetComponent<CanvasGroup>().alpha = 0f;
			this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha = 0f;
			this.okBtn.GetComponent<CanvasGroup>().alpha = 1f;
			this.isComplited = true;
			this.backBlack.SetActive(true);
			this.backBlack.GetComponent<Image>().color = this.backBlackColor;
			// On the lose screen the OK button takes the multiplier look, and the overlay becomes
			// clickable.
			if (this.gameController.gameState == GameController.GameState.GAME_DIE)
			{
				this.backBlack.GetComponent<Button>().interactable = true;
				this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 1f;
				this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha = 0f;
				this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 0f;
				this.okBtn.GetComponent<Image>().color = this.btnMulColor;
				this.okBtn.GetComponent<Button>().interactable = true;
			}
		}
		else
		{
			this.slider.value = this.slider.value + this.sliderSkipDelta;
			if (this.slider.value > this.slider.maxValue)
			{
				this.slider.value = this.slider.maxValue;
			}
			this.sliderText.text = string.Empty + (int)this.slider.value;
			// Each call closes 15% of the remaining colour gap, so after 20 stars about 0.85^20 ≈
			// 4% remains before the final snap.
			this.backGround.GetComponent<Image>().color = this.LerpColor(this.backGround.GetComponent<Image>().color, this.complitedColor, 0.15f);
			this.backHead.GetComponent<Image>().color = this.LerpColor(this.backHead.GetComponent<Image>().color, this.complitedColor, 0.15f);
			this.backLeft.GetComponent<Image>().color = this.LerpColor(this.backLeft.GetComponent<Image>().color, this.complitedPlanesColor, 0.15f);
			this.backRight.GetComponent<Image>().color = this.LerpColor(this.backRight.GetComponent<Image>().color, this.complitedPlanesColor, 0.15f);
			this.backSlider.GetComponent<Image>().color = this.LerpColor(this.backSlider.GetComponent<Image>().color, this.complitedColor, 0.15f);
			float alpha = this.skipBtn.GetComponent<CanvasGroup>().alpha;
			this.skipBtn.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alpha, 0f, 0.15f);
			alpha = this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha;
			this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alpha, 0f, 0.15f);
			alpha = this.okBtn.GetComponent<CanvasGroup>().alpha;
			this.okBtn.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alpha, 1f, 0.15f);
			if (this.gameController.gameState == GameController.GameState.GAME_DIE)
			{
				alpha = this.rewardMultPlane.GetComponent<CanvasGroup>().alpha;
				this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alpha, 1f, 0.15f);
				alpha = this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha;
				this.rewardSkipPlane.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alpha, 0f, 0.15f);
				this.rewardStarPlane.GetComponent<CanvasGroup>().alpha = 0f;
				this.okBtn.GetComponent<Image>().color = this.LerpColor(this.okBtn.GetComponent<Image>().color, this.btnMulColor, 0.15f);
			}
		}
	}

	/// <summary>
	/// Creates a skip star only in the menu or the lose screen, each with its own prefab, parent
	/// and end points. In other states only the sound plays, and AddFinalSkipStars is not reached
	/// from here.
	/// </summary>
	public void tryAddSkipStars(bool isLastStar)
	{
		if (this.gameController.gameState == GameController.GameState.GAME_MENU)
		{
            GUIStar star = Instantiate(this.star);
            star.transform.SetParent(this.starSpawner.transform);
            star.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            star.Shoot(this.gameMenu.upTotalImg.GetComponent<RectTransform>().anchoredPosition, new Vector3(UnityEngine.Random.Range(-75f, 75f), -460f, 0f), AddFinalSkipStars, isLastStar, 0.15f);
        }
		else if (this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
            GUIStar star = Instantiate(this.starLoseCentered);
            star.transform.SetParent(this.starSpawnerCenter.transform);
            star.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            star.Shoot(this.loseMenu.starImgTrans.GetComponent<RectTransform>().anchoredPosition, new Vector3(UnityEngine.Random.Range(-75f, 75f), -15f, 0f), AddFinalSkipStars, isLastStar, 0.15f);
        }
		this.gameController.GetStarBlowAudio().Play();
	}

	/// <summary>
	/// Self-rescheduling every 0.05 s while stars remain. For a cost of 45 with skipAmount 2, calls
	/// 1–22 are non-final, and the 23rd leaves -1 and becomes the last, with batch 1.
	/// </summary>
	private void SpawnSkipStar()
	{
		int batch = this.skipAmount;
		this.starsToSkip -= this.skipAmount;
		if (this.starsToSkip > 0)
		{
			this.tryAddSkipStars(false);
			base.Invoke("SpawnSkipStar", 0.05f);
		}
		else
		{
			// The final batch is skipAmount plus the negative remainder, which is exactly what was
			// left.
			batch = this.skipAmount + this.starsToSkip;
			this.starsToSkip = 0;
			this.tryAddSkipStars(true);
		}
		if (this.gameController.gameState == GameController.GameState.GAME_MENU)
		{
            // In the menu the total display shows the stars still in flight added back, so it
            // counts down as the stars land.
            this.guiController.SetTotalStars(this.gameController.totalStars.GetValue() + this.starsToSkip);
		}
		else if (this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
			// On the lose screen the shown star count drops by each batch as it flies.
			this.loseMenu.AddToLastSendetStars(-batch);
		}
	}

	/// <summary>
	/// Skip button handler. In pay mode it checks the stars available for the current screen,
	/// charges the skip cost and flies it off as skip stars. Otherwise it opens SkipForFreeWindow.
	/// </summary>
	public void DebugSkip()
	{
		bool canSkip = !this.gameController.GetChallengeController().payForChallenge;
		if (this.gameController.GetChallengeController().payForChallenge)
		{
			this.starsToSkip = this.gameController.GetChallengeController().skipLvlCost;
			int availableStars = (this.gameController.gameState != GameController.GameState.GAME_DIE) ? this.gameController.totalStars.GetValue() : this.loseMenu.GetStarsCollectonLvl();
			if (availableStars >= this.gameController.GetChallengeController().skipLvlCost)
			{
				canSkip = true;
				this.gameController.SkipChallengePress();
				this.gameController.totalStars -= this.gameController.GetChallengeController().skipLvlCost;
                this.guiController.SetTotalStars(this.gameController.totalStars.GetValue());
			}
			else
			{
				canSkip = false;
			}
		}
		if (canSkip)
		{
			// Slider distance is read from the current challenge before NextLvlChallenge is
			// called.
			int distanceLeft = (int)(this.limit - this.gameController.GetChallengeController().challenge.mainTask.counter);
			this.gameController.GetChallengeController().NextLvlChallenge();
			this.skipBtn.interactable = false;
			// Keeps the flight to about 20 stars. A cost of 100 gives skipAmount 5 and 20 stars,
			// and a distance of 60 then moves the slider 3 per star.
			if (this.starsToSkip > 20)
			{
				this.skipAmount = (int)(this.starsToSkip / 20f);
			}
			this.skippingsStars = this.starsToSkip / this.skipAmount;
			this.sliderSkipDelta = (float)distanceLeft / (float)this.skippingsStars;
			this.skipBtn.GetComponent<CanvasGroup>().alpha = 1f;
			this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha = 1f;
			this.okBtn.GetComponent<CanvasGroup>().alpha = 0f;
			this.okBtn.gameObject.SetActive(true);
			// Overlay shown at 0.1 alpha while the skip stars fly.
			this.backBlack.SetActive(true);
			Color color = this.backBlack.GetComponent<Image>().color;
			color.a = 0.1f;
			this.backBlack.GetComponent<Image>().color = color;
			base.Invoke("SpawnSkipStar", 0.05f);
		}
		else
		{
			// When stars are short, the lose screen hides this panel before the free-skip window
			// opens.
			if (this.gameController.gameState == GameController.GameState.GAME_DIE)
			{
				this.HideFromPos();
			}
			this.guiController.SkipForFreeWindow.WaitConfirm(OnSkipCloseInEndGame, OnSkipForFreePress, true);
		}
		this.guiController.ClickSource0.Play();
	}

	public void OnSkipCloseInEndGame(bool isSuccsed)
	{
		if (!isSuccsed && this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
		}
	}

	/// <summary>
	/// Steps back one challenge level and refreshes, showing the skip button again.
	/// </summary>
	public void DebugDeSkip()
	{
		this.gameController.GetChallengeController().PrevLvlChallenge();
		this.WaitConfirm(null, null, null, null);
		this.skipBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reads the toggle under the main menu's option button, not the passed one. The change plane
	/// is shown only when challenges are not paid for.
	/// </summary>
	public void DebugIsPayFor(Toggle toggle)
	{
		Toggle payToggle = guiController.GetMainMenuScript().OptionBtn.GetComponentInChildren<Toggle>();
		this.gameController.GetChallengeController().payForChallenge = payToggle.isOn;
		this.challengeChangePlane.SetActive(!payToggle.isOn);
	}

	public void UpdateGUI()
	{
		this.WaitConfirm(null, null, null, null);
	}

	/// <summary>
	/// Empty override, so the base popup's cancel handling does not run for this window.
	/// </summary>
	public override void OnCancelPress()
	{
	}

	/// <summary>
	/// Shoots one reward star with the centred prefab, landing in AddFinalStars, while reward stars
	/// remain.
	/// </summary>
	public void tryAddStars(bool isLastStar)
	{
		if (this.gameController.addStarsForChallenge > 0)
		{
            GUIStar star = Instantiate(this.starLoseCentered);
            star.transform.SetParent(this.starSpawnerCenter.transform);
            star.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            star.Shoot(new Vector3(UnityEngine.Random.Range(-70f, 70f), -65f, 0f), this.loseMenu.starImgTrans.anchoredPosition, AddFinalStars, isLastStar, 0.15f);
            this.gameController.starBlowSound2.Play();
        }
	}

	/// <summary>
	/// Non-final stars add one each to the lose menu. The last one hands over the whole captured
	/// reward through SetStarsWithShift.
	/// </summary>
	public void AddFinalStars(bool isLastStar)
	{
		if (isLastStar)
		{
			this.isStarsEnd = true;
			this.loseMenu.SetStarsWithShift(this.endStarsForTask);
		}
		else
		{
			this.loseMenu.AddStarWithNoInvoke();
		}
	}

	/// <summary>
	/// Decrements before the test. A reward of 5 makes calls 1–4 non-final and the 5th the last.
	/// Clearing isStarSpawn makes the next call final at once.
	/// </summary>
	private void SpawnStar()
	{
		if ((this.starsForTask -= 1f) > 0f && this.isStarSpawn)
		{
			this.tryAddStars(false);
			base.Invoke("SpawnStar", 0.05f);
		}
		else
		{
			this.starsForTask = 1f;
			this.tryAddStars(true);
			this.starsForTask = 0f;
			this.SetActiveBtnState(false);
		}
	}

	/// <summary>
	/// Completed state works in stages. The first press spawns reward stars, and a later press
	/// applies the multiplier and reshows. In skip mode the press tries to buy the skip with the
	/// lose screen's stars.
	/// </summary>
	public override void OnOkPress()
	{
		if (this.isComplited)
		{
			// First press only: endStarsForTask is still 0 until the reward is captured here.
			if (this.gameController.addStarsForChallenge > 0 && this.endStarsForTask == 0)
			{
				this.isStarSpawn = true;
				this.endStarsForTask = this.gameController.addStarsForChallenge.GetValue();
				this.starsForTask = this.endStarsForTask;
				base.Invoke("SpawnStar", 0.05f);
			}
			else if (!this.isXMulSpawn)
			{
				// Best score becomes the lose menu's beginScore times the level number, and is
				// persisted.
				this.gameController.SetBestScore(this.loseMenu.beginScore * (this.gameController.GetChallengeController()._lvl.GetValue() + 1));
				SPlayerPrefs.SetInt("bestScore", this.gameController.bestScore.GetValue());
				this.SetActiveBtnState(false);
				this.isStarSpawn = false;
				this.isXMulSpawn = true;
				// If the last reward star has not landed, calling SpawnStar with isStarSpawn now
				// false takes its final branch at once.
				if (!this.isStarsEnd)
				{
					this.SpawnStar();
				}
				this.HideFromPos();
				// The panel slides out now and ReshowPlane runs one second later, while the
				// multiplier flies.
				base.Invoke("ReshowPlane", 1f);
				this.TryShootX();
			}
			this.guiController.ClickSource0.Play();
		}
		else if (this.isCanSkipByOkBtn)
		{
			if (this.loseMenu.GetStarsCollectonLvl() >= this.gameController.GetChallengeController().skipLvlCost)
			{
				// Same payment and star-flight setup as DebugSkip, but with the lose screen's star
				// count as the check.
				this.starsToSkip = this.gameController.GetChallengeController().skipLvlCost;
				int distanceLeft = (int)(this.limit - this.gameController.GetChallengeController().challenge.mainTask.counter);
				this.gameController.SkipChallengePress();
				this.gameController.totalStars -= this.gameController.GetChallengeController().skipLvlCost;
                guiController.SetTotalStars(this.gameController.totalStars.GetValue());
				this.gameController.GetChallengeController().NextLvlChallenge();
				this.okBtn.GetComponent<Button>().interactable = false;
				if (this.starsToSkip > 20)
				{
					this.skipAmount = (int)(this.starsToSkip / 20f);
				}
				this.skippingsStars = this.starsToSkip / this.skipAmount;
				this.sliderSkipDelta = (float)distanceLeft / (float)this.skippingsStars;
				this.rewardInGamePlane.GetComponent<CanvasGroup>().alpha = 1f;
				this.rewardStarPlane.SetActive(false);
				this.rewardMultPlane.SetActive(true);
				this.rewardMultPlane.GetComponent<CanvasGroup>().alpha = 0f;
				this.backBlack.SetActive(true);
				Color color = this.backBlack.GetComponent<Image>().color;
				color.a = 0.1f;
				this.backBlack.GetComponent<Image>().color = color;
				base.Invoke("SpawnSkipStar", 0.05f);
			}
			else
			{
				this.HideFromPos();
				// Not enough stars: this panel hides and the free-skip window opens with
				// OnSkipCancelPress as its close callback.
				this.guiController.SkipForFreeWindow.WaitConfirm(OnSkipCancelPress, OnSkipForFreePress, true);
			}
			this.guiController.ClickSource0.Play();
		}
	}

	/// <summary>
	/// If the free-skip window closes without a choice, the panel is rebuilt centred in skip mode.
	/// </summary>
	public void OnSkipCancelPress(bool isOkPress)
	{
		if (!isOkPress)
		{
			this.WaitConfirm(null, null, null, null);
			this.ShowFromCenter();
			this.backBlack.SetActive(true);
			this.backBlack.GetComponent<Button>().interactable = true;
			this.rewardInGamePlane.SetActive(false);
			this.okBtn.gameObject.SetActive(true);
			this.ActivateSkipMode();
			this.gameController.GetCurrLvlScript().GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;
		}
	}

	/// <summary>
	/// Type 0 buys the skip after a one-second hide once the level is above 20 or the game is
	/// rated, and otherwise asks for a rating. Type 1 shares, and type 2 plays a reward video; both
	/// run only when the game controller accepts the type.
	/// </summary>
	public void OnSkipForFreePress(int type)
	{
		switch (type)
		{
		case 0:
			if (this.gameController.GetChallengeController()._lvl.GetValue() > 20 || this.gameController.IsGameRated)
			{
				this.HideFromPos();
				this.guiController.EventSystemSetActive(false);
				// Input is disabled during the delay and turned back on by the purchase callback.
				base.Invoke("SkipChallangeForMoney", 1f);
			}
			else if (this.gameController.OnSkipForFreePress(type))
			{
				this.gameController.TryToRateTheGame(true);
				this.HideFromPos();
				this.guiController.EventSystemSetActive(false);
				base.Invoke("RateSkipConfirm", 1f);
			}
			break;
		case 1:
			if (this.gameController.OnSkipForFreePress(type))
			{
				base.gameObject.SetActive(false);
				this.guiController.EventSystemSetActive(false);
				this.guiController.FaceBookShare();
				this.FaceBookSkipConfirm(true);
			}
			break;
		case 2:
			if (this.gameController.OnSkipForFreePress(type))
			{
				// Cleared so RewardConfirm handles the coming callback.
				endRewardVideo = false;
                Singleton<CommercialController>.Instance.ShowRewardVideo(this.RewardConfirm);
			}
			break;
		}
	}

	private void SkipChallangeForMoney()
	{
        Singleton<InApp>.Instance.PurchaceConsumable(InApp.PURCHASE_SKIP_ID, this.SkipFormoneyCallBack, false);
	}

	/// <summary>
	/// Handles only the first callback per video. Success completes the skip; otherwise the popup
	/// returns centred on the lose screen, or the challenge changer is shown elsewhere.
	/// </summary>
	public void RewardConfirm(bool isComplited)
	{
		if (this.endRewardVideo)
		{
			return;
		}
		this.endRewardVideo = true;
		if (isComplited)
		{
			this.ReshowAfterSkip();
			this.guiController.SkipForFreeWindow.OnUpdateRewardDelay();
		}
		else if (this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
			this.gameController.GetGUIController().ChallengeInfoWindow.WaitConfirm(null, null, null, null);
			this.gameController.GetGUIController().ChallengeInfoWindow.ShowFromCenter();
			this.gameController.GetGUIController().ChallengeInfoWindow.backBlack.SetActive(true);
			this.gameController.GetGUIController().ChallengeInfoWindow.backBlack.GetComponent<Button>().interactable = true;
		}
		else
		{
			this.gameController.GetGUIController().ShowChallenge(false);
			this.gameController.GetGUIController().SetChallengeChanger(true);
		}
		this.guiController.EventSystemSetActive(true);
	}

	/// <summary>
	/// Purchase result: success completes the skip, and failure shows a "PURCHASE FAILED" popup.
	/// Input is re-enabled either way.
	/// </summary>
	public void SkipFormoneyCallBack(string id, bool didSuccsed)
	{
		if (didSuccsed)
		{
			this.ReshowAfterSkip();
		}
		else
		{
			this.gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE FAILED", null, null);
		}
		this.guiController.EventSystemSetActive(true);
	}

	public void RateSkipConfirm()
	{
		this.ReshowAfterSkip();
		this.guiController.EventSystemSetActive(true);
	}

	/// <summary>
	/// On success, records the shared level and persists it. On failure, restores the panel only
	/// when isSkipBtnAwailable is false.
	/// </summary>
	public void FaceBookSkipConfirm(bool isSucceed)
	{
		if (isSucceed)
		{
			this.ReshowAfterSkip();
			this.gameController.lastFaceBookChallenge = this.gameController.GetChallengeController()._lvl.GetValue();
			SPlayerPrefs.SetInt("lastFaceBookChallenge", this.gameController.lastFaceBookChallenge);
		}
		else if (!this.isSkipBtnAwailable)
		{
			if (this.gameController.gameState == GameController.GameState.GAME_DIE)
			{
				this.gameController.GetGUIController().ChallengeInfoWindow.WaitConfirm(null, null, null, null);
				this.gameController.GetGUIController().ChallengeInfoWindow.ShowFromCenter();
				this.gameController.GetGUIController().ChallengeInfoWindow.backBlack.SetActive(true);
				this.gameController.GetGUIController().ChallengeInfoWindow.backBlack.GetComponent<Button>().interactable = true;
				this.ActivateSkipMode();
			}
			else
			{
				this.gameController.GetGUIController().ShowChallenge(false);
				this.gameController.GetGUIController().SetChallengeChanger(true);
			}
		}
		this.guiController.EventSystemSetActive(true);
	}

	/// <summary>
	/// Marks the challenge complete at its limit, then refreshes and shows the panel.
	/// NextLvlChallenge runs only after WaitConfirm has read the completed challenge.
	/// </summary>
	private void ReshowAfterSkip()
	{
		this.gameController.GetChallengeController().challenge.mainTask.counter = (int)this.gameController.GetChallengeController().challenge.mainTask.curr_limmit;
		this.gameController.GetChallengeController().challenge.isComplited = true;
		this.gameController.GetGUIController().ChallengeInfoWindow.WaitConfirm(null, null, null, null);
		if (this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
			this.gameController.GetGUIController().ChallengeInfoWindow.ShowFromCenter();
		}
		else
		{
			this.gameController.GetGUIController().ChallengeInfoWindow.ShowFromDown();
		}
		this.gameController.GetGUIController().ChallengeInfoWindow.backBlack.SetActive(true);
		this.gameController.GetGUIController().ChallengeInfoWindow.rewardInGamePlane.SetActive(false);
		this.gameController.GetGUIController().ChallengeInfoWindow.okBtn.gameObject.SetActive(true);
		this.gameController.GetChallengeController().NextLvlChallenge();
		this.gameController.GetCurrLvlScript().GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;
	}

	/// <summary>
	/// Reuses the lose menu's xMode object as a flying label showing nextLvlReward minus 1, kept
	/// alive after landing.
	/// </summary>
	public void TryShootX()
	{
		this.gameController.starBlowSound2.Play();
		GUIStar xMode = this.loseMenu.xMode;
		xMode.gameObject.SetActive(true);
		xMode.transform.localScale = new Vector3(1f, 1f, 1f);
		xMode.Shoot(new Vector3(0f, -30f, 0f), new Vector3(65f, -91.3f, 0f), AddX, true, 1f);
		xMode.GetComponent<Text>().text = "X" + (this.gameController.GetChallengeController().nextLvlReward - 1);
		xMode.rndRotate.Set(0f, 0f, 0f);
		xMode.destroyAtEnd = false;
	}

	/// <summary>
	/// On the lose screen, the landing of the multiplier adds 1 to the score.
	/// </summary>
	public void AddX(bool isLast)
	{
		if (this.gameController.gameState == GameController.GameState.GAME_DIE)
		{
			this.loseMenu.IncreaseScore(1);
		}
	}

	/// <summary>
	/// Slides the panel out and re-enables the level's cooling, which the skip paths froze.
	/// </summary>
	public void HideTask()
	{
		this.HideFromPos();
		this.gameController.GetCurrLvlScript().GetComponent<CoalDeadAnimation>().isCoolingFrozen = false;
	}

	/// <summary>
	/// Invoked one second after the multiplier stage. On the lose screen it hands the reward to the
	/// lose menu, zeroes it, and reshows centred as "NEW CHALLENGE" with a wider head. Elsewhere it
	/// shows the challenge changer and hides the overlay.
	/// </summary>
	public void ReshowPlane()
	{
		if (this.gameController.gameState != GameController.GameState.GAME_PLAY)
		{
			if (this.gameController.gameState == GameController.GameState.GAME_DIE)
			{
				this.loseMenu.SetStarsWithShift(this.gameController.addStarsForChallenge.GetValue());
				this.loseMenu._lastSendedStars += this.gameController.addStarsForChallenge.GetValue();
				this.gameController.addStarsForChallenge = 0;
				this.isSkipBtnAwailable = true;
				this.guiController.ShowChallenge(false);
				this.ShowFromCenter();
				this.guiController.SetChallengeChanger(true);
				this.backBlack.SetActive(true);
				this.backBlack.GetComponent<Button>().interactable = true;
				this.captionText.text = "NEW CHALLENGE";
				this.backHead.GetComponent<RectTransform>().sizeDelta = new Vector2(585f, this.backHead.GetComponent<RectTransform>().sizeDelta.y);
				this.isSkipBtnAwailable = true;
			}
			else
			{
				this.guiController.ShowChallenge(false);
				this.guiController.SetChallengeChanger(true);
				this.backBlack.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Counts as hidden while inactive or while fading out, even before the fade finishes.
	/// </summary>
	public bool IsHide()
	{
		return !base.gameObject.activeInHierarchy || this.currentMoveCurve == this.fadeOutCurve;
	}

	/// <summary>
	/// Ignored if already fading out. Otherwise it starts the fade from the current position, with
	/// raycasts off so the panel cannot be clicked while leaving.
	/// </summary>
	public void HideFromPos()
	{
		if (this.currentMoveCurve != this.fadeOutCurve)
		{
			this.timeForShift = 0f;
			this.currentMoveCurve = this.fadeOutCurve;
			this.anchoredPos = this.plane.anchoredPosition;
			this.canvasGroup.alpha = 1f;
			this.graphicRaycaster.enabled = false;
		}
	}

	/// <summary>
	/// Starts a fade-in from y = -185. Raycasts stay off until Update finishes the curve.
	/// </summary>
	public void ShowFromDown()
	{
		this.canvasGroup.alpha = 0f;
		this.timeForShift = 0f;
		this.currentMoveCurve = this.fadeInCurve;
		this.anchoredPos = new Vector2(0f, -185f);
		this.plane.anchoredPosition = this.anchoredPos;
		this.graphicRaycaster.enabled = false;
	}

	/// <summary>
	/// Same as ShowFromDown but starts from y = -25, used for the lose screen.
	/// </summary>
	public void ShowFromCenter()
	{
		this.canvasGroup.alpha = 0f;
		this.timeForShift = 0f;
		this.currentMoveCurve = this.fadeInCurve;
		this.anchoredPos = new Vector2(0f, -25f);
		this.plane.anchoredPosition = this.anchoredPos;
		this.graphicRaycaster.enabled = false;
	}
}
