// The challenge part of the canvas: the challenge window (ChallengeInfo) with its buttons and the
// planes of its OK button, and the half-way, completed and failed planes that the game puts under
// the game menu's top caption.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scene
    {
        static void Challenge(GameController game, GUIController gui, Transform canvas, GameMenu gameMenu, LoseMenu lose)
        {
            var info = PopUp<ChallengeInfo>("ChallengeInfoWindow", canvas, gui);
            gui.ChallengeInfoWindow = info;
            info.gameController = game;
            info.gameMenu = gameMenu;
            info.loseMenu = lose;
            info.fadeInCurve = Linear(0, 1, 0.3f);
            info.fadeOutCurve = Linear(1, 0, 0.3f);
            // The window is a canvas of its own: its raycaster is off while it slides.
            info.graphicRaycaster = info.gameObject.AddComponent<GraphicRaycaster>();
            // No cancel button: OnCancelPress is empty, ShowChallenge calls it to hide the window.
            info.cancelBtn.gameObject.SetActive(false);
            info.skipBtn = Button("skipBtn", info.transform, info.DebugSkip);
            info.skipCostText = Child<Text>("skipCostText", info.skipBtn.transform);
            // Reroll sits with skip: shown and hidden with it (DebugReRoll shows skipBtn again).
            Button("rerollBtn", info.skipBtn.transform, info.DebugReRoll);
            // The dark backdrop closes the window (and lets the lose screen's coal cool on).
            info.backBlack = Button("backBlack", info.transform, info.HideTask).gameObject;
            info.okBtn.gameObject.AddComponent<CanvasGroup>();
            info.skipBtn.gameObject.AddComponent<CanvasGroup>();
            // The OK button shows one of three rewards: the multiplier, the bonus stars, the skip price.
            info.rewardMultPlane = Child("rewardMultPlane", info.okBtn, typeof(CanvasGroup));
            info.RewardMulCountText = Child<Text>("RewardMulCountText", info.rewardMultPlane.transform);
            info.rewardStarPlane = Child("rewardStarPlane", info.okBtn, typeof(CanvasGroup));
            info.rewStarCount = Child<Text>("rewStarCount", info.rewardStarPlane.transform);
            info.rewardSkipPlane = Child("rewardSkipPlane", info.okBtn, typeof(CanvasGroup));
            info.skipInRewardCostText = Child<Text>("skipInRewardCostText", info.rewardSkipPlane.transform);
            info.rewardInGamePlane = Child("rewardInGamePlane", info.transform, typeof(CanvasGroup), typeof(Image));
            info.RewardMulMiniCountText = Child<Text>("RewardMulMiniCountText", info.rewardInGamePlane.transform);
            foreach (var name in new[] { "backSlider", "backRight", "backLeft", "backHead", "backGround" })
                typeof(ChallengeInfo).GetField(name).SetValue(info, Child(name, info.transform, typeof(Image)));
            info.star = GuiStar("star", info.transform);
            info.starLoseCentered = GuiStar("starLoseCentered", info.transform);
            info.slider = Child<Slider>("challengeSlider", info.transform);
            // Debug: the options' toggle says whether challenges are paid for; free ones show the
            // plane with the step back to the previous challenge.
            info.challengeChangePlane = Child("challengeChangePlane", info.transform);
            Button("deSkipBtn", info.challengeChangePlane.transform, info.DebugDeSkip);
            info.challengeChangePlane.SetActive(false);
            var payFor = gui.MainMenu.GetComponent<MainMenu>().OptionBtn.transform.FindChild("optionToggle").GetComponent<Toggle>();
            payFor.isOn = true;
            payFor.onValueChanged.AddListener(_ => info.DebugIsPayFor(payFor));

            gui.challengeComplPlane = Plane<ChallengeComplPlane>("challengeComplPlane", canvas, game);
            gui.challengeFailedPlane = Plane<ChallengeFailedPlane>("challengeFailedPlane", canvas, game);
        }

        static T Plane<T>(string name, Transform canvas, GameController game) where T : ChallengeComplPlane
        {
            var plane = Child<T>(name, canvas);
            plane.gameController = game;
            plane.moveInOut = Linear(0, 1);
            plane.gameObject.SetActive(false);
            return plane;
        }
    }
}
