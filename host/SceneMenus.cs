// The canvas of the scene: the menus with their scripts, texts and buttons, the pop-ups, the
// challenge window and planes, the captions and the debug panel. A button's name is its field's
// name; its onClick is what the scene's persistent listener called.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scene
    {
        static void Menus(GameController game, GUIController gui, Transform canvas)
        {
            gui.MenuLogos = Child("MenuLogos", canvas);
            gui.ClickSource0 = Child<AudioSource>("ClickSource0", canvas);

            var main = Child<MainMenu>("MainMenu", canvas);
            gui.MainMenu = main.gameObject;
            main.gameController = game;
            Transform m = main.transform;
            main.playBtn = Button("playBtn", m, gui.OnPlayPress);
            main.prevBtn = Button("prevBtn", m, gui.OnPrevPress);
            main.nextBtn = Button("nextBtn", m, gui.OnNextPess);
            main.soundBtn = Button("soundBtn", m, game.SwapSoundsVolume);
            main.musicBtn = Button("musicBtn", m, game.SwapMusicVolume);
            main.leaderBoard = Button("leaderBoard", m, gui.ShowLeaderBordUI);
            main.MainMenuBtn = Button("MainMenuBtn", m, gui.OnMenuPress);
            main.OptionBtn = Button("OptionBtn", m, main.OpenMenuBtnPress);
            Child<Toggle>("optionToggle", main.OptionBtn.transform);
            main.unlockBtn = Button("unlockBtn", m, gui.OnUnlockWithAnim);
            main.noAdsBtn = Button("noAdsBtn", m, main.RemoveAdsPopUp);
            main.tapTypeImg = Button("tapTypeImg", m, main.ChangeTap).image;
            Button("restoreBtn", m, main.RestorePurchase);
            main.starsText = Child<Text>("starsText", m);
            main.starsTextTransform = main.starsText.rectTransform;
            main.starsToUnlockText = Child<Text>("starsToUnlockText", m);
            main.starsToUnlockTextTransform = main.starsToUnlockText.rectTransform;

            var gameMenu = Child<GameMenu>("GameMenu", canvas);
            gui.GameMenu = gameMenu.gameObject;
            gameMenu.gameController = game;
            gameMenu.pauseBtn = Button("pauseBtn", gameMenu.transform, gui.OnPausePress);
            gameMenu.upCaption = Child("upCaption", gameMenu.transform);
            gameMenu.upCaptionTransform = gameMenu.upCaption.AddComponent<RectTransform>();
            Button("challengeBtn", gameMenu.upCaption.transform, () => gui.ShowChallenge(false));

            var lose = Child("LoseMenu", canvas, typeof(Animator), typeof(LoseMenu)).GetComponent<LoseMenu>();
            gui.LoseMenu = lose.gameObject;
            lose.gameController = game;
            lose.GetComponent<Animator>().clips.Add(Clip("isShowUp", 1f, (0.5f, "RunStarCounter"), (0.8f, "RunChallenge"), (1f, "EventSystemActive")));
            lose.twiterBtn = Button("twiterBtn", lose.transform, gui.TwitterShare);
            lose.facebookBtn = Button("facebookBtn", lose.transform, gui.FaceBookShare);
            gui.dataSender.twitterBtn = lose.twiterBtn;
            gui.dataSender.faceBookBtn = lose.facebookBtn;
            // The shared screenshot's watermark: a plain white plate, a little see-through.
            var plate = new Color[64 * 32];
            System.Array.Fill(plate, new Color(1f, 1f, 1f, 0.9f));
            gui.dataSender.watermark = new Texture2D(64, 32) { name = "watermark" };
            gui.dataSender.watermark.SetPixels(plate);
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
            lose.xMode.gameObject.AddComponent<Text>();
            Button("restartBtn", lose.transform, gui.OnRestart);
            Button("menuBtn", lose.transform, gui.OnMenuPressFromLose);
            Button("shareBtn", lose.transform, gui.ShareToSocial);

            var resurect = Child("ResurectMenu", canvas, typeof(Animator), typeof(ResurectMenu)).GetComponent<ResurectMenu>();
            gui.resurectMenu = resurect;
            resurect.gameController = game;
            resurect.GetComponent<Animator>().clips.Add(Clip("Hide", 0.5f, (0.5f, "EndAnim")));
            Button("resurectBtn", resurect.transform, resurect.Resurect);
            Button("noThanksBtn", resurect.transform, resurect.HideMenu);
            resurect.gameObject.SetActive(false);

            var captions = Child<CaptionsMenu>("Captions", canvas);
            gui.Captions = captions.gameObject;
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
            gui.PurchasePopUp = PopUp<PopUpScript>("PurchasePopUp", canvas, gui);

            var skip = PopUp<SkipForFreePopUp>("SkipForFreeWindow", canvas, gui);
            gui.SkipForFreeWindow = skip;
            skip.gameController = game;
            skip.rateBtn = Button("rateBtn", skip.transform, () => skip.OnSkipForFreePress(0));
            skip.facebookBtn = Button("facebookBtn", skip.transform, () => skip.OnSkipForFreePress(1));
            skip.watchVideoBtn = Button("watchVideoBtn", skip.transform, () => skip.OnSkipForFreePress(2));
            skip.skinFacebookBtn = Button("skinFacebookBtn", skip.transform, () => skip.OnSkipForFreePress(1));
            skip.skinPurchaseBtn = Button("skinPurchaseBtn", skip.transform, () => skip.OnSkipForFreePress(0));
            skip.skinRestoreBtn = Button("skinRestoreBtn", skip.transform, () => skip.OnSkipForFreePress(2));
            skip.fadeInCurve = Linear(0, 1, 0.3f);
            skip.fadeOutCurve = Linear(1, 0, 0.3f);

            var info = PopUp<ChallengeInfo>("ChallengeInfoWindow", canvas, gui);
            gui.ChallengeInfoWindow = info;
            info.gameController = game;
            info.gameMenu = gameMenu;
            info.loseMenu = lose;
            info.fadeInCurve = Linear(0, 1, 0.3f);
            info.fadeOutCurve = Linear(1, 0, 0.3f);
            info.skipBtn = Button("skipBtn", info.transform, info.DebugSkip);
            Button("rerollBtn", info.transform, info.DebugReRoll);
            Button("hideTaskBtn", info.transform, info.HideTask);
            info.backBlack = Button("backBlack", info.transform, info.OnOkPress).gameObject;
            info.okBtn.gameObject.AddComponent<CanvasGroup>();
            info.skipBtn.gameObject.AddComponent<CanvasGroup>();
            info.rewardMultPlane = Child("rewardMultPlane", info.transform, typeof(CanvasGroup));
            info.rewardStarPlane = Child("rewardStarPlane", info.transform, typeof(CanvasGroup));
            info.rewardSkipPlane = Child("rewardSkipPlane", info.transform, typeof(CanvasGroup));
            info.rewardInGamePlane = Child("rewardInGamePlane", info.transform, typeof(CanvasGroup), typeof(Image));
            foreach (var name in new[] { "backSlider", "backRight", "backLeft", "backHead", "backGround" })
                typeof(ChallengeInfo).GetField(name).SetValue(info, Child(name, info.transform, typeof(Image)));
            info.star = GuiStar("star", info.transform);
            info.starLoseCentered = GuiStar("starLoseCentered", info.transform);
            info.slider = Child<Slider>("challengeSlider", info.transform);

            gui.challengeComplPlane = Plane<ChallengeComplPlane>("challengeComplPlane", canvas, game);
            gui.challengeFailedPlane = Plane<ChallengeFailedPlane>("challengeFailedPlane", canvas, game);

            var debug = Child<DebugGUI>("OptionDEBUG", canvas);
            gui.OptionDEBUG = debug.gameObject;
            debug.gameController = game;
            debug.saveBtns = new UnityEngine.UI.Button[0];
            // The panel's sliders reach past every value the panel sets on them.
            foreach (var field in typeof(DebugGUI).GetFields())
                if (field.FieldType == typeof(Slider))
                {
                    var slider = Child<Slider>(field.Name, debug.transform);
                    slider.minValue = -1000f;
                    slider.maxValue = 1000f;
                    field.SetValue(debug, slider);
                }

            gui.subStarsPrefab = Object("SubStars", typeof(Text), typeof(Animator), typeof(SubStarsScript)).GetComponent<SubStarsScript>();
            gui.subStarsPrefab.GetComponent<Animator>().clips.Add(Clip("", 1f, (1f, "DestroySelf")));
        }

        static T PopUp<T>(string name, Transform canvas, GUIController gui) where T : PopUpScript
        {
            var popUp = Child(name, canvas, typeof(CanvasGroup), typeof(T)).GetComponent<T>();
            popUp.guiController = gui;
            popUp.captionImg = Child<Image>("captionImg", popUp.transform);
            popUp.captionText = Child<Text>("captionText", popUp.transform);
            popUp.additionalText = Child<Text>("additionalText", popUp.transform);
            popUp.okBtn = Button("okBtn", popUp.transform, popUp.OnOkPress).GetComponent<RectTransform>();
            popUp.cancelBtn = Button("cancelBtn", popUp.transform, popUp.OnCancelPress).GetComponent<RectTransform>();
            popUp.gameObject.SetActive(false);
            return popUp;
        }

        static T Plane<T>(string name, Transform canvas, GameController game) where T : ChallengeComplPlane
        {
            var plane = Child<T>(name, canvas);
            plane.gameController = game;
            plane.moveInOut = Linear(0, 1);
            plane.gameObject.SetActive(false);
            return plane;
        }

        static GUIStar GuiStar(string name, Transform parent)
        {
            var star = Child<GUIStar>(name, parent);
            star.starMoveShiftX = Linear(0, 0);
            star.starMoveShiftY = Linear(0, 0);
            return star;
        }
    }
}
