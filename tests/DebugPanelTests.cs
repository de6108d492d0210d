/*
 * Drives the in-game debug panel through GameRun sessions, setting sliders by name, pressing its
 * buttons and reading "-- screen --" snapshots. The tests check that physics sliders change the
 * next round, that difficulty and presets are stored and read back in later sessions, and that the
 * particle and collision modes update their labels. Output is split on the screen marker, so index
 * 0 is the text before the first screen and index n is the nth screen. The last test builds a
 * DebugGUI outside any scene and restores the static wave difficulty and collision mode in
 * finally, since those values outlive the test.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DebugPanelTests
    {
        /// <summary>
        /// Counts lines starting with "piece Corn" in a screen dump, one per corn on screen.
        /// </summary>
        static int Corns(string screen) => Regex.Matches(screen, @"^piece Corn", RegexOptions.Multiline).Count;

        [Fact]
        public void SlidersSetThePhysicsAndTheNextRoundPlaysWithThem()
        {
            using var run = new GameRun();
            // The panel is closed again before playing, so the third screen is the round three
            // seconds in, with the new slider values.
            string output = run.Play("press debugBtn", "set Slider_maxRadius 150", "set SpawnCornEvery 1", "screen",
                "press debugBtn", "screen", "press playBtn", "wait 3", "screen", "quit");
            string[] screens = output.Split("-- screen --");
            // Slider labels show their value with three decimals.
            Assert.Contains("text Text: Slider_maxRadius 150.000", screens[1]);
            Assert.Contains("text Text: SpawnCornEvery 1.000", screens[1]);
            Assert.DoesNotContain("slider Slider_maxRadius", screens[2]);
            // One corn every half to one second, where the default spawns dozens.
            Assert.InRange(Corns(screens[3]), 1, 8);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void DifficultyIsKeptPerLevelAndReadBackAtTheNextLoad()
        {
            using var run = new GameRun();
            // Slider_Time is set to 60 before adding a wave difficulty step, whose button then
            // reads AddWaveDiff_1.
            string first = run.Play("press debugBtn", "press difficultyBtn", "set Slider_Time 60", "press addDiffBtn", "screen", "quit");
            Assert.Contains("text Text: AddWaveDiff_1", first);
            string second = run.Play("press debugBtn", "press difficultyBtn", "screen",
                "press toDefaultDifficultyBtn", "press difficultyBtn", "screen", "quit");
            string[] screens = second.Split("-- screen --");
            // The next session reads the 60 back, and the reset-to-default button sets it to 120.
            Assert.Contains("slider Slider_Time: 60", screens[1]);
            Assert.Contains("slider Slider_Time: 120", screens[2]);
            Assert.DoesNotContain("Exception", first + second);
        }

        [Fact]
        public void PresetsAreSavedAppliedDeletedAndClearedByDeleteSave()
        {
            using var run = new GameRun();
            // The first preset saved is listed as State 2. With isDeleteTogle on, pressing a state
            // button deletes that preset instead of applying it, and Dorvitec1 stays listed
            // afterwards.
            string output = run.Play("press debugBtn", "set Slider_maxRadius 150", "press saveBtn", "press toDefault", "screen",
                "press loadBtn", "screen", "press stateBtn2", "screen", "press loadBtn", "set isDeleteTogle 1", "press stateBtn2", "screen",
                "press saveBtn", "press serializeBtn", "press deleteSaveBtn", "quit");
            string[] screens = output.Split("-- screen --");
            Assert.Contains("slider Slider_maxRadius: 90.718", screens[1]);
            Assert.Contains("text Text: State 2", screens[2]);
            Assert.Contains("slider Slider_maxRadius: 150", screens[3]);
            Assert.DoesNotContain("State 2", screens[4]);
            Assert.Contains("text Text: Dorvitec1", screens[4]);
            // After deleteSaveBtn, the next session lists no saved presets.
            string next = run.Play("press debugBtn", "press loadBtn", "screen", "quit");
            Assert.DoesNotContain("State", next);
            Assert.DoesNotContain("Exception", output + next);
        }

        [Fact]
        public void SavedPresetsComeBackAtTheNextStartAndRemovedOnesStayOut()
        {
            using var run = new GameRun();
            // Two presets are saved as State 2 and State 3, then State 3 is deleted and the list
            // is serialized again, so only State 2 comes back.
            run.Play("press debugBtn", "set Slider_maxRadius 150", "press saveBtn", "set Slider_maxRadius 120", "press saveBtn",
                "press serializeBtn", "press loadBtn", "set isDeleteTogle 1", "press stateBtn3", "press serializeBtn", "quit");
            string output = run.Play("press debugBtn", "press loadBtn", "screen", "press stateBtn2", "screen", "quit");
            Assert.Contains("text Text: State 2", output);
            Assert.DoesNotContain("State 3", output);
            Assert.Contains("slider Slider_maxRadius: 150", output);
            // The bomb's iron will keeps its fraction through the save.
            Assert.Contains("slider Slider_MinCorn: 0.4", output.Split("-- screen --")[2]);
        }

        [Fact]
        public void AnOlderPresetWithoutLabelAndIronWillLoadsAndTheBuiltInOnesFollow()
        {
            using var run = new GameRun();
            // Seeds a stored preset under MODE0 in a shorter format; it loads as State 0, and
            // Dorvitec1 is listed after it.
            run.SaveProgress("{\"MODE0\":[\"string\",\"-0.5;150;1.5;8.5;0.9;0.5;1;-3;0.5;-0.3;11;0.25;7;0;0.5;0;1;4;11;\"]}");
            string output = run.Play("press debugBtn", "press loadBtn", "screen", "press stateBtn0", "screen", "quit");
            string[] screens = output.Split("-- screen --");
            Assert.Contains("text Text: State 0", screens[1]);
            Assert.Contains("text Text: Dorvitec1", screens[1]);
            Assert.Contains("slider Slider_maxRadius: 150", screens[2]);
        }

        [Fact]
        public void ParticleAndCollisionModesChange()
        {
            using var run = new GameRun();
            // particleModeBtn flips between Particle1 and Particle2, and collision mode 2 and 0
            // each show their own label.
            string output = run.Play("press debugBtn", "press particleModeBtn", "set Slider_onColisionMode 2", "screen",
                "press particleModeBtn", "set Slider_onColisionMode 0", "screen", "quit");
            string[] screens = output.Split("-- screen --");
            Assert.Contains("text particleModeText: Particle2", screens[1]);
            Assert.Contains("text colisionModeText: [d*0.1 & *Vel] Colision Mode", screens[1]);
            Assert.Contains("text particleModeText: Particle1", screens[2]);
            Assert.Contains("text colisionModeText: Default Colision Mode", screens[2]);
        }

        [Fact]
        public void WaveDifficultyStopsAtTheTopCategoryAndAnUnknownCollisionModeKeepsItsLabel()
        {
            // Objects outside the scene: no Awake runs.
            var debug = new GameObject("debug", false).AddComponent<DebugGUI>();
            debug.addDiffBtn = debug.gameObject.AddComponent<Text>();
            debug.colisionModeText = new GameObject("mode", false).AddComponent<Text>();
            debug.colisionModeText.text = "Default Colision Mode";
            debug.Slider_onColisionMode = new GameObject("slider", false).AddComponent<Slider>();
            int wave = DifficultyManager.waveDifficulty, mode = MyPhysic.ColideMode;
            try
            {
                // Three presses past the number of categories stop at the top category, and the
                // button label shows it.
                foreach (int _ in Enumerable.Range(0, DifficultyList.categories + 3)) debug.IncreaseWaveDiff();
                Assert.Equal(DifficultyList.categories, DifficultyManager.waveDifficulty);
                Assert.Equal("AddWaveDiff_" + DifficultyList.categories, debug.addDiffBtn.text);
                // 7.9 is truncated to mode 7, which has no label of its own, so the previous label
                // stays.
                debug.SetonColisionMode(7.9f);
                Assert.Equal(7, MyPhysic.ColideMode);
                Assert.Equal("Default Colision Mode", debug.colisionModeText.text);
            }
            finally
            {
                DifficultyManager.waveDifficulty = wave;
                MyPhysic.ColideMode = mode;
            }
        }
    }
}
