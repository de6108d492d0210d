// The menu's jobs as the player does them (skins, unlocking and buying them, options, pause and
// leaving, saved progress), then the rules of the skin price and unlock under them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game in a child process through GameRun, feeds it one script of
    /// presses, drags and waits, and reads the printed screens back by index. An extra or missing
    /// "screen" in a script therefore shifts every index after it.
    /// </summary>
    public class MenuTests
    {
        // The screens that `screen` printed, in order.
        static string[] Screens(string output) =>
            output.Split("-- screen --\n").Skip(1).Select(s => s.Substring(0, s.IndexOf("--\n"))).ToArray();

        /// <summary>
        /// Saves progress that holds only the star total, where each key maps to a type and a
        /// string value: WithStars(300) writes {"S.totalStars":["int","300"]}. Extra entries go in
        /// `more`, which must begin with a comma.
        /// </summary>
        static GameRun WithStars(int stars, string more = "")
        {
            var run = new GameRun();
            run.SaveProgress("{\"S.totalStars\":[\"int\",\"" + stars + "\"]" + more + "}");
            return run;
        }

        /// <summary>
        /// Starting on the first skin, prevBtn wraps round to Cheese, reported as level ID 2, and
        /// nextBtn wraps back to the first skin, which shows no name or unlock button. An 800-pixel
        /// leftward drag then slides to Caramel, while the later 60-pixel drag leaves it in place.
        /// </summary>
        [Fact]
        public void SkinsSlideInWrapAtBothEndsAndLockedOnesHidePlay()
        {
            using var run = new GameRun();
            string output = run.Play("press prevBtn", "wait 1.5", "screen", "press nextBtn", "wait 1.5", "screen",
                "drag 900 900 100 900", "wait 1.5", "screen", "press playBtn", "drag 500 900 560 900", "wait 1", "screen", "quit");
            var s = Screens(output);
            Assert.Contains("Run level with ID: 2", output);
            Assert.Contains("text SkinName: Cheese", s[0]);
            Assert.Contains("text starsToUnlockText: 500", s[0]);
            Assert.Contains("button unlockBtn: lockedOff", s[0]);
            // A locked skin hides playBtn, so the later press on Caramel is logged as refused and
            // no round starts.
            Assert.DoesNotContain("playBtn", s[0]);
            Assert.DoesNotContain("SkinName", s[1]);
            Assert.DoesNotContain("unlockBtn", s[1]);
            Assert.Contains("button playBtn", s[1]);
            Assert.Contains("text SkinName: Caramel", s[2]);
            Assert.Contains("refused: no active button playBtn", output);
            Assert.Contains("text SkinName: Caramel", s[3]);
            // Only prev, next and the long drag count as moves, giving three.
            Assert.Equal(3, output.Split("\n").Count(l => l == "NextLvl" || l == "PrevLvl"));
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// With 300 stars, Caramel's unlock button shows lockedOn, unlike the lockedOff that Cheese
        /// shows with no stars. Pressing it spends 200 and leaves 100. Cheese at 500 is then out of
        /// reach, so the same press opens the skip pop-up and the stars stay at 100.
        /// </summary>
        [Fact]
        public void UnlockingSpendsTheStarsOrOpensTheSkipPopUp()
        {
            using var run = WithStars(300);
            string output = run.Play("press nextBtn", "wait 1.5", "screen", "press unlockBtn", "wait 1.2", "screen",
                "press nextBtn", "wait 1.5", "press unlockBtn", "wait 1", "screen", "quit");
            var s = Screens(output);
            Assert.Contains("button unlockBtn: lockedOn", s[0]);
            Assert.Contains("text starsText: 100", s[1]);
            Assert.Contains("button playBtn", s[1]);
            Assert.DoesNotContain("unlockBtn", s[1]);
            Assert.DoesNotContain("starsToUnlockText", s[1]);
            Assert.Contains("text starsText: 100", s[2]);
            Assert.Contains("button skinPurchaseBtn", s[2]);
            Assert.DoesNotContain("rateBtn", s[2]);
            Assert.DoesNotContain("playBtn", s[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// With no stars, tries each way out of Caramel's skip pop-up. Purchase and restore both
        /// fail in the test host and leave the skin locked, while the share unlocks it. After that,
        /// the share button on the next locked skin is listed as not interactable.
        /// </summary>
        [Fact]
        public void SkipPopUpBuysUnpaidRestoresNothingAndSharesWhenDue()
        {
            using var run = new GameRun();
            string output = run.Play("press nextBtn", "wait 1.5", "press unlockBtn", "wait 1", "press skinPurchaseBtn", "wait 1.5", "screen",
                "press okBtn", "press unlockBtn", "wait 1", "press skinRestoreBtn", "wait 1.5", "screen",
                "press okBtn", "press unlockBtn", "wait 1", "press skinFacebookBtn", "wait 1.5", "screen",
                "press nextBtn", "wait 1.5", "press unlockBtn", "wait 1", "screen", "quit");
            var s = Screens(output);
            Assert.Contains("IAP: purchase of skin_caramel failed", output);
            Assert.Contains("text captionText: PURCHASE FAILED", s[0]);
            Assert.Contains("button unlockBtn", s[0]);
            Assert.DoesNotContain("playBtn", s[0]);
            Assert.Contains("text captionText: RESTORE FAILED", s[1]);
            Assert.Contains("button unlockBtn", s[1]);
            Assert.DoesNotContain("refused", output);
            Assert.Contains("button playBtn", s[2]);
            Assert.DoesNotContain("unlockBtn", s[2]);
            Assert.Contains("button skinFacebookBtn (not interactable)", s[3]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// The ad-removal product is bought as purchasetest and the purchase fails, leaving the
        /// button and the star total as they were; restoring then finds nothing.
        /// </summary>
        [Fact]
        public void RemovingAdsIsUnpaidAndRestoreFindsNone()
        {
            using var run = new GameRun();
            string output = run.Play("press noAdsBtn", "press okBtn", "screen", "press okBtn", "press restoreBtn", "screen", "quit");
            var s = Screens(output);
            Assert.Contains("IAP: purchase of purchasetest failed", output);
            Assert.Contains("text captionText: PURCHASE FAILED", s[0]);
            // The trailing newline shows the button is listed with no state or "(not
            // interactable)" suffix after its name.
            Assert.Contains("button noAdsBtn\n", s[0]);
            Assert.Contains("text starsText: 0", s[0]);
            Assert.Contains("text captionText: RESTORE FAILED", s[1]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// Both starts share one GameRun and so one data folder, which is how the second start sees
        /// the choices the first one saved.
        /// </summary>
        [Fact]
        public void OptionsSwitchSoundMusicAndTapAndKeepThemForTheNextStart()
        {
            using var run = new GameRun();
            string first = run.Play("press OptionBtn", "screen", "press soundBtn", "press musicBtn", "press tapTypeImg", "press OptionBtn", "screen", "quit");
            string second = run.Play("press OptionBtn", "screen", "quit");
            var s = Screens(first);
            Assert.Contains("button soundBtn: soundOn", s[0]);
            Assert.Contains("button musicBtn: musicOn", s[0]);
            Assert.Contains("button tapTypeImg: regularTapImg", s[0]);
            // Pressing OptionBtn again closes the panel, so the sound switch is gone. The tap-type
            // image is still listed and now shows the slide mode.
            Assert.DoesNotContain("soundBtn", s[1]);
            Assert.Contains("button tapTypeImg: slideTapImg", s[1]);
            Assert.Contains("button soundBtn: soundOff", Screens(second)[0]);
            Assert.Contains("button musicBtn: musicOff", Screens(second)[0]);
            Assert.DoesNotContain("Exception", first + second);
        }

        /// <summary>
        /// Walks the pause and leave dialogs: pause and resume by button, then Escape to pause, to
        /// ask about going back to the menu and, from the menu, to ask about quitting.
        /// </summary>
        [Fact]
        public void PauseResumeBackToMenuEscapeAndQuit()
        {
            using var run = new GameRun();
            string output = run.Play("press playBtn", "wait 1", "press pauseBtn", "screen", "press playBtn", "wait 1", "screen",
                "key Escape", "wait 1", "screen", "key Escape", "wait 1", "key Escape", "screen", "press okBtn", "wait 1", "screen",
                "key Escape", "wait 1", "key Escape", "screen", "press cancelBtn", "screen", "press quitBtn", "screen", "press okBtn", "screen");
            var s = Screens(output);
            Assert.Contains("button MainMenuBtn", s[0]);
            Assert.Contains("button playBtn", s[0]);
            Assert.Contains("button pauseBtn", s[1]);
            Assert.DoesNotContain("playBtn", s[1]);
            Assert.Contains("button MainMenuBtn", s[2]);
            Assert.Contains("text captionText: Back to the menu?", s[3]);
            Assert.Contains("PlayReturnToMenu", output);
            Assert.Contains("button prevBtn", s[4]);
            Assert.Contains("text captionText: Quit the game?", s[5]);
            Assert.Contains("button playBtn", s[6]);
            Assert.Contains("text captionText: Quit the game?", s[7]);
            // The last okBtn quits the game, so the final screen request prints nothing and only
            // eight screens come back.
            Assert.Equal(8, s.Length);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// The first start unlocks Caramel, moves on to Cheese and quits through the dialog. The
        /// second start must read 100 stars and the best score of 1234, and must open on Cheese,
        /// the skin shown at quit. The challenge saved at ID 2 is shown as CHALLENGE 3.
        /// </summary>
        [Fact]
        public void ProgressSavedAtQuitIsReadAtTheNextStart()
        {
            using var run = WithStars(300, ",\"S.bestScore\":[\"int\",\"1234\"],\"S.challengeID\":[\"int\",\"2\"]");
            string first = run.Play("press nextBtn", "wait 1.5", "press unlockBtn", "wait 1.2", "press nextBtn", "wait 1.5", "press quitBtn", "press okBtn");
            string second = run.Play("screen", "press prevBtn", "wait 1.5", "screen", "quit");
            var s = Screens(second);
            Assert.Contains("S=100 bS=1234", second);
            Assert.Contains("text starsText: 100", s[0]);
            Assert.Contains("text SkinName: Cheese", s[0]);
            Assert.Contains("button unlockBtn", s[0]);
            Assert.Contains("text captionText: CHALLENGE 3", s[0]);
            Assert.Contains("text SkinName: Caramel", s[1]);
            Assert.Contains("button playBtn", s[1]);
            Assert.DoesNotContain("Exception", first + second);
        }
    }

    /// <summary>
    /// These tests set process-wide statics such as Application.persistentDataPath and PlayerPrefs,
    /// so xUnit runs every class in this collection one at a time.
    /// </summary>
    [CollectionDefinition("Menu rules in process", DisableParallelization = true)]
    public class MenuRulesCollection { }

    // The price and unlock rules on a game controller outside the scene, with three skins and the
    // second one shown.
    [Collection("Menu rules in process")]
    public class MenuRuleTests : IDisposable
    {
        /// <summary>
        /// Removes the folder that the last Game call pointed the prefs at.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        }

        /// <summary>
        /// Builds a controller outside any scene, with a fresh data path, cleared prefs, three
        /// levels priced 0, `price` and 500, and a star total. The shown level is written into the
        /// private currLvlInfo field by reflection. Its LvlInfo is made uninitialised, so no
        /// constructor runs, and its index 1 is why the saved keys end in 1.
        /// </summary>
        static GameController Game(int stars, int price)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.DeleteAll();
            var game = new GameObject("GameController", false).AddComponent<GameController>();
            game.lvl_prefabs = new[] { 0, price, 500 }.Select(p =>
            {
                var lvl = new GameObject("Level", false).AddComponent<LvlScript>();
                lvl.priceToUnlock = p;
                return lvl.gameObject;
            }).ToArray();
            game.totalStars = (IntEnc)stars;
            var shown = (GameController.LvlInfo)RuntimeHelpers.GetUninitializedObject(typeof(GameController.LvlInfo));
            shown.index = 1;
            shown.script = game.lvl_prefabs[1].GetComponent<LvlScript>();
            typeof(GameController).GetField("currLvlInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, shown);
            return game;
        }

        /// <summary>
        /// At a price of 200, taking 50 returns 50 and leaves 150, saved as PriceToUnlock1. Asking
        /// for ten million then takes only the 150 that is left, returns 150 and brings the price
        /// to 0.
        /// </summary>
        [Fact]
        public void SubLvlPriceTakesOffAtMostThePriceAndSavesIt()
        {
            var game = Game(0, 200);
            game.IsLvlUnlock();
            Assert.Equal(50, game.SubLvlPrice(50));
            Assert.Equal(150, game.GetLvlPrice());
            Assert.Equal(150, SPlayerPrefs.GetInt("PriceToUnlock1"));
            Assert.Equal(150, game.SubLvlPrice(10000000));
            Assert.Equal(0, game.GetLvlPrice());
            Assert.Equal(0, SPlayerPrefs.GetInt("PriceToUnlock1"));
        }

        /// <summary>
        /// Runs the private SendGAStatistic with true by reflection, after giving the controller
        /// the parts it reads: a zero score, two giant coals typed as bow coals, a challenge
        /// controller at level 0 built without a constructor, and a tap controller with no used
        /// taps.
        /// </summary>
        [Fact]
        public void ACoalDeathWithTwoGiantCoalsOnTheFieldStillCountsTheRound()
        {
            // The same controller ends a round: its statistics count it once per death.
            var game = Game(0, 200);
            game.score = (IntEnc)0;
            var level = game.lvl_prefabs[1].GetComponent<LvlScript>();
            level.physicController = level.gameObject.AddComponent<PhysicController>();
            level.difficultyManager = level.gameObject.AddComponent<DifficultyManager>();
            for (int i = 0; i < 2; i++) level.physicController.stars.Add(new GameObject("GiantCoal", false).AddComponent<CoalGigantMyPhysic>());
            level.physicController.stars.ForEach(boss => boss.type = ObjPhysics.OType.OBJ_COAL_KIND_BOW);
            var challenges = (ChallengeController)RuntimeHelpers.GetUninitializedObject(typeof(ChallengeController));
            challenges._lvl = (IntEnc)0;
            var taps = game.gameObject.AddComponent<TapController>();
            typeof(TapController).GetField("usedTaps", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(taps, new TapInterface[0]);
            foreach (var (name, value) in new (string, object)[] { ("challengeController", challenges), ("tapController", taps) })
                typeof(GameController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, value);
            typeof(GameController).GetMethod("SendGAStatistic", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { true });
            Assert.Equal(1, game.playerTotalRound);
        }

        /// <summary>
        /// With 199 stars against a price of 200, the unlock fails and neither spends nor saves.
        /// With 500 it spends 200 and leaves 300. A second call on the now-unlocked skin returns
        /// true without spending again.
        /// </summary>
        [Fact]
        public void UnlockLvlSpendsThePriceOnceAndOnlyWithEnoughStars()
        {
            var game = Game(199, 200);
            Assert.False(game.UnlockLvl());
            Assert.Equal(199, game.totalStars.GetValue());
            Assert.False(game.IsLvlUnlock());
            Assert.Equal(0, SPlayerPrefs.GetInt("lvlUnlock1"));

            game.totalStars = (IntEnc)500;
            Assert.True(game.UnlockLvl());
            Assert.Equal(300, game.totalStars.GetValue());
            Assert.True(game.IsLvlUnlock());
            Assert.True(game.UnlockLvl());
            Assert.Equal(300, game.totalStars.GetValue());
            // The unlock flag reaches the prefs file on disk with "S." in front of its key, the
            // same form WithStars writes.
            Assert.Contains("\"S.lvlUnlock1\":[\"int\",\"1\"]", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json")));
            Assert.Equal(300, SPlayerPrefs.GetInt("totalStars"));
        }
    }
}
