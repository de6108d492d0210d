/*
 * End-of-round tests that drive the whole game through GameRun: text commands go in through Do,
 * and the printed screens come back as strings to search. PlayToScore, Lose and UntilLoseMenu are
 * shared steps that tests chain in order: play, die, then wait for the lose menu to finish
 * counting. A test that needs earlier progress calls SaveProgress before its first press.
 * AdRuleTests instead builds CommercialController directly and steps Engine frames itself.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The ad rules on the game's own CommercialController in this process, with the ad stand-in.
    [Collection("Menu rules in process")]
    public class AdRuleTests
    {
        [Fact]
        public void ARewardVideoShownWithoutACallbackEndsQuietlyAndLeavesTheScreenFree()
        {
            var ads = new GameObject("CommercialController", false).AddComponent<CommercialController>();
            Engine.Wake(ads);
            // The count taken before the call lets the check after the frame demand that no new
            // exceptions were counted, rather than none at all in the process.
            int exceptions = Engine.exceptions;
            Assert.True(ads.ShowRewardVideo());
            Engine.Frame(1 / 60f);
            Assert.Equal(exceptions, Engine.exceptions);
            Assert.False(ads.isAppODealOnScreen);
        }
    }

    public class AfterRoundTests
    {
        // Saved progress of a player with two rounds played and a first challenge of 1000 taps,
        // which one round does not finish: the next death is the third round.
        const string TwoRoundsPlayed = """{"playerTotalRound":["int","2"],"S.taskSaved":["int","1"],"S.mainTaskID":["int","2"],"S.mainTaskLimit":["int","1000"]}""";

        // Plays on, taking the stars first, then popping the corn where it lies thickest, away from
        // the coals, until the score reaches the goal; returns the last screen.
        static string PlayToScore(GameRun run, int goal)
        {
            // 1500 waits of 0.1 s give up to 150 s of game time before the TimeoutException.
            for (int i = 0; i < 1500; i++)
            {
                string screen = run.Do("wait 0.1");
                Assert.DoesNotContain("text GameOver", screen);
                var score = Regex.Match(screen, @"text score: ([\d,]+)");
                // The score may carry thousands separators: "1,234" becomes 1234 before it is
                // compared with the goal.
                if (score.Success && int.Parse(score.Groups[1].Value.Replace(",", "")) >= goal) return screen;
                var hazards = GameRun.Pieces(screen, "Coal").Concat(GameRun.Pieces(screen, "GiantCoal")).ToList();
                var corns = GameRun.Pieces(screen, "Corn");
                var stars = GameRun.Pieces(screen, "Star");
                // A target must lie between y 0 and 1750 and more than 450 units from every coal.
                // Stars rank first at int.MaxValue, and corn ranks by how many corns lie within
                // 200 units, itself included. A corn with two close neighbours counts 3 and beats
                // a lone one counting 1.
                var target = corns.Concat(stars)
                    .Where(c => c.y > 0 && c.y < 1750 && hazards.All(h => Math.Sqrt(Math.Pow(h.x - c.x, 2) + Math.Pow(h.y - c.y, 2)) > 450))
                    .OrderByDescending(c => stars.Contains(c) ? int.MaxValue : corns.Count(o => Math.Sqrt(Math.Pow(o.x - c.x, 2) + Math.Pow(o.y - c.y, 2)) < 200)).ToList();
                // Touches only on even passes, so at most one touch per 0.2 s of waiting.
                if (i % 2 == 0 && target.Count > 0) run.Do($"touch {target[0].x} {target[0].y} 0.15");
            }
            throw new TimeoutException("the score did not reach " + goal);
        }

        // Touches a coal: what was printed as the round ended.
        static string Lose(GameRun run)
        {
            var coal = run.PlayUntil("Coal");
            Assert.NotNull(coal);
            // Both outputs are joined, so death text printed by either call is seen by the caller.
            return run.Do() + run.Do($"touch {coal.Value.x} {coal.Value.y} 0.1");
        }

        // Waits until the lose menu shows and its counting is over: what was printed meanwhile.
        static string UntilLoseMenu(GameRun run)
        {
            var output = new StringBuilder();
            // Up to 20 waits of 0.5 s (10 s) for GameOver to appear, then 1.5 s more so the
            // counting can finish.
            for (int i = 0; i < 20 && !output.ToString().Contains("text GameOver"); i++) output.Append(run.Do("wait 0.5"));
            return output.Append(run.Do("wait 1.5")).ToString();
        }

        [Fact]
        public void TheLoseMenuCountsStarsAndScoreUpThenRestartsOrGoesToTheMenu()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            PlayToScore(run, 350);
            Assert.Contains("button noThanksBtn", Lose(run));
            run.Do("press noThanksBtn");
            var screens = new StringBuilder();
            // Waits up to 6 s for restartBtn, then 1.5 s more, so the later star counts are also
            // captured.
            for (int i = 0; i < 60 && !screens.ToString().Contains("button restartBtn"); i++) screens.Append(run.Do("wait 0.1"));
            for (int i = 0; i < 15; i++) screens.Append(run.Do("wait 0.1"));
            // Distinct keeps each printed star total once in the order it appeared. At least three
            // values in ascending order show a count rising over frames, not a jump to the total.
            int[] stars = Regex.Matches(screens.ToString(), @"text starText: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToArray();
            Assert.True(stars.Length >= 3 && stars.SequenceEqual(stars.OrderBy(s => s)), string.Join(",", stars));
            string menu = run.Do("wait 3");
            Assert.DoesNotContain("resurectBtn", menu);
            Assert.Contains("text newBestScoreValue", menu);
            // The first round beats the saved best, so only the new-best line shows, without the
            // plain score and best lines.
            Assert.DoesNotContain("text scoreValue", menu);
            Assert.DoesNotContain("text bestScoreValue", menu);
            Assert.DoesNotContain("text multiplierValue:", menu);

            // The first challenge (30 taps) is done: its window pays stars, then its X doubles the score.
            int score = int.Parse(GameRun.Text(menu, "newBestScoreValue").Replace(",", ""));
            // The first okBtn closes the challenge window and its star reward, and the second then
            // applies the X2.
            run.Do("press okBtn", "wait 2");
            string doubled = run.Do("press okBtn", "wait 3");
            // N0 uses the current culture; a score of 412 must read 824.
            Assert.Equal((2 * score).ToString("N0"), GameRun.Text(doubled, "newBestScoreValue"));
            Assert.Contains("MULTIPLIER <color=#f7ebeb>X2</color>", doubled);
            Assert.True(int.Parse(GameRun.Text(doubled, "starText")) > stars.Last());

            string restarted = run.Do("press restartBtn", "wait 2");
            Assert.Contains("RestartLvl", restarted);
            Assert.Contains("text score: 0", restarted);
            Assert.Contains("button pauseBtn", restarted);

            // This round scores below the doubled best, so the plain score line shows and the best
            // still holds the doubled value.
            Lose(run);
            string lower = UntilLoseMenu(run);
            Assert.Contains("text scoreValue", lower);
            Assert.Contains($"text bestScoreValue: BEST: <color=#f7ebeb>{2 * score:N0}</color>", lower);
            Assert.DoesNotContain("text newBestScoreValue", lower);
            string inMenu = run.Do("press menuBtn", "wait 1");
            Assert.Contains("PlayReturnToMenu", inMenu);
            Assert.Contains("button playBtn", inMenu);
            Assert.DoesNotContain("text GameOver", inMenu);
            Assert.DoesNotContain("Exception", screens + menu + doubled + restarted + inMenu);
        }

        [Fact]
        public void AVideoRevivesTheRoundWithItsScoreOnceARun()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            PlayToScore(run, 100);
            string died = Lose(run);
            Assert.Contains("button resurectBtn", died);
            string revived = run.Do("press resurectBtn", "wait 1");
            Assert.Contains("APPODEAL: RewardedVideo shown", revived);
            Assert.Contains("RestartLvl", revived);
            // Searching from the last "-- screen --" limits the check to the final screen printed,
            // not to earlier ones in the output.
            Assert.Contains("text score: " + GameRun.Text(died, "score"), revived.Substring(revived.LastIndexOf("-- screen --")));
            Assert.Contains("text stars: " + GameRun.Text(died, "stars"), revived.Substring(revived.LastIndexOf("-- screen --")));
            Assert.Contains("button pauseBtn", revived);
            Assert.DoesNotContain("resurectBtn", revived.Substring(revived.LastIndexOf("-- screen --")));

            // A second death in the run offers no video; the next run from the menu does again.
            string second = Lose(run);
            Assert.DoesNotContain("resurectBtn", second);
            Assert.Contains("text GameOver", UntilLoseMenu(run));
            // The round's stars reach the total once, though the revive put them back in the round.
            Assert.Contains("text starsText: " + GameRun.Text(second, "stars"), run.Do("press menuBtn"));
            run.Do("press playBtn");
            Assert.Contains("button resurectBtn", Lose(run));
            Assert.DoesNotContain("Exception", revived);
        }

        [Fact]
        public void ADeathShowsTheBannerAndEveryThirdRoundAnInterstitial()
        {
            using var run = new GameRun();
            run.SaveProgress(TwoRoundsPlayed);
            run.Do("press playBtn");
            string third = Lose(run);
            Assert.Contains("Appodeal: banner shown", third);
            Assert.Contains("Appodeal: interstitial loaded", third);
            third += UntilLoseMenu(run) + run.Do("wait 3");
            Assert.Contains("APPODEAL: Interstitial closed", third);

            string fourth = run.Do("press restartBtn");
            Assert.Contains("Appodeal: banner hidden", fourth);
            fourth = Lose(run) + UntilLoseMenu(run) + run.Do("wait 3");
            Assert.Contains("Appodeal: banner shown", fourth);
            Assert.DoesNotContain("interstitial", fourth);
        }

        [Fact]
        public void ShareHandsTheTextAndAScreenshotWithTheWatermarkToTheShareIntent()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            Lose(run);
            string menu = UntilLoseMenu(run);
            Assert.DoesNotContain("button twiterBtn", menu);
            string shown = run.Do("press shareBtn");
            Assert.Contains("button twiterBtn", shown);
            Assert.Contains("button facebookBtn", shown);

            string shared = run.Do("press twiterBtn", "press facebookBtn");
            string file = Path.Combine(run.DataDir, "popcorn_screen.png");
            Assert.Contains($"Android: android.net.Uri.parse(file:///{file})", shared);
            Assert.Contains($"Android: android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Got {GameRun.Text(menu, "newBestScoreValue")} playing", shared);
            Assert.Equal(2, Regex.Matches(shared, @"currentActivity\.startActivity").Count);

            // The PNG: 1080 x 1920 RGBA rows, the watermark plate blended in right of the middle.
            byte[] png = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            // Reads a big-endian 32-bit number. Width and height lie at 16 and 20: 8 signature
            // bytes, then the IHDR length and type of 4 bytes each.
            int Int(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            Assert.Equal((1080, 1920), (Int(16), Int(20)));
            var packed = new MemoryStream();
            // Each chunk spans its data plus 12 bytes (length, type and CRC of 4 each); the data
            // of every IDAT chunk is joined before inflating.
            for (int at = 8; at < png.Length; at += 12 + Int(at))
                if (Encoding.ASCII.GetString(png, at + 4, 4) == "IDAT") packed.Write(png, at + 8, Int(at));
            packed.Position = 0;
            var rows = new MemoryStream();
            new ZLibStream(packed, CompressionMode.Decompress).CopyTo(rows);
            // Each inflated row is one filter byte and then 1080 pixels of 4 bytes, with the top
            // row first, because EncodeToPNG writes from the highest y down.
            byte[] Pixel(int x, int fromTop) => rows.ToArray().Skip(fromTop * (1 + 1080 * 4) + 1 + x * 4).Take(4).ToArray();
            Assert.Equal(new byte[] { 195, 195, 195, 195 }, Pixel(800, 560));
            // Left of the middle no watermark is blended, so the pixel keeps the render texture's
            // untouched zero bytes.
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, Pixel(300, 560));
        }

        [Fact]
        public void AGoodThirdRoundAsksForARatingThatOpensTheMarket()
        {
            using var run = new GameRun();
            run.SaveProgress(TwoRoundsPlayed);
            run.Do("press playBtn");
            PlayToScore(run, 350);
            Lose(run);
            string prompt = UntilLoseMenu(run) + run.Do("wait 2");
            Assert.Contains("ShowRateTheGame FIRST", prompt);
            Assert.Contains("text captionText: Do you like the game? Rate it!", prompt);
            string rated = run.Do("press okBtn");
            Assert.Contains("Android: android.net.Uri.parse(market://details?id=com.example.popcornblast3)", rated);
            Assert.Contains("Android: android.content.Intent.setAction(android.content.Intent.ACTION_VIEW)", rated);
            Assert.Contains("Android: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", rated);
            Assert.DoesNotContain("button okBtn", rated);
        }

        // A good round's end (over 300 points past the best) on a rate round: the first rating,
        // else the second, else a share prompt for a best over 1000, else the round's interstitial.
        [Theory]
        [InlineData(""","IsRated":["int","1"]""", 350, "ShowRateTheGame SECOND")]
        [InlineData(""","IsRated":["int","1"],"IsRated2":["int","1"]""", 1100, "ShowShareScore")]
        [InlineData(""","IsRated":["int","1"],"IsRated2":["int","1"]""", 350, "ShowUpInterstitial")]
        public void AGoodRoundEndsWithTheFirstPromptThatIsDue(string rated, int score, string shown)
        {
            using var run = new GameRun();
            // Dropping the final brace lets the extra rating keys be spliced in, e.g.
            // ...,"S.mainTaskLimit":["int","1000"],"IsRated":["int","1"]}.
            run.SaveProgress(TwoRoundsPlayed[..^1] + rated + "}");
            run.Do("press playBtn");
            PlayToScore(run, score);
            Lose(run);
            string end = UntilLoseMenu(run) + run.Do("wait 2");
            Assert.Contains(shown, end);
            // Exactly one prompt must appear, so showing a due prompt also rules out the later
            // ones.
            Assert.Single(new[] { "ShowRateTheGame", "ShowShareScore", "ShowUpInterstitial" }, s => end.Contains(s));
            if (shown != "ShowShareScore") return;
            // The caption shows the round's score without the separators used by
            // newBestScoreValue.
            Assert.Equal(GameRun.Text(end, "newBestScoreValue").Replace(",", ""), GameRun.Text(end, "captionText"));
            Assert.EndsWith("!", GameRun.Text(end, "additionalText"));
            Assert.Contains("button twitterShareBtn", end);
            Assert.Contains("button facebookShareBtn", end);
            // A share from the prompt sends the round's score with the screenshot and closes it.
            string shared = run.Do("press twitterShareBtn");
            Assert.Contains("Intent.setAction(android.content.Intent.ACTION_SEND)", shared);
            Assert.Contains($"Intent.EXTRA_TEXT, Got {GameRun.Text(end, "captionText")} playing", shared);
            Assert.Contains("Intent.EXTRA_STREAM", shared);
            Assert.Contains("currentActivity.startActivity", shared);
            Assert.True(File.Exists(Path.Combine(run.DataDir, "popcorn_screen.png")));
            Assert.DoesNotContain("button okBtn", shared);
        }
    }
}
