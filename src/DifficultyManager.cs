/*
 * Scales a level's difficulty in two independent ways while the level is playable. Each frame
 * Update first advances the current DifficultyWave, a timed list of spawn commands that RunCommand
 * carries out through LvlScript. When a wave has ended and its rest time has passed, Update picks
 * and starts the next wave from DifficultyList. It then tests the static thresholds (frames, corns
 * on the field, score gained), and when all of them hold, ChangeSetting moves the curr_ values by
 * the static factors. LoadDifficulty must run first, because it sets lvlScript, without which
 * Update does nothing; it also loads or seeds this level's factors in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//Класс отвечающий за динамическую модификацию сложности уровня в реальном времени
public class DifficultyManager : MonoBehaviour
{
    //Количество секунд, по истечении которых сложность возрастет
    public static int time = 120;

    //Кличество пшеницы, которая должна быть собрана чтобы повысить сложность
    public static int blowCorns = 0;

    //Количество пшеницы на поле, при которой должна быть достигнута сложность
    public static int cornsCount = 250;

    //Количество очков, которое должно быть набрано по истечении времени, чтобы сложность возросла
    public static int scoreCount = 0;

    //Максимальная сложность которой может достигнуть игрок на уровне
    public static int maxDifficulty = 30;

    //Флаг мультипликативного изменения сложности
    public static bool isMultiple;

    // /Множители изменения сложности
    public static float cornPeriod = 1f;
    /// <summary>
    /// ChangeSetting applies each factor to the matching curr_ field. It multiplies when isMultiple
    /// is set and otherwise adds the factor minus 1, so a factor of 1 leaves its field unchanged in
    /// both modes.
    /// </summary>
    public static float coalPeriod = 1f;
    public static float bombPeriod = 1f;
    public static float starPeriod = 1f;

    public static float coalPerShoot = 1f;

    /// <summary>
    /// Worked example with curr_maxCoalsOnLvl at 3: the additive mode gives 3 + 0.013 = 3.013 per
    /// step, and the multiplicative mode gives 3 * 1.013 = 3.039.
    /// </summary>
    public static float maxCoalsOnLvl = 1.013f;
    public static float maxStarsOnLvl = 1f;

    public static float chillZone = 1.005f;
    /// <summary>
    /// Only stored and reloaded through PlayerPrefs here; the default branches of LoadDifficulty
    /// never assign it, so a level's first save writes whatever value this static holds at that
    /// moment.
    /// </summary>
    public static float chillZoneBegin = 0.75f;

    /// <summary>
    /// A float, but it is used in a modulo with the integer wavesCount: with 2, the category rises
    /// after every second finished wave.
    /// </summary>
    public static float wavesToGetNextDiff = 2;

    //Период наступления легких уровней сложности
    public static int easyWavesPeriod = 3;

    //Текущее время игры измеряется в кадрах
    public int currTime = 0;

    //Текущее количество собранной пшеницы на столе
    public float currBlowCorns = 0;

    //Текущее количество пшеницы на столе
    public float currCornsCount = 0;

    //Текущее значение уровня заполнения холста
    public float currFillLvl = 0;

    //Текущее значение количества набранных очков
    public float currScoreCount = 0;

    //Начальная сложность игры
    public int difficulty = 0;

    //Текущее значение максимального количества бомб
    public int curr_maxBombsOnScreen = 0;

    //Текущие множители отвечающие за динамическую сложность
    public float curr_cornPeriod = 1;
    public float curr_coalPeriod = 1;
    public float curr_bombPeriod = 1;
    public float curr_starPeriod = 1;

    public float curr_coalPerShoot = 1;

    public float curr_maxCoalsOnLvl = 3;
    public float curr_maxStarsOnLvl = 1;

    public float curr_chillZone = 1;

    //Скрипт управления внутриигровыми уровнями
    LvlScript lvlScript;

    /// <summary>
    /// Score at the last difficulty step; Update compares the points gained since then with
    /// scoreCount.
    /// </summary>
    private float lastScoreCount = 0;

    //Индекс текущей волны событий
    public static int waveDifficulty = 0;

    //Масштабирующийся параметры
    public float waveRelaxWaitScale = 1;
    /// <summary>
    /// Only its integer part is used as a divisor for the boss streak, and it grows by
    /// waveBossShowUpPeriodGrow each time a streak ends, so streaks get longer.
    /// </summary>
    public float waveBossShowUpPeriod = 1;
    public float waveBossShowUpPeriodGrow = 0.5f;
    /// <summary>
    /// Counts wave ends only while waveDifficulty is above waveBossID; a boss wave is forced
    /// whenever it is a multiple of waveBossPeriod.
    /// </summary>
    public int waveBoss = 1;

    //Период боссов
    private static int waveBossPeriod = 5;
    /// <summary>
    /// Boss category, compared with the x part of a wave's ID; categories above it also turn on the
    /// waveBoss counter and the easy waves.
    /// </summary>
    private static int waveBossID = 4;

    /// <summary>
    /// Boss-category waves finished so far, tested against waveBossShowUpPeriod.
    /// </summary>
    public int waveBossShowUp = 0;
    /// <summary>
    /// Finished waves, used by both the category step test and the easy-wave test.
    /// </summary>
    public int wavesCount = 0;

    /// <summary>
    /// The running wave. CheckInit fills it, so after Awake, Update and GetCurrentWave can rely on
    /// it.
    /// </summary>
    public DifficultyWave wave = null;

    void Awake()
    {
        // Starts the first wave as soon as the component exists, before LoadDifficulty sets
        // lvlScript; its commands only run later, through Update.
        CheckInit();
    }

    //Проверка инициализации класса
    private void CheckInit()
    {
        // Because waveDifficulty is static, a new manager starts from the category the previous
        // one had reached.
        if(wave == null)
        {
            // GetWave is given the category index held in waveDifficulty.
            wave = DifficultyList.GetWave(waveDifficulty);
            wave.StartWave(this);
        }
    }

    //Получение текущей волны
    public DifficultyWave GetCurrentWave()
    {
        return wave;
    }

    /// <summary>
    /// The order of the checks below sets precedence: an ending boss wave either repeats or moves
    /// on, then a forced boss wave, then an easy wave, then the normal category.
    /// </summary>
    private void WaveUpdate()
    {
        CheckInit();

        // Updated before the end test. On the frame the end command runs, relaxDuration is 0, so
        // the next wave starts only on a later frame, once the rest time has passed.
        wave.UpdateWave();

        if(wave.IsEndWave() == true)
        {
            // With waveBoss starting at 1, the first forced boss wave comes after four wave ends
            // past the boss category.
            if (waveDifficulty > waveBossID)
            {
                waveBoss++;
            }

            // Category 0 always moves up at once. Otherwise the test uses wavesCount before its
            // increment, so with wavesToGetNextDiff 2 the category rises at wavesCount 0, 2, 4 and
            // so on.
            if (waveDifficulty == 0 || wavesCount % wavesToGetNextDiff == 0)
            {
                waveDifficulty = DifficultyList.IncreaseDifficulty(waveDifficulty);
            }            
            // Incremented after the test above, so the first finished wave is counted there as 0.
            wavesCount++;

            DifficultyWave waveNew = null;            
            Vector2 currWaveID = wave.GetWaveID();
            // The finished wave's own category, not waveDifficulty, decides whether a boss streak
            // is running.
            if((int) currWaveID.x == waveBossID)
            {
                waveBossShowUp++;
                // The integer part of the growing period sets the streak length. At period 1 the
                // streak leaves after showUp 1; at 1.5 it leaves at 2; at 2 it stays at 3 and
                // leaves at 4; at 2.5 it leaves at 6, so each round repeats the boss category more
                // often.
                if (waveBossShowUp % (int) waveBossShowUpPeriod == 0)
                {
                    // Leaving a boss streak adds an extra category step on top of the one above.
                    waveDifficulty = DifficultyList.IncreaseDifficulty(waveDifficulty);
                    waveBossShowUpPeriod += waveBossShowUpPeriodGrow;

                    waveNew = DifficultyList.GetWave(waveDifficulty);
                }
                else
                {
                    // Streak not finished, so another boss-category wave follows.
                    waveNew = DifficultyList.GetWave(waveBossID);
                }                
            }
            else if (waveBoss % waveBossPeriod == 0)
            {
                // Inserts a boss-category wave; when it finishes, the streak logic above takes
                // over.
                waveNew = DifficultyList.GetWave(waveBossID);
            }
            else if(waveDifficulty > waveBossID && wavesCount % easyWavesPeriod == 0)
            {
                // Random.Range with ints excludes the upper bound, so category 1, 2 or 3 is
                // picked; waveDifficulty itself stays as it is.
                waveNew = DifficultyList.GetWave(Random.Range(1, 4));
            }
            else
            {
                waveNew = DifficultyList.GetWave(waveDifficulty);
            }

            // If GetWave returned null, waveDifficulty is lowered by one and a wave of that
            // category is used instead; the lowered value stays for later waves.
            if (waveNew == null)
            {
                wave = DifficultyList.GetWave(--waveDifficulty);
            }
            else
            {                
                wave = waveNew;
            }
                              
            // Resets the new wave's timers and shrinks waveRelaxWaitScale once more.
            wave.StartWave(this);

            Debug.Log("w=" + (int) wave.GetWaveID().x + " t=" + (int) wave.GetWaveID().y + " wd="+waveDifficulty + " wbsu=" + waveBossShowUp + "sup=" + waveBossShowUpPeriod);            
        }
    }

    // Update is called once per frame
    void Update()
    {
        // lvlScript is null until LoadDifficulty runs, so nothing advances before then; outside
        // the playable state, neither the waves nor the frame counter move.
        if(lvlScript && lvlScript.IsLevelPlayable() == true)
        {
            WaveUpdate();

            // All thresholds must hold at once, and they are tested against values stored on the
            // previous frame, because the counters are refreshed only after this check. With the
            // defaults (time 120, cornsCount 250, the rest 0), a step comes after 120 playable
            // frames with at most 250 corns on the field.
            if (difficulty < maxDifficulty && currTime >= time && currBlowCorns >= blowCorns &&
                currCornsCount <= cornsCount && currScoreCount - lastScoreCount >= scoreCount)
            {
                // Starts the next interval; currCornsCount and currFillLvl are overwritten again a
                // few lines below in this same frame.
                currTime = 0;
                currBlowCorns = 0;
                currCornsCount = 0;
                currFillLvl = 0;
                // Keeps the next check measuring only the points gained after this step.
                lastScoreCount = currScoreCount;
                currScoreCount = 0;
                ChangeSetting();
                // ChangeSetting runs before the increment, so difficulty counts the steps already
                // applied and stops once it reaches maxDifficulty.
                difficulty++;
            }

            // Counts frames, not seconds, so an interval's length in seconds depends on the frame
            // rate.
            currTime++;
            currCornsCount = lvlScript.physicController.corns.Count;
            currFillLvl = lvlScript.physicController.GetMaxHeight();
            if (lvlScript.gameController)
            {
                // Without a gameController, the score keeps its last value.
                currScoreCount = lvlScript.gameController.score.GetValue();
            }
        }
    }

    //Метод выполняющий коррекцию внутриигровых параметров для увеличения сложности
    private void ChangeSetting()
    {
        // The multiplicative branch applies no bounds; the additive branch clamps each value.
        if (isMultiple)
        {
            curr_cornPeriod *= cornPeriod;
            curr_coalPeriod *= coalPeriod;
            curr_bombPeriod *= bombPeriod;
            curr_starPeriod *= starPeriod;

            curr_coalPerShoot *= coalPerShoot;

            curr_maxCoalsOnLvl *= maxCoalsOnLvl;
            curr_maxStarsOnLvl *= maxStarsOnLvl;

            curr_chillZone *= chillZone;            
        }
        else
        {
            // Additive mode: a factor of 1.2 adds 0.2 per step, and the clamp to 0.001..50 keeps a
            // period from reaching 0.
            curr_cornPeriod = Mathf.Clamp(curr_cornPeriod + cornPeriod - 1, 0.001f, 50);
            curr_coalPeriod = Mathf.Clamp(curr_coalPeriod + coalPeriod - 1, 0.001f, 50);
            curr_bombPeriod = Mathf.Clamp(curr_bombPeriod + bombPeriod - 1, 0.001f, 50);
            curr_starPeriod = Mathf.Clamp(curr_starPeriod + starPeriod - 1, 0.001f, 50);

            curr_coalPerShoot = Mathf.Clamp(curr_coalPerShoot + coalPerShoot - 1, 0.001f, 50);

            // The maximum counts may fall to 0 but no lower and are capped at 50; chillZone allows
            // up to 500.
            curr_maxCoalsOnLvl = Mathf.Clamp(curr_maxCoalsOnLvl + maxCoalsOnLvl - 1, 0, 50);
            curr_maxStarsOnLvl = Mathf.Clamp(curr_maxStarsOnLvl + maxStarsOnLvl - 1, 0, 50);

            curr_chillZone = Mathf.Clamp(curr_chillZone + chillZone-1, 0, 500);
        }
    }

    //Загрузка параметров сложности для текущего уровня
    public void LoadDifficulty()
    {
        // The only place lvlScript is assigned, so this must be called before Update can work.
        lvlScript = GetComponent<LvlScript>();
        // The level ID picks both the defaults and the PlayerPrefs key prefix.
        int currLvlID = lvlScript.gameController.GetCurrLvlID();
        
        // Any exception inside is caught and ignored; parameters assigned before it keep their new
        // values, and the rest keep their previous static values.
        try
        {            
            // The "LVL_DIFF_" flag marks a level whose parameters were already saved; its
            // ID-prefixed "DIFF_CHANGE_" values then override the defaults, so editing PlayerPrefs
            // retunes that level.
            bool isPlayerPrefs = PlayerPrefs.HasKey("LVL_DIFF_" + currLvlID);
            
            if (isPlayerPrefs == true)
            {
                time = PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_time");
                blowCorns = PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_blowCorns");
                cornsCount = PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_cornsCount");
                scoreCount = PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_scoreCount");
                cornPeriod = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_cornPeriod");
                coalPeriod = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_coalPeriod");
                bombPeriod = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_bombPeriod");
                starPeriod = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_starPeriod");
                coalPerShoot = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_coalPerShoot");
                maxCoalsOnLvl = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_maxCoalsOnLvl");
                maxStarsOnLvl = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_maxStarsOnLvl");
                chillZone = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_chillZone");
                chillZoneBegin = PlayerPrefs.GetFloat(currLvlID + "DIFF_CHANGE_chillZoneBegin");


                // Stored as an int: 1 means true, and any other value means false.
                if (PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_isMull") == 1)
                {
                    isMultiple = true;
                }
                else
                {
                    isMultiple = false;
                }

                maxDifficulty = PlayerPrefs.GetInt(currLvlID + "DIFF_CHANGE_maxDiff");
            }
            else
            {
                // First visit: levels 0, 1 and 2 get maxDifficulty 99 and every other level gets
                // 30; the remaining defaults are the same in each branch.
                if (currLvlID == 0)
                {
                    time = 120;
                    blowCorns = 0;
                    cornsCount = 250;
                    scoreCount = 0;
                    maxDifficulty = 99;
                    isMultiple = false;
                    
                    cornPeriod = 1;
                    coalPeriod = 1;
                    bombPeriod = 1;
                    starPeriod = 1;

                    coalPerShoot = 1;

                    maxCoalsOnLvl = 1.013f;
                    maxStarsOnLvl = 1.013f;
                    chillZone = 1.005f;
                }
                else if (currLvlID == 1)
                {

                    time = 120;
                    blowCorns = 0;
                    cornsCount = 250;
                    scoreCount = 0;
                    maxDifficulty = 99;
                    isMultiple = false;
                    
                    cornPeriod = 1;
                    coalPeriod = 1;
                    bombPeriod = 1;
                    starPeriod = 1;

                    coalPerShoot = 1;

                    maxCoalsOnLvl = 1.013f;
                    maxStarsOnLvl = 1.013f;
                    chillZone = 1.005f;
                }
                else if (currLvlID == 2)
                {
                    time = 120;
                    blowCorns = 0;
                    cornsCount = 250;
                    scoreCount = 0;
                    maxDifficulty = 99;
                    isMultiple = false;
                    
                    cornPeriod = 1;
                    coalPeriod = 1;
                    bombPeriod = 1;
                    starPeriod = 1;

                    coalPerShoot = 1;

                    maxCoalsOnLvl = 1.013f;
                    maxStarsOnLvl = 1.013f;
                    chillZone = 1.005f;
                }
                else
                {
                    time = 120;
                    blowCorns = 0;
                    cornsCount = 250;
                    scoreCount = 0;
                    isMultiple = false;
                    maxDifficulty = 30;

                    cornPeriod = 1;
                    coalPeriod = 1;
                    bombPeriod = 1;
                    starPeriod = 1;

                    coalPerShoot = 1;

                    maxCoalsOnLvl = 1.013f;
                    maxStarsOnLvl = 1.013f;
                    chillZone = 1.005f;
                }

                // Saving the flag together with the values makes the next load take the stored
                // branch.
                PlayerPrefs.SetInt("LVL_DIFF_" + currLvlID, 1);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_time", time);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_blowCorns", blowCorns);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_cornsCount", cornsCount);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_scoreCount", scoreCount);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_cornPeriod", cornPeriod);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_coalPeriod", coalPeriod);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_bombPeriod", bombPeriod);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_starPeriod", starPeriod);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_coalPerShoot", coalPerShoot);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_maxCoalsOnLvl", maxCoalsOnLvl);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_maxStarsOnLvl", maxStarsOnLvl);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_chillZone", chillZone);
                PlayerPrefs.SetFloat(currLvlID + "DIFF_CHANGE_chillZoneBegin", chillZoneBegin);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_isMull", isMultiple == true? 1: 0);
                PlayerPrefs.SetInt(currLvlID + "DIFF_CHANGE_maxDiff", maxDifficulty);
            }
        }
        catch (System.Exception)
        {
        }       
    }

    /// <summary>
    /// RunCommand uses this to reach the level's create methods.
    /// </summary>
    public LvlScript GetlvlScript()
    {
        return lvlScript;
    }
}

//Класс указывающий последовательность действий в волне событий с игровыми объектами
public class DifficultyWave
{
    //Длительность волны
    private float duration = 0;

    //Длительность отдыха между волнами
    private float relaxDuration = 0;

    //Периодические изменения внутриигрового мира для каждой из волн
    public float cornPeriod;
    public float coalPeriod;
    public float chillZone;
    /// <summary>
    /// Base rest time after the end command; InitWave sets it and IsEndWave scales it.
    /// </summary>
    public float relaxPeriod;

    /// <summary>
    /// After InitWave these are in firing order. StartWave reads the first entry, and InitWave
    /// guarantees there is at least one.
    /// </summary>
    public List<DifficultyWave.WaveCommand> waveCommands = new List<DifficultyWave.WaveCommand>();

    /// <summary>
    /// The next command waiting for its delay, always waveCommands[commandID].
    /// </summary>
    private DifficultyWave.WaveCommand command;

    //Коэффициент отражения позиций объектов волны по горизонтали
    private int waveScaleFactor = 1;

    //ID текущей команды
    private int commandID = 0;

    //Флаг обозначающий окончание волны событий
    private bool isEndWave = false;

    //Идентификатор волны в ({category; number}) - ({значение редактора}, {номер волны в редакторе})
    private Vector2 waveID = new Vector2();

    //Множитель определяющий стандартно уменьшения задержки между волнами
    public static float waveWaitScaleMull = 0.965f;

    /// <summary>
    /// Set by StartWave; RunCommand and IsEndWave use it, so neither may run before the wave has
    /// started.
    /// </summary>
    private DifficultyManager diffManager = null;

    //Случайное смещение задержке команд волны
    private float rndWaveDelay = 0;

    /// <summary>
    /// category is the x part of the ID, which WaveUpdate compares with waveBossID; index is the
    /// wave's number within its category.
    /// </summary>
    public DifficultyWave(int category, int index = 0)
    {
        waveID.Set(category, index);
    }

    public Vector2 GetWaveID()
    {
        return waveID;
    }    

    //Способ получения видов действий с игровыми объектами для волны
    public enum SpawnType
    {
        //Спавн зерна
        SPAWN_COAL = 0,

        //Появление угля
        SPAWN_CORN = 1,

        //Появление легкой бомбы
        SPAWN_LIGHT = 2,

        //Появление средней бомбы
        SPAWN_BOMB = 3,

        //Появление звезды
        SPAWN_STAR = 4,

        //Появление босса
        SPAWN_COAL_BOSS = 5,

        //Команда ожидания
        SPAWN_TIME = 6,

        //Команда завершения
        SPAWN_END = 7,
    }

    //Класс представляющий команду выполняемую в соответствующий промежуток времени
    public class WaveCommand
    {
        /// <summary>
        /// Without values, all isValue flags stay false, so RunCommand keeps the object's default
        /// spawn position and settings.
        /// </summary>
        public WaveCommand(SpawnType _spawnType, float _delay)
        {
            spawnType = _spawnType;
            delay = _delay;
        }

        /// <summary>
        /// With value1 alone, bomb and coal commands read it as a position and star commands read
        /// it as a speed.
        /// </summary>
        public WaveCommand(SpawnType _spawnType, float _delay, float _value1)
        {
            spawnType = _spawnType;
            delay = _delay;
            value1 = _value1;
            isValue1 = true;
            isValue2 = false;
        }

        public WaveCommand(SpawnType _spawnType, float _delay, float _value1, float _value2)
        {
            spawnType = _spawnType;
            delay = _delay;
            value1 = _value1;
            value2 = _value2;
            isValue1 = true;
            isValue2 = true;
        }

        public WaveCommand(SpawnType _spawnType, float _delay, float _value1, float _value2, float _value3)
        {
            spawnType = _spawnType;
            delay = _delay;
            value1 = _value1;
            value2 = _value2;
            value3 = _value3;
            isValue1 = true;
            isValue2 = true;
            isValue3 = true;
        }

        //Тип команды
        public SpawnType spawnType;

        //Параметры команды
        public float value1, value2, value3;
        public float delay;

        //Флаги указывающие на достаточность параметров для выполнения команд
        public bool isValue1, isValue2, isValue3;
    }

    //Инициализация параметров волны событий
    public void InitWave(float _relaxPeriod)
    {        
        // Must be called after all commands are added and before StartWave. List.Sort is not
        // stable, so commands with equal delays may run in either order.
        relaxPeriod = _relaxPeriod;

        //Сортировка событий волны в порядке появления
        waveCommands.Sort((p1, p2) => (p1.delay - p2.delay) == 0 ? 0 : (p1.delay - p2.delay) > 0 ? 1 : -1);

        //Если волна пустая
        if (waveCommands.Count == 0)
        {
            // An empty wave still gets an end command at delay 0, so StartWave has a command to
            // read and the wave ends on its first update.
            WaveCommand end = new WaveCommand(SpawnType.SPAWN_END, 0);
            waveCommands.Add(end);
        }
        else if(waveCommands[waveCommands.Count-1].spawnType != SpawnType.SPAWN_END)
        {
            // Only the last command's delay is used, so the end command lands right after the last
            // spawn, within the ±0.1 s jitter.
            WaveCommand end = waveCommands[waveCommands.Count - 1];
            end = new WaveCommand(SpawnType.SPAWN_END, end.delay + Mathf.Epsilon);
            waveCommands.Add(end);
        }
    }

    //Запуск команды в текущей волне событий
    void RunCommand()
    {       
        // Each spawn case raises the matching limit on the manager to 50 around its create call
        // and then restores it, so the call sees the raised value while the manager's own value is
        // unchanged afterwards.
        switch (command.spawnType)
        {
            case SpawnType.SPAWN_CORN:
                {

                }break;

            case SpawnType.SPAWN_COAL:
                {
                    //Создание нового зерна
                    float maxCoals = diffManager.curr_maxCoalsOnLvl;
                    diffManager.curr_maxCoalsOnLvl = 50;
                    var coal = diffManager.GetlvlScript().CreateCoal(-1f);
                    diffManager.curr_maxCoalsOnLvl = maxCoals;

                    //Изменение позиции создания зерна
                    if (command.isValue1)
                    {
                        // value1 is a fraction of fieldSize.x, mirrored by waveScaleFactor and
                        // shifted at random by up to 50 units, then kept within 97% of the field
                        // on either side. For example, value1 -1 with factor -1 and fieldSize.x
                        // 1000 gives 1000 plus the shift, which is clamped to 970.
                        float posX = Mathf.Clamp(waveScaleFactor * command.value1 * ObjPhysics.fieldSize.x + Random.Range(-50.0f, 50f), -0.97f * ObjPhysics.fieldSize.x, 0.97f * ObjPhysics.fieldSize.x);
                        coal.ChangePhysicPos(new Vector3(posX, coal.GetTmpPosition().y, coal.GetTmpPosition().z));
                        diffManager.GetlvlScript().physicController.CheckLocals(coal);
                    }

                    //Изменение железной хватки зерна
                    if (command.isValue2)
                    {
                        // Only the flag is tested, so a value2 of 0 is applied as well.
                        coal.localIronWill = command.value2;
                    }

                }break;            

            case SpawnType.SPAWN_COAL_BOSS:
                {
                    // Uses the same type number 2 that CreateBomb gets below. With up to 2 bosses
                    // already present one more is made, so this path allows at most 3; otherwise
                    // the command does nothing.
                    int coalBossesCountCurr = diffManager.GetlvlScript().GetBombsCounts(2);

                    //Создание босса только если на поле не больше 2 боссов
                    if (coalBossesCountCurr <= 2)
                    {
                        LvlScript lvlScript = diffManager.GetComponent<LvlScript>();
                        // Before the new boss appears, every type-2 object in the stars list has
                        // its centerShift lowered by two boss radii.
                        foreach(ObjPhysics star in lvlScript.physicController.stars)
                        {
                            if(star.type == 2)
                            {
                                (star as CoalGigantMyPhysic).centerShift -= 2 * CoalGigantMyPhysic.coalGigantRadius;  
                            }                            
                        }

                        int maxBombs = diffManager.curr_maxBombsOnScreen;
                        diffManager.curr_maxBombsOnScreen = 50;
                        var boss = diffManager.GetlvlScript().CreateBomb(2);
                        (boss as CoalGigantMyPhysic).SetLvlScript(lvlScript);
                        diffManager.curr_maxBombsOnScreen = maxBombs;

                        //Изменение позиции создания босса
                        if (command.isValue1)
                        {
                            float posX = Mathf.Clamp(waveScaleFactor * command.value1 * ObjPhysics.fieldSize.x + Random.Range(-50.0f, 50f), -0.97f * ObjPhysics.fieldSize.x, 0.97f * ObjPhysics.fieldSize.x);
                            boss.ChangePhysicPos(new Vector3(posX, boss.GetTmpPosition().y, boss.GetTmpPosition().z));
                            diffManager.GetlvlScript().physicController.CheckLocals(boss);
                        }

                        //Изменение железной хватки бомб
                        if (command.isValue2)
                        {
                            boss.localIronWill = command.value2;
                        }

                        //Воспроизведение звука создания босса
                        diffManager.GetlvlScript().gameController.coalsAppearBig.Play();
                    }

                }break;

            case SpawnType.SPAWN_LIGHT:
                {
                    int maxBombs = diffManager.curr_maxBombsOnScreen;
                    diffManager.curr_maxBombsOnScreen = 50;
                    var bomb = diffManager.GetlvlScript().CreateBomb(1);
                    diffManager.curr_maxBombsOnScreen = maxBombs;

                    //Изменение позиции создания легкой бомбы
                    if (command.isValue1)
                    {
                        float posX = Mathf.Clamp(waveScaleFactor * command.value1 * ObjPhysics.fieldSize.x + Random.Range(-50.0f, 50f), -0.97f * ObjPhysics.fieldSize.x, 0.97f * ObjPhysics.fieldSize.x);
                        bomb.ChangePhysicPos(new Vector3(posX, bomb.GetTmpPosition().y, bomb.GetTmpPosition().z));
                        diffManager.GetlvlScript().physicController.CheckLocals(bomb);
                    }

                    //Изменение железной хватки бомб
                    if (command.isValue2)
                    {
                        bomb.localIronWill = command.value2;
                    }

                    //Изменение скорости снаряда
                    if (command.isValue3)
                    {
                        // velocity.y is set, not added, to a random value between 90% and 100% of
                        // value3, and airDensity is fixed at 0.96.
                        bomb.airDensity = 0.96f;
                        bomb.velocity.y = Random.Range(command.value3*0.9f, command.value3);
                    }

                }break;

            case SpawnType.SPAWN_BOMB:
                {
                    int maxBombs = diffManager.curr_maxBombsOnScreen;
                    diffManager.curr_maxBombsOnScreen = 50;
                    var bomb = diffManager.GetlvlScript().CreateBomb(0);
                    diffManager.curr_maxBombsOnScreen = maxBombs;

                    //Изменение позиции создания бомбы
                    if (command.isValue1)
                    {
                        float posX = Mathf.Clamp(waveScaleFactor * command.value1 * ObjPhysics.fieldSize.x + Random.Range(-50.0f, 50f), -0.97f * ObjPhysics.fieldSize.x, 0.97f * ObjPhysics.fieldSize.x);
                        bomb.ChangePhysicPos(new Vector3(posX, bomb.GetTmpPosition().y, bomb.GetTmpPosition().z));
                        diffManager.GetlvlScript().physicController.CheckLocals(bomb);
                    }

                    //Изменение железной хватки бомбы
                    if (command.isValue2)
                    {
                        bomb.localIronWill = command.value2;
                    }

                    //Изменение скорости снаряда
                    if (command.isValue3)
                    {
                        bomb.airDensity = 0.96f;
                        bomb.velocity.y = Random.Range(command.value3 * 0.9f, command.value3);
                    }
                }
                break;

            case SpawnType.SPAWN_STAR:
                {
                    //Создание звезды
                    float maxStars = diffManager.curr_maxStarsOnLvl;
                    diffManager.curr_maxStarsOnLvl = 50;
                    var star = diffManager.GetlvlScript().CreateStar();                                        
                    diffManager.curr_maxStarsOnLvl = maxStars;

                    //Изменение скорости звезды
                    if (command.isValue1)
                    {
                        star.airDensity = 0.96f;
                        // Unlike bombs, the star's speed is added to its current velocity.y, drawn
                        // between 80% and 100% of value1.
                        star.velocity.y += Random.Range(command.value1 * 0.8f, command.value1);
                    }

                }break;

            //Заглушка для волны, для оттягивания во времени событий
            case SpawnType.SPAWN_TIME:
                {

                }break;

            //Завершение волны событий
            case SpawnType.SPAWN_END:
                {
                    // The rest period counts from this moment.
                    relaxDuration = 0;
                    isEndWave = true;
                }break;
        }
    }

    //Начало запуска волны событий
    public void StartWave(DifficultyManager _diffManager)
    {
        // Must be called after InitWave; the resets let a wave object be started again.
        diffManager = _diffManager;

        duration = 0;
        relaxDuration = 0;
        commandID = 0;
        isEndWave = false;
        command = waveCommands[commandID];

        // Random.Range with ints excludes 5, giving -4..4: four of the nine values mirror the wave
        // (factor -1) and five keep it as is (factor 1).
        waveScaleFactor = Random.Range(-4, 5);

        if (waveScaleFactor < 0)
        {
            waveScaleFactor = -1;
        }
        else
        {
            waveScaleFactor = 1;
        }

        // Every started wave shortens all later rest periods: 1, 0.965, 0.931 and so on. IsEndWave
        // stops following it below 0.15, which is reached after about 54 starts.
        diffManager.waveRelaxWaitScale *= waveWaitScaleMull;
    }

    //Обновление волны событий
    public void UpdateWave()
    {
        if (isEndWave == false)
        {
            // Runs every command whose time has come within one frame, so commands with equal
            // delay fire together. duration grows only after the loop, and rndWaveDelay is not
            // reset by StartWave, so the first command uses the jitter left from the wave's
            // previous run.
            while (duration >= command.delay + rndWaveDelay)
            {
                RunCommand();
                if (commandID < waveCommands.Count - 1)
                {             
                    command = waveCommands[++commandID];
                    // Each following command gets its own jitter of up to ±0.1 s.
                    rndWaveDelay = Random.Range(-0.1f, 0.1f);      
                }
                else
                {

                    // At the last command, which is SPAWN_END after InitWave, the index stays put
                    // and isEndWave has already been set.
                    break;
                }
            }
            duration += Time.deltaTime;
        }
        else
        {
            // After the end command only rest time accumulates; no more commands run.
            relaxDuration += Time.deltaTime;
        }
    }

    //Проверка используется для того чтобы определить пора ли создавать новую волну событий
    public bool IsEndWave()
    {
        // Example: relaxPeriod 4 with waveRelaxWaitScale 0.965 needs 3.86 s of rest, and the 0.15
        // floor always keeps at least 0.6 s for a relaxPeriod of 4.
        return isEndWave == true ? relaxDuration >= relaxPeriod * Mathf.Max(0.15f, diffManager.waveRelaxWaitScale) : false;
    }
}
