// The canvas of the scene: the menus with their scripts, texts and buttons, the pop-ups, the
// challenge window and planes, the captions and the debug panel. A button's name is its field's
// name; its onClick is what the scene's persistent listener called.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scene
    {
        /// <summary>
        /// Builds the canvas children and hands each one to GUIController or to its menu script.
        /// Order matters: the main menu is made before PurchasePopUp, whose ok button calls
        /// main.RemoveAds, and the game and lose menus are made before Challenge, which is given
        /// both.
        /// </summary>
        static void Menus(GameController game, GUIController gui, Transform canvas)
        {
            gui.MenuLogos = Child("MenuLogos", canvas);
            gui.ClickSource0 = Child<AudioSource>("ClickSource0", canvas);

            var main = Child<MainMenu>("MainMenu", canvas);
            gui.MainMenu = main.gameObject;
            main.gameController = game;
            Transform m = main.transform;
            // Play also clears the revives, which only a press in the menu or after a death does.
            main.playBtn = Button("playBtn", m, gui.OnClearResurecting);
            // Added after OnClearResurecting, so one press clears the revives first and then runs
            // OnPlayPress.
            main.playBtn.onClick.AddListener(gui.OnPlayPress);
            main.prevBtn = Button("prevBtn", m, gui.OnPrevPress);
            main.nextBtn = Button("nextBtn", m, gui.OnNextPess);
            main.soundBtn = Button("soundBtn", m, game.SwapSoundsVolume);
            main.musicBtn = Button("musicBtn", m, game.SwapMusicVolume);
            main.leaderBoard = Button("leaderBoard", m, gui.ShowLeaderBordUI);
            main.MainMenuBtn = Button("MainMenuBtn", m, gui.OnMenuPress);
            main.OptionBtn = Button("OptionBtn", m, main.OpenMenuBtnPress);
            // The toggle is a child of the options button rather than of the menu, so it moves and
            // hides with that button.
            Child<Toggle>("optionToggle", main.OptionBtn.transform);
            main.unlockBtn = Button("unlockBtn", m, gui.OnUnlockWithAnim);
            main.noAdsBtn = Button("noAdsBtn", m, main.RemoveAdsPopUp);
            main.tapTypeImg = Button("tapTypeImg", m, main.ChangeTap).image;
            // The assignment is chained, so tapTypeImg.sprite and regularTapImg hold the same
            // Sprite object and the tap image starts in its regular state.
            main.tapTypeImg.sprite = main.regularTapImg = new Sprite { name = "regularTapImg" };
            Button("restoreBtn", m, main.RestorePurchase);
            Button("quitBtn", m, gui.OnQuitPress);
            main.stars = Child("stars", m);
            main.starsText = Child<Text>("starsText", main.stars.transform);
            main.starsTextTransform = main.starsText.rectTransform;
            // The menu's challenge button sits with the total stars, which the pause hides (it has the
            // caption's button); it opens the window with skip and reroll, as the menu does.
            Button("menuChallengeBtn", main.stars.transform, () => gui.ShowChallenge(false), () => gui.SetChallengeChanger(true));
            main.starsToUnlock = Child("starsToUnlock", m);
            main.starsToUnlockText = Child<Text>("starsToUnlockText", main.starsToUnlock.transform);
            main.starsToUnlockTextTransform = main.starsToUnlockText.rectTransform;

            var gameMenu = Child<GameMenu>("GameMenu", canvas);
            gui.GameMenu = gameMenu.gameObject;
            gameMenu.gameController = game;
            gameMenu.pauseBtn = Button("pauseBtn", gameMenu.transform, gui.OnPausePress);
            gameMenu.upCaption = Child("upCaption", gameMenu.transform);
            // upCaptionTransform keeps the RectTransform that AddComponent returns, so the caption
            // can be laid out through that field.
            gameMenu.upCaptionTransform = gameMenu.upCaption.AddComponent<RectTransform>();
            // Unlike menuChallengeBtn, this button calls only ShowChallenge(false) and does not
            // call SetChallengeChanger(true).
            Button("challengeBtn", gameMenu.upCaption.transform, () => gui.ShowChallenge(false));

            var lose = Child("LoseMenu", canvas, typeof(Animator), typeof(LoseMenu)).GetComponent<LoseMenu>();
            gui.LoseMenu = lose.gameObject;
            lose.gameController = game;
            // A one-second show-up clip whose events fire in time order: RunStarCounter at 0.5,
            // RunChallenge at 0.8 and EventSystemActive at 1.
            lose.GetComponent<Animator>().clips.Add(Clip("isShowUp", 1f, (0.5f, "RunStarCounter"), (0.8f, "RunChallenge"), (1f, "EventSystemActive")));
            lose.twiterBtn = Button("twiterBtn", lose.transform, gui.TwitterShare, game.TwitterGA);
            lose.facebookBtn = Button("facebookBtn", lose.transform, gui.FaceBookShare, game.FacebookGA);
            // dataSender holds the very buttons made above for the lose menu, not copies of them.
            gui.dataSender.twitterBtn = lose.twiterBtn;
            gui.dataSender.faceBookBtn = lose.facebookBtn;
            // The shared screenshot's watermark: a plain white plate, a little see-through.
            var plate = new Color[64 * 32];
            // SetPixels needs one colour per texel, so the array has 64 × 32 = 2048 entries, each
            // white at alpha 0.9.
            System.Array.Fill(plate, new Color(1f, 1f, 1f, 0.9f));
            gui.dataSender.watermark = new Texture2D(64, 32) { name = "watermark" };
            gui.dataSender.watermark.SetPixels(plate);
            // Only the button's GameObject is kept, since LoseMenu stores this leaderboard entry
            // as a GameObject.
            lose.leaderBoard = Button("leaderBoard", lose.transform, gui.ShowLeaderBordUI).gameObject;
            lose.starTextTrans = Child<Text>("starText", lose.transform).rectTransform;
            // Each score text sits in the block that LoseMenu shows or hides with it.
            lose.scoreBlock = Child("scoreBlock", lose.transform);
            lose.scoreValue = Child<Text>("scoreValue", lose.scoreBlock.transform);
            lose.bestscoreBlock = Child("bestscoreBlock", lose.transform);
            lose.bestScoreValue = Child<Text>("bestScoreValue", lose.bestscoreBlock.transform);
            lose.newBestscoreBlock = Child("newBestscoreBlock", lose.transform);
            lose.newBestScoreValue = Child<Text>("newBestScoreValue", lose.newBestscoreBlock.transform);
            lose.xMode = GuiStar("xMode", lose.transform);
            // The xMode star gets a Text beside its GUIStar, so it can show text as well.
            lose.xMode.gameObject.AddComponent<Text>();
            Button("restartBtn", lose.transform, gui.OnRestart);
            Button("menuBtn", lose.transform, gui.OnMenuPressFromLose);
            Button("shareBtn", lose.transform, gui.ShareToSocial);

            var resurect = Child("ResurectMenu", canvas, typeof(Animator), typeof(ResurectMenu)).GetComponent<ResurectMenu>();
            gui.resurectMenu = resurect;
            resurect.gameController = game;
            // The half-second Hide clip raises EndAnim on its last frame.
            resurect.GetComponent<Animator>().clips.Add(Clip("Hide", 0.5f, (0.5f, "EndAnim")));
            Button("resurectBtn", resurect.transform, resurect.Resurect);
            Button("noThanksBtn", resurect.transform, resurect.HideMenu);
            // The revive menu starts hidden.
            resurect.gameObject.SetActive(false);

            var captions = Child<CaptionsMenu>("Captions", canvas);
            gui.Captions = captions.gameObject;
            // Ten captions, named caption0 to caption9. Each one gets a back-reference to the menu
            // and its own Text, so the menu can drive them through texts[i].
            captions.texts = new CaptionScript[10];
            for (int i = 0; i < captions.texts.Length; i++)
            {
                var caption = Child("caption" + i, captions.transform, typeof(Text), typeof(Animator), typeof(CaptionScript)).GetComponent<CaptionScript>();
                caption.captionMenu = captions;
                caption.text = caption.GetComponent<Text>();
                captions.texts[i] = caption;
            }

            gui.PopUpWindow = PopUp<PopUpScript>("PopUpWindow", canvas, gui);
            gui.PopUpRateWindow = PopUp<PopUpScript>("PopUpRateWindow", canvas, gui);
            gui.ShareScoreWindow = PopUp<PopUpScript>("ShareScoreWindow", canvas, gui);
            // The listeners run in order: share, then record the share with the game, then close
            // the window. The Facebook button below does the same.
            Button("twitterShareBtn", gui.ShareScoreWindow.transform, gui.TwitterShare, game.TwitterGA, gui.HideSharePopUp);
            Button("facebookShareBtn", gui.ShareScoreWindow.transform, gui.FaceBookShare, game.FacebookGA, gui.HideSharePopUp);
            gui.PurchasePopUp = PopUp<PopUpScript>("PurchasePopUp", canvas, gui);
            // The purchase pop-up's ok button also calls main.RemoveAds, on top of the OnOkPress
            // that PopUp wired to it.
            Wire(gui.PurchasePopUp.okBtn.GetComponent<Button>(), main.RemoveAds);

            var skip = PopUp<SkipForFreePopUp>("SkipForFreeWindow", canvas, gui);
            gui.SkipForFreeWindow = skip;
            skip.gameController = game;
            skip.challengeBtnSet = Child("challengeBtnSet", skip.transform);
            skip.skinBtnSet = Child("skinBtnSet", skip.transform);
            // The int picks the case in OnSkipForFreePress. Both the challenge set and the skin
            // set pass 1 for their Facebook button, which matches SkipType.FaceBook.
            skip.rateBtn = Button("rateBtn", skip.challengeBtnSet.transform, () => skip.OnSkipForFreePress(0));
            skip.facebookBtn = Button("facebookBtn", skip.challengeBtnSet.transform, () => skip.OnSkipForFreePress(1));
            skip.watchVideoBtn = Button("watchVideoBtn", skip.challengeBtnSet.transform, () => skip.OnSkipForFreePress(2));
            skip.skinFacebookBtn = Button("skinFacebookBtn", skip.skinBtnSet.transform, () => skip.OnSkipForFreePress(1));
            skip.skinPurchaseBtn = Button("skinPurchaseBtn", skip.skinBtnSet.transform, () => skip.OnSkipForFreePress(0));
            skip.skinRestoreBtn = Button("skinRestoreBtn", skip.skinBtnSet.transform, () => skip.OnSkipForFreePress(2));
            // The pop-up fades with these two curves: in from 0 to 1, and out from 1 to 0, each
            // over 0.3.
            skip.fadeInCurve = Linear(0, 1, 0.3f);
            skip.fadeOutCurve = Linear(1, 0, 0.3f);

            Challenge(game, gui, canvas, gameMenu, lose);

            // The debug panel is parented to the game menu's transform, not to the canvas.
            DebugPanel(game, gui, canvas, gameMenu.transform);

            // Object, not Child, makes this, so it sits outside the canvas and is kept as the
            // SubStarsScript to copy from.
            gui.subStarsPrefab = Object("SubStars", typeof(Text), typeof(Animator), typeof(SubStarsScript)).GetComponent<SubStarsScript>();
            // Each copy's one-second clip ends with a DestroySelf event, so a copy removes itself
            // when its clip finishes.
            gui.subStarsPrefab.GetComponent<Animator>().clips.Add(Clip("", 1f, (1f, "DestroySelf")));
        }

        /// <summary>
        /// Creates a pop-up with a CanvasGroup and the script T, and wires the caption image, the
        /// texts and the ok and cancel buttons that every PopUpScript shares. The T constraint is
        /// what makes those fields reachable on skip-pop-up subclasses.
        /// </summary>
        static T PopUp<T>(string name, Transform canvas, GUIController gui) where T : PopUpScript
        {
            var popUp = Child(name, canvas, typeof(CanvasGroup), typeof(T)).GetComponent<T>();
            popUp.guiController = gui;
            popUp.captionImg = Child<Image>("captionImg", popUp.transform);
            popUp.captionText = Child<Text>("captionText", popUp.transform);
            popUp.additionalText = Child<Text>("additionalText", popUp.transform);
            // The buttons are kept as RectTransforms, so callers reach the Button component again
            // through GetComponent, as the purchase pop-up does.
            popUp.okBtn = Button("okBtn", popUp.transform, popUp.OnOkPress).GetComponent<RectTransform>();
            popUp.cancelBtn = Button("cancelBtn", popUp.transform, popUp.OnCancelPress).GetComponent<RectTransform>();
            // Every pop-up starts hidden until GUIController shows it.
            popUp.gameObject.SetActive(false);
            return popUp;
        }

        /// <summary>
        /// Creates a GUIStar whose X and Y move-shift curves are both flat at 0, so it shifts by
        /// nothing until other curves are set.
        /// </summary>
        static GUIStar GuiStar(string name, Transform parent)
        {
            var star = Child<GUIStar>(name, parent);
            star.starMoveShiftX = Linear(0, 0);
            star.starMoveShiftY = Linear(0, 0);
            return star;
        }
    }
}
