/*
 * Checks what the game hands to the Android notification plugin and to Play Games Services by
 * reading those calls from the output of a child game. The messages are built from saved progress,
 * so each test first writes a best score or a star total. The leaderboard test also depends on its
 * two starts sharing one GameRun and so one data folder.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// The output is cut at the play press and again at the round start, so each scheduling
        /// must appear once at launch and once more when the app goes to the background mid-round,
        /// which also pauses the round back to the menu music.
        /// </summary>
        [Fact]
        public void NotificationsAreScheduledAtStartAndInTheBackgroundWhichPausesTheRound()
        {
            using var run = new GameRun();
            run.SaveProgress("""{"S.bestScore":["int","1234"]}""");
            string output = run.Play("press playBtn", "wait 1", "background", "screen", "quit");
            string atStart = output.Substring(0, output.IndexOf("pressed playBtn"));
            string inBackground = output.Substring(output.IndexOf("PlayLvl"));
            foreach (string part in new[] { atStart, inBackground })
            {
                Assert.Contains("Android: com.retroplugin.localnotify.Notification.SetRandomNotification(Your best score is 1234. Can you beat it?)", part);
                Assert.Contains("Android: com.retroplugin.localnotify.Notification.SetRandomNotification(Only 200 more stars to unlock a new skin!)", part);
                Assert.Contains("SheduleOnLockNotification(", part);
                Assert.Contains("SheduleNotification(PopCorn Blast, Your best is 1234. Come back and reach x2!, , 259200000, 2)", part);
            }
            Assert.Contains("PlayMenu", inBackground);
            Assert.DoesNotContain("button pauseBtn", inBackground);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// The next skin costs 200 stars, so 150 leaves 50 to go and 200 is enough; with both
        /// locked skins already unlocked, only the plain reminder is left. In every case the star
        /// message is the fifth and last of five random texts.
        /// </summary>
        [Theory]
        [InlineData("""{"S.totalStars":["int","150"]}""", "Only 50 more stars to unlock a new skin!")]
        [InlineData("""{"S.totalStars":["int","200"]}""", "You have enough stars to unlock new level!")]
        [InlineData("""{"S.lvlUnlock1":["int","1"],"S.lvlUnlock2":["int","1"]}""", "Come back and pop some corn!")]
        public void TheStarMessageFollowsTheStarsToTheNextSkin(string prefs, string message)
        {
            using var run = new GameRun();
            run.SaveProgress(prefs);
            string[] texts = run.Play("quit").Split('\n').Where(l => l.Contains("SetRandomNotification(")).ToArray();
            Assert.Equal(5, texts.Length);
            Assert.EndsWith("SetRandomNotification(" + message + ")", texts[4].TrimEnd());
        }

        [Fact]
        public void LeaderboardSignsInSubmitsTheBestScoreAndTheNextStartSignsInByItself()
        {
            using var run = new GameRun();
            run.SaveProgress("""{"S.bestScore":["int","1234"]}""");
            string first = run.Play("press leaderBoard", "quit");
            string pressed = first.Substring(first.IndexOf("pressed leaderBoard"));
            // No sign-in may happen at launch before the press. Once the player has signed in, the
            // next start signs in and submits the best score by itself.
            Assert.DoesNotContain("signed in", first.Substring(0, first.IndexOf("pressed leaderBoard")));
            Assert.Contains("PlayGameServices: signed in as local-player", pressed);
            Assert.Contains("PlayGameServices: score 1234 submitted to YOUR_LEADERBOARD_ID", pressed);
            Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 1. local-player 1234", pressed);

            string second = run.Play("quit");
            Assert.Contains("PlayGameServices: signed in as local-player", second);
            Assert.Contains("PlayGameServices: score 1234 submitted to YOUR_LEADERBOARD_ID", second);
        }
    }
}
