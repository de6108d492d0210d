using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        static int Number(string screen, string text) => int.Parse(Regex.Match(screen, $@"text {text}: ([\d,]+)").Groups[1].Value.Replace(",", ""));

        // Plays on until a still piece of the kind lies clear of the coals, with at least that many
        // corn around it, as a careful player waits to touch it; null when the round ends or time
        // runs out first.
        static (int x, int y, string id)? PlayUntilClear(GameRun run, string kind, int tenths = 300, int corns = 0)
        {
            static bool Near((int x, int y) a, (int x, int y, string) b, int d) => Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2) < d * d;
            for (var piece = run.PlayUntil(kind, tenths); piece != null; piece = run.PlayUntil(kind, tenths))
            {
                string screen = run.Do();
                if (!GameRun.Pieces(screen, "Coal").Any(c => Near(c, piece.Value, 300)) && GameRun.Pieces(screen, "Corn").Count(c => Near(c, piece.Value, 300)) >= corns) return piece;
            }
            return null;
        }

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
        public void CoalsKeepComingThroughTheRound()
        {
            // The waves bring about 13 coals in these 20 s; the coal spawner adds one every 2.2 to
            // 4.4 s while fewer than three lie on the field.
            using var run = new GameRun();
            run.Do("press playBtn");
            var coals = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < 200; i++)
            {
                string screen = run.Do("wait 0.1");
                Assert.DoesNotContain("text GameOver", screen);
                foreach (Match m in Regex.Matches(screen, @"piece (Coal\d+) at")) coals.Add(m.Groups[1].Value);
                if (i % 2 == 0) run.PopCorn(screen);
            }
            Assert.True(coals.Count >= 18, coals.Count + " coals");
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
            var star = PlayUntilClear(run, "Star");
            Assert.NotNull(star);
            int before = Number(run.Do(), "stars");
            string after = run.Do($"touch {star.Value.x} {star.Value.y} 0.2", "wait 1");
            Assert.Equal(before + 1, Number(after, "stars"));
        }

        [Fact]
        public void ABombBlastsAndAShockClearsWithItsBolts()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            foreach (var kind in new[] { "Bomb", "Shock" })
            {
                var piece = PlayUntilClear(run, kind, 900, 10);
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
        public void BlastsTakeTheGiantCoalsLivesTillItBurstsIntoFourCoals()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            Assert.NotNull(run.PlayUntil("GiantCoal", 1500));
            var seen = new System.Collections.Generic.Dictionary<string, (int x, int y)>();
            int score = 0;
            for (int i = 0; i < 1500; i++)
            {
                string screen = run.Do("wait 0.1");
                Assert.DoesNotContain("text GameOver", screen);
                if (screen.Contains("+250"))
                {
                    // The burst scores what its caption says, and four coals take its place.
                    Assert.True(Number(screen, "score") - score >= 250);
                    var boss = seen.Single(p => p.Key.StartsWith("GiantCoal")).Value;
                    Assert.True(GameRun.Pieces(screen, "Coal").Count(c => Math.Abs(c.x - boss.x) + Math.Abs(c.y - boss.y) < 300) >= 4);
                    return;
                }
                score = Number(screen, "score");
                var pieces = Regex.Matches(screen, @"piece (\w+?)(\d+) at (-?\d+) (-?\d+)").Select(m => (kind: m.Groups[1].Value, id: m.Groups[1].Value + m.Groups[2].Value, x: int.Parse(m.Groups[3].Value), y: int.Parse(m.Groups[4].Value))).ToList();
                var bosses = pieces.Where(p => p.kind == "GiantCoal").ToList();
                var bomb = pieces.FirstOrDefault(p => (p.kind == "Bomb" || p.kind == "Shock") && p.y > 100 && p.y < 1750
                    && seen.TryGetValue(p.id, out var was) && Math.Abs(was.x - p.x) + Math.Abs(was.y - p.y) < 40
                    && bosses.Any(b => Math.Abs(b.x - p.x) + Math.Abs(b.y - p.y) < 800)
                    && pieces.All(c => c.kind != "Coal" || Math.Pow(c.x - p.x, 2) + Math.Pow(c.y - p.y, 2) > 300 * 300));
                seen = pieces.ToDictionary(p => p.id, p => (p.x, p.y));
                if (bomb.id != null) run.Do($"touch {bomb.x} {bomb.y} 0.1");
                else run.PopCorn(screen);
            }
            Assert.Fail("the giant coal did not burst");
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
