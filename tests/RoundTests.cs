using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        [Fact]
        public void TouchingACoalEndsTheRoundOnTheLoseMenu()
        {
            using var run = new GameRun();
            run.Do("press playBtn");
            var coal = run.PlayUntil("Coal");
            Assert.NotNull(coal);
            string after = run.Do($"touch {coal.Value.x} {coal.Value.y} 0.1", "wait 6");
            Assert.Contains("PlayDie", after);
            Assert.Contains("text GameOver: DON'T TOUCH", after);
            Assert.Contains("button restartBtn", after);
        }
    }
}
