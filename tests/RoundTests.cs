using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        static int Number(string screen, string text) => int.Parse(Regex.Match(screen, $@"text {text}: (\d+)").Groups[1].Value);

        [Fact]
        public void WavesSpawnCornCoalsAndStars()
        {
            using var run = new GameRun();
            string screen = run.Do("press playBtn", "wait 2");
            Assert.True(GameRun.Pieces(screen, "Corn").Count > 10);
            Assert.NotNull(run.PlayUntil("Star"));
            string later = run.Do("wait 0.1");
            Assert.NotEmpty(GameRun.Pieces(later, "Coal"));
        }

        [Fact]
        public void TouchesOnCornPopItAndAFullTapDoublesTheNext()
        {
            using var run = new GameRun();
            string screen = run.Do("press playBtn", "wait 1.5");
            string first = run.Do("touch 540 700 0.3");
            int score = Number(first, "score");
            Assert.Contains($"text caption0: +{score}", first);
            Assert.Contains("FULL TAP X1", first);
            Assert.True(GameRun.Pieces(first, "Corn").Count < GameRun.Pieces(screen, "Corn").Count);
            // More than ComboMinRange corn in one tap raises the multiplier for the next tap.
            string second = run.Do("touch 540 500 0.3");
            int added = int.Parse(Regex.Match(second, @"text caption2: \+(\d+)").Groups[1].Value);
            Assert.Equal(score + added, Number(second, "score"));
            Assert.Equal(0, added % 2);
            Assert.Contains("FULL TAP X2", second);
        }

        [Fact]
        public void AStarInTheCircleIsCollected()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            var star = run.PlayUntil("Star");
            Assert.NotNull(star);
            string after = run.Do($"touch {star.Value.x} {star.Value.y} 0.2", "wait 1");
            Assert.Equal(1, Number(after, "stars"));
        }

        [Fact]
        public void ABombBlastsAndAShockClearsWithItsBolts()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            foreach (var kind in new[] { "Bomb", "Shock" })
            {
                var piece = run.PlayUntil(kind, 900);
                Assert.NotNull(piece);
                int before = Number(run.Do(), "score");
                string after = run.Do($"touch {piece.Value.x} {piece.Value.y} 0.1", "wait 2");
                Assert.DoesNotContain($"piece {piece.Value.id} at", after);
                Assert.True(Number(after, "score") > before, kind);
            }
        }

        [Fact]
        public void TouchingTheGiantCoalEndsTheRound()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            var boss = run.PlayUntil("GiantCoal", 1500);
            Assert.NotNull(boss);
            string after = run.Do($"touch {boss.Value.x} {boss.Value.y} 0.1", "wait 6");
            Assert.Contains("PlayDie", after);
            Assert.Contains("text GameOver: DON'T TOUCH", after);
        }

        [Fact]
        public void TouchingACoalEndsTheRoundOnTheLoseMenu()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            var coal = run.PlayUntil("Coal");
            Assert.NotNull(coal);
            int before = Number(run.Do(), "score");
            // The coal is checked first: the corn in the same circle is not popped.
            string touched = run.Do($"touch {coal.Value.x} {coal.Value.y} 0.3");
            Assert.Contains("PlayDie", touched);
            string after = run.Do("wait 6");
            Assert.Contains("text GameOver: DON'T TOUCH", after);
            Assert.Matches($"text (scoreValue|newBestScoreValue): {before}\n", after);
            Assert.Contains("button restartBtn", after);
        }

        [Fact]
        public void CornLeftAboveTheLineOverfillsTheField()
        {
            using var run = new GameRun();
            string after = run.Do("press playBtn", "wait 14");
            Assert.Contains("PlayCornDie", after);
            Assert.Contains("text GameOver: OVERFILLED", after);
            Assert.Contains("button restartBtn", after);
        }
    }
}
