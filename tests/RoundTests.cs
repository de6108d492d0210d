/*
 * Tests of a round, in two kinds. Most start a child game through GameRun, press play and then act
 * on the printed screens one tenth of a second at a time, touching pieces at the coordinates the
 * screen lists. The rest build single components in this process and drive their methods directly,
 * running private ones by reflection. Waits are bounded loops that return null or fail once their
 * step budget runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The shock's bolt in this process, built as the host builds it on the shock piece.
    [Collection("Menu rules in process")]
    public class ShockRuleTests
    {
        /// <summary>
        /// Forty corn in a row from x 10 to x 400 give a bolt that shoots, while two corn at x -100
        /// and -50 give none. The bolt object gets its MeshFilter and SpriteRenderer before
        /// Lighting is added.
        /// </summary>
        [Fact]
        public void ABoltOverAChainShowsOnlyWhenItChainsSomethingAndFitsItsPoints()
        {
            static ObjPhysics Corn(float x)
            {
                var corn = new UnityEngine.GameObject("Corn").AddComponent<MyPhysic>();
                corn.SetPosition(new UnityEngine.Vector3(x, 0, 0));
                return corn;
            }
            var light = new UnityEngine.GameObject("bolt");
            light.AddComponent<UnityEngine.MeshFilter>();
            light.AddComponent<UnityEngine.SpriteRenderer>();
            Lighting bolt = light.AddComponent<Lighting>();
            bolt.MakeLineMiddleDisp(Enumerable.Range(1, 40).Select(i => Corn(10 * i)).ToList(), UnityEngine.Vector3.zero);
            Assert.True(bolt.IsShoot());
            bolt.MakeLineMiddleDisp(new System.Collections.Generic.List<ObjPhysics> { Corn(-100), Corn(-50) }, UnityEngine.Vector3.zero);
            Assert.False(bolt.IsShoot());
        }
    }

    public class RoundTests
    {
        /// <summary>
        /// Reads a number shown in a text and drops thousands commas, so "text score: 1,250" gives
        /// 1250. When the text is missing, the group is empty and int.Parse throws.
        /// </summary>
        static int Number(string screen, string text) => int.Parse(Regex.Match(screen, $@"text {text}: ([\d,]+)").Groups[1].Value.Replace(",", ""));

        // Plays on until a still piece of the kind lies clear of the coals, with at least that many
        // corn around it, as a careful player waits to touch it; null when the round ends or time
        // runs out first.
        static (int x, int y, string id)? PlayUntilClear(GameRun run, string kind, int tenths = 300, int corns = 0)
        {
            // Compares squared distances. With d 300, a coal 200 to the right and 250 up gives
            // 40,000 + 62,500 = 102,500, which is not below 90,000, so it is not near.
            static bool Near((int x, int y) a, (int x, int y, string) b, int d) => Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2) < d * d;
            // Each pass takes the next still piece PlayUntil finds. It plays on past that piece
            // when a coal lies within 300 of it or fewer than `corns` corn do. Each PlayUntil call
            // starts its own budget of `tenths` steps, and the first null ends the search.
            for (var piece = run.PlayUntil(kind, tenths); piece != null; piece = run.PlayUntil(kind, tenths))
            {
                // Do with no actions sends only `screen`, so this reads the current state for the
                // checks below.
                string screen = run.Do();
                if (!GameRun.Pieces(screen, "Coal").Any(c => Near(c, piece.Value, 300)) && GameRun.Pieces(screen, "Corn").Count(c => Near(c, piece.Value, 300)) >= corns) return piece;
            }
            return null;
        }

        /// <summary>
        /// Expects more than ten corn two seconds into the round, then a star that comes to rest,
        /// then at least one coal on the screen right after it.
        /// </summary>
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
            // Coal names are counted once each, so a coal seen over many frames adds one. Popping
            // corn every other step keeps the field from overfilling during the 200 steps of 0.1
            // s.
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

        /// <summary>
        /// The first 0.3 s touch at the middle of a full wave pops corn and shows its points as
        /// caption0, along with FULL TAP X1. The second touch's points, shown in caption2, must add
        /// to the score exactly and be even, as doubling leaves them.
        /// </summary>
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

        // A pooled tap that stands where its finger is, and a star that tells whether it was a bomb.
        class Tap : TapInterface { public override void SetScale(UnityEngine.Vector3 pos) => transform.position = pos; }
        class Blast : StarMyPhysic { public bool bomb; public override bool MoveShootStar(LvlScript lvlScript, bool byBlast = false) => bomb; }

        /// <summary>
        /// One tap prefab is used, woken by the engine, and then three frames of touches are fed
        /// in, with each finger at x = 100 × id. After finger 1 lifts, finger 3 must get a tap
        /// other than the one finger 2 still holds. The two active taps must therefore stand at 200
        /// and 300.
        /// </summary>
        [Fact]
        public void ANewFingerTakesATapThatNoHeldFingerUses()
        {
            var controller = new UnityEngine.GameObject("taps", false).AddComponent<TapController>();
            controller.myCamera = new UnityEngine.GameObject("camera", false).AddComponent<UnityEngine.Camera>();
            var prefab = new UnityEngine.GameObject("tap", false);
            prefab.AddComponent<UnityEngine.SpriteRenderer>();
            controller.tapPrefabs = new[] { prefab.AddComponent<Tap>().gameObject };
            UnityEngine.Engine.Wake(controller);
            var level = new UnityEngine.GameObject("level", false).AddComponent<LvlScript>();
            static UnityEngine.Touch Finger(int id, UnityEngine.TouchPhase phase) => new UnityEngine.Touch { fingerId = id, position = new UnityEngine.Vector2(100 * id, 0), phase = phase };
            try
            {
                // Two fingers down, the first lifts, a third comes down while the second is held.
                foreach (var touches in new[] {
                    new[] { Finger(1, UnityEngine.TouchPhase.Began), Finger(2, UnityEngine.TouchPhase.Began) },
                    new[] { Finger(1, UnityEngine.TouchPhase.Ended), Finger(2, UnityEngine.TouchPhase.Stationary) },
                    new[] { Finger(2, UnityEngine.TouchPhase.Stationary), Finger(3, UnityEngine.TouchPhase.Began) } })
                {
                    UnityEngine.Input.currentTouches = touches;
                    controller.TapCalculation(level);
                }
            }
            finally { UnityEngine.Input.currentTouches = new UnityEngine.Touch[0]; }
            var taps = (TapInterface[])typeof(TapController).GetField("usedTaps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(controller);
            Assert.Equal(new[] { 200f, 300f }, taps.Where(t => t.gameObject.activeSelf).Select(t => t.transform.position.x).OrderBy(x => x));
        }

        /// <summary>
        /// A tap circle in combo mode 3 is ended over a plain star and a bomb, whose MoveShootStar
        /// results are fixed by the Blast stub. The mode must still be 3 afterwards.
        /// </summary>
        [Fact]
        public void ABombAmongTheStarsOfATapLeavesTheComboAsItIs()
        {
            var level = new UnityEngine.GameObject("level", false).AddComponent<LvlScript>();
            level.physicController = level.gameObject.AddComponent<PhysicController>();
            var bomb = new UnityEngine.GameObject("bomb", false).AddComponent<Blast>();
            bomb.bomb = true;
            // Visited from the end: the bomb first, then a plain star.
            level.physicController.stars.Add(new UnityEngine.GameObject("star", false).AddComponent<Blast>());
            level.physicController.stars.Add(bomb);
            var circle = new UnityEngine.GameObject("circle", false);
            circle.AddComponent<UnityEngine.SpriteRenderer>();
            var tap = circle.AddComponent<TapCircle>();
            UnityEngine.Engine.Wake(tap);
            tap.xMode = 3;
            tap.tapSize = 100;
            tap.OnEnd(level);
            Assert.Equal(3, tap.xMode);
        }

        /// <summary>
        /// Waits for a star that is clear of coals, touches it for 0.2 s and allows a second for it
        /// to be counted.
        /// </summary>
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

        /// <summary>
        /// Looks for a bomb and then a shock for up to 900 steps (90 s) each. Each must be clear of
        /// coals and have at least ten corn within 300, so the blast has something to score. After
        /// a touch and two seconds, the piece must be gone and the score higher.
        /// </summary>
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

        // A bomb whose level leaves out the optional blow object, set off outside the scene with
        // moveLife at life: positive while the blast grows, negative while it fades.
        class BombWithoutBlow : BombMyPhysic
        {
            /// <summary>
            /// Fills what Update reads that a scene would otherwise set: the cached transform, a
            /// level with a physics controller, the shot flag and the life. The blow object is left
            /// unset.
            /// </summary>
            public void SetOff(float life)
            {
                _transform = transform;
                lvlScript = new GameObject("Level", false).AddComponent<LvlScript>();
                lvlScript.physicController = lvlScript.gameObject.AddComponent<PhysicController>();
                isMoveShoot = true;
                moveLife = life;
            }
        }

        /// <summary>
        /// Update is private and is called by reflection once per phase, first at 0.1 (growing) and
        /// then at -0.05 (fading). The test passes only if neither call throws; Invoke would
        /// rethrow any failure as TargetInvocationException.
        /// </summary>
        [Fact]
        public void ABombWithoutItsBlowObjectGrowsAndFades()
        {
            foreach (float life in new[] { 0.1f, -0.05f })
            {
                var bomb = new GameObject("Bomb", false).AddComponent<BombWithoutBlow>();
                bomb.SetOff(life);
                typeof(BombMyPhysic).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bomb, null);
            }
        }

        /// <summary>
        /// ReShoot starts the particle at the origin with no force. Eight calls to updateParticle
        /// must then be enough to end it.
        /// </summary>
        [Fact]
        public void AReshotParticleDiesAfterEightStepsNotForty()
        {
            var go = new GameObject("Particle", false);
            go.AddComponent<SpriteRenderer>();
            var particle = go.AddComponent<Particle>();
            Vector3 at = Vector3.zero;
            Vector2 force = Vector2.zero;
            Color color = Color.white;
            particle.ReShoot(ref at, ref force, ref color, 30f, false, new Material((Material)null));
            for (int i = 0; i < 8; i++) particle.updateParticle();
            Assert.True(particle.isDead());
        }

        /// <summary>
        /// Awake is private and is run by reflection because the object is never in a scene. After
        /// ShootMe(60), ten updates with no cells and no other pieces must lift the piece more than
        /// 10 units.
        /// </summary>
        [Fact]
        public void ACustomPhysicPieceShotBelowTheFieldRisesByItsVelocity()
        {
            var piece = new GameObject("Piece", false).AddComponent<CustomPhysic>();
            typeof(CustomPhysic).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(piece, null);
            piece.ShootMe(60f);
            float start = piece.transform.position.y;
            for (int i = 0; i < 10; i++) piece.PhysicUpdate(null, new List<ObjPhysics>(), i, 0f);
            Assert.True(piece.transform.position.y > start + 10f);
        }

        /// <summary>
        /// The piece sits 10 units past the point where its edge meets the right wall, at
        /// fieldSize.x minus its radius plus 10, with its appearance phase over. One update on an
        /// empty 3 by 3 grid must turn its x velocity negative.
        /// </summary>
        [Fact]
        public void AnOldPhysicPiecePressedIntoTheRightWallIsPushedBackLeft()
        {
            var piece = new GameObject("Piece", false).AddComponent<OldPhysic>();
            piece.ShootMe(60f);
            piece.isInAppearance = false;
            piece.transform.position = new Vector3(ObjPhysics.fieldSize.x - piece.GetRadius() + 10f, 0f, 0f);
            var cells = Enumerable.Range(0, 3).Select(w => Enumerable.Range(0, 3).Select(h => new List<ObjPhysics>()).ToArray()).ToArray();
            piece.PhysicUpdate(cells, new List<ObjPhysics>(), 0, 0f);
            Assert.True(piece.velocity.x < 0f);
        }

        /// <summary>
        /// Waits up to 150 s for a giant coal to come to rest, touches it, then allows six seconds
        /// for the lose menu to appear.
        /// </summary>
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

        /// <summary>
        /// Each tenth of a second, sets off a bomb or shock that meets all of these: it moved less
        /// than 40 since the last frame, lies between y 100 and 1750, is within 800 of a giant coal
        /// and is more than 300 from every coal. Otherwise it pops corn. A +250 caption marks the
        /// burst.
        /// </summary>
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
                    // The giant coal's place is taken from the previous frame's pieces. Single
                    // requires exactly one giant coal in that frame.
                    var boss = seen.Single(p => p.Key.StartsWith("GiantCoal")).Value;
                    Assert.True(GameRun.Pieces(screen, "Coal").Count(c => Math.Abs(c.x - boss.x) + Math.Abs(c.y - boss.y) < 300) >= 4);
                    return;
                }
                score = Number(screen, "score");
                // The lazy name group stops where the digits before " at" begin, so "GiantCoal12
                // at" splits into kind GiantCoal and id GiantCoal12.
                var pieces = Regex.Matches(screen, @"piece (\w+?)(\d+) at (-?\d+) (-?\d+)").Select(m => (kind: m.Groups[1].Value, id: m.Groups[1].Value + m.Groups[2].Value, x: int.Parse(m.Groups[3].Value), y: int.Parse(m.Groups[4].Value))).ToList();
                var bosses = pieces.Where(p => p.kind == "GiantCoal").ToList();
                // When nothing matches, FirstOrDefault gives a default tuple whose id is null, and
                // that is what the touch below checks.
                var bomb = pieces.FirstOrDefault(p => (p.kind == "Bomb" || p.kind == "Shock") && p.y > 100 && p.y < 1750
                    && seen.TryGetValue(p.id, out var was) && Math.Abs(was.x - p.x) + Math.Abs(was.y - p.y) < 40
                    && bosses.Any(b => Math.Abs(b.x - p.x) + Math.Abs(b.y - p.y) < 800)
                    && pieces.All(c => c.kind != "Coal" || Math.Pow(c.x - p.x, 2) + Math.Pow(c.y - p.y, 2) > 300 * 300));
                // The map is replaced every frame, so "still" compares a piece only with the frame
                // just before.
                seen = pieces.ToDictionary(p => p.id, p => (p.x, p.y));
                if (bomb.id != null) run.Do($"touch {bomb.x} {bomb.y} 0.1");
                else run.PopCorn(screen);
            }
            Assert.Fail("the giant coal did not burst");
        }

        /// <summary>
        /// Touching a coal that has come to rest ends the round. The lose menu must then show the
        /// score from just before the touch, under whichever label it uses for a new best or an
        /// ordinary score.
        /// </summary>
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

        /// <summary>
        /// With no touches at all for 14 s, the corn left above the line ends the round as
        /// overfilled and offers a restart.
        /// </summary>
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
