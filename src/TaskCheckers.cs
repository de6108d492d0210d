/*
 * Provides the counters and the comparison used to decide whether a task goal is met. CheckerData
 * is a struct of per-round counters, and the static dataPerRound and prevDataPerRound hold two
 * instances of it. The GetCheck accessors fit GetCheckDelegate and pull one figure, or a sum, out
 * of a CheckerData. SimpleCheck fits CheckDelegate and compares a count against a limit. TaskList
 * wires one accessor and SimpleCheck into each MainTask.
 */
using UnityEngine;


public class TaskCheckers : MonoBehaviour
{
    /// <summary>
    /// CheckerData is a struct, so the getter receives a copy and cannot change the caller's
    /// counters.
    /// </summary>
    public delegate int GetCheckDelegate(CheckerData chechingData);
    /// <summary>
    /// isPerSession is part of the signature, but SimpleCheck does not read it.
    /// </summary>
    public delegate bool CheckDelegate(int count, int limmit, CompareType compareType, bool isPerSession);

    public enum CompareType
    {
        COMPARE_LESS,
        COMPARE_EQUALS,
        COMPARE_GREATER,
        COMPARE_NOT
    }

    /// <summary>
    /// -4 matches the ID that TaskList gives the no-bombs-or-shocks sub task.
    /// </summary>
    public enum TASKS { BONUS_BOMB_OR_SHOCK = -4 } // sub task IDs as in TaskList

    /// <summary>
    /// As a value type, CheckerData is copied on assignment and when passed as an argument. Changes
    /// made through dataPerRound affect the static field itself, because it is a field and not a
    /// property.
    /// </summary>
    public struct CheckerData
    {
        public int taps;
        public int fullTaps;
        public int corns;
        public int coals;
        public int stars;
        public int shock;
        public int bombs;
        public int boss;
        public int time;
        public int overfilled;
        public int cornPerBombs;
        public int cornPerShocks;
        public int coalPerBomb;
        public int coalPerShock;
        public int bombsPerShocks;
        public int score;
        public bool isFullTap;
        public bool isTapChange;

        /// <summary>
        /// Copies every counter but leaves isFullTap and isTapChange as they were, so those two
        /// flags are not carried over from _data.
        /// </summary>
        public void Set(CheckerData _data)
        {
            taps = _data.taps;
            fullTaps = _data.fullTaps;
            corns = _data.corns;
            coals = _data.coals;
            stars = _data.stars;
            shock = _data.shock;
            bombs = _data.bombs;
            boss = _data.boss;
            time = _data.time;
            overfilled = _data.overfilled;
            cornPerBombs = _data.cornPerBombs;
            cornPerShocks = _data.cornPerShocks;
            coalPerBomb = _data.coalPerBomb;
            coalPerShock = _data.coalPerShock;
            bombsPerShocks = _data.bombsPerShocks;
            score = _data.score;
        }

        /// <summary>
        /// Unlike Set, this also resets both flags, so the struct ends up as if newly constructed.
        /// </summary>
        public void Clear()
        {
            taps = 0;
            fullTaps = 0;
            corns = 0;
            coals = 0;
            stars = 0;
            shock = 0;
            bombs = 0;
            boss = 0;
            time = 0;
            overfilled = 0;
            cornPerBombs = 0;
            cornPerShocks = 0;
            coalPerBomb = 0;
            coalPerShock = 0;
            bombsPerShocks = 0;
            score = 0;
            isFullTap = false;
            isTapChange = false;
        }
    }

    public static CheckerData dataPerRound = new CheckerData();
    public static CheckerData prevDataPerRound = new CheckerData();

    public static int GetChecktaps(CheckerData chechingData) { return chechingData.taps; }
    public static int GetCheckfullTaps(CheckerData chechingData) { return chechingData.fullTaps; }
    public static int GetCheckcorns(CheckerData chechingData) { return chechingData.corns; }
    public static int GetCheckcoals(CheckerData chechingData) { return chechingData.coals; }
    public static int GetCheckstars(CheckerData chechingData) { return chechingData.stars; }
    public static int GetCheckshock(CheckerData chechingData) { return chechingData.shock; }
    public static int GetCheckbombs(CheckerData chechingData) { return chechingData.bombs; }
    public static int GetCheckboss(CheckerData chechingData) { return chechingData.boss; }
    public static int GetChecktime(CheckerData chechingData) { return chechingData.time; }
    public static int GetCheckoverFilled(CheckerData chechingData) { return chechingData.overfilled; }
    /// <summary>
    /// Returns a sum rather than one field, so a goal can count bombs and shocks together.
    /// </summary>
    public static int GetCheckbombsAndShocks(CheckerData chechingData) { return chechingData.bombs + chechingData.shock; }
    /// <summary>
    /// This returns the same field as GetCheckbombsPerShocks below.
    /// </summary>
    public static int GetCheckbombsByShocks(CheckerData chechingData) { return chechingData.bombsPerShocks; }
    public static int GetCheckcornPerBombs(CheckerData chechingData) { return chechingData.cornPerBombs; }
    public static int GetCheckcornPerShocks(CheckerData chechingData) { return chechingData.cornPerShocks; }
    public static int GetCheckbombsPerShocks(CheckerData chechingData) { return chechingData.bombsPerShocks; }
    public static int GetCheckScore(CheckerData chechingData) { return chechingData.score; }

    /// <summary>
    /// LESS and GREATER include equality. With value 5 and limit 5, both pass. An enum value
    /// outside the four cases returns false.
    /// </summary>
    static bool LimmitChecker(int value, int limmit, CompareType compareType)
    {
        switch (compareType)
        {
            case CompareType.COMPARE_LESS:
                return value <= limmit;

            case CompareType.COMPARE_EQUALS:
                return value == limmit;

            case CompareType.COMPARE_GREATER:
                return value >= limmit;

            case CompareType.COMPARE_NOT:
                return value != limmit;
        }

        return false;
    }

    /// <summary>
    /// Only count, limit and compareType decide the result.
    /// </summary>
    public static bool SimpleCheck(int count, int limmit, CompareType compareType, bool isPerSession)
    {
        return LimmitChecker(count, limmit, compareType);
    }
}
