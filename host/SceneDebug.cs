// The debug panel of the scene: a button on the game menu shows and hides it; its sliders call
// DebugGUI's Set... methods, its buttons the panel's actions. The difficulty sliders sit on their
// own panel, the state buttons and the delete toggle on the save panel. The texts that no button
// or slider holds are filled by Blanks.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scene
    {
        /// <summary>
        /// Builds OptionDEBUG under the canvas and wires every slider and button to its DebugGUI
        /// method. The panel hangs off the GUIController as OptionDEBUG, and the game menu gets the
        /// button that toggles it.
        /// </summary>
        static void DebugPanel(GameController game, GUIController gui, Transform canvas, Transform gameMenu)
        {
            var debug = Child<DebugGUI>("OptionDEBUG", canvas);
            gui.OptionDEBUG = debug.gameObject;
            debug.gameController = game;
            Button("debugBtn", gameMenu, debug.SetShowHide);
            Transform d = debug.transform;
            // Each min and max pair bounds the values the listener can get. For example,
            // SpawnCoalEvery passes 0 to 20 to SetSpawnCoalEvery.
            debug.SpawnCornEvery = DebugSlider("SpawnCornEvery", d, 0, 1, debug.SetSpawnCornEvery);
            debug.SpawnCoalEvery = DebugSlider("SpawnCoalEvery", d, 0, 20, debug.SetSpawnCoalEvery);
            debug.Slider_gravityForge = DebugSlider("Slider_gravityForge", d, -5, 5, debug.SetgravityForge);
            debug.Slider_maxRadius = DebugSlider("Slider_maxRadius", d, 0, 200, debug.SetmaxRadius);
            debug.Slider_maxVelocityChange = DebugSlider("Slider_maxVelocityChange", d, 0, 20, debug.SetmaxVelocityChange);
            debug.Slider_maxVelocityByBorderChange = DebugSlider("Slider_maxVelocityByBorderChange", d, 0, 20, debug.SetmaxVelocityByBorderChange);
            debug.Slider_airForgeDef = DebugSlider("Slider_airForgeDef", d, 0, 1, debug.SetairForgeDef);
            debug.Slider_shootDuration = DebugSlider("Slider_shootDuration", d, 0, 2, debug.SetshootDuration);
            debug.Slider_gravityOnShoot = DebugSlider("Slider_gravityOnShoot", d, -5, 5, debug.SetgravityOnShoot);
            debug.Slider_OnManyColisions = DebugSlider("Slider_OnManyColisions", d, -2, 2, debug.SetgravityOnManyColisions);
            debug.Slider_OnMinRandomRadius = DebugSlider("Slider_OnMinRandomRadius", d, 0, 1, debug.SetOnMinRandomRadius);
            debug.Slider_onColisionMode = DebugSlider("Slider_onColisionMode", d, 0, 5, debug.SetonColisionMode);
            debug.Slider_onColisionModeFactor = DebugSlider("Slider_onColisionModeFactor", d, 0, 1, debug.SetonColisionModeFactor);
            debug.Slider_onCoalIronWill = DebugSlider("Slider_onCoalIronWill", d, 0, 2, debug.SetCoalironWill);
            debug.Slider_MinCorn = DebugSlider("Slider_MinCorn", d, 0, 2, debug.SetMinCornonLvl);
            debug.Slider_MinCornVelMul = DebugSlider("Slider_MinCornVelMul", d, 0, 2, debug.SetMinCornonLvlVelocity);
            // UpdateEvery and the two grid sliders start at 1 rather than 0, so they never pass 0
            // to their setters.
            debug.Slider_UpdateEvery = DebugSlider("Slider_UpdateEvery", d, 1, 10, debug.SetUpdateEvery);
            debug.Slider_GridWidth = DebugSlider("Slider_GridWidth", d, 1, 30, debug.SetGridW);
            debug.Slider_GridHeight = DebugSlider("Slider_GridHeight", d, 1, 30, debug.SetGridH);
            debug.toDefault = Button("toDefault", d, debug.ToDefault);
            debug.tapMode = Button("tapMode", d, debug.SetTapMode);
            Button("particleModeBtn", d, debug.SetParticleMode);
            Button("saveBtn", d, debug.Save);
            Button("loadBtn", d, debug.Load);
            Button("serializeBtn", d, debug.SerializeGUI);
            Button("deleteSaveBtn", d, debug.DeleteSave);
            Button("difficultyBtn", d, debug.SetDifficulty);
            // The field holds the button's "Text" child made by Button, not the button itself, so
            // DebugGUI can write the difficulty on it.
            debug.addDiffBtn = Button("addDiffBtn", d, debug.IncreaseWaveDiff).transform.Find("Text").GetComponent<Text>();

            debug.savePanel = Child("savePanel", d);
            // Eight save slots, named stateBtn0 to stateBtn7, all under savePanel.
            debug.saveBtns = new UnityEngine.UI.Button[8];
            for (int i = 0; i < debug.saveBtns.Length; i++)
            {
                // The copy gives each lambda its own slot. The loop variable is shared by all
                // iterations, so capturing i itself would give every button 8, its value after the
                // loop.
                int slot = i;
                debug.saveBtns[i] = Button("stateBtn" + i, debug.savePanel.transform, () => debug.SafeStateButton(slot));
                // Every slot label starts as "NONE" until DebugGUI writes into it.
                debug.saveBtns[i].transform.Find("Text").GetComponent<Text>().text = "NONE";
            }
            debug.isDeleteTogle = Child<Toggle>("isDeleteTogle", debug.savePanel.transform);

            // The difficulty sliders below sit on diffPanel rather than on the main panel, so they
            // show and hide with it.
            debug.diffPanel = Child("diffPanel", d);
            Transform p = debug.diffPanel.transform;
            // The ranges here differ widely: time goes to 600, score to 1000, the periods and
            // limits to 2, and ChildZoneBegin to 1.
            debug.Slider_Time = DebugSlider("Slider_Time", p, 0, 600, debug.SeSlider_Time);
            debug.Slider_BlowCorns = DebugSlider("Slider_BlowCorns", p, 0, 500, debug.SeSlider_BlowCorns);
            debug.Slider_CornsCount = DebugSlider("Slider_CornsCount", p, 0, 500, debug.SeSlider_CornsCount);
            debug.Slider_ScoreCount = DebugSlider("Slider_ScoreCount", p, 0, 1000, debug.SeSlider_ScoreCount);
            debug.Slider_MaxDiff = DebugSlider("Slider_MaxDiff", p, 0, 99, debug.SeSlider_MaxDiff);
            debug.Slider_NextCornPeriod = DebugSlider("Slider_NextCornPeriod", p, 0, 2, debug.SeSlider_NextCornPeriod);
            debug.Slider_NextCoalPeriod = DebugSlider("Slider_NextCoalPeriod", p, 0, 2, debug.SeSlider_NextCoalPeriod);
            debug.Slider_NextBombPeriod = DebugSlider("Slider_NextBombPeriod", p, 0, 2, debug.SeSlider_NextBombPeriod);
            debug.Slider_NextStarPeriod = DebugSlider("Slider_NextStarPeriod", p, 0, 2, debug.SeSlider_NextStarPeriod);
            debug.Slider_NextCoalsPerShootPeriod = DebugSlider("Slider_NextCoalsPerShootPeriod", p, 0, 2, debug.SeSlider_NextCoalsPerShootPeriod);
            debug.Slider_MaxCoalsOnLvl = DebugSlider("Slider_MaxCoalsOnLvl", p, 0, 2, debug.SeSlider_MaxCoalsOnLvl);
            debug.Slider_MaxStarOnLvl = DebugSlider("Slider_MaxStarOnLvl", p, 0, 2, debug.SeSlider_MaxStarOnLvl);
            debug.Slider_ChildZone = DebugSlider("Slider_ChildZone", p, 0, 2, debug.SeSlider_ChildZone);
            debug.Slider_ChildZoneBegin = DebugSlider("Slider_ChildZoneBegin", p, 0, 1, debug.SeSlider_ChildZoneBegin);
            debug.isMultipleTogle = Child<Toggle>("isMultipleTogle", p);
            // The toggle reports its new bool straight to SSSeIsMultiple, with no lambda in
            // between.
            debug.isMultipleTogle.onValueChanged.AddListener(debug.SSSeIsMultiple);
            Button("toDefaultDifficultyBtn", p, debug.ToDefaultDifficulty);
        }

        // A slider with its label, the "Text" child that DebugGUI writes the value into.
        static Slider DebugSlider(string name, Transform parent, float min, float max, Action<float> onValueChanged)
        {
            // The slider, its range and its label are all set before the listener is added, so
            // nothing done while building reaches the DebugGUI setter.
            var slider = Child<Slider>(name, parent);
            slider.minValue = min;
            slider.maxValue = max;
            // The label starts as the slider's own name.
            Child<Text>("Text", slider.transform).text = name;
            slider.onValueChanged.AddListener(onValueChanged);
            return slider;
        }
    }
}
