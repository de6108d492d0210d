/*
 * Builds the game's catalogue of challenge goals from GameController data and keeps it in static
 * collections. LoadTasks creates eight SubTask modifiers with negative IDs and thirteen MainTask
 * goals with positive IDs. Each goal holds its starting count and a second count, a grow factor, a
 * comparison, check and data delegates, the modifiers it cannot be paired with, and per-modifier
 * factors. The method then links paired goals, sets minimum levels and growth curves, registers
 * goals, fills tutorList with fixed challenges, and indexes goals by ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskList
{
    /// <summary>
    /// Holds the modifiers. They can share the MainTask type because SubTask derives from it.
    /// </summary>
    public static List<MainTask> subTasks = new List<MainTask>();
    public static List<MainTask> mainTasks = new List<MainTask>();
    public static Dictionary<int, Challenge> tutorList = new Dictionary<int, Challenge>();
    /// <summary>
    /// Filled at the end of LoadTasks from mainTasks, so it contains only those twelve goals.
    /// </summary>
    public static Dictionary<int, MainTask> tasksIDsIndex = new Dictionary<int, MainTask>();

    /// <summary>
    /// Must run only once. A second call appends duplicates to the lists, and Dictionary.Add throws
    /// on the repeated keys. gameController.challengeGrowCurves needs at least thirteen entries
    /// (indices 0 to 12).
    /// </summary>
    static public void LoadTasks(GameController gameController)
    {
        // Arguments are ID, name, rich-text message and chance. Two modifiers get chance 0.25,
        // while the others get 1.
        SubTask tapping = new SubTask(-1, "TapOnly", "<color=#56b4fe>USE NO FULL TAPS</color>", 0.25f);
        SubTask fulltapping = new SubTask(-2, "FullTapOnly", "<color=#56b4fe>USE FULL TAPS ONLY</color>", 0.25f);
        SubTask onetouch = new SubTask(-3, "OneTapOnly", "<color=#56b4fe>IN ONE TOUCH</color>", 1f);
        SubTask notBombOrShock = new SubTask(-4, "NoBombOrShock", "<color=#56b4fe>USE NO BOMBS OR SHOCKS</color>", 1f);
        SubTask onlyForBomb = new SubTask(-5, "UsingBomb", "<color=#56b4fe>USING BOMBS</color>", 1f);
		SubTask onlyForShock = new SubTask(-6, "UsingShock", "<color=#56b4fe>USING SHOCKS</color>", 1f);
        SubTask notCoals = new SubTask(-7, "NotTochingCoals", "<color=#56b4fe>WITHOUT [coals] DESTRUCTION</color>", 1f);
        SubTask overfilled = new SubTask(-8, "WhileOverfilled", "<color=#56b4fe>WHILE OVERFILLED</color>", 1f);

        // Only four modifiers get a failure message. The rest keep the string.Empty default, and
        // each tmp copy starts equal to its source.
        tapping.failedMessage = "FULL TAP WAS USED";
        fulltapping.failedMessage = "TAP WAS USED";
        notBombOrShock.failedMessage = "BONUS WAS USED";
        notCoals.failedMessage = "[coals] WAS DESTROYED";

        tapping.tmpFailedMessage = tapping.failedMessage;
        fulltapping.tmpFailedMessage = fulltapping.failedMessage;
        notBombOrShock.tmpFailedMessage = notBombOrShock.failedMessage;
        notCoals.tmpFailedMessage = notCoals.failedMessage;

        subTasks.Add(tapping);
        subTasks.Add(fulltapping);
        subTasks.Add(onetouch);
        subTasks.Add(notBombOrShock);
        subTasks.Add(onlyForBomb);
		subTasks.Add(onlyForShock);
        subTasks.Add(notCoals);
        subTasks.Add(overfilled);

        // Arguments are ID, name, message whose {0} is formatted with the count, limmit 10,
        // limmit100 400, growFactor 0.011, comparison GREATER (which means at least), check
        // delegate, data getter, and the modifiers this goal cannot be paired with.
        MainTask fullTaps = new MainTask(1, "FullTapsMore", "MAKE <color=#bbff46>{0} FULLTAP[s]</color>", 10, 400, 0.011f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckfullTaps, new MainTask[] { tapping, fulltapping, onetouch, onlyForBomb, onlyForShock });
        MainTask taps = new MainTask(2, "TapsMore", "TAP <color=#bbff46>{0} TIME[s]</color>", 30, 1200, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetChecktaps, new MainTask[] { tapping, fulltapping, onetouch, onlyForBomb, onlyForShock });
        MainTask corns = new MainTask(3, "PopCornMore", "POP UP <color=#bbff46>{0} [corns]</color>", 500, 5000, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckcorns, new MainTask[] { onetouch });
        MainTask stars = new MainTask(4, "StarMore", "COLLECT <color=#bbff46>{0} STAR[s]</color>", 3, 150, 0.011f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckstars, new MainTask[] { onetouch, notBombOrShock, onlyForBomb, onlyForShock, notCoals });
        MainTask bombs = new MainTask(5, "BombMore", "BLOW UP <color=#bbff46>{0} BOMB[s]</color>", 1, 25, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckbombs, new MainTask[] { onetouch, notBombOrShock, onlyForBomb, onlyForShock, notCoals });
        MainTask shock = new MainTask(6, "ShockMore", "USE <color=#bbff46>{0} SHOCK[s]</color>", 1, 25, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckshock, new MainTask[] { onetouch, notBombOrShock, onlyForBomb, onlyForShock, notCoals });
        MainTask coals = new MainTask(7, "CoalMore", "DESTROY <color=#bbff46>{0} [coals]</color>", 2, 70, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckcoals, new MainTask[] { onetouch, notBombOrShock, notCoals });
        // The starting limit here is the fraction 0.2. Compare truncates curr_limmit to an int, so
        // a limit below 1 becomes 0.
        MainTask boss = new MainTask(8, "BossMore", "RUIN <color=#bbff46>{0} BIG BOSS[es]</color>", 0.2f, 10, 0.006f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckboss, new MainTask[] { fulltapping, onetouch, onlyForBomb, onlyForShock, notCoals, overfilled });
        MainTask time = new MainTask(9, "TimeMore", "HOLD FOR <color=#bbff46>{0} SECONDS</color>", 15, 350, 0.011f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetChecktime, new MainTask[] { onetouch, onlyForBomb, onlyForShock, overfilled });
        MainTask overfilledTimes = new MainTask(10, "Overfilled", "OVERFILL <color=#bbff46>{0} TIMES</color>", 2, 50, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckoverFilled, new MainTask[] { onetouch, onlyForBomb, onlyForShock, overfilled });
        MainTask bombsAndShocks = new MainTask(11, "BombsAndShocks", "USE <color=#bbff46>{0} BOMB[s] OR SHOCK[s]</color>", 1, 80, 0.003f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckbombsAndShocks, new MainTask[] { onetouch, notBombOrShock, onlyForBomb, onlyForShock, notCoals });
        // Reads bombsPerShocks, forbids seven of the eight modifiers, and gets no subTaskFactors.
        // It is not added to mainTasks, so here it is used only in tutorList entries.
        MainTask bombsByShocks = new MainTask(12, "BombsByShock", "BLOW UP <color=#bbff46>{0} BOMB[s]</color> WITH <color=#56b4fe>SHOCK</color>", 1, 5, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckbombsPerShocks, new MainTask[] { tapping, fulltapping, onetouch, notBombOrShock, onlyForBomb, onlyForShock, notCoals });
        
        MainTask score = new MainTask(13, "CollectScore", "SCORE <color=#bbff46>{0} POINT[s]</color>", 500, 35000, 0.008f, TaskCheckers.CompareType.COMPARE_GREATER, TaskCheckers.SimpleCheck, TaskCheckers.GetCheckScore, new MainTask[] { onetouch, onlyForBomb, onlyForShock, overfilled });

        // Maps a modifier to a multiplier for this goal. Every value set here lies between 0.05
        // and 0.85, and adding the same modifier twice to one goal throws.
        fullTaps.subTaskFactors.Add(notBombOrShock, 0.8f);
        fullTaps.subTaskFactors.Add(notCoals, 0.85f);
        fullTaps.subTaskFactors.Add(overfilled, 0.25f);

        taps.subTaskFactors.Add(notBombOrShock, 0.8f);
        taps.subTaskFactors.Add(notCoals, 0.85f);
        taps.subTaskFactors.Add(overfilled, 0.25f);

        corns.subTaskFactors.Add(tapping, 0.7f);
        corns.subTaskFactors.Add(fulltapping, 0.75f);
        corns.subTaskFactors.Add(onetouch, 0.05f);
        corns.subTaskFactors.Add(notBombOrShock, 0.55f);
        corns.subTaskFactors.Add(onlyForBomb, 0.3f);
        corns.subTaskFactors.Add(onlyForShock, 0.3f);
        corns.subTaskFactors.Add(notCoals, 0.4f);
        corns.subTaskFactors.Add(overfilled, 0.1f);

        stars.subTaskFactors.Add(tapping, 0.6f);
        stars.subTaskFactors.Add(fulltapping, 0.6f);
        stars.subTaskFactors.Add(overfilled, 0.29f);

        bombs.subTaskFactors.Add(tapping, 0.65f);
        bombs.subTaskFactors.Add(fulltapping, 0.6f);
        bombs.subTaskFactors.Add(overfilled, 0.25f);

        shock.subTaskFactors.Add(tapping, 0.65f);
        shock.subTaskFactors.Add(fulltapping, 0.6f);
        shock.subTaskFactors.Add(overfilled, 0.25f);

        coals.subTaskFactors.Add(tapping, 0.65f);
        coals.subTaskFactors.Add(fulltapping, 0.6f);
        coals.subTaskFactors.Add(onlyForBomb, 0.45f);
        coals.subTaskFactors.Add(onlyForShock, 0.45f);
        coals.subTaskFactors.Add(overfilled, 0.25f);

        boss.subTaskFactors.Add(tapping, 0.6f);
        boss.subTaskFactors.Add(notBombOrShock, 0.45f);

        time.subTaskFactors.Add(tapping, 0.75f);
        time.subTaskFactors.Add(fulltapping, 0.7f);
        time.subTaskFactors.Add(notBombOrShock, 0.5f);
        time.subTaskFactors.Add(notCoals, 0.5f);

        overfilledTimes.subTaskFactors.Add(tapping, 0.7f);
        overfilledTimes.subTaskFactors.Add(fulltapping, 0.66f);
        overfilledTimes.subTaskFactors.Add(notBombOrShock, 0.8f);
        overfilledTimes.subTaskFactors.Add(notCoals, 0.61f);

        bombsAndShocks.subTaskFactors.Add(tapping, 0.65f);
        bombsAndShocks.subTaskFactors.Add(fulltapping, 0.6f);
        bombsAndShocks.subTaskFactors.Add(overfilled, 0.25f);
        // Overrides the default of 1.5, and only this goal does so.
        bombsAndShocks.noPerRoundFactor = 3.3f;

        score.subTaskFactors.Add(tapping, 0.6f);
        score.subTaskFactors.Add(fulltapping, 0.65f);
        score.subTaskFactors.Add(notBombOrShock, 0.3f);
        score.subTaskFactors.Add(notCoals, 0.3f);

        // The pairs point at each other both ways: full taps with taps, and bombs with shock.
        fullTaps.sameTask = taps;
        taps.sameTask = fullTaps;

        bombs.sameTask = shock;
        shock.sameTask = bombs;

        // The chained assignment sets the flag on both goals.
        fullTaps.isNotSecondChallenge = taps.isNotSecondChallenge = true;

        // Everything else keeps minLvl 0. SubTask gets that value from the field default, because
        // its constructor skips the one that sets minLvl.
        boss.minLvl = 10;
        onetouch.minLvl = 20;
        overfilled.minLvl = 20;
        overfilledTimes.minLvl = 20;

        // The curve index is the goal ID minus one, so the order of challengeGrowCurves must match
        // the IDs 1 to 13.
        fullTaps.challengeGrow = gameController.challengeGrowCurves[0];
        taps.challengeGrow = gameController.challengeGrowCurves[1];
        corns.challengeGrow = gameController.challengeGrowCurves[2];
        stars.challengeGrow = gameController.challengeGrowCurves[3];
        bombs.challengeGrow = gameController.challengeGrowCurves[4];
        shock.challengeGrow = gameController.challengeGrowCurves[5];
        coals.challengeGrow = gameController.challengeGrowCurves[6];
        boss.challengeGrow = gameController.challengeGrowCurves[7];
        time.challengeGrow = gameController.challengeGrowCurves[8];
        overfilledTimes.challengeGrow = gameController.challengeGrowCurves[9];
        bombsAndShocks.challengeGrow = gameController.challengeGrowCurves[10];
        bombsByShocks.challengeGrow = gameController.challengeGrowCurves[11];
        score.challengeGrow = gameController.challengeGrowCurves[12];

        // bombsByShocks (ID 12) is left out of mainTasks.
        mainTasks.Add(fullTaps);
        mainTasks.Add(taps);
        mainTasks.Add(corns);
        mainTasks.Add(stars);
        mainTasks.Add(bombs);
        mainTasks.Add(shock);
        mainTasks.Add(coals);
        mainTasks.Add(boss);
        mainTasks.Add(time);
        mainTasks.Add(overfilledTimes);
        mainTasks.Add(bombsAndShocks);
        mainTasks.Add(score);

        // The first five entries use each goal's starting limit, truncated to int: 30 taps, 1
        // bomb, 10 full taps, 3 stars and 500 corns.
        tutorList.Add(0, new Challenge(gameController, taps, null, (int)taps.limmit, true));
        tutorList.Add(1, new Challenge(gameController, bombs, null, (int)bombs.limmit, true));
        tutorList.Add(2, new Challenge(gameController, fullTaps, null, (int)fullTaps.limmit, true));
        tutorList.Add(3, new Challenge(gameController, stars, null, (int)stars.limmit, true));
        tutorList.Add(4, new Challenge(gameController, corns, null, (int)corns.limmit, true));

        // From here on, each entry gives an explicit count and may pair the goal with a modifier.
        tutorList.Add(21, new Challenge(gameController, corns, onetouch, 50, true));
        tutorList.Add(27, new Challenge(gameController, coals, onetouch, 5, true));
        tutorList.Add(31, new Challenge(gameController, bombsByShocks, null, 1, true));
        tutorList.Add(36, new Challenge(gameController, boss, overfilled, 1, true));
        tutorList.Add(41, new Challenge(gameController, stars, onetouch, 5, true));
        tutorList.Add(46, new Challenge(gameController, bombs, notCoals, 5, true));
        tutorList.Add(51, new Challenge(gameController, bombsAndShocks, onetouch, 5, true));

        // Entries 56, 66 and 100 leave Challenge's last argument at its default.
        tutorList.Add(56, new Challenge(gameController, boss, overfilled, 2));
        tutorList.Add(61, new Challenge(gameController, corns, onetouch, 70, true));
        tutorList.Add(66, new Challenge(gameController, shock, notCoals, 5));
        tutorList.Add(71, new Challenge(gameController, bombsByShocks, overfilled, 1, true));
        tutorList.Add(100, new Challenge(gameController, bombsByShocks, null, 2));

        // Keyed by ID, so two goals sharing an ID would throw here.
        for (int i = 0; i < mainTasks.Count; i++)
            tasksIDsIndex.Add(mainTasks[i].ID, mainTasks[i]);
    }

    /// <summary>
    /// Describes both goals and, through SubTask, the modifiers. Its counter is checked against
    /// curr_limmit by Compare.
    /// </summary>
    public class MainTask
    {
        public int ID;
        public string name;

        public string message;
        public string tmpMessage;

		/// <summary>
		/// Empty by default, which shows up for the modifiers and goals that LoadTasks never gives
		/// a failure message.
		/// </summary>
		public string failedMessage = string.Empty;
        public string tmpFailedMessage = string.Empty;

        public float limmit;
        public float limmit100;

        public int minLvl;

		/// <summary>
		/// Defaults. Among the entries shown, only bombsAndShocks overrides noPerRoundFactor.
		/// </summary>
		public float noSufixFactor = 2.5f;
		public float noPerRoundFactor = 1.5f;

        public float growFactor;

        public TaskCheckers.CompareType compareType;

        public TaskCheckers.CheckDelegate checkDelegate;
        public TaskCheckers.GetCheckDelegate getDataDelegate;

        public bool isPerSession = false;
        public bool isNotSecondChallenge = false;

        /// <summary>
        /// Works as a set: each key maps to itself. A duplicate in the constructor's array makes
        /// Add throw.
        /// </summary>
        public Dictionary<MainTask, MainTask> forbiddenSubTasks;
        public Dictionary<MainTask, float> subTaskFactors;
        public MainTask sameTask;

        /// <summary>
        /// counter and curr_limmit are the two values Compare passes to checkDelegate.
        /// </summary>
        public int counter;
        /// <summary>
        /// Modifiers set their own chance, while goals keep 1.
        /// </summary>
        public float chance = 1;
        public float curr_limmit = 0;

        public AnimationCurve challengeGrow;

        /// <summary>
        /// SubTask uses this constructor, so a SubTask's subTaskFactors and forbiddenSubTasks stay
        /// null.
        /// </summary>
        public MainTask()
        {
        }

        public MainTask(int _ID, string _name, string _message, float _limmit, float _limmit100, 
            float _growFactor, 
            TaskCheckers.CompareType _compareType,
            TaskCheckers.CheckDelegate _checkDelegate,
            TaskCheckers.GetCheckDelegate _GetDataDelegate,
            MainTask[] _forbiddenSubTasks = null,
            bool _isPerSession = false)
        {
            ID = _ID;
            name = _name;
            message = _message;
            tmpMessage = message;

            limmit = _limmit;
            limmit100 = _limmit100;
            minLvl = 0;
            growFactor = _growFactor;

            compareType = _compareType;
            checkDelegate = _checkDelegate;
            getDataDelegate = _GetDataDelegate;

            isPerSession = _isPerSession;

            // Always creates both dictionaries, even when no forbidden list is given, so goals can
            // take Add calls right away.
            subTaskFactors = new Dictionary<MainTask, float>();

            forbiddenSubTasks = new Dictionary<MainTask, MainTask>();
            if(_forbiddenSubTasks != null)
                foreach (MainTask forbiddenSubTask in _forbiddenSubTasks)
                    forbiddenSubTasks.Add(forbiddenSubTask, forbiddenSubTask);
        }

        /// <summary>
        /// curr_limmit is truncated before the check. For example, with counter 12 and curr_limmit
        /// 12.7, the limit becomes 12, and GREATER passes because 12 &gt;= 12.
        /// </summary>
        public bool Compare()
        {
            return checkDelegate(counter, (int)curr_limmit, compareType, isPerSession);
        }

        /// <summary>
        /// Sets only the identity and message fields, for derived types that skip the full
        /// constructor.
        /// </summary>
        protected void Init(int _ID, string _name, string _message)
        {
            ID = _ID;
            name = _name;
            message = _message;
            tmpMessage = message;
        }
    }

    public class SubTask : MainTask
    {
        /// <summary>
        /// Goes through Init and then overrides the default chance of 1.
        /// </summary>
        public SubTask(int ID, string _name, string _message, float chance)
        {
            Init(ID, _name, _message);
            this.chance = chance;
        }
    }
}
