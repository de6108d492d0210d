/*
 * Drives the game through GameRun scripts of presses, waits and touches, then reads screen text by
 * element name to follow a challenge from its window through a round, completion, skip, reroll and
 * the next start. Do returns the screen after its steps, Play returns a whole session's output
 * with "-- screen --" markers, and SaveProgress seeds stored preferences, so tests needing saved
 * state call it before the first Do or Play. ChallengeRuleTests builds ChallengeController objects
 * directly; the task lists and per-round checker data are static and shared, so every controller
 * is built on cleared lists and the failure test clears the round data itself. The end-to-end
 * tests also assert that no "Exception" appears in the captured output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The challenge jobs as the player meets them: the window, progress in a round, completing,
    // skipping and rerolling, and the challenge read back at the next start.
    public class ChallengeTests
    {
        [Fact]
        public void TheWindowShowsTheTaskItsTargetAndMultiplierAndTheGameCaptionTheMultiplier()
        {
            using var run = new GameRun();
            // Do with no steps returns the starting screen; Text gives null for an element that is
            // not shown, as the play screen's missing additionalText shows.
            string start = run.Do();
            Assert.Equal("CHALLENGE 1", GameRun.Text(start, "captionText"));
            Assert.Equal("TAP <color=#bbff46>30 TIMES</color>", GameRun.Text(start, "additionalText"));
            Assert.Equal("X2", GameRun.Text(start, "RewardMulMiniCountText"));
            Assert.Equal("20", GameRun.Text(start, "skipCostText"));

            // A skin change hides the window; the menu's button shows it with skip and reroll,
            // dimming the menu's buttons, and hides it again.
            string hidden = run.Do("press nextBtn", "wait 1.5", "press prevBtn", "wait 1.5");
            // Switching skin forward and back closes the window, so the skip button is gone even
            // though the challenge is unchanged.
            Assert.DoesNotContain("button skipBtn", hidden);
            // The same menu button toggles the window, so a second press hides it and the
            // leaderboard button loses its dimmed mark.
            string shown = run.Do("press menuChallengeBtn", "wait 1");
            Assert.Equal("CHALLENGE 1", GameRun.Text(shown, "captionText"));
            Assert.Contains("button skipBtn\nbutton rerollBtn", shown);
            Assert.Contains("button leaderBoard (dimmed)", shown);
            string closed = run.Do("press menuChallengeBtn", "wait 1");
            Assert.DoesNotContain("button skipBtn", closed);
            Assert.Contains("button leaderBoard\n", closed);
            // The menu keeps the window as the player left it after a round.
            Assert.DoesNotContain("button skipBtn", run.Do("press playBtn", "press pauseBtn", "press MainMenuBtn", "press okBtn", "wait 1"));
            run.Do("press menuChallengeBtn", "wait 1");
            // The window is opened before this round, and it is open again on returning, so the
            // menu restores the open or closed state rather than a default.
            Assert.Contains("button skipBtn", run.Do("press playBtn", "press pauseBtn", "press MainMenuBtn", "press okBtn", "wait 1"));

            string play = run.Do("press playBtn", "wait 1");
            // During play bestScore carries the challenge number: 1 here, and 2 after a skip in
            // the pop-up test.
            Assert.Equal("1", GameRun.Text(play, "bestScore"));
            Assert.Null(GameRun.Text(play, "additionalText"));

            string pause = run.Do("press pauseBtn", "wait 1");
            // Pausing brings the task line back with its colour markup, while the play screen
            // shows none.
            Assert.Equal("TAP <color=#bbff46>30 TIMES</color>", GameRun.Text(pause, "additionalText"));
            Assert.DoesNotContain("Exception", start + play + pause);
        }

        [Fact]
        public void ProgressShowsOnAPlaneAndBreakingTheSideRuleFailsItWithItsMessage()
        {
            using var run = new GameRun();
            // The saved level 5 shows as CHALLENGE 6 in play, and the counter 25 of the target 40
            // appears in both the slider and the plane. Sub task -2 adds the blue side rule to the
            // task text.
            run.SaveProgress("""{"S.taskSaved":["int","1"],"S.challengeID":["int","5"],"S.challengeLVL":["int","5"],"S.mainTaskID":["int","3"],"S.mainTaskLimit":["int","40"],"S.mainTaskCounter":["int","25"],"S.isGlobal":["int","1"],"S.isArea":["int","-1"],"S.isSubTask":["int","1"],"S.SubTaskID":["int","-2"]}""");
            string start = run.Do();
            Assert.Equal("POP UP <color=#bbff46>40 CORNS</color> / <color=#56b4fe>USE FULL TAPS ONLY</color>", GameRun.Text(start, "additionalText"));
            Assert.Equal("25", GameRun.Text(start, "sliderText"));

            string play = run.Do("press playBtn", "wait 0.5");
            Assert.Equal("CHALLENGE 6", GameRun.Text(play, "challengeLvl"));
            Assert.Equal("25", GameRun.Text(play, "complited"));

            // A single short touch breaks the -2 side rule, so the plane's complited text switches
            // from the counter to the failure message that the rule test also expects for -2.
            string tapped = run.Do("touch 540 1500 0.1", "wait 0.5");
            Assert.Equal("TAP WAS USED", GameRun.Text(tapped, "complited"));
            Assert.DoesNotContain("Exception", start + play + tapped);
        }

        [Fact]
        public void CompletingTheChallengeAddsBonusStarsMultipliesTheScoreAndMovesToTheNext()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            // PlayUntil returns a nullable position; the round is played on until a coal shows,
            // then touching it ends the round and the end screen appears after the wait.
            run.PlayUntil("Nothing", 170);
            var coal = run.PlayUntil("Coal");
            Assert.NotNull(coal);
            string lost = run.Do($"touch {coal.Value.x} {coal.Value.y} 0.1", "wait 11");
            // On the end screen the task line has no colour markup, unlike the window's.
            Assert.Equal("TAP 30 TIMES", GameRun.Text(lost, "additionalText"));
            // Over twice the 30 taps: the overshoot's stars plus 5, rounded up to 10.
            Assert.Equal("10", GameRun.Text(lost, "rewStarCount"));
            int stars = int.Parse(GameRun.Text(lost, "starText"));
            int score = int.Parse(GameRun.Text(lost, "newBestScoreValue").Replace(",", ""));

            string shower = run.Do("press okBtn", "wait 2");
            // Confirming the reward adds exactly the 10 bonus stars to the star counter shown
            // before.
            Assert.Equal(stars + 10, int.Parse(GameRun.Text(shower, "starText")));

            string next = run.Do("press okBtn", "wait 2");
            Assert.Equal("MULTIPLIER <color=#f7ebeb>X2</color>", GameRun.Text(next, "multiplierValueBest"));
            // The next screen doubles the round's score by challenge 1's X2, then opens the next
            // challenge, whose reward is X3.
            Assert.Equal(score * 2, int.Parse(GameRun.Text(next, "newBestScoreValue").Replace(",", "")));
            Assert.Equal("NEW CHALLENGE", GameRun.Text(next, "captionText"));
            Assert.Equal("BLOW UP <color=#bbff46>1 BOMB</color>", GameRun.Text(next, "additionalText"));
            Assert.Equal("X3", GameRun.Text(next, "RewardMulMiniCountText"));
            Assert.DoesNotContain("Exception", lost + shower + next);
        }

        [Fact]
        public void StarsPayForARerollAndForASkip()
        {
            using var run = new GameRun();
            run.SaveProgress("""{"S.totalStars":["int","40"]}""");
            string reroll = run.Do("wait 1", "press rerollBtn");
            // Reroll costs 5 at this level: 40 - 5 = 35, and the task text changes from the
            // default tap task.
            Assert.Equal("35", GameRun.Text(reroll, "starsText"));
            Assert.NotEqual("TAP <color=#bbff46>30 TIMES</color>", GameRun.Text(reroll, "additionalText"));

            string skip = run.Do("press skipBtn", "wait 2");
            // Skip costs 20: 35 - 20 = 15.
            Assert.Equal("15", GameRun.Text(skip, "starsText"));
            // After the skip the slider shows the rerolled task's target, the number right after
            // the colour tag, so a skip fills the counter to the target.
            Assert.Contains(">" + GameRun.Text(skip, "sliderText") + " ", GameRun.Text(reroll, "additionalText"));

            string next = run.Do("press okBtn", "wait 2");
            Assert.Equal("CHALLENGE 2", GameRun.Text(next, "captionText"));
            // Challenge 2 after a skip is the same bomb task that follows a completed challenge 1,
            // whatever the reroll drew.
            Assert.Equal("BLOW UP <color=#bbff46>1 BOMB</color>", GameRun.Text(next, "additionalText"));
            Assert.DoesNotContain("Exception", reroll + skip + next);
        }

        /// <summary>
        /// Each row gives stored preferences, the pop-up button pressed, a line the run must log,
        /// and whether the challenge is skipped. With IsRated set, rateBtn logs a failed purchase
        /// instead of opening the store.
        /// </summary>
        [Theory]
        [InlineData("{}", "rateBtn", "market://details", true)]
        [InlineData("{}", "facebookBtn", "android.content.Intent.ACTION_SEND", true)]
        [InlineData("{}", "watchVideoBtn", "Appodeal: rewarded video shown", true)]
        [InlineData("""{"IsRated":["int","1"]}""", "rateBtn", "purchase error: billing unavailable", false)]
        public void WithoutStarsTheSkipPopUpSkipsForARatingAShareOrAVideoButNotAnUnpaidPurchase(string prefs, string button, string line, bool skipped)
        {
            using var run = new GameRun();
            run.SaveProgress(prefs);
            // With no stars the skip button opens the pop-up instead of skipping, which shows the
            // video button.
            string popUp = run.Do("wait 1", "press skipBtn", "wait 1");
            Assert.Contains("button watchVideoBtn", popUp);

            string pressed = run.Do($"press {button}", "wait 2");
            Assert.Contains(line, pressed);
            // A skip fills the slider to the 30-tap target; on a failed purchase no slider is
            // shown and the caption reports the failure.
            Assert.Equal(skipped ? "30" : null, GameRun.Text(pressed, "sliderText"));
            if (!skipped) Assert.Equal("PURCHASE FAILED", GameRun.Text(pressed, "captionText"));

            string played = run.Do("press okBtn", "wait 2", "press playBtn");
            // The challenge number seen in play confirms whether the skip took effect: 2 after a
            // skip, 1 otherwise.
            Assert.Equal(skipped ? "2" : "1", GameRun.Text(played, "bestScore"));
            Assert.DoesNotContain("Exception", popUp + pressed + played);
        }

        [Fact]
        public void TheChallengeItsLevelAndTheStarsAreReadBackAtTheNextStart()
        {
            using var run = new GameRun();
            run.SaveProgress("""{"S.totalStars":["int","40"]}""");
            // The first session skips, confirms, rerolls the new challenge and takes a screen
            // before quitting, so the saved state includes a rerolled challenge 2.
            string first = run.Play("wait 1", "press skipBtn", "wait 2", "press okBtn", "wait 2", "press rerollBtn", "screen", "quit");
            // Only the last screen of the session is compared.
            string before = first.Substring(first.LastIndexOf("-- screen --"));
            Assert.Equal("CHALLENGE 2", GameRun.Text(before, "captionText"));

            string after = run.Play("screen", "quit");
            // The second session starts from the saved prefs and must show the same task, target,
            // counter and stars as the first session's last screen.
            foreach (string text in new[] { "captionText", "additionalText", "sliderText", "starsText" })
                Assert.Equal(GameRun.Text(before, text), GameRun.Text(after, text));
            // 40 stars minus 20 for the skip and 5 for the reroll leaves 15.
            Assert.Equal("15", GameRun.Text(after, "starsText"));
        }
    }

    // The rules under the challenge jobs, on the game's own ChallengeController in this process.
    public class ChallengeRuleTests
    {
        // A controller as GameController makes one at start, at a level; the task lists are static
        // and filled again by each controller, so they are emptied first.
        static ChallengeController Controller(int lvl, bool keepSave = false)
        {
            // keepSave leaves prefs in place, so a second controller reads what the first saved.
            if (!keepSave) PlayerPrefs.DeleteAll();
            TaskList.mainTasks.Clear();
            TaskList.subTasks.Clear();
            TaskList.tutorList.Clear();
            TaskList.tasksIDsIndex.Clear();
            var game = new GameObject("GameController", false).AddComponent<GameController>();
            // All 13 curves are the same linear curve from (0,0) to (1,1), so every target in
            // these tests grows along it.
            game.challengeGrowCurves = Enumerable.Repeat(AnimationCurve.Linear(0, 0, 1, 1), 13).ToArray();
            // Three skins, each with skin, corn and coal names built from the skin name.
            game.lvl_prefabs = new[] { "CLASSIC", "CANDY", "SPACE" }.Select(name =>
            {
                var level = new GameObject(name, false).AddComponent<LvlScript>();
                level.skinName = name;
                level.skinCornName = name + " CORN";
                level.skinCoalName = name + " COAL";
                return level.gameObject;
            }).ToArray();
            game.totalStars = 0;
            // The controller starts with no stars, reading the game object built above.
            return new ChallengeController(game, 0, lvl);
        }

        [Theory]
        [InlineData(0, 2, 0, true, 30)]
        [InlineData(21, 3, -3, true, 50)]
        [InlineData(18, 2, 0, true, 480)]
        [InlineData(18, 2, 0, false, 190)]
        [InlineData(18, 2, -4, true, 230)]
        [InlineData(18, 13, 0, true, 253100)]
        [InlineData(120, 2, 0, true, 3600)]
        public void TheTargetOfATaskGrowsWithTheLevelAndIsRoundedToANeatStep(int lvl, int task, int subTask, bool isGlobal, int target)
        {
            var controller = Controller(lvl);
            Challenge challenge = controller.challenge;
            // Rerolls up to 2000 times until the wanted main task, sub task and global flag come
            // up together; a missing sub task counts as 0.
            for (int i = 0; i < 2000 && !(challenge.mainTask.ID == task && (challenge.subTask?.ID ?? 0) == subTask && challenge.isGlobal == isGlobal); i++)
                challenge = controller.ReMakeLvlChallenge(lvl);
            Assert.Equal((task, subTask, isGlobal), (challenge.mainTask.ID, challenge.subTask?.ID ?? 0, challenge.isGlobal));
            // At level 0 task 2 gives 30, the "TAP 30 TIMES" of the first window. At level 18 the
            // same task gives 480 when global and 190 when not, and sub task -4 brings it to 230.
            Assert.Equal(target, challenge.mainTask.curr_limmit);
        }

        [Theory]
        [InlineData(3, 20, 5)]
        [InlineData(7, 50, 10)]
        [InlineData(30, 100, 25)]
        [InlineData(60, 200, 50)]
        [InlineData(80, 300, 50)]
        [InlineData(250, 500, 100)]
        public void SkipAndRerollPricesFollowTheLevel(int lvl, int skip, int reroll)
        {
            var controller = Controller(lvl);
            // Both prices step up with the level: at level 3, 20 to skip and 5 to reroll; at level
            // 250, 500 and 100.
            Assert.Equal((skip, reroll), (controller.skipLvlCost, controller.rerolLvlCost));
        }

        [Theory]
        [InlineData(3, 100, 100, 0)]
        [InlineData(3, 100, 110, 0)]
        [InlineData(3, 100, 150, 5)]
        [InlineData(3, 100, 300, 20)]
        [InlineData(0, 30, 60, 10)]
        public void BonusStarsGrowWithTheOvershootAndRoundUpToFive(int lvl, int limit, int counter, int stars)
        {
            var controller = Controller(0);
            // Level, target and counter are set after building, so only these three values drive
            // the bonus.
            controller.challenge.lvl = lvl;
            controller.challenge.mainTask.curr_limmit = limit;
            controller.challenge.mainTask.counter = counter;
            // At level 3 and target 100, a counter of 110 gives 0, 150 gives 5 and 300 gives 20.
            Assert.Equal(stars, controller.GetAdditionalStarForChallenge());
        }

        [Fact]
        public void AStarFlyingToTheCounterBendsSidewaysAndOnlyWobblesUpAndDown()
        {
            var star = new GameObject("star", false).AddComponent<GUIStar>();
            star.Shoot(Vector3.zero, new Vector3(100, 0, 0), _ => { });
            float dt = Time.deltaTime;
            // Time.deltaTime is shared and static, so it is restored in finally even if Update
            // throws.
            Time.deltaTime = 0.25f;
            // Update is private, so it is invoked by reflection once with a quarter-second step.
            try { typeof(GUIStar).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(star, null); }
            finally { Time.deltaTime = dt; }
            // Half way along a flat flight the Y curve's middle key, at most 0.1 of the 100 units.
            Assert.InRange(star.transform.localPosition.y, -10.01f, 10.01f);
        }

        [Theory]
        [InlineData(-1, "isTapChange", "FULL TAP WAS USED")]
        [InlineData(-2, "isTapChange", "TAP WAS USED")]
        [InlineData(-4, "bombs", "BOMB WAS USED")]
        [InlineData(-4, "shock", "SHOCK WAS USED")]
        [InlineData(-7, "coals", "COALS WAS DESTROYED")]
        [InlineData(-3, "isTapChange", null)]
        [InlineData(-1, "bombs", null)]
        public void BreakingASideRuleFailsTheChallengeAndThePlaneTellsWhy(int subTask, string breach, string message)
        {
            var controller = Controller(5);
            Challenge challenge = controller.challenge;
            // Task 2's counter follows the round's taps, so three taps count as three.
            challenge.mainTask = TaskList.mainTasks.Find(t => t.ID == 2);
            challenge.subTask = TaskList.subTasks.Find(t => t.ID == subTask);
            // isPerArena is set to -1 for every row, and the task message is fixed before the
            // first check.
            challenge.isPerArena = -1;
            challenge.mainTask.curr_limmit = 100;
            controller.FixMainTaskMessage(challenge.mainTask, challenge.subTask);
            // The round data is static and shared with other tests, so both the current and
            // previous rounds are cleared first.
            TaskCheckers.dataPerRound.Clear();
            TaskCheckers.prevDataPerRound.Clear();
            TaskCheckers.dataPerRound.taps = 3;
            // The first check with three taps counts progress and must not fail.
            controller.CheckChallenge();
            Assert.False(controller.isFailed);
            Assert.Equal(3, challenge.mainTask.counter);

            switch (breach)
            {
                case "isTapChange": TaskCheckers.dataPerRound.isTapChange = true; break;
                case "bombs": TaskCheckers.dataPerRound.bombs++; break;
                case "shock": TaskCheckers.dataPerRound.shock++; break;
                case "coals": TaskCheckers.dataPerRound.coals++; break;
            }
            controller.CheckChallenge();
            // Each sub task fails only on its own breach, so -3 with a tap change and -1 with a
            // bomb give no failure.
            Assert.Equal(message != null, controller.IsShowFailedAnim());
            if (message == null) return;
            var plane = new GameObject("challengeFailedPlane", false).AddComponent<ChallengeFailedPlane>();
            plane.complited = plane.gameObject.AddComponent<UnityEngine.UI.Text>();
            // Running the failed event writes the message to the plane and uses up the pending
            // animation, so IsShowFailedAnim turns false.
            controller.RunFailedEvent(plane);
            Assert.Equal(message, plane.complited.text);
            Assert.False(controller.IsShowFailedAnim());
        }

        [Theory]
        [InlineData(14, true, false, 14, 1)]
        [InlineData(14, false, false, 14, 0)]
        [InlineData(14, true, true, 15, 0)]
        [InlineData(100, true, false, 100, 1)]
        public void TheSavedChallengeIsLoadedWithItsProgressOrAsTheNextOnceCompleted(int lvl, bool isGlobal, bool isComplited, int loadedLvl, int loadedCounter)
        {
            // Level 100 begins with its tutorial challenge, the bombs-by-shock task (12).
            var controller = Controller(lvl);
            Challenge saved = controller.challenge;
            saved.isGlobal = isGlobal;
            saved.isComplited = isComplited;
            saved.mainTask.counter = 1;
            // Once saved, a second controller at the same level reads the saved challenge back.
            controller.SaveChallenge();

            var loaded = Controller(lvl, keepSave: true);
            // Rows: a global unfinished challenge keeps its counter of 1; a non-global one loads
            // with 0; a completed one loads as level 15 with 0.
            Assert.Equal(loadedLvl, loaded._lvl.GetValue());
            Assert.Equal(loadedCounter, loaded.challenge.mainTask.counter);
            Assert.False(loaded.IsComplited());
            // An unfinished challenge is read back with its task, sub task, target, level and
            // isPerArena.
            if (!isComplited)
                Assert.Equal((saved.mainTask.ID, saved.subTask?.ID, saved.mainTask.curr_limmit, saved.lvl, saved.isPerArena),
                    (loaded.challenge.mainTask.ID, loaded.challenge.subTask?.ID, loaded.challenge.mainTask.curr_limmit, loaded.challenge.lvl, loaded.challenge.isPerArena));
        }

        [Fact]
        public void ASeenTutorialStaysSeenWhenACompletedSaveLoadsAsTheNextChallenge()
        {
            // Level 0 begins with its tutorial, which is kept as seen.
            var controller = Controller(0);
            controller.challenge.isComplited = true;
            controller.SaveChallenge();
            var loaded = Controller(0, keepSave: true);
            // Rebuilding the level 0 challenge after loading must not return the tutorial again.
            Assert.NotSame(TaskList.tutorList[0], loaded.ReMakeLvlChallenge(0));
        }
    }
}
