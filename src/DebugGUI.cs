/*
 * Runtime tuning panel for a Unity game. Its sliders write physics, spawn and difficulty values
 * straight into static fields of MyPhysic, CoalMyPhysic, BombMyPhysic, ShockMyPhysic,
 * PhysicController, LvlScript and DifficultyManager, and each setter rewrites its slider's label
 * to show the new value. Presets are in-memory snapshots of those statics, one per save-slot
 * button. Save fills the first free slot and SafeStateButton applies or deletes a slot.
 * SerializeGUI writes the presets to PlayerPrefs as semicolon-separated strings under MODE0, MODE1
 * and so on, and DeserializeGUI rebuilds them at startup by loading each string into the statics
 * and calling Save. Difficulty sliders mirror DifficultyManager and store each change under a key
 * prefixed with the current level ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Keeps no tuning values of its own beyond presets, counters and mode indexes; every live value
/// sits in a static field of another class, so a setter's change is shared at once with everything
/// reading that field.
/// </summary>
public class DebugGUI : MonoBehaviour
{
    /// <summary>
    /// SpawnCornEvery and SpawnCoalEvery act as storage for spawn timing. Presets, defaults and
    /// loading write these slider values, and SetSpawnCornEvery and SetSpawnCoalEvery turn them
    /// into LvlScript spawn ranges.
    /// </summary>
    public Slider SpawnCornEvery;
    public Slider SpawnCoalEvery;
    public Button toDefault;
    public Button tapMode;
    /// <summary>
    /// Save, ToDefault, SerializeGUI and DeserializeGUI all end by hiding this panel,
    /// SafeStateButton hides it except in its delete branch, and Load toggles it.
    /// </summary>
    public GameObject savePanel;
    public Text tapModeText;
    /// <summary>
    /// RestartDelay reads each physics slider back through its setter, so the slider values, not
    /// the statics, are what a restart applies; this one maps to the y component of
    /// MyPhysic.gravityForge.
    /// </summary>
    public Slider Slider_gravityForge;
    public Slider Slider_maxRadius;
    public Slider Slider_maxVelocityChange;
    public Slider Slider_maxVelocityByBorderChange;
    public Slider Slider_airForgeDef;
    public Slider Slider_shootDuration;
    public Slider Slider_gravityOnShoot;
    public Slider Slider_OnManyColisions;
    public Slider Slider_OnMinRandomRadius;
    /// <summary>
    /// The value is truncated to an int to choose MyPhysic.ColideMode, and SetonColisionMode has a
    /// label for each of modes 0 to 5.
    /// </summary>
    public Slider Slider_onColisionMode;
    public Slider Slider_onColisionModeFactor;
    public Slider Slider_onCoalIronWill;

    public GameController gameController;
    public Toggle isDeleteTogle;
    /// <summary>
    /// Fixed set of preset slots. Save scans them in array order and takes the first button with no
    /// entry in modes, so the length of this array caps how many presets can be held or loaded at
    /// once.
    /// </summary>
    public Button[] saveBtns;
    public Text addDiffBtn;
    public Text cornsCountText;
    /// <summary>
    /// One preset, a snapshot of the tunable statics taken by Save, applied by SafeStateButton and
    /// written field by field by SerializeGUI. gravityForge keeps only the y component, and tapmode
    /// keeps tapModeID. Save assigns every field and is the only place a Mode is created, so the
    /// initializers here never reach a stored preset.
    /// </summary>
    private class Mode
    {
        public float gravityForge = -0.5f;
        public float maxRadius = 109f;
        public float maxVelocityChange = 1.5f;
        public float maxVelocityByBorderChange = 8.5f;
        public float airForgeDef = 0.9f;
        public float shootDuration = 0.5f;
        public float gravityCoalOnShoot = 1.0f;
        public float gravityOnShoot = -3f;
        public float minRandomRadius = 0.5f;
        public float gravityOnManyColisions = -0.3f;
        public float maxAngularVelocity = 11;
        public float SpawnCornEvery_value = 0.25f;
        public float SpawnCoalEvery_value = 7;
        public int onColisionMode = 0;
        public float onColisionFactor = 0.5f;
        public int tapmode = 0;

		public int newLvlLocalsWSize = 4;
		public int newLvlLocalsHSize = 11;
		public int updateEvery = 1;

		public float bombIronWill;
		public float shockIronWill;
		public float coalIronWill;

    }

    public Text colisionModeText;
    public Text particleModeText;
    /// <summary>
    /// Maps a slot button to its preset. A button with no entry counts as an empty slot for Save.
    /// Deleting in SafeStateButton removes the entry, which frees the slot and also leaves it out
    /// of the next SerializeGUI.
    /// </summary>
    private Dictionary<Button, Mode> modes = new Dictionary<Button, Mode>();
    /// <summary>
    /// Flipped only by SetShowHide, which uses it to set this object's active state.
    /// </summary>
    bool isMenuActive = false;
    /// <summary>
    /// Highest tapModeID; SetTapMode wraps past it to 0, so tap modes run from 0 to 4.
    /// </summary>
    int maxTapMode = 4;
    /// <summary>
    /// Highest particleModeID; with 1, SetParticleMode alternates between modes 0 and 1.
    /// </summary>
    int maxParticleMode = 1;

    /// <summary>
    /// ToDefault must come before RestartDelay, which reads the sliders ToDefault has just filled.
    /// Both must come before DeserializeGUI, whose RestartDelay calls after each preset reapply
    /// those slider values. PhysicController.debugGUI is set only after loading finishes.
    /// </summary>
    void Awake()
    {
        isMenuActive = false;
        // With isMenuActive just set to false, this call shows the panel only when the game menu
        // is already open; otherwise it only hides diffPanel.
        SetShowHide();
        ToDefault();
        RestartDelay();
        savePanel.SetActive(false);
        diffPanel.SetActive(false);
        DeserializeGUI();
        PhysicController.debugGUI = this;
    }
    void Update()
    {
    }
    public void IncreaseWaveDiff()
    {
        // The += inside the call raises waveDifficulty first, then the clamped result is assigned
        // back. With categories at 5 and waveDifficulty at 5, the increment gives 6 and the clamp
        // stores 5, so repeated presses stay at the top.
        DifficultyManager.waveDifficulty = Mathf.Clamp(DifficultyManager.waveDifficulty += 1, 0, DifficultyList.categories);
        addDiffBtn.text = "AddWaveDiff_" + DifficultyManager.waveDifficulty;
    }
    /// <summary>
    /// Difficulty panel. SetDifficulty toggles it, and SetShowHide and Awake hide it.
    /// </summary>
    public GameObject diffPanel;
    /// <summary>
    /// Optimization sliders, visible only while isOptEnable is true. Their values reach
    /// MyPhysic.ColisionsUpdateEvery and the PhysicController grid sizes as truncated whole
    /// numbers.
    /// </summary>
    public Slider Slider_UpdateEvery;
    public Slider Slider_GridWidth;
    public Slider Slider_GridHeight;
    /// <summary>
    /// Slider_MinCorn drives BombMyPhysic.bombIronWill, and Slider_MinCornVelMul below drives
    /// ShockMyPhysic.shockIronWill.
    /// </summary>
    public Slider Slider_MinCorn;
    public Slider Slider_MinCornVelMul;
    public Text currDifficulty;
    public Slider Slider_Time;
    public Slider Slider_BlowCorns;
    public Slider Slider_CornsCount;
    public Slider Slider_ScoreCount;
    public Slider Slider_MaxDiff;
    public Slider Slider_NextCornPeriod;
    public Slider Slider_NextCoalPeriod;
    public Slider Slider_NextBombPeriod;
    public Slider Slider_NextStarPeriod;
    public Slider Slider_NextCoalsPerShootPeriod;
    public Slider Slider_MaxCoalsOnLvl;
    public Slider Slider_MaxStarOnLvl;
    public Slider Slider_ChildZone;
    public Slider Slider_ChildZoneBegin;
    /// <summary>
    /// Each call flips diffPanel's visibility. Only when a controller, its GUI controller and a
    /// current level script all exist does it also call OnPausePress and refill the difficulty
    /// sliders and labels from DifficultyManager; otherwise the panel still toggles but keeps
    /// whatever the sliders held.
    /// </summary>
    public void SetDifficulty()
    {
        diffPanel.SetActive(!diffPanel.activeInHierarchy);
        if (gameController && gameController.GetGUIController() && gameController.GetCurrLvlScript())
        {
			gameController.GetGUIController ().OnPausePress ();
            Slider_Time.value = DifficultyManager.time;
            Slider_BlowCorns.value = DifficultyManager.blowCorns;
            Slider_CornsCount.value = DifficultyManager.cornsCount;
            Slider_ScoreCount.value = DifficultyManager.scoreCount;
            Slider_MaxDiff.value = DifficultyManager.maxDifficulty;
            isMultipleTogle.isOn = DifficultyManager.isMultiple;                                                  
            Slider_NextCornPeriod.value = DifficultyManager.cornPeriod;
            Slider_NextCoalPeriod.value = DifficultyManager.coalPeriod;
            Slider_NextBombPeriod.value = DifficultyManager.bombPeriod;
            Slider_NextStarPeriod.value = DifficultyManager.starPeriod;
            Slider_NextCoalsPerShootPeriod.value = DifficultyManager.coalPerShoot;
            Slider_MaxCoalsOnLvl.value = DifficultyManager.maxCoalsOnLvl;
            Slider_MaxStarOnLvl.value = DifficultyManager.maxStarsOnLvl;
            Slider_ChildZone.value = DifficultyManager.chillZone;
            Slider_ChildZoneBegin.value = DifficultyManager.chillZoneBegin;
            // AddValue rewrites each slider's label from the value just assigned.
            AddValue(Slider_Time);
            AddValue(Slider_BlowCorns);
            AddValue(Slider_CornsCount);
            AddValue(Slider_ScoreCount);
            AddValue(Slider_MaxDiff);
            AddValue(Slider_NextCornPeriod);
            AddValue(Slider_NextCoalPeriod);
            AddValue(Slider_NextBombPeriod);
            AddValue(Slider_NextStarPeriod);
            AddValue(Slider_NextCoalsPerShootPeriod);
            AddValue(Slider_MaxCoalsOnLvl);
            AddValue(Slider_MaxStarOnLvl);
            AddValue(Slider_ChildZone);
            AddValue(Slider_ChildZoneBegin);
        }
    }
    /// <summary>
    /// Rewrites the whole preset list from modes, one string per preset, with each field followed
    /// by ';'. Fields 0 to 18 are numbers in the order DeserializeGUI reads them. Next comes the
    /// slot label if the button has a Text child, then the bomb, shock and coal iron-will values. A
    /// labelled preset therefore holds 23 fields.
    /// </summary>
    public void SerializeGUI()
    {
        savePanel.SetActive(true);
        int modeIndex = 0;
        foreach (KeyValuePair<Button, Mode> entry in modes)
        {
            string str = string.Empty;
            str += entry.Value.gravityForge + ";";
            str += entry.Value.maxRadius + ";";
            str += entry.Value.maxVelocityChange + ";";
            str += entry.Value.maxVelocityByBorderChange + ";";
            str += entry.Value.airForgeDef + ";";
            str += entry.Value.shootDuration + ";";
            str += entry.Value.gravityCoalOnShoot + ";";
            str += entry.Value.gravityOnShoot + ";";
            str += entry.Value.minRandomRadius + ";";
            str += entry.Value.gravityOnManyColisions + ";";
            str += entry.Value.maxAngularVelocity + ";";
            str += entry.Value.SpawnCornEvery_value + ";";
            str += entry.Value.SpawnCoalEvery_value + ";";
            str += entry.Value.onColisionMode + ";";
            str += entry.Value.onColisionFactor + ";";
            str += entry.Value.tapmode + ";";
            str += entry.Value.updateEvery + ";";
            str += entry.Value.newLvlLocalsWSize + ";";
            str += entry.Value.newLvlLocalsHSize + ";";

            // The slot's label is stored between the numbers and the iron-will values; a button
            // without a Text child writes no label field at all.
            var t_value = entry.Key.GetComponentInChildren<Text>();
            if (t_value)
            {
                str += t_value.text + ";";
            }

			str += entry.Value.bombIronWill + ";";
			str += entry.Value.shockIronWill + ";";
			str += entry.Value.coalIronWill + ";";

			// Post-increment: the first preset goes to MODE0, and modeIndex ends one past the last
			// key written.
			PlayerPrefs.SetString("MODE" + modeIndex++, str);
        }
        // The empty string ends the list that DeserializeGUI reads, so a removed preset stays out.
        PlayerPrefs.SetString("MODE" + modeIndex, string.Empty);
        // PlayerPrefs.Save writes the keys to disk now instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();
        savePanel.SetActive(false);
    }

	/// <summary>
	/// These flags are set when a loaded preset is named "Dorvitec1" or "galvovan1".
	/// LoadHardCodePhysic then skips adding that built-in preset again.
	/// </summary>
	bool isDefDorvitec1 = false;
	bool isDefGalvovan1 = false;
	/// <summary>
	/// Set by Save to the slot it has just filled. DeserializeGUI and LoadHardCodePhysic read it
	/// straight after calling Save to relabel that slot, then set it back to null.
	/// </summary>
	Button currentSaveBtn;

	/// <summary>
	/// Adds up to two built-in presets after the saved ones. Each block writes fixed values into
	/// the statics and the two spawn sliders, lets Save snapshot them into the next free slot,
	/// renames that slot and then runs RestartDelay. gravityCoalOnShoot and maxAngularVelocity are
	/// not set here, so those snapshots keep the current values. The galvovan1 values equal those
	/// ToDefault applies.
	/// </summary>
	void LoadHardCodePhysic()
	{
		{
			if (isDefDorvitec1 == false)
			{
				MyPhysic.maxRadius = 88.700f;
				MyPhysic.maxVelocityChange = 7.343f;
				MyPhysic.airForgeDef = 0.848f;
				MyPhysic.gravityOnManyColisions = -0.300f;
				MyPhysic.minRandomRadius = 0.500f;
				MyPhysic.gravityForge = new Vector2(0, -0.5f);
				CoalMyPhysic.coalIronWill = 0.3f;
				MyPhysic.maxVelocityByBorderChange = 8.5f;
				MyPhysic.shootDuration = 0.5f;
				MyPhysic.gravityOnShoot = -3;
				SpawnCoalEvery.value = 4.36f;
				SpawnCornEvery.value = 0.059f;
				MyPhysic.ColideMode = 5;
				MyPhysic.penetrateFactor = 0.341f;
				BombMyPhysic.bombIronWill = 0;
				ShockMyPhysic.shockIronWill = 0;
				MyPhysic.ColisionsUpdateEvery = 2;
				PhysicController.newLvlLocalsWSize = 12;
				PhysicController.newLvlLocalsHSize = 13;
				// Save stores tapModeID as it is, so this preset records tap mode 0.
				tapModeID = 0;
				// Save must run before RestartDelay. The snapshot is taken from the statics just
				// set, and RestartDelay then overwrites most of them with the sliders' values.
				Save();
				// When Save finds no free slot it leaves currentSaveBtn unchanged, so the rename
				// happens only if a slot is referenced.
				if (currentSaveBtn != null)
				{
					savePanel.SetActive(true);
					var t_value = currentSaveBtn.GetComponentInChildren<Text>();
					if (t_value)
					{
						t_value.text = "Dorvitec1";
					}
					currentSaveBtn = null;
				}
				RestartDelay();
			}

            // Independent of the first block, so one call can add both presets, each in its own
            // free slot.
            if (isDefGalvovan1 == false)
            {
                MyPhysic.maxRadius = 90.718f;
                MyPhysic.maxVelocityChange = 3.771f;
                MyPhysic.airForgeDef = 0.894f;
                MyPhysic.gravityOnManyColisions = -0.250f;
                MyPhysic.minRandomRadius = 0.650f;
                MyPhysic.gravityForge = new Vector2(0, -0.5f);
                CoalMyPhysic.coalIronWill = 0.3f;
                MyPhysic.maxVelocityByBorderChange = 10.190f;
                MyPhysic.shootDuration = 0.5f;
                MyPhysic.gravityOnShoot = 0.5f;
                SpawnCoalEvery.value = 4.36f;
                SpawnCornEvery.value = 0.010f;
                MyPhysic.ColideMode = 5;
                MyPhysic.penetrateFactor = 0.374f;
                BombMyPhysic.bombIronWill = 0.4f;
                ShockMyPhysic.shockIronWill = 0.4f;
                MyPhysic.ColisionsUpdateEvery = 2;
                PhysicController.newLvlLocalsWSize = 12;
                PhysicController.newLvlLocalsHSize = 13;
                tapModeID = 0;
                Save();
                if (currentSaveBtn != null)
                {
                    savePanel.SetActive(true);
                    var t_value = currentSaveBtn.GetComponentInChildren<Text>();
                    if (t_value)
                    {
                        t_value.text = "galvovan1";
                    }
                    currentSaveBtn = null;
                }
                RestartDelay();
            }
        }
    }

    /// <summary>
    /// Reads MODE0, MODE1 and so on in order until a key gives an empty string, which
    /// PlayerPrefs.GetString also returns for a missing key. Each string is parsed into the statics
    /// and spawn sliders, then Save snapshots it into the next free slot. The try covers the whole
    /// loop: the first parse error or too-short string stops loading, skips LoadHardCodePhysic and
    /// keeps the presets already read. ToDefault runs in every case.
    /// </summary>
    public void DeserializeGUI()
    {
        savePanel.SetActive(true);
        int modeIndex = 0;
        try
        {
            while (true)
            {
                string str = PlayerPrefs.GetString("MODE" + modeIndex);
                if (str != string.Empty)
                {
                    // Split keeps the empty part after the final ';', so strs.Length is one more
                    // than the number of fields; a labelled string of 23 fields gives 24 parts.
                    string[] strs = str.Split(new char[] { ';' });
                    // Only the y component is stored, so x is 0 after loading.
                    MyPhysic.gravityForge = new Vector2(0, float.Parse(strs[0]));
                    MyPhysic.maxRadius = float.Parse(strs[1]);
                    MyPhysic.maxVelocityChange = float.Parse(strs[2]);
                    MyPhysic.maxVelocityByBorderChange = float.Parse(strs[3]);
                    MyPhysic.airForgeDef = float.Parse(strs[4]);
                    MyPhysic.shootDuration = float.Parse(strs[5]);
                    MyPhysic.gravityCoalOnShoot = float.Parse(strs[6]);
                    MyPhysic.gravityOnShoot = float.Parse(strs[7]);
                    MyPhysic.minRandomRadius = float.Parse(strs[8]);
                    MyPhysic.gravityOnManyColisions = float.Parse(strs[9]);
                    MyPhysic.maxAngularVelocity = float.Parse(strs[10]);
                    // Spawn values go into the sliders rather than into statics; Save reads them
                    // from there, and RestartDelay below turns them into LvlScript spawn ranges.
                    SpawnCornEvery.value = float.Parse(strs[11]);
                    SpawnCoalEvery.value = float.Parse(strs[12]);
                    // Integer fields are parsed as floats and then cast, which truncates toward
                    // zero: 5.7 would give 5.
                    MyPhysic.ColideMode = (int)(float.Parse(strs[13]));
                    MyPhysic.penetrateFactor = float.Parse(strs[14]);
                    // Set directly, without SetTapMode, so Save records the stored value
                    // unchanged.
                    tapModeID = (int)(float.Parse(strs[15]));
                    MyPhysic.ColisionsUpdateEvery = (int)(float.Parse(strs[16]));
                    PhysicController.newLvlLocalsWSize = (int)(float.Parse(strs[17]));
                    PhysicController.newLvlLocalsHSize = (int)(float.Parse(strs[18]));
					// Older strings without a label or iron-will values stop after index 18, with
					// at most the empty part after the last ';'. When index 22 exists, index 19 is
					// the label and 20 to 22 are the iron-will values.
					if (strs.Length > 22)
					{
						// Bomb and shock values are clamped to 0 to 2, the range of their sliders.
						BombMyPhysic.bombIronWill = Mathf.Clamp (float.Parse(strs [20]), 0, 2);
						ShockMyPhysic.shockIronWill = Mathf.Clamp (float.Parse(strs [21]), 0, 2);
						CoalMyPhysic.coalIronWill = float.Parse(strs [22]);
					}
					// Save snapshots the values just parsed, labels the slot "State n" and sets
					// currentSaveBtn. It has to run before RestartDelay, which replaces most of
					// these statics with slider values.
					Save();
					if (currentSaveBtn != null)
					{
						savePanel.SetActive(true);
						var t_value = currentSaveBtn.GetComponentInChildren<Text>();
						if (t_value && strs.Length > 22)
						{
							// The slot gets back its saved label instead of the "State n" label
							// Save() just assigned; an older string keeps "State n".
							t_value.text = strs[19];
							if (t_value.text == "galvovan1") isDefGalvovan1 = true;
							if (t_value.text == "Dorvitec1") isDefDorvitec1 = true;
						}
						currentSaveBtn = null;
					}
					RestartDelay();
                }
                else break;
                modeIndex++;
            }
			// Reached only when the loop ends on an empty string; any exception above jumps past
			// it.
			LoadHardCodePhysic ();
        }
        catch (System.Exception)
        {

        }
		// Runs whether or not loading failed, so the live statics and sliders end at defaults, not
		// at the last preset read.
		ToDefault();
        savePanel.SetActive(false);
    }
    /// <summary>
    /// PlayerPrefs.DeleteAll clears every key, including the per-level DIFF_CHANGE values, not only
    /// the MODE presets. Presets already in modes stay in memory and are written back by the next
    /// SerializeGUI.
    /// </summary>
    public void DeleteSave()
    {
        PlayerPrefs.DeleteAll();
    }
    /// <summary>
    /// Flips this object's visibility only while the game menu exists and is active in the
    /// hierarchy; otherwise isMenuActive is unchanged. diffPanel is hidden in both cases.
    /// </summary>
    public void SetShowHide()
    {
        if (gameController && gameController.GetGUIController() && gameController.GetGUIController().GameMenu && gameController.GetGUIController().GameMenu.activeInHierarchy)
        {
            isMenuActive = !isMenuActive;
            gameObject.SetActive(isMenuActive);
        }
        diffPanel.SetActive(false);
    }
    /// <summary>
    /// Resets the statics to built-in values, copies them into the sliders, refreshes the spawn
    /// ranges and fills the difficulty sliders and labels. DifficultyManager, gravityCoalOnShoot
    /// and maxAngularVelocity are left as they are; the difficulty sliders only reflect their
    /// current values.
    /// </summary>
    public void ToDefault()
    {
        MyPhysic.maxRadius = 90.718f;
        MyPhysic.maxVelocityChange = 3.771f;
        MyPhysic.airForgeDef = 0.894f;
        MyPhysic.gravityOnManyColisions = -0.250f;
        MyPhysic.minRandomRadius = 0.650f;
        MyPhysic.gravityForge = new Vector2(0, -0.5f);
        CoalMyPhysic.coalIronWill = 0.3f;
        MyPhysic.maxVelocityByBorderChange = 10.190f;
        MyPhysic.shootDuration = 0.5f;
        MyPhysic.gravityOnShoot = 0.5f;
        SpawnCoalEvery.value = 4.36f;
        SpawnCornEvery.value = 0.010f;
        MyPhysic.ColideMode = 5;
        MyPhysic.penetrateFactor = 0.374f;
		BombMyPhysic.bombIronWill = 0.4f;
		ShockMyPhysic.shockIronWill = 0.4f;
        tapModeID = 0;

        // The spawn sliders were set just above, so these calls turn the defaults into LvlScript
        // spawn ranges and labels.
        SetSpawnCornEvery(SpawnCornEvery.value);
        SetSpawnCoalEvery(SpawnCoalEvery.value);
        Slider_gravityForge.value = MyPhysic.gravityForge.y;
        Slider_maxRadius.value = MyPhysic.maxRadius;
        Slider_maxVelocityChange.value = MyPhysic.maxVelocityChange;
        Slider_maxVelocityByBorderChange.value = MyPhysic.maxVelocityByBorderChange;
        Slider_airForgeDef.value = MyPhysic.airForgeDef;
        Slider_shootDuration.value = MyPhysic.shootDuration;
        Slider_gravityOnShoot.value = MyPhysic.gravityOnShoot;
        Slider_OnManyColisions.value = MyPhysic.gravityOnManyColisions;
        Slider_OnMinRandomRadius.value = MyPhysic.minRandomRadius;

        Slider_onColisionMode.value = MyPhysic.ColideMode;
        Slider_onColisionModeFactor.value = MyPhysic.penetrateFactor;
        Slider_onCoalIronWill.value = CoalMyPhysic.coalIronWill;

		Slider_MinCorn.value = BombMyPhysic.bombIronWill;
		Slider_MinCornVelMul.value = ShockMyPhysic.shockIronWill;

        Slider_Time.value = DifficultyManager.time;
        Slider_BlowCorns.value = DifficultyManager.blowCorns;
        Slider_CornsCount.value = DifficultyManager.cornsCount;
        Slider_ScoreCount.value = DifficultyManager.scoreCount;
        Slider_MaxDiff.value = DifficultyManager.maxDifficulty;
        Slider_NextCornPeriod.value = DifficultyManager.cornPeriod;
        Slider_NextCoalPeriod.value = DifficultyManager.coalPeriod;
        Slider_NextBombPeriod.value = DifficultyManager.bombPeriod;
        Slider_NextStarPeriod.value = DifficultyManager.starPeriod;
        Slider_NextCoalsPerShootPeriod.value = DifficultyManager.coalPerShoot;
        Slider_MaxCoalsOnLvl.value = DifficultyManager.maxCoalsOnLvl;
        Slider_MaxStarOnLvl.value = DifficultyManager.maxStarsOnLvl;
        Slider_ChildZone.value = DifficultyManager.chillZone;
        Slider_ChildZoneBegin.value = DifficultyManager.chillZoneBegin;
        AddValue(Slider_Time);
        AddValue(Slider_BlowCorns);
        AddValue(Slider_CornsCount);
        AddValue(Slider_ScoreCount);
        AddValue(Slider_MaxDiff);
        AddValue(Slider_NextCornPeriod);
        AddValue(Slider_NextCoalPeriod);
        AddValue(Slider_NextBombPeriod);
        AddValue(Slider_NextStarPeriod);
        AddValue(Slider_NextCoalsPerShootPeriod);
        AddValue(Slider_MaxCoalsOnLvl);
        AddValue(Slider_MaxStarOnLvl);
        AddValue(Slider_ChildZone);
        AddValue(Slider_ChildZoneBegin);
		// Setting -1 and then calling SetTapMode lands on 0. SafeStateButton uses the same
		// step-back-and-advance pattern to reach a stored mode.
		tapModeID = -1;
		SetTapMode ();
        savePanel.SetActive(false);
		// Update rate and grid size are set before their sliders, which are read from these
		// statics.
		MyPhysic.ColisionsUpdateEvery = 2;
		PhysicController.newLvlLocalsWSize = 12;
		PhysicController.newLvlLocalsHSize = 13;

		Slider_UpdateEvery.value = MyPhysic.ColisionsUpdateEvery;
		Slider_GridWidth.value = PhysicController.newLvlLocalsWSize;
		Slider_GridHeight.value = PhysicController.newLvlLocalsHSize;
    }
    /// <summary>
    /// Defers RestartDelay by one second through Unity's Invoke, which finds the method by its name
    /// as a string, so renaming RestartDelay means changing this string too.
    /// </summary>
    public void Restart()
    {
        Invoke("RestartDelay", 1f);
    }
    /// <summary>
    /// Reapplies every physics, spawn and optimization slider through its setter, so statics, spawn
    /// ranges and labels all match the slider values; difficulty sliders are left out. Code that
    /// sets statics directly and wants to keep them must snapshot them first, since these calls
    /// overwrite them.
    /// </summary>
    void RestartDelay()
    {
        SetSpawnCornEvery(SpawnCornEvery.value);
        SetSpawnCoalEvery(SpawnCoalEvery.value);
        SetgravityForge(Slider_gravityForge.value);
        SetmaxRadius(Slider_maxRadius.value);
        SetmaxVelocityChange(Slider_maxVelocityChange.value);
        SetmaxVelocityByBorderChange(Slider_maxVelocityByBorderChange.value);
        SetairForgeDef(Slider_airForgeDef.value);
        SetshootDuration(Slider_shootDuration.value);
        SetgravityOnShoot(Slider_gravityOnShoot.value);
        SetgravityOnManyColisions(Slider_OnManyColisions.value);
        SetOnMinRandomRadius(Slider_OnMinRandomRadius.value);
		SetMinCornonLvl(Slider_MinCorn.value);
		SetMinCornonLvlVelocity(Slider_MinCornVelMul.value);
        // Also rewrites colisionModeText for modes 0 to 5.
        SetonColisionMode(Slider_onColisionMode.value);
        SetonColisionModeFactor(Slider_onColisionModeFactor.value);
        SetCoalironWill(Slider_onCoalIronWill.value);
        SetUpdateEvery(Slider_UpdateEvery.value);
        SetGridW(Slider_GridWidth.value);
        SetGridH(Slider_GridHeight.value);
    }
    /// <summary>
    /// Starts false, so the first onOptimization call shows the optimization sliders and hides the
    /// physics ones.
    /// </summary>
    bool isOptEnable = false;
    /// <summary>
    /// Switches the panel between the three optimization sliders and eleven physics sliders. The
    /// spawn, border-velocity, shoot-duration and gravity-on-shoot sliders stay as they are. Labels
    /// of all fourteen toggled sliders are then rewritten from their values.
    /// </summary>
    public void onOptimization()
    {
        isOptEnable = !isOptEnable;
        Slider_UpdateEvery.gameObject.SetActive(isOptEnable);
        Slider_GridWidth.gameObject.SetActive(isOptEnable);
        Slider_GridHeight.gameObject.SetActive(isOptEnable);
        Slider_maxRadius.gameObject.SetActive(!isOptEnable);
        Slider_maxVelocityChange.gameObject.SetActive(!isOptEnable);
        Slider_airForgeDef.gameObject.SetActive(!isOptEnable);
        Slider_OnManyColisions.gameObject.SetActive(!isOptEnable);
        Slider_OnMinRandomRadius.gameObject.SetActive(!isOptEnable);
        Slider_gravityForge.gameObject.SetActive(!isOptEnable);
		Slider_MinCorn.gameObject.SetActive(!isOptEnable);
		Slider_MinCornVelMul.gameObject.SetActive(!isOptEnable);
        Slider_onColisionMode.gameObject.SetActive(!isOptEnable);
        Slider_onColisionModeFactor.gameObject.SetActive(!isOptEnable);
        Slider_onCoalIronWill.gameObject.SetActive(!isOptEnable);

        AddValue(Slider_UpdateEvery);
        AddValue(Slider_GridWidth);
        AddValue(Slider_GridHeight);
        AddValue(Slider_maxRadius);
        AddValue(Slider_maxVelocityChange);
        AddValue(Slider_airForgeDef);
        AddValue(Slider_OnManyColisions);
        AddValue(Slider_OnMinRandomRadius);
		AddValue(Slider_MinCorn);
		AddValue(Slider_MinCornVelMul);
        AddValue(Slider_onColisionMode);
        AddValue(Slider_onColisionModeFactor);
        AddValue(Slider_onCoalIronWill);
        AddValue(Slider_gravityForge);
    }
    /// <summary>
    /// Counter behind the "State n" labels. It only grows, so numbers are not reused after a slot
    /// is deleted.
    /// </summary>
    int state = 0;
    /// <summary>
    /// Takes the first button in saveBtns that has no entry in modes; when there is none, nothing
    /// is stored. A slot whose button has no Text child becomes currentSaveBtn but gets no preset.
    /// </summary>
    public void Save()
    {
        savePanel.SetActive(true);
        Button btn = null;
        foreach (var item in saveBtns)
        {
            if (!modes.ContainsKey(item))
            {
                btn = item;
                break;
            }
        }
        if (btn != null)
        {
            currentSaveBtn = btn;
            var t_value = btn.GetComponentInChildren<Text>();
            if (t_value)
            {
                Mode mode = new Mode();
                mode.gravityForge = MyPhysic.gravityForge.y;
                mode.maxRadius = MyPhysic.maxRadius;
                mode.maxVelocityChange = MyPhysic.maxVelocityChange;
                mode.maxVelocityByBorderChange = MyPhysic.maxVelocityByBorderChange;
                mode.airForgeDef = MyPhysic.airForgeDef;
                mode.shootDuration = MyPhysic.shootDuration;
                mode.gravityCoalOnShoot = MyPhysic.gravityCoalOnShoot;
                mode.gravityOnShoot = MyPhysic.gravityOnShoot;
                mode.minRandomRadius = MyPhysic.minRandomRadius;
                mode.gravityOnManyColisions = MyPhysic.gravityOnManyColisions;
                mode.maxAngularVelocity = MyPhysic.maxAngularVelocity;
                mode.SpawnCornEvery_value = SpawnCornEvery.value;
                mode.SpawnCoalEvery_value = SpawnCoalEvery.value;
                mode.onColisionMode = MyPhysic.ColideMode;
                mode.onColisionFactor = MyPhysic.penetrateFactor;
                mode.tapmode = tapModeID;
                // Mode is a class, so the fields assigned after Add still end up in the stored
                // preset.
                modes.Add(btn, mode);
                // Post-increment: the first save is labelled "State 0", the next "State 1".
                t_value.text = "State " + state++;
                mode.updateEvery = MyPhysic.ColisionsUpdateEvery;
                mode.newLvlLocalsWSize = PhysicController.newLvlLocalsWSize;
                mode.newLvlLocalsHSize = PhysicController.newLvlLocalsHSize;
				mode.bombIronWill = BombMyPhysic.bombIronWill;
				mode.shockIronWill = ShockMyPhysic.shockIronWill;
				mode.coalIronWill = CoalMyPhysic.coalIronWill;
            }
        }
        savePanel.SetActive(false);
    }
    /// <summary>
    /// Only toggles the slot panel; applying a preset happens in SafeStateButton.
    /// </summary>
    public void Load()
    {
        savePanel.SetActive(!savePanel.activeInHierarchy);
    }
    /// <summary>
    /// `slot` indexes saveBtns and must be in range. With the delete toggle on, the slot is
    /// emptied and labeled "NONE". Otherwise a filled slot is applied live, and an empty slot does
    /// nothing.
    /// </summary>
    public void SafeStateButton(int slot)
    {
        Mode mode = null;
        Button btn = saveBtns[slot];
        if (isDeleteTogle.isOn)
        {
            if (modes.TryGetValue(btn, out mode))
            {
                modes.Remove(btn);
                var t_value = btn.GetComponentInChildren<Text>();
                if (t_value)
                {
                    t_value.text = "NONE";
                }
            }
            // Returning here leaves savePanel as it was, unlike the apply path, which hides it.
            return;
        }
        else if (modes.TryGetValue(btn, out mode))
        {
            // Each value goes into its static and then into its slider, so the live values and the
            // sliders agree afterwards.
            MyPhysic.gravityForge = new Vector2(0, mode.gravityForge);
            MyPhysic.maxRadius = mode.maxRadius;
            MyPhysic.maxVelocityChange = mode.maxVelocityChange;
            MyPhysic.maxVelocityByBorderChange = mode.maxVelocityByBorderChange;
            MyPhysic.airForgeDef = mode.airForgeDef;
            MyPhysic.shootDuration = mode.shootDuration;
            MyPhysic.gravityCoalOnShoot = mode.gravityCoalOnShoot;
            MyPhysic.gravityOnShoot = mode.gravityOnShoot;
            MyPhysic.minRandomRadius = mode.minRandomRadius;
            MyPhysic.gravityOnManyColisions = mode.gravityOnManyColisions;
            MyPhysic.maxAngularVelocity = mode.maxAngularVelocity;
            SpawnCornEvery.value = mode.SpawnCornEvery_value;
            SpawnCoalEvery.value = mode.SpawnCoalEvery_value;
            // The spawn sliders only hold the numbers; these calls turn them into LvlScript spawn
            // ranges and refresh the labels.
            SetSpawnCornEvery(SpawnCornEvery.value);
            SetSpawnCoalEvery(SpawnCoalEvery.value);
            MyPhysic.ColideMode = mode.onColisionMode;
            MyPhysic.penetrateFactor = mode.onColisionFactor;
            Slider_gravityForge.value = MyPhysic.gravityForge.y;
            Slider_maxRadius.value = MyPhysic.maxRadius;
            Slider_maxVelocityChange.value = MyPhysic.maxVelocityChange;
            Slider_maxVelocityByBorderChange.value = MyPhysic.maxVelocityByBorderChange;
            Slider_airForgeDef.value = MyPhysic.airForgeDef;
            Slider_shootDuration.value = MyPhysic.shootDuration;
            Slider_gravityOnShoot.value = MyPhysic.gravityOnShoot;
            Slider_OnManyColisions.value = MyPhysic.gravityOnManyColisions;
            Slider_OnMinRandomRadius.value = MyPhysic.minRandomRadius;
			BombMyPhysic.bombIronWill = mode.bombIronWill;
			ShockMyPhysic.shockIronWill = mode.shockIronWill;
			Slider_MinCorn.value = BombMyPhysic.bombIronWill;
			Slider_MinCornVelMul.value = ShockMyPhysic.shockIronWill;
			CoalMyPhysic.coalIronWill = mode.coalIronWill;
            Slider_onColisionMode.value = MyPhysic.ColideMode;
            Slider_onColisionModeFactor.value = MyPhysic.penetrateFactor;
            Slider_onCoalIronWill.value = CoalMyPhysic.coalIronWill;

            // SetTapMode adds 1, so stepping back first restores the stored mode: a stored 3
            // becomes 2 and then 3, and a stored 0 becomes -1 and then 0.
            tapModeID = mode.tapmode - 1;
            SetTapMode();
            MyPhysic.ColisionsUpdateEvery = mode.updateEvery;
            PhysicController.newLvlLocalsWSize = mode.newLvlLocalsWSize;
            PhysicController.newLvlLocalsHSize = mode.newLvlLocalsHSize;

            Slider_UpdateEvery.value = MyPhysic.ColisionsUpdateEvery;
            Slider_GridWidth.value = PhysicController.newLvlLocalsWSize;
            Slider_GridHeight.value = PhysicController.newLvlLocalsHSize;
        }
        savePanel.SetActive(false);
    }
    /// <summary>
    /// Current tap mode. SetTapMode keeps it between 0 and 4, and DeserializeGUI sets it directly
    /// from the stored value.
    /// </summary>
    int tapModeID = 0;
    /// <summary>
    /// Starts at 0, so the first SetParticleMode call selects mode 1.
    /// </summary>
    int particleModeID = 0;

    /// <summary>
    /// Advances the mode and wraps past maxTapMode, so 4 becomes 0. Callers that want a given mode
    /// set tapModeID one below it first.
    /// </summary>
    public void SetTapMode()
    {
        tapModeID += 1;
        if (tapModeID > maxTapMode)
        {
            tapModeID = 0;
        }
    }
    /// <summary>
    /// Advances particleModeID, wrapping past maxParticleMode, then sets Particle.startScaleDefault
    /// and the label: mode 0 uses 30 and "Particle1", mode 1 uses 50 and "Particle2".
    /// </summary>
    public void SetParticleMode()
    {
        particleModeID += 1;
        if (particleModeID > maxParticleMode)
        {
            particleModeID = 0;
        }
        switch (particleModeID)
        {
            case 0:
                Particle.startScaleDefault = 30;
                particleModeText.text = "Particle1";
                break;
            case 1:
			Particle.startScaleDefault = 50;
                particleModeText.text = "Particle2";
                break;
            case 2:
                tapModeText.text = "None";
                break;
            case 3:
                tapModeText.text = "None";
                break;
            case 4:
                tapModeText.text = "None";
                break;
        }
    }

    /// <summary>
    /// Rewrites a slider's first Text child as its base name plus the value with three decimals.
    /// Text after the last space counts as the old value and is cut off, so "Radius 90.718" with
    /// value 88.7 becomes "Radius 88.700", and a label with no space just gets the value appended.
    /// The base name must contain no space, or its last word is taken for a value. A slider without
    /// a Text child is left alone.
    /// </summary>
    void AddValue(Slider slider)
    {
        var t_value = slider.GetComponentInChildren<Text>();
        if (t_value)
        {
            string nowText = t_value.text;
            int lastSpace = nowText.LastIndexOf(" ");
            if (lastSpace == -1)
            {
                // The ".000" format has no digit placeholder before the point, so 0.5 shows as
                // ".500", -0.5 as "-.500" and 12 as "12.000".
                nowText += " " + slider.value.ToString(".000");
            }
            else
            {
                nowText = nowText.Remove(lastSpace);
                nowText += " " + slider.value.ToString(".000");
            }
            t_value.text = nowText;
        }
    }
    /// <summary>
    /// Truncates toward zero, so 2.9 gives 2.
    /// </summary>
    public void SetUpdateEvery(float v)
    {
        MyPhysic.ColisionsUpdateEvery = (int)v;
        AddValue(Slider_UpdateEvery);
    }
    /// <summary>
    /// The grid width is a whole number; the float is truncated, so 12.6 gives 12. SetGridH below
    /// works the same way for the height.
    /// </summary>
    public void SetGridW(float v)
    {
        PhysicController.newLvlLocalsWSize = (int)v;
        AddValue(Slider_GridWidth);
    }
    public void SetGridH(float v)
    {
        PhysicController.newLvlLocalsHSize = (int)v;
        AddValue(Slider_GridHeight);
    }
    /// <summary>
    /// The spawn range runs from half the value to the value, so 0.25 gives (0.125, 0.25).
    /// </summary>
    public void SetSpawnCornEvery(float v)
    {
        LvlScript.cornSpawnTimeDelta = new Vector2(v * 0.5f, v);
        AddValue(SpawnCornEvery);
    }
    /// <summary>
    /// Same halving as for corn: 4.36 gives (2.18, 4.36).
    /// </summary>
    public void SetSpawnCoalEvery(float v)
    {
        LvlScript.coalSpawnTimeDelta = new Vector2(v * 0.5f, v);
        AddValue(SpawnCoalEvery);
    }
    /// <summary>
    /// Changes only y; x keeps what the last full assignment set, which is 0 wherever gravityForge
    /// is assigned here.
    /// </summary>
    public void SetgravityForge(float v)
    {
        MyPhysic.gravityForge.y = v;
        AddValue(Slider_gravityForge);
    }
    public void SetmaxRadius(float v)
    {
        MyPhysic.maxRadius = v;
        AddValue(Slider_maxRadius);
    }
    public void SetmaxVelocityChange(float v)
    {
        MyPhysic.maxVelocityChange = v;
        AddValue(Slider_maxVelocityChange);
    }
    public void SetmaxVelocityByBorderChange(float v)
    {
        MyPhysic.maxVelocityByBorderChange = v;
        AddValue(Slider_maxVelocityByBorderChange);
    }
    public void SetairForgeDef(float v)
    {
        MyPhysic.airForgeDef = v;
        AddValue(Slider_airForgeDef);
    }
    public void SetshootDuration(float v)
    {
        MyPhysic.shootDuration = v;
        AddValue(Slider_shootDuration);
    }
    public void SetgravityOnShoot(float v)
    {
        MyPhysic.gravityOnShoot = v;
        AddValue(Slider_gravityOnShoot);
    }
    public void SetgravityOnManyColisions(float v)
    {
        MyPhysic.gravityOnManyColisions = v;
        AddValue(Slider_OnManyColisions);
    }
    public void SetOnMinRandomRadius(float v)
    {
        MyPhysic.minRandomRadius = v;
        AddValue(Slider_OnMinRandomRadius);
    }
	/// <summary>
	/// Writes BombMyPhysic.bombIronWill and refreshes the Slider_MinCorn label;
	/// SetMinCornonLvlVelocity below does the same for ShockMyPhysic.shockIronWill.
	/// </summary>
	public void SetMinCornonLvl(float v)
	{
		BombMyPhysic.bombIronWill = v;
        AddValue(Slider_MinCorn);
	}
	public void SetMinCornonLvlVelocity(float v)
	{
		ShockMyPhysic.shockIronWill = v;
        AddValue(Slider_MinCornVelMul);
	}
	/// <summary>
	/// Stores the truncated mode and picks its label. A value outside 0 to 5 still sets ColideMode
	/// but leaves colisionModeText unchanged.
	/// </summary>
	public void SetonColisionMode(float v)
    {
        MyPhysic.ColideMode = (int)v;
        switch ((int)v)
        {
            case 0:
                colisionModeText.text = "Default Colision Mode";
                break;
            case 1:
                colisionModeText.text = "[d*0.1] Colision Mode";
                break;
            case 2:
                colisionModeText.text = "[d*0.1 & *Vel] Colision Mode";
                break;
            case 3:
                colisionModeText.text = "[+velocity & d*0.1] Colision Mode";
                break;
            case 4:
                colisionModeText.text = "[d * d / 600] Colision Mode";
                break;
            case 5:
				colisionModeText.text = "[(d * d / 300) <= maxVel*5] Colision Mode";
                break;
        }
        AddValue(Slider_onColisionMode);
    }
    public void SetonColisionModeFactor(float v)
    {
        MyPhysic.penetrateFactor = v;
        AddValue(Slider_onColisionModeFactor);
    }
    public void SetCoalironWill(float v)
    {
        CoalMyPhysic.coalIronWill = v;
        AddValue(Slider_onCoalIronWill);
    }
    /// <summary>
    /// Needs a controller and a current level script. Levels 0, 1 and 2 reset to the same values,
    /// and any other level ID changes nothing before SetDifficulty runs. These assignments write
    /// DifficultyManager only, not PlayerPrefs, so the stored per-level DIFF_CHANGE keys stay as
    /// they were.
    /// </summary>
    public void ToDefaultDifficulty()
    {
        if (gameController && gameController.GetCurrLvlScript())
        {
            int currLvlID = gameController.GetCurrLvlID();
            if (currLvlID == 0)
            {
                DifficultyManager.time = 120;
                DifficultyManager.blowCorns = 0;
                DifficultyManager.cornsCount = 250;
                DifficultyManager.scoreCount = 0;
                DifficultyManager.maxDifficulty = 99;
                DifficultyManager.isMultiple = false;
                DifficultyManager.cornPeriod = 1;
                DifficultyManager.coalPeriod = 1;
                DifficultyManager.bombPeriod = 1;
                DifficultyManager.starPeriod = 1;
                DifficultyManager.coalPerShoot = 1;
                DifficultyManager.maxCoalsOnLvl = 1.013f;
                DifficultyManager.maxStarsOnLvl = 1.013f;
                DifficultyManager.chillZone = 1.005f;
            }
            else if (currLvlID == 1)
            {
                DifficultyManager.time = 120;
                DifficultyManager.blowCorns = 0;
                DifficultyManager.cornsCount = 250;
                DifficultyManager.scoreCount = 0;
                DifficultyManager.maxDifficulty = 99;
                DifficultyManager.isMultiple = false;
                DifficultyManager.cornPeriod = 1;
                DifficultyManager.coalPeriod = 1;
                DifficultyManager.bombPeriod = 1;
                DifficultyManager.starPeriod = 1;
                DifficultyManager.coalPerShoot = 1;
                DifficultyManager.maxCoalsOnLvl = 1.013f;
                DifficultyManager.maxStarsOnLvl = 1.013f;
                DifficultyManager.chillZone = 1.005f;
            }
            else if (currLvlID == 2)
            {
                DifficultyManager.time = 120;
                DifficultyManager.blowCorns = 0;
                DifficultyManager.cornsCount = 250;
                DifficultyManager.scoreCount = 0;
                DifficultyManager.maxDifficulty = 99;
                DifficultyManager.isMultiple = false;
                DifficultyManager.cornPeriod = 1;
                DifficultyManager.coalPeriod = 1;
                DifficultyManager.bombPeriod = 1;
                DifficultyManager.starPeriod = 1;
                DifficultyManager.coalPerShoot = 1;
                DifficultyManager.maxCoalsOnLvl = 1.013f;
                DifficultyManager.maxStarsOnLvl = 1.013f;
                DifficultyManager.chillZone = 1.005f;
            }
            // SetDifficulty flips diffPanel, so calling this while the panel is open closes it.
            SetDifficulty();
        }
    }
    /// <summary>
    /// Pattern shared by every difficulty setter below: store into DifficultyManager, truncating
    /// for integer fields, refresh the label and, when a level script exists, save under the level
    /// ID followed by DIFF_CHANGE_ and a field key; level 2's time goes to "2DIFF_CHANGE_time".
    /// These writes reach disk on the next PlayerPrefs.Save or when the application quits. Without
    /// a level script the change stays in memory.
    /// </summary>
    public void SeSlider_Time(float v)
    {
        DifficultyManager.time = (int)v;
        AddValue(Slider_Time);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_time", DifficultyManager.time);
        }
    }
    public void SeSlider_BlowCorns(float v)
    {
        DifficultyManager.blowCorns = (int)v;
        AddValue(Slider_BlowCorns);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_blowCorns", DifficultyManager.blowCorns);
        }
    }
    public void SeSlider_CornsCount(float v)
    {
        DifficultyManager.cornsCount = (int)v;
        AddValue(Slider_CornsCount);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_cornsCount", DifficultyManager.cornsCount);
        }
    }
    public void SeSlider_ScoreCount(float v)
    {
        DifficultyManager.scoreCount = (int)v;
        AddValue(Slider_ScoreCount);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_scoreCount", DifficultyManager.scoreCount);
        }
    }
    /// <summary>
    /// The key suffix here is maxDiff rather than the field name, and readers of the key must use
    /// it as written.
    /// </summary>
    public void SeSlider_MaxDiff(float v)
    {
        DifficultyManager.maxDifficulty = (int)v;
        AddValue(Slider_MaxDiff);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_maxDiff", DifficultyManager.maxDifficulty);
        }
    }
    /// <summary>
    /// Float fields from here on use SetFloat and keep the slider value without truncation.
    /// </summary>
    public void SeSlider_NextCornPeriod(float v)
    {
        DifficultyManager.cornPeriod = v;
        AddValue(Slider_NextCornPeriod);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_cornPeriod", DifficultyManager.cornPeriod);
        }
    }
    public void SeSlider_NextCoalPeriod(float v)
    {
        DifficultyManager.coalPeriod = v;
        AddValue(Slider_NextCoalPeriod);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_coalPeriod", DifficultyManager.coalPeriod);
        }
    }
    public void SeSlider_NextBombPeriod(float v)
    {
        DifficultyManager.bombPeriod = v;
        AddValue(Slider_NextBombPeriod);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_bombPeriod", DifficultyManager.bombPeriod);
        }
    }
    public void SeSlider_NextStarPeriod(float v)
    {
        DifficultyManager.starPeriod = v;
        AddValue(Slider_NextStarPeriod);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_starPeriod", DifficultyManager.starPeriod);
        }
    }
    public void SeSlider_NextCoalsPerShootPeriod(float v)
    {
        DifficultyManager.coalPerShoot = v;
        AddValue(Slider_NextCoalsPerShootPeriod);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_coalPerShoot", DifficultyManager.coalPerShoot);
        }
    }
    public void SeSlider_MaxCoalsOnLvl(float v)
    {
        DifficultyManager.maxCoalsOnLvl = v;
        AddValue(Slider_MaxCoalsOnLvl);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_maxCoalsOnLvl", DifficultyManager.maxCoalsOnLvl);
        }
    }
    public void SeSlider_MaxStarOnLvl(float v)
    {
        DifficultyManager.maxStarsOnLvl = v;
        AddValue(Slider_MaxStarOnLvl);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_maxStarsOnLvl", DifficultyManager.maxStarsOnLvl);
        }
    }
    public void SeSlider_ChildZone(float v)
    {
        DifficultyManager.chillZone = v;
        AddValue(Slider_ChildZone);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_chillZone", DifficultyManager.chillZone);
        }
    }
    public void SeSlider_ChildZoneBegin(float v)
    {
        DifficultyManager.chillZoneBegin = v;
        AddValue(Slider_ChildZoneBegin);
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetFloat(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_chillZoneBegin", DifficultyManager.chillZoneBegin);
        }
    }
    public Toggle isMultipleTogle;
    /// <summary>
    /// Reads the toggle instead of v, and stores the flag as 1 or 0 under the isMull key.
    /// </summary>
    public void SSSeIsMultiple(bool v)
    {
        DifficultyManager.isMultiple = isMultipleTogle.isOn;
        if (gameController && gameController.GetCurrLvlScript())
        {
            PlayerPrefs.SetInt(gameController.GetCurrLvlID().ToString() + "DIFF_CHANGE_isMull", DifficultyManager.isMultiple ? 1 : 0);
        }
    }
}
