/*
 * Plays a short run of screen then quit and checks that the printed main menu shows zero score and
 * stars, a play button and no exception.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainMenu()
        {
            using var run = new GameRun();
            string output = run.Play("screen", "quit");
            Assert.Contains("text score: 0", output);
            Assert.Contains("text starsText: 0", output);
            Assert.Contains("button playBtn", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
