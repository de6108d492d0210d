/*
 * Checks wave ordering, score-driven difficulty steps and wave selection through the game's own
 * types. Scene objects are built by hand, with some properties and a private field set through
 * reflection, and DifficultyManager's static counters are assigned before the manager is updated.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static DifficultyWave;

namespace Game.Tests
{
    // The rules the waves of a round rest on, through the game's own classes.
    public class WaveTests
    {
        [Fact]
        public void AWaveRunsItsCommandsInTimeOrderAndEnds()
        {
            var wave = new DifficultyWave(1, 0);
            wave.waveCommands.Add(new WaveCommand(SpawnType.SPAWN_STAR, 2f));
            wave.waveCommands.Add(new WaveCommand(SpawnType.SPAWN_COAL, 0.5f, 0.3f));
            wave.waveCommands.Add(new WaveCommand(SpawnType.SPAWN_BOMB, 1f));
            // Delays 2, 0.5 and 1 are expected to come out in ascending order as coal, bomb, star,
            // followed by a SPAWN_END no earlier than 2.
            wave.InitWave(5f);
            Assert.Equal(new[] { SpawnType.SPAWN_COAL, SpawnType.SPAWN_BOMB, SpawnType.SPAWN_STAR, SpawnType.SPAWN_END }, wave.waveCommands.Select(c => c.spawnType));
            Assert.True(wave.waveCommands[3].delay >= 2f);

            // With no commands, InitWave still leaves exactly one SPAWN_END.
            var empty = new DifficultyWave(1, 1);
            empty.InitWave(5f);
            Assert.Equal(SpawnType.SPAWN_END, Assert.Single(empty.waveCommands).spawnType);
        }

        [Fact]
        public void EachDifficultyStepWaitsForScoreCountPointsMoreThanTheLast()
        {
            var game = new GameObject("GameController", false).AddComponent<GameController>();
            typeof(GameController).GetProperty("gameState").SetValue(game, GameController.GameState.GAME_PLAY);
            var level = new GameObject("Level", false).AddComponent<LvlScript>();
            level.gameController = game;
            level.physicController = level.gameObject.AddComponent<PhysicController>();
            typeof(LvlScript).GetProperty("lvlState").SetValue(level, LvlScript.LvlState.LVL_PLAY);
            var manager = level.gameObject.AddComponent<DifficultyManager>();
            typeof(DifficultyManager).GetField("lvlScript", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, level);
            manager.wave = new DifficultyWave(1);
            manager.wave.waveCommands.Add(new WaveCommand(SpawnType.SPAWN_TIME, 1000f));
            manager.wave.InitWave(5f);
            manager.wave.StartWave(manager);
            (DifficultyManager.time, DifficultyManager.blowCorns, DifficultyManager.cornsCount, DifficultyManager.scoreCount, DifficultyManager.maxDifficulty) = (0, 0, 250, 100, 99);
            // With a step of 100: score 100 reaches difficulty 1, the repeated 100 adds nothing,
            // 200 reaches 2 and its repeat adds nothing.
            foreach (int score in new[] { 100, 100, 200, 200 })
            {
                game.score = (IntEnc)score;
                // Update is non-public, so it is invoked by reflection, once per score.
                typeof(DifficultyManager).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
            }
            Assert.Equal(2, manager.difficulty);
        }

        [Fact]
        public void TheNextWaveIsNeverTheSameTwiceAndDifficultyStopsAtTheTop()
        {
            DifficultyWave last = null;
            for (int i = 0; i < 50; i++)
            {
                var wave = DifficultyList.GetWave(2);
                Assert.Equal(2, (int)wave.GetWaveID().x);
                // Each of fifty draws from category 2 must differ from the previous one.
                Assert.NotSame(last, wave);
                last = wave;
            }
            // A category past the top is clamped to the last one.
            Assert.Equal(DifficultyList.categories - 1, DifficultyList.GetWave(99).GetWaveID().x);
            // Raising from the top category must land in one of the top two categories, never past
            // the end.
            for (int i = 0; i < 20; i++)
                Assert.InRange(DifficultyList.IncreaseDifficulty(DifficultyList.categories - 1), DifficultyList.categories - 2, DifficultyList.categories - 1);
            // From category 0 the next is always 1.
            Assert.Equal(1, DifficultyList.IncreaseDifficulty(0));
        }
    }
}
