/*
 * Drives the game's menus and pop-ups, and wires them to the GameController on the same object and
 * to Google Play Games sign-in and leaderboards. Awake caches the menu scripts and sets the first
 * screen. Start subscribes to the authentication events and signs in again if an earlier sign-in
 * succeeded. Button handlers then switch the panels between menu, play, pause and lose states and
 * play the click sound. Level locking, star spending and skip rewards all pass through
 * CheckToShowLock, and after a one-second delay through OpenLock. While star animations or
 * purchases run, the UI event-system object is turned off to block input.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;


public class GUIController : MonoBehaviour
{
	/// <summary>
	/// Callback run once after a sign-in that this class started has succeeded.
	/// </summary>
	public delegate void AfterAuntificate();
	
	/// <summary>
	/// Score of the last run, put into the share text.
	/// </summary>
	public float lastScore = 0;
	public float lastStars = 0;
	
	/// <summary>
	/// Taken from the same GameObject in Awake. Most handlers use it without a null check.
	/// </summary>
	GameController gameController;
	
	/// <summary>
	/// True from Awake until ShowChallenge hides the challenge window while the game is in the menu
	/// state; set true again when the window is shown in that state.
	/// </summary>
	public bool isChallengeMenuShow { get; private set; }
	
	public Color btnFalseStateColor;
	public Color btnFalseStateHightLightColor;
	
	public string gameOverText = "Game Over";
	
	public GameObject MenuLogos;
	public GameObject
		MainMenu,
		GameMenu,
		LoseMenu;
	
	public ResurectMenu resurectMenu;
	public GameObject Captions;
	public GameObject OptionDEBUG;

	public PopUpScript
		PopUpWindow,
		PopUpRateWindow,
        ShareScoreWindow,
	    PurchasePopUp;
    public SkipForFreePopUp SkipForFreeWindow;
	
	public ChallengeComplPlane 
		challengeComplPlane;
		
	public ChallengeFailedPlane challengeFailedPlane;
	
	public ChallengeInfo ChallengeInfoWindow;
	
	public GameObject eventlistener;

	public AudioSource ClickSource0;
	public string quitCheckText;
	public string toMenuCheckText;
	public string toRateCheckText;
    public string[] toShareCheckText;

    public AudioSource btnLockAudio, btnUnLockAudio;
	public SendData dataSender;

	MainMenu MainMenuScript;
	GameMenu GameMenuScript;
	LoseMenu LoseMenuScript;
	CaptionsMenu CaptionsMenuScript;
	DebugGUI DebugGUIScript;
	
	/// <summary>
	/// Mirrors the "GPlaySignBefore" PlayerPrefs flag. When it is 1, Start signs in without user
	/// action.
	/// </summary>
	bool isUserSignBefore;
	/// <summary>
	/// Last value passed to SetStars, which OnDie hands to the lose menu.
	/// </summary>
	int lastSendedStars;

    public SubStarsScript subStarsPrefab;
	
	public bool Authenticated;
	
	/// <summary>
	/// Set while a sign-in request is in flight, so repeated calls don't start a second request or
	/// overwrite the stored callback.
	/// </summary>
	bool mAuthenticating;
	
	AfterAuntificate afterAuntificate;
	
	/// <summary>
	/// Leaderboard id used for both score submission and display.
	/// </summary>
	string leaderboardId2 = "YOUR_LEADERBOARD_ID";
	
	
	/// <summary>
	/// Caches the menu scripts before anything else uses them, then sets the starting screen:
	/// logos, main and game menus on, lose menu off, game menu in its menu layout with no pause
	/// button. CheckToShowLock runs last because it reads the cached MainMenuScript and
	/// GameMenuScript.
	/// </summary>
	void Awake()
	{
	    isChallengeMenuShow = true;
		gameController = GetComponent<GameController>();
		
		MenuLogos.SetActive(true);
		MainMenu.SetActive(true);
		GameMenu.SetActive(true);
		LoseMenu.SetActive(false);
		Captions.SetActive(true);
		
		// The debug panel is optional, so it and its script are touched only when assigned.
		if(OptionDEBUG)	
		OptionDEBUG.SetActive(false);
		
		MainMenuScript = MainMenu.GetComponent<MainMenu>();
		GameMenuScript = GameMenu.GetComponent<GameMenu>();
		LoseMenuScript = LoseMenu.GetComponent<LoseMenu>();
		CaptionsMenuScript = Captions.GetComponent<CaptionsMenu>();
		if(OptionDEBUG)
		DebugGUIScript = OptionDEBUG.GetComponent<DebugGUI>();

        GameMenuScript.pauseBtn.gameObject.SetActive(false);
        GameMenuScript.pauseText.gameObject.SetActive(false);
		GameMenuScript.ToGameMenu();
        GameMenuScript.ClearDeadFade();
		
		MainMenuScript.isMenuOpen = false;

		MainMenuScript.soundBtn.gameObject.SetActive(false);
		MainMenuScript.musicBtn.gameObject.SetActive(false);
        MainMenuScript.leaderBoard.gameObject.SetActive(true);
		MainMenuScript.MainMenuBtn.gameObject.SetActive(false);
		
		CheckToShowLock();
	}
	
	// Use this for initialization
	void Start () 
	{
		// The handlers are subscribed before any authenticate call, so a result is never missed.
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent; 
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
				
		// The key is written only in authenticationSucceededEvent, so a user who never signed in
		// is not prompted at launch.
		isUserSignBefore = PlayerPrefs.GetInt("GPlaySignBefore") == 1 ? true:false;
		
		if(isUserSignBefore)
			TryToAuthenticateGooglePlay();
	}
	
	public void IsArrowEnable(bool isEnable)
	{
		MainMenuScript.prevBtn.gameObject.SetActive(isEnable);
		MainMenuScript.nextBtn.gameObject.SetActive(isEnable);
	}
	
	public CaptionsMenu GetCaptionsMenuScript()
	{
		return CaptionsMenuScript;
	}
	
	public MainMenu GetMainMenuScript()
	{
		return MainMenuScript;
	}
	
	public GameMenu GetGameMenuScript()
	{
		return GameMenuScript;
	}
	
	public LoseMenu GetLoseMenuScript()
	{
		return LoseMenuScript;
	}
	
	public DebugGUI GetDebugGUIScript()
	{
		return DebugGUIScript;
	}
	
	/// <summary>
	/// Starts a sign-in only when not signed in and no request is pending. If either holds, the
	/// call does nothing and the passed callback is dropped, not queued. The result arrives later
	/// through the GPGManager events.
	/// </summary>
	public void TryToAuthenticateGooglePlay(AfterAuntificate _afterAuntificate = null)
	{
		if(!Authenticated && !mAuthenticating)
		{
			Debug.Log("TryToAuthenticateGooglePlay");

            mAuthenticating = true;		
            afterAuntificate = _afterAuntificate;
			
			PlayGameServices.authenticate();
		}
	}
	
	/// <summary>
	/// Clears the pending flag, records the sign-in in PlayerPrefs for the next launch, then runs
	/// the stored callback once and clears it.
	/// </summary>
	private void authenticationSucceededEvent(string param)
	{
		mAuthenticating = false;
		Authenticated = true;
		
		Debug.Log("authenticationSucceededEvent: " + param);
		
		isUserSignBefore = true;
		PlayerPrefs.SetInt("GPlaySignBefore", isUserSignBefore ? 1:0);
		
		
		if(afterAuntificate != null)
		afterAuntificate();
		
	    afterAuntificate = null;
	}
		
	/// <summary>
	/// Only resets the flags. The stored callback is not run and stays until the next sign-in
	/// attempt replaces it.
	/// </summary>
	private void authenticationFailedEvent(string error)
	{
		mAuthenticating = false;
		Authenticated = false;
		
		Debug.Log("authenticationFailedEvent: " + error);
	}
	
	/// <summary>
	/// Used as the after-sign-in callback of ShowLeaderBordUI. It submits the best score first, so
	/// the board shown includes it.
	/// </summary>
	public void ShowLeaderBordNoCheck()
	{
		SendBestScore();
		
		PlayGameServices.showLeaderboard(leaderboardId2);
	}
	
	/// <summary>
	/// If not signed in, it signs in first and opens the board only after success, through
	/// ShowLeaderBordNoCheck.
	/// </summary>
	public void ShowLeaderBordUI()
	{
		Debug.Log("ShowLeaderBordUI: " + Authenticated);
		
		if(Authenticated)
		{			
			PlayGameServices.showLeaderboard(leaderboardId2);
		}
		else
		{
			TryToAuthenticateGooglePlay(ShowLeaderBordNoCheck);
		}
		
		ClickSource0.Play();
	}
	
	/// <summary>
	/// Submits only when signed in. Otherwise the score is silently not sent.
	/// </summary>
	public void SendBestScore()
	{
		if(Authenticated)
			PlayGameServices.submitScore(leaderboardId2, gameController.bestScore.GetValue(), string.Empty);
	}

	/// <summary>
	/// Toggles both share buttons from the twitter button's current state, so the two always end up
	/// shown or hidden together.
	/// </summary>
	public void ShareToSocial()
	{
        ClickSource0.Play();

        var isFBActive = LoseMenuScript.twiterBtn.gameObject.activeInHierarchy;
        LoseMenuScript.twiterBtn.gameObject.SetActive(!isFBActive);
        LoseMenuScript.facebookBtn.gameObject.SetActive(!isFBActive);
	}

	public void FaceBookShare()
	{
        // A best score of zero gets the generic text without numbers.
        if( gameController.bestScore.GetValue() != 0 )
        {
            var shareText = "Got " + lastScore +
                            " playing #popcornblast My best is " + gameController.bestScore + "!\nhttps://goo.gl/hrQq9a ";

            dataSender.ShareToTwitter( shareText );
        } else
        {
            dataSender.ShareToTwitter("Having fun with #popcornblast\nhttps://goo.gl/hrQq9a ");
        }
    }

    public void TwitterShare()
    {
        var shareText = "Got " + lastScore +
                        " playing #popcornblast My best is " + gameController.bestScore + "!\nhttps://goo.gl/hrQq9a ";

        dataSender.ShareToTwitter(shareText);
    }

	public void HideSharePopUp()
	{
		ShareScoreWindow.OnCancelPress();
	}

	/// <summary>
	/// Updates the main menu for the selected level. Level 0 shows the logo; any other level shows
	/// its skin name at that level's font size. An unlocked level shows Play. A locked one shows
	/// the unlock button and its star price, and uses the lockedOn sprite only when totalStars
	/// covers the price. For example, 30 stars against a price of 25 gives lockedOn, and 20 gives
	/// lockedOff.
	/// </summary>
	public void CheckToShowLock()
	{
		if(gameController.GetCurrLvlID () == 0)
		{
			GetMainMenuScript().logo.gameObject.SetActive(true);
			GetGameMenuScript().SkinName.gameObject.SetActive(false);
			
			
			if(gameController && gameController.GetCurrLvlScript() != null)
				GetGameMenuScript().SkinName.text = gameController.GetCurrLvlScript().skinInMenuName;
		}
		else
		{
			GetMainMenuScript().logo.gameObject.SetActive(false);
			GetGameMenuScript().SkinName.gameObject.SetActive(true);
			
			if(gameController && gameController.GetCurrLvlScript() != null)
			{
				GetGameMenuScript().SkinName.fontSize = gameController.GetCurrLvlScript().skinInMenuNameSize;
				GetGameMenuScript().SkinName.text = gameController.GetCurrLvlScript().skinInMenuName;
			}
		}
		
		if (gameController.IsLvlUnlock()) 
		{
			MainMenuScript.unlockBtn.gameObject.SetActive(false);
			
			MainMenuScript.starsToUnlock.gameObject.SetActive(false);
			MainMenuScript.starsImgToUnlock.gameObject.SetActive(false);

			SetLvlPrice();
			
			MainMenuScript.playBtn.gameObject.SetActive(true);
		}
		else
		{
			MainMenuScript.unlockBtn.gameObject.SetActive(true);
			
			if(gameController.totalStars >= gameController.GetLvlPrice())
			{
				MainMenuScript.unlockBtn.image.sprite = MainMenuScript.lockedOn;
			}
			else
			{
				MainMenuScript.unlockBtn.image.sprite = MainMenuScript.lockedOff;
			}
			
			MainMenuScript.starsToUnlock.gameObject.SetActive(true);
			MainMenuScript.starsImgToUnlock.gameObject.SetActive(true);
		
			SetLvlPrice();
			
			MainMenuScript.playBtn.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Prev and next share one order: change level, clear the death fade, refresh the lock state
	/// for the new level, then hide the challenge window.
	/// </summary>
	public void OnPrevPress()
	{
		gameController.PrevLvl();
		
		GameMenuScript.ClearDeadFade();
		
		ClickSource0.Play();
		
		CheckToShowLock();
		
		ShowChallenge(true);
	}
	
	public void OnNextPess()
	{
		gameController.NextLvl();
		
		GameMenuScript.ClearDeadFade();
		
		ClickSource0.Play();
		
		CheckToShowLock();
		
		ShowChallenge(true);
	}

    /// <summary>
    /// When the level can be unlocked, input is blocked, a floating SubStars object shows the
    /// amount returned by SubLvlPrice(10000000), and OpenLock runs one second later to finish and
    /// re-enable input. Otherwise it falls back to OnUnlockPess, which shows the locked state and
    /// the skip offer.
    /// </summary>
    public void OnUnlockWithAnim()
	{
	    if (gameController.UnlockLvl())
	    {
            EventSystemSetActive(false);

            int price = gameController.SubLvlPrice(10000000);
            SubStarsScript subStars = Instantiate(subStarsPrefab);
            subStars.ChangeText(price);
			subStars.transform.SetParent(GetMainMenuScript().transform);
            CheckToShowLock();

			SkipForFreeWindow.OnUpdateRewardDelay();
            // Invoke looks the method up by name, so renaming OpenLock breaks this call without a
            // compile error.
            Invoke("OpenLock", 1.0f);
		}
		else
		{
			OnUnlockPess();
		}
	}
	
	/// <summary>
	/// Sets the lock widgets from the result of UnlockLvl and plays the matching sound. On failure
	/// it opens the skip pop-up, whose choice comes back to OnSkipForFreePress. Both paths refresh
	/// the total-star text.
	/// </summary>
	public void OnUnlockPess()
	{
		ShowChallenge(true);
		
		if(gameController.UnlockLvl())
		{
			MainMenuScript.unlockBtn.gameObject.SetActive(false);
			
			MainMenuScript.starsToUnlock.gameObject.SetActive(false);
			MainMenuScript.starsImgToUnlock.gameObject.SetActive(false);
			
			SetLvlPrice();
			
			MainMenuScript.playBtn.gameObject.SetActive(true);
			btnUnLockAudio.Play();
		}
		else
		{
			MainMenuScript.unlockBtn.gameObject.SetActive(true);
			
			MainMenuScript.starsToUnlock.gameObject.SetActive(true);
			MainMenuScript.starsImgToUnlock.gameObject.SetActive(true);
			
			SetLvlPrice();
			
			MainMenuScript.playBtn.gameObject.SetActive(false);
            btnLockAudio.Play();
			SkipForFreeWindow.WaitConfirm(null, OnSkipForFreePress, false);
		}
		
		SetTotalStars(gameController.totalStars.GetValue());
		
		GameMenuScript.ClearDeadFade();
	}

    /// <summary>
    /// The pop-up passes its choice as an int, cast here to SkipType. Money blocks input and starts
    /// the purchase after one second; input returns in BuyFormoneyCallBack. FaceBook acts only when
    /// GameController accepts the skip. FreeSkin restores purchases and re-enables input after 1.1
    /// seconds. Any other value does nothing.
    /// </summary>
    public void OnSkipForFreePress(int type)
	{
        switch ((SkipType)type)
        {
            case SkipType.Money:
			    EventSystemSetActive(false);
				Invoke("UnlockSkinForMoney", 1.0f);
                break;
            case SkipType.FaceBook:
                if (gameController.OnSkipForFreePress(type))
                {
                    EventSystemSetActive(false);

                    FaceBookShare();
                    FaceBookSkipConfirm(true);
                }
                break;
            case SkipType.FreeSkin:
                EventSystemSetActive(false);
                Singleton<InApp>.Instance.Restore();
                Invoke("ActivateEventSystem", 1.1f);
                break;
        }
	}
    
    private void ActivateEventSystem()
    {
        EventSystemSetActive(true);
    }

    private void UnlockSkinForMoney()
    {
        Singleton<InApp>.Instance.PurchaceConsumable(gameController.GetCurrLvlScript().purchaseID, BuyFormoneyCallBack);
    }

    /// <summary>
    /// On success the stars are spent and OpenLock is scheduled for one second later, where input
    /// comes back. The success pop-up appears at 1.2 seconds, after input is back. On failure input
    /// is re-enabled at once, because nothing else is scheduled to do it.
    /// </summary>
    public void BuyFormoneyCallBack(string id, bool didSuccsed)
    {
		if (didSuccsed)
        {
            RateSkipConfirm();
            Invoke("ShowSuccsededSkinPurchase", 1.2f);
        }
        else
        {
            EventSystemSetActive(true);

            PopUpWindow.WaitConfirm(null, "PURCHASE FAILED");
        }
    }

    private void ShowSuccsededSkinPurchase()
    {
        PopUpWindow.WaitConfirm(null, "PURCHASE SUCCEEDED");
    }
	
	/// <summary>
	/// Target of the delayed Invoke calls. It finishes the unlock through OnUnlockPess only when
	/// UnlockLvl succeeds, and re-enables input either way.
	/// </summary>
	void OpenLock()
	{
		if(gameController.UnlockLvl())
		    OnUnlockPess();
		
		EventSystemSetActive(true);
	}
	
	/// <summary>
	/// Latch so a reward result is handled at most once. After the first call sets it, every later
	/// call returns at once.
	/// </summary>
	bool endRewardVideo;
	/// <summary>
	/// A completed video spends stars and unlocks the same way as OnUnlockWithAnim. A skipped video
	/// only gives input back.
	/// </summary>
	public void RewardConfirm(bool isComplited)
	{
		if(endRewardVideo)
			return;
		endRewardVideo = true;
		
		if(isComplited)
		{
			int price = gameController.SubLvlPrice(10000000);
            SubStarsScript subStars = Instantiate(subStarsPrefab);
            subStars.ChangeText(price);
			subStars.transform.SetParent(GetMainMenuScript().transform);
            CheckToShowLock();
			
			SkipForFreeWindow.OnUpdateRewardDelay();
            Invoke("OpenLock", 1.0f);
	    }
		else
		{
			EventSystemSetActive(true);
		}
	}
	
	/// <summary>
	/// Unlike the other reward paths, this does not call OnUpdateRewardDelay; input comes back
	/// through OpenLock after one second.
	/// </summary>
	public void RateSkipConfirm()
	{
        int price = gameController.SubLvlPrice(10000000);
        SubStarsScript subStars = Instantiate(subStarsPrefab);
        subStars.ChangeText(price);
		subStars.transform.SetParent(GetMainMenuScript().transform);
        CheckToShowLock();
         
		Invoke("OpenLock", 1.0f);
	}

    /// <summary>
    /// On success it also stores the current challenge level as lastFaceBookChallenge, both on
    /// GameController and in SPlayerPrefs, before the delayed OpenLock.
    /// </summary>
    public void FaceBookSkipConfirm( bool isSucceed)
    {
        if (isSucceed)
        {
            int price = gameController.SubLvlPrice(10000000);
            SubStarsScript subStars = Instantiate(subStarsPrefab);
            subStars.ChangeText(price);
			subStars.transform.SetParent(GetMainMenuScript().transform);
            CheckToShowLock();
			
			gameController.lastFaceBookChallenge = gameController.GetChallengeController()._lvl.GetValue();
			
			SPlayerPrefs.SetInt("lastFaceBookChallenge", gameController.lastFaceBookChallenge);

            Invoke("OpenLock", 1.0f);
        }
        else
        {
            EventSystemSetActive(true);
        }
    }
	
	/// <summary>
	/// Starts the level and shows only the game menu in its play layout, with pause available. The
	/// challenge window is hidden and then deactivated, so it doesn't show during play.
	/// </summary>
	public void OnPlayPress()
	{
		gameController.PlayLvl();
		
		MenuLogos.SetActive(false);
		MainMenu.SetActive(false);
		GameMenu.SetActive(true);
		LoseMenu.SetActive(false);
		
		GameMenuScript.upTotalStar.SetActive(false);
		GameMenuScript.upTotalImg.SetActive(false);
		
		ShowChallenge(true);
		ChallengeInfoWindow.gameObject.SetActive(false);

		GameMenuScript.ToPlayMenu();
        GameMenuScript.pauseBtn.gameObject.SetActive(true);
        GameMenuScript.pauseText.gameObject.SetActive(false);
		
		ClickSource0.Play();
	}
	
	/// <summary>
	/// Result of the confirm pop-up opened by OnMenuPress. Confirming restarts the level, returns
	/// to the main menu layout, shows the challenge-complete window and advances to the next
	/// challenge if the current one is done, then saves challenge progress. Cancelling re-shows the
	/// challenge window only if it was open when the pop-up appeared. Both paths bring Play back,
	/// since OnMenuPress hid it.
	/// </summary>
	public void OnMenuConfirmPress(bool isOkPress = true)
	{
		if(isOkPress)
		{
			gameController.RestartLvl ();
			gameController.PlayReturnToMenu();
			MenuLogos.SetActive(true);
			MainMenu.SetActive(true);
			GameMenu.SetActive(true);
			LoseMenu.SetActive(false);
			
			GameMenuScript.ToGameMenu();
			GameMenuScript.pauseBtn.gameObject.SetActive(false);
            GameMenuScript.pauseText.gameObject.SetActive(false);
			
			MainMenuScript.stars.SetActive(true);
			MainMenuScript.starsImg.SetActive(true);
			MainMenuScript.prevBtn.gameObject.SetActive(true);
			MainMenuScript.nextBtn.gameObject.SetActive(true);
			
			MainMenuScript.isMenuOpen = false;

			MainMenuScript.soundBtn.gameObject.SetActive(false);
			MainMenuScript.musicBtn.gameObject.SetActive(false);
            MainMenuScript.leaderBoard.gameObject.SetActive(true);
			MainMenuScript.MainMenuBtn.gameObject.SetActive(false);
			
			GameMenuScript.ClearDeadFade();


            if (gameController.GetChallengeController().IsComplited())
            {
                ChallengeInfoWindow.WaitConfirm(ChallengeReturn);
                ChallengeInfoWindow.ShowFromDown();
                ChallengeInfoWindow.RunEndAnim();
                ChallengeInfoWindow.backBlack.SetActive(true);
                ChallengeInfoWindow.rewardInGamePlane.SetActive(false);
                ChallengeInfoWindow.okBtn.gameObject.SetActive(true);
                // Keeps the text's vertical position and resets only its x to 0.
                ChallengeInfoWindow.additionalText.rectTransform.anchoredPosition = new Vector2(0,
                    ChallengeInfoWindow.additionalText.rectTransform.anchoredPosition.y);

                gameController.GetChallengeController().NextLvlChallenge();
            }

            CheckToShowLock();

			gameController.GetChallengeController().SaveChallenge();
		}
        else
        {
		    if(isChallengeWasActive)
                ShowChallenge(false);
        }
        GameMenuScript.pauseText.gameObject.SetActive(false);
        MainMenuScript.playBtn.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Play was hidden by OnQuitPress while the pop-up was open, so it is restored whether or not
	/// the user confirms.
	/// </summary>
	public void OnQuitConfirmPress(bool isOkPress = true)
	{
		if(isOkPress)
		{
			Application.Quit();
		}
        MainMenuScript.playBtn.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Set in OnMenuPress before the window is hidden, then read by OnMenuConfirmPress on cancel.
	/// </summary>
	bool isChallengeWasActive;
	/// <summary>
	/// Records whether the challenge window was visible before hiding it, so a cancelled return to
	/// the menu can restore it.
	/// </summary>
	public void OnMenuPress()
	{
        MainMenuScript.playBtn.gameObject.SetActive(false);
		PopUpWindow.WaitConfirm(OnMenuConfirmPress, toMenuCheckText);
		
		ClickSource0.Play();
		
		isChallengeWasActive = !ChallengeInfoWindow.IsHide ();
		
		ShowChallenge(true);
		ChallengeInfoWindow.gameObject.SetActive(false);
	}
	
	public void OnQuitPress()
	{
        MainMenuScript.playBtn.gameObject.SetActive(false);
		PopUpWindow.WaitConfirm(OnQuitConfirmPress, quitCheckText);
		
		ClickSource0.Play();
	}
	
	/// <summary>
	/// Does the same return-to-menu steps as a confirmed OnMenuConfirmPress, but without a prompt
	/// and without the challenge-completion check or save.
	/// </summary>
	public void OnMenuPressFromLose()
	{
		gameController.RestartLvl ();
		gameController.PlayReturnToMenu();
		MenuLogos.SetActive(true);
		MainMenu.SetActive(true);
		GameMenu.SetActive(true);
		LoseMenu.SetActive(false);
		
		GameMenuScript.ToGameMenu();
		GameMenuScript.pauseBtn.gameObject.SetActive(false);
        GameMenuScript.pauseText.gameObject.SetActive(false);
		
		MainMenuScript.stars.SetActive(true);
		MainMenuScript.starsImg.SetActive(true);
		MainMenuScript.prevBtn.gameObject.SetActive(true);
		MainMenuScript.nextBtn.gameObject.SetActive(true);
		
		MainMenuScript.isMenuOpen = false;

		MainMenuScript.soundBtn.gameObject.SetActive(false);
		MainMenuScript.musicBtn.gameObject.SetActive(false);
        MainMenuScript.leaderBoard.gameObject.SetActive(true);
		MainMenuScript.MainMenuBtn.gameObject.SetActive(false);
		
		GameMenuScript.ClearDeadFade();

        CheckToShowLock();

		ClickSource0.Play();
	}
	
	/// <summary>
	/// Does nothing unless the current level reports it is playable. Pausing shows the main menu
	/// panel, but with stars, level arrows and leaderboard hidden and the main-menu button shown.
	/// </summary>
	public void OnPause()
	{
		if(gameController.GetCurrLvlScript().IsLevelPlayable())
		{
			gameController.PlayPause();
			MainMenu.SetActive(true);
			GameMenu.SetActive(true);
			LoseMenu.SetActive(false);
			
			GameMenuScript.pauseBtn.gameObject.SetActive(false);
            GameMenuScript.pauseText.gameObject.SetActive(true);
			
			MainMenuScript.stars.SetActive(false);
			MainMenuScript.starsImg.SetActive(false);
			MainMenuScript.prevBtn.gameObject.SetActive(false);
			MainMenuScript.nextBtn.gameObject.SetActive(false);
			
			MainMenuScript.isMenuOpen = false;

			MainMenuScript.soundBtn.gameObject.SetActive(false);
			MainMenuScript.musicBtn.gameObject.SetActive(false);
            MainMenuScript.leaderBoard.gameObject.SetActive(false);
			MainMenuScript.MainMenuBtn.gameObject.SetActive(true);
			
			ShowChallenge(false);
			
			ClickSource0.Play();
		}
	}
	
	public void OnPausePress()
	{
		OnPause();
		
		ClickSource0.Play();
	}
	

	/// <summary>
	/// The resurrection count is reset only in the menu or death states, so calls during play leave
	/// it unchanged.
	/// </summary>
	public void OnClearResurecting()
	{
		if(gameController.gameState == GameController.GameState.GAME_MENU || gameController.gameState == GameController.GameState.GAME_DIE)
		{
			gameController.resurectings = 0;
		}
	}

    /// <summary>
    /// Hides every menu panel for a fresh run. It creates a new copy of the challenge plane under
    /// the game menu's upper caption and lets the challenge controller run its half-completed event
    /// on that copy.
    /// </summary>
    public void OnRestart()
	{
        gameController.RestartLvl();
        GameMenuScript.pauseBtn.gameObject.SetActive(true);
        GameMenuScript.pauseText.gameObject.SetActive(false);

        GameMenuScript.ClearDeadFade();

        MenuLogos.SetActive(false);
        MainMenu.SetActive(false);
        GameMenu.SetActive(false);
        LoseMenu.SetActive(false);

        ShowChallenge(true);
        ChallengeInfoWindow.gameObject.SetActive(false);

        ChallengeComplPlane plane = Instantiate(
			challengeComplPlane, challengeComplPlane.transform.position, Quaternion.identity);
			
        plane.gameObject.SetActive(true);

        plane.gameObject.transform.SetParent(GetGameMenuScript().upCaption.transform);
		
		gameController.GetChallengeController().RunHalfComplitedEventMultipleTimes(plane);

        ClickSource0.Play();
	}
    
    public void PlayDie()
	{
	    GameMenu.SetActive(false);
    }

	/// <summary>
	/// The lose menu is skipped while the debug panel is visible. The star count it shows is the
	/// last value sent through SetStars.
	/// </summary>
	public void OnDie()
	{
        MenuLogos.SetActive(false);
		MainMenu.SetActive(false);
		GameMenu.SetActive(false);

		if(OptionDEBUG == null || !OptionDEBUG.gameObject.activeInHierarchy)
		LoseMenu.SetActive(true);
		
		LoseMenuScript.StartShowUp(lastSendedStars, gameOverText);

		gameController.OnDie();
	}

	/// <summary>
	/// Also makes the skip button interactable again whenever its visibility is set.
	/// </summary>
	public void SetChallengeChanger(bool isShow)
	{
		ChallengeInfoWindow.skipBtn.gameObject.SetActive(isShow);
		ChallengeInfoWindow.skipBtn.interactable = true;
	}
	
	/// <summary>
	/// Passing true, or calling while the window is active, hides it and restores the menu buttons
	/// to full white. Otherwise it shows the window and, in the menu state only, dims those buttons
	/// to gray at 0.6 alpha and closes the options menu if open. So ShowChallenge(true) always
	/// hides.
	/// </summary>
	public void ShowChallenge(bool isHide = false)
	{
		if(ChallengeInfoWindow.gameObject.activeInHierarchy || isHide)
		{
		    ChallengeInfoWindow.OnCancelPress();

			var colorsLeaderBoard = MainMenuScript.leaderBoard.colors;
			colorsLeaderBoard.normalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			colorsLeaderBoard.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1.0f);
			
			MainMenuScript.leaderBoard.colors = colorsLeaderBoard;
			MainMenuScript.OptionBtn.colors = colorsLeaderBoard;
			MainMenuScript.soundBtn.colors = colorsLeaderBoard;
			MainMenuScript.musicBtn.colors = colorsLeaderBoard;

			MainMenuScript.MainMenuBtn.colors = colorsLeaderBoard;
			

            ChallengeInfoWindow.HideFromPos();
			
			if(gameController.gameState == GameController.GameState.GAME_MENU)
			{
				isChallengeMenuShow = false;
			}
		}
		else
		{
			if(gameController.gameState == GameController.GameState.GAME_MENU)
			{
				var colorsLeaderBoard = MainMenuScript.leaderBoard.colors;
				colorsLeaderBoard.normalColor = new Color(0.7647059f, 0.7647059f, 0.7647059f, 0.6f);
				colorsLeaderBoard.highlightedColor = colorsLeaderBoard.normalColor;
				
				MainMenuScript.leaderBoard.colors = colorsLeaderBoard;
				MainMenuScript.OptionBtn.colors = colorsLeaderBoard;
				MainMenuScript.soundBtn.colors = colorsLeaderBoard;
				MainMenuScript.musicBtn.colors = colorsLeaderBoard;
				
				MainMenuScript.MainMenuBtn.colors = colorsLeaderBoard;
			
				isChallengeMenuShow = true;
			}
			
			if(MainMenuScript.isMenuOpen)
				MainMenuScript.OpenMenuBtnPress();
			
		    ChallengeInfoWindow.WaitConfirm(ChallengeReturn);
			ChallengeInfoWindow.ShowFromDown();
		}
	}
	
	/// <summary>
	/// Only a confirm resumes time at normal speed; a false result leaves Time.timeScale unchanged.
	/// </summary>
	public void ChallengeReturn(bool v)
	{
		if(v)
		{
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Turns the assigned event-listener object on or off. Handlers switch it off to block input
	/// during delayed unlock and purchase steps.
	/// </summary>
	public void EventSystemSetActive(bool isActive)
	{
		eventlistener.SetActive(isActive);
	}
	
	/// <summary>
	/// Builds the digits from right to left and puts a comma before every third one, then drops a
	/// leading comma. For example, 1234567 becomes "1,234,567", and 123456 first becomes
	/// ",123,456", then "123,456". The comma check assumes a non-negative value.
	/// </summary>
	public void SetScore(int vscore)
	{
        string scoreText = vscore.ToString();
        string scoreToSet = string.Empty;
        int spaceCounter = 0;
        
        for (int i = scoreText.Length - 1; i >= 0; i--)
        {
            char c = scoreText[ i ];
            
            scoreToSet = c + scoreToSet;

            if ( ++spaceCounter % 3 == 0 )
            {
                scoreToSet = ',' + scoreToSet;
            }
        }

        if ( scoreToSet[ 0 ] == ',' )
        {
            scoreToSet = scoreToSet.Remove( 0, 1 );
        }
        
        GameMenuScript.score.text = scoreToSet;
	}
	
	/// <summary>
	/// The argument is not used; it only submits the stored best score when signed in.
	/// </summary>
	public void SetBestScore(int vbestScore)
	{
		SendBestScore();
	}
	
	/// <summary>
	/// Stores the value for OnDie, then places the star icon left of the text. The icon sits its
	/// own half-width plus the text's preferred width plus a 20-unit gap away. For example, text x
	/// 100, preferred width 40 and icon width 30 give 100 - 60 - 15 = 25.
	/// </summary>
	public void SetStars(int vstar)
	{
		lastSendedStars = vstar;
		
		GameMenuScript.stars.text = "" + lastSendedStars;
		
		float width = GameMenuScript.starsImg.rectTransform.rect.width;

        float prefferedSize = GameMenuScript.stars.preferredWidth + 20;

        Vector3 starsImgPos = GameMenuScript.starsImg.rectTransform.localPosition;
        starsImgPos.x = -prefferedSize - width / 2 +
			GameMenuScript.stars.rectTransform.localPosition.x;

        GameMenuScript.starsImg.rectTransform.localPosition = starsImgPos;

	}
	
	/// <summary>
	/// Sets the text first, then recenters, since CenteredMenuInfo runs after the new text is in
	/// place.
	/// </summary>
	public void SetTotalStars(int vstar)
	{
		MainMenuScript.starsText.text = "" + vstar;
		MainMenuScript.CenteredMenuInfo();
	}
	
	/// <summary>
	/// Reads the price for the currently selected level, so it must run after the level changes.
	/// The recenter follows the text update.
	/// </summary>
	public void SetLvlPrice()
	{
		MainMenuScript.starsToUnlockText.text = "" + gameController.GetLvlPrice();
		MainMenuScript.CenteredMenuInfo();
	}
}
