using System.Linq;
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
            wave.InitWave(5f);
            Assert.Equal(new[] { SpawnType.SPAWN_COAL, SpawnType.SPAWN_BOMB, SpawnType.SPAWN_STAR, SpawnType.SPAWN_END }, wave.waveCommands.Select(c => c.spawnType));
            Assert.True(wave.waveCommands[3].delay >= 2f);

            var empty = new DifficultyWave(1, 1);
            empty.InitWave(5f);
            Assert.Equal(SpawnType.SPAWN_END, Assert.Single(empty.waveCommands).spawnType);
        }

        [Fact]
        public void TheNextWaveIsNeverTheSameTwiceAndDifficultyStopsAtTheTop()
        {
            DifficultyWave last = null;
            for (int i = 0; i < 50; i++)
            {
                var wave = DifficultyList.GetWave(2);
                Assert.Equal(2, (int)wave.GetWaveID().x);
                Assert.NotSame(last, wave);
                last = wave;
            }
            Assert.Equal(DifficultyList.categories - 1, DifficultyList.GetWave(99).GetWaveID().x);
            for (int i = 0; i < 20; i++)
                Assert.InRange(DifficultyList.IncreaseDifficulty(DifficultyList.categories - 1), DifficultyList.categories - 2, DifficultyList.categories - 1);
            Assert.Equal(1, DifficultyList.IncreaseDifficulty(0));
        }
    }
}
