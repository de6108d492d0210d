/*
 * Runs a single-screen arcade game from one component. Awake builds the first level from the
 * prefab array, refreshes the GUI counters and registers purchase callbacks. Start loads saved
 * progress through GAStartSession, schedules local notifications and applies the saved mute
 * settings. Update routes Escape by gameState, runs tap and challenge checks each frame while the
 * level is playable, and turns a horizontal drag in the menu into a level switch. PlayLvl,
 * PlayPause, PlayDie or PlayCornDie, OnDie and PlayReturnToMenu move gameState through a round and
 * persist counters, while unlocking spends totalStars and stores per-level unlock flags and
 * remaining prices.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// The one live level. LvlInfo.Set replaces its object and script on every switch or restart,
    /// and most methods here read the level through it.
    /// </summary>
    private LvlInfo currLvlInfo;
    private GUIController guiController;
    private TapController tapController;
    public Animator cameraAnim;
    /// <summary>
    /// Taken from this GameObject in Awake. Menu, game and end clips are cross-faded through it
    /// with Fade, and PitchOut and PitchIn use it for pause.
    /// </summary>
    private FadingAudioSource music;
    /// <summary>
    /// Rounds in the current session. It is reset in Awake and GAStartSession and raised once per
    /// death in SendGAStatistic.
    /// </summary>
    private int round;
    /// <summary>
    /// Guards the load in GAStartSession and the save in GAEndSession, so loading happens once per
    /// session and saving happens only after a load.
    /// </summary>
    private bool startSession;

    public Camera myCamera;
    public Vector3 cameraStart;
    public Canvas menuCanvas;
    
    public GameObject[] lvl_prefabs;
    /// <summary>
    /// A static copy of lvl_prefabs, because the nested LvlInfo.Set looks prefabs up by index
    /// through it.
    /// </summary>
    public static GameObject[] lvls;
    /// <summary>
    /// Set from the saved "lvlIndex" in Awake. A negative saved value becomes 0.
    /// </summary>
    public int startLvlIndex;

    /// <summary>
    /// Holds the raw round score. The GUI shows it multiplied by the challenge level plus one, and
    /// SerializeScore multiplies the stored value only at the end of a round.
    /// </summary>
    public IntEnc score;
    public IntEnc bestScore;
    public IntEnc stars;//дополнительную валюту для разблокировки скинов
    /// <summary>
    /// The running star balance. ClearScore and PlayReturnToMenu fold the round's stars into it,
    /// and UnlockLvl spends from it.
    /// </summary>
    public IntEnc totalStars;

    public int playerAge; // days after first run
    public int playerTotalRound; // round during all play time
    public int totalTaps;
    public int totalFullTaps;
    public int totalScores;
    public int totalPlayTime;
    public int resurectings;
    public int lastFaceBookChallenge;
    public int lastRewardVideoChallenge;
    public int facebookRewardPeriod;
    public int videoRewardPeriod;
    public int periodToShowSkipAtLose;

    /// <summary>
    /// Set by PlayLvl so that the first Update after pressing play skips tap and challenge
    /// processing. Update clears it again at the end of that playable branch.
    /// </summary>
    public bool isPlayPressed = false;

    public UnityEngine.UI.Text DEBUG_diff_text;
    public AudioSource[] bombBlowSound;
    public AudioSource shockBlowSound;
    public AudioSource[] starBlowSound;
    public AudioSource starBlowSound2;
    public AudioSource coalBlowSound;
    public AudioSource crackLoop;
    public AudioSource cornEndBlowSound;
    public AudioSource[] comboSounds;
    public AudioSource coalsAppearBig;
    public AudioSource bigBossDead;
    public AudioClip menuAudioClip;
    public AudioClip gameAudioClip;
    public AudioClip endAudioClip;
    
    /// <summary>
    /// The pitch that PlayPause slides the music to. PlayLvl and PlayReturnToMenu slide it back to
    /// 1.
    /// </summary>
    public float pitchOnPause = 0.2f;
    /// <summary>
    /// Overwritten before each fade: 0.21 in Awake, PlayLvl and PlayReturnToMenu, and 0.2625 in
    /// OnDie.
    /// </summary>
    public float musicVolume = 0.25f;
    public AnimationCurve lvlOutCurve;
    public AnimationCurve lvlInCurve;
    public AnimationCurve[] challengeGrowCurves;
    public Transform leftTriangle;
    public Transform rightTriangle;

    /// <summary>
    /// Used as a modulus on playerTotalRound. With minRoundsToShowCommercial 5 and commercialPeriod
    /// 3, interstitials are loaded and shown on total rounds 6, 9, 12 and so on.
    /// </summary>
    public int commercialPeriod;
    public int minRoundsToShowCommercial;
    /// <summary>
    /// Used in OnDie both as the period that sets canShowRate and as the number of rounds between
    /// the first and second rate prompts.
    /// </summary>
    public int minRoundsToShowRate;

    public IntEnc addStarsForChallenge;
    public IntEnc isCommercialSkip;
    public IntEnc noAddsStarsAdded;

    public string[] dayNotifyMess;
    public string[] day3NotifyMess;
    
    /// <summary>
    /// These three thresholds are multiplied in OnDie by the challenge level plus one, so a higher
    /// multiplier needs a proportionally higher score.
    /// </summary>
    public int shareIfMoreThan = 1000;
    public int shareThreshold = 300;
    public int rateIfMoreThan = 300;

    /// <summary>
    /// Index of the share text picked in ShowShareScore. -1 means none was picked, and OnDie resets
    /// it to -1 each round.
    /// </summary>
    private int toShareTextID = -1;

    /// <summary>
    /// A single static attribute buffer shared by every method that reports. Dictionary.Add throws
    /// on a duplicate key, so each method clears it before returning to keep the next method's Add
    /// calls from colliding.
    /// </summary>
    private static Dictionary<string, string> analitic_attributes = new Dictionary<string, string>();

    private static string LOSE_GAME = "LoseGame";

    /// <summary>
    /// Read by OnDrawGizmosSelected, which draws a red line at this height minus
    /// ObjPhysics.fieldSize.y.
    /// </summary>
    public static float gameOverHeight = 1425; // CoalWarningRectangle.y + ObjPhysics.fieldSize.y
    /// <summary>
    /// Latched true in OnDie when playerTotalRound is a multiple of minRoundsToShowRate. Only
    /// TryToRateTheGame sets it false again.
    /// </summary>
    private bool canShowRate = false;
    /// <summary>
    /// The playerTotalRound at the last accepted rate prompt. The second rate prompt needs
    /// minRoundsToShowRate more rounds after it.
    /// </summary>
    private int firstRateRound = 0;

    public static string localyticsAppKeyIos = "YOUR_LOCALYTICS_APP_KEY";

    /// <summary>
    /// Per-level purchase flags, indexed like lvl_prefabs. The array is built lazily in
    /// LoadLvlsUnLock, so it is null until that first runs.
    /// </summary>
    private bool[] isLvlPurchased;
    /// <summary>
    /// Remaining unlock prices, indexed like lvl_prefabs. -1 marks a level with no saved price,
    /// which then keeps its prefab's priceToUnlock.
    /// </summary>
    private static int[] lvlPrices = null;

    public enum GameState
    {
        GAME_MENU = 0,
        GAME_PAUSE = 1,
        GAME_PLAY = 2,
        GAME_OPTIONS = 3,
        GAME_DIE = 4,
    }
    /// <summary>
    /// Only this class writes the state. The Play* methods and PrevLvl or NextLvl set it, and
    /// Update, the Lanch* methods and OnApplicationPause branch on it.
    /// </summary>
    public GameState gameState { get; private set; }
    public bool IsGameRated { get; private set; }
    public bool IsGameRated2 { get; private set; }
    /// <summary>
    /// Counts losses toward periodToShowSkipAtLose. OnDie raises it only when the challenge is not
    /// complete, and GAStartSession and GAEndSession load and save it.
    /// </summary>
    public int roundToShowSkipAtLose { get; set; }
    
    /// <summary>
    /// The saved challenge level, read in GAStartSession and clamped to 0 or more before it is
    /// passed to the ChallengeController constructor.
    /// </summary>
    private int challengeID;
    private ChallengeController challengeController;
    /// <summary>
    /// The reference time for the 72-hour period check in SendGAStatistic, stored as a file-time
    /// string under "DayTime".
    /// </summary>
    private System.DateTime prevTime;
    private TimeSpan pushNotifyPeriod;

    public AudioMixerGroup musicGroup;
    public AudioMixerGroup soundGroup;

    /// <summary>
    /// Set in OnDie to the challenge level that was reached. It is not written anywhere else here.
    /// </summary>
    public float lvlMultiplier { get; private set; }

    private void Awake()
    {
        // Screen.sleepTimeout is measured in seconds, so the screen may dim after one minute
        // without input.
        Screen.sleepTimeout = 60;
        pushNotifyPeriod = new TimeSpan(72, 0, 0);
        // Every counter starts at zero before the saved values are loaded later in Start through
        // GAStartSession.
        score = (IntEnc)0;
        bestScore = (IntEnc)0;
        stars = (IntEnc)0;
        totalStars = (IntEnc)0;
        addStarsForChallenge = (IntEnc)0;
        Application.targetFrameRate = 60;

        music = GetComponent<FadingAudioSource>();

        // Runs before the first level instance is created below.
        DifficultyList.Init();

        menuCanvas.gameObject.SetActive(true);

        startLvlIndex = SPlayerPrefs.GetInt("lvlIndex");

        if (startLvlIndex < 0)
        {
            startLvlIndex = 0;
        }

        // This must come before new LvlInfo, because LvlInfo.Set reads the prefab from the static
        // lvls array.
        lvls = lvl_prefabs;

        // lvlPrices is still null here unless another instance has filled the static cache, so the
        // saved price is applied later by LoadLvlsUnLock inside GAStartSession.
        currLvlInfo = new LvlInfo(startLvlIndex, this);
        // The first level appears in place at the origin, so the menu starts showing it without a
        // slide.
        currLvlInfo.script.MoveIn(new Vector3(0, 0, 0), true);

        guiController = GetComponent<GUIController>();
        tapController = GetComponent<TapController>();
        myCamera.transform.localPosition = cameraStart;

        DeSerializeScore();

        // ClearScore has just zeroed score and stars, so AddScore and AddStars below add 0 and
        // only refresh the labels. challengeController is still null, so AddScore shows the score
        // with a factor of 1.
        ClearScore();
        AddScore(score.GetValue());
        SetBestScore(bestScore.GetValue());
        AddStars(stars.GetValue());

        Shader.WarmupAllShaders();

        // The level arrows are shown only when there is more than one level to swipe between.
        guiController.IsArrowEnable(lvls.Length > 1 ? true : false);

        music.FadeSpeed = 3.5f;
        musicVolume = 0.21f;
        music.Fade(menuAudioClip, musicVolume, true);
        music.GetComponent<AudioSource>().ignoreListenerVolume = true;

        round = 0;

        Screen.fullScreen = true;

        // Each level prefab's purchaseID is registered to BuySkinCallback, so one callback serves
        // every skin purchase.
        Singleton<InApp>.Instance.AddCallbackForPurchace(InApp.PURCHASE_COMMERCIAL_ID, guiController.GetMainMenuScript().RemoveAdsCallback);

        foreach (GameObject go in lvl_prefabs)
        {
            Singleton<InApp>.Instance.AddCallbackForPurchace(go.GetComponent<LvlScript>().purchaseID, BuySkinCallback);
        }
    }

    /// <summary>
    /// Marks every prefab whose purchaseID matches the purchase, but only when the purchase
    /// succeeded. index follows the prefab order, which is also the isLvlPurchased order, so
    /// isLvlPurchased must already be built by LoadLvlsUnLock. If the purchased ID is the current
    /// level's, RateSkipConfirm is called on the GUI whether or not the purchase succeeded. The
    /// flags are then saved once more.
    /// </summary>
    public void BuySkinCallback(string id, bool didSuccsed)
    {
        int index = 0;
        foreach(GameObject go in lvl_prefabs)
        {
            if(didSuccsed && go.GetComponent<LvlScript>().purchaseID == id)
            {
                isLvlPurchased[index] = true;
                SaveLvlsUnLock();
            }
            ++index;
        }

        if(GetCurrLvlScript().purchaseID == id)
        {
            GetGUIController().RateSkipConfirm();
        }

        SaveLvlsUnLock();
    }

    /// <summary>
    /// Runs LoadLvlsUnLock on every call. The arrays are built only once, but each call reapplies
    /// the cached price to the current level. Update calls this every playable frame.
    /// </summary>
    public bool IsLvlUnlock()
    {
        LoadLvlsUnLock();
        return isLvlPurchased[GetCurrLvlID()];
    }

    public int GetLvlPrice()
    {
        // Falls back to 1000 when no level exists yet.
        return currLvlInfo != null ? currLvlInfo.script.priceToUnlock : 1000;
    }

    /// <summary>
    /// Lowers the current level's price and returns how much was actually removed. With a price of
    /// 300 and subValue 100, the price becomes 200 and 100 is returned. With a price of 80 and
    /// subValue 100, the price is clamped to 0 and the old 80 is returned. The new price goes into
    /// the static cache and into "PriceToUnlock" plus the level index, so lvlPrices must already be
    /// built.
    /// </summary>
    public int SubLvlPrice(int subValue)
    {
        int ret = currLvlInfo.script.priceToUnlock;

        currLvlInfo.script.priceToUnlock -= subValue;
        
        if(currLvlInfo.script.priceToUnlock <= 0)
        {
            currLvlInfo.script.priceToUnlock = 0;
        }else
        {
            ret = subValue;
        }

        lvlPrices[GetCurrLvlID()] = currLvlInfo.script.priceToUnlock;

        SPlayerPrefs.SetInt("PriceToUnlock" + GetCurrLvlID(), currLvlInfo.script.priceToUnlock);

        return ret; // return real removed
    }

    private void LoadLvlsUnLock()
    {
        // Level 0 is written as unlocked before the flags are read, so the load below always sees
        // 1 for it.
        SPlayerPrefs.SetInt("lvlUnlock" + 0, 1);

        if (isLvlPurchased == null)
        {
            // lvlPrices is static, so every controller shares one price cache. isLvlPurchased
            // belongs to this instance.
            isLvlPurchased = new bool[lvl_prefabs.Length];
            lvlPrices = new int[lvl_prefabs.Length];

            for (int iter = 0; iter < lvl_prefabs.Length; iter++)
            {
                // This reads through the migration helper, so a flag that exists only in plain
                // PlayerPrefs is copied into SPlayerPrefs on first read.
                int unlock = CryptGetWithOldSupport("lvlUnlock" + iter);
                isLvlPurchased[iter] = unlock == 1 ? true : false;

                // A missing or negative saved price becomes the -1 marker, and the level then
                // keeps its prefab price.
                int price = SPlayerPrefs.GetInt("PriceToUnlock" + iter, -1);

                if(price >= 0)
                {
                    lvlPrices[iter] = price;
                }else
                {
                    lvlPrices[iter] = -1;
                }
            }
        }

        // Copies the cached price onto the current level's script only when a price was saved for
        // it.
        if (currLvlInfo != null)
        {
            if (lvlPrices[GetCurrLvlID()] >= 0)
            {
                currLvlInfo.script.priceToUnlock = lvlPrices[GetCurrLvlID()];
            }
        }
    }

    /// <summary>
    /// Writes one flag per level from the in-memory array. LoadLvlsUnLock reads level 0 as 1, so
    /// the loop keeps writing 1 for it after the forced write at the start.
    /// </summary>
    private void SaveLvlsUnLock()
    {
        SPlayerPrefs.SetInt("lvlUnlock" + 0, 1);

        if (isLvlPurchased != null)
        {
            for (int iter = 0; iter < isLvlPurchased.Length; iter++)
            {
                SPlayerPrefs.SetInt("lvlUnlock" + iter, isLvlPurchased[iter] ? 1 : 0);
            }
            
        }
    }

    /// <summary>
    /// The return value says whether totalStars covers the current price, compared through IntEnc.
    /// When it does and the level is not yet owned, the price is deducted, for example 1200 stars
    /// minus a 1000 price leaves 200, and the level is marked and saved. A level that is already
    /// owned returns true without charging.
    /// </summary>
    public bool UnlockLvl()
    {
        bool ret = (totalStars >= GetLvlPrice());
        if (ret)
        {
            LoadLvlsUnLock();
            if(!isLvlPurchased[GetCurrLvlID()])
            {
                analitic_attributes.Clear();
                analitic_attributes.Add("totalStars", totalStars.ToString());
                totalStars.AddValue(-GetLvlPrice());
                SPlayerPrefs.SetInt("totalStars", totalStars.GetValue());
                isLvlPurchased[GetCurrLvlID()] = true;
                SaveLvlsUnLock();
                PlayerPrefs.Save();
                analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());
                analitic_attributes.Add("skinName", currLvlInfo.script.skinName);

                analitic_attributes.Clear();
            }
        } else
        {
            // When stars fall short, only the stored flag for the current level is set to 0.
            // isLvlPurchased is not touched here.
            SPlayerPrefs.SetInt("lvlUnlock" + GetCurrLvlID(), 0);
            PlayerPrefs.Save();
        }
        return ret;
    }

    /// <summary>
    /// Fills the shared attribute buffer with the share context and clears it before returning. The
    /// buffer has to be empty on entry, or Add throws on the first repeated key. TwitterGA follows
    /// the same pattern.
    /// </summary>
    public void FacebookGA()
    {
        analitic_attributes.Add("shareType", "FaceBook");
        analitic_attributes.Add("score", guiController.lastScore.ToString());
        analitic_attributes.Add("stars", guiController.lastStars.ToString());
        analitic_attributes.Add("totalStars", totalStars.ToString());
        analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());
        if (toShareTextID >= 0)
        {
            analitic_attributes.Add("toShareTextID", toShareTextID.ToString());
        }
        analitic_attributes.Clear();
    }

    public void TwitterGA()
    {
        analitic_attributes.Add("shareType", "Twitter");
        analitic_attributes.Add("score", guiController.lastScore.ToString());
        analitic_attributes.Add("stars", guiController.lastStars.ToString());
        analitic_attributes.Add("totalStars", totalStars.ToString());
        analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());
        if (toShareTextID >= 0)
        {
            analitic_attributes.Add("toShareTextID", toShareTextID.ToString());
        }
        analitic_attributes.Clear();
    }

    /// <summary>
    /// Reads an int from SPlayerPrefs, using -1 to mean absent. When it is absent, the value is
    /// taken from plain PlayerPrefs, which gives 0 when the key is missing, and copied into
    /// SPlayerPrefs so later reads find it there. A real stored -1 cannot be told apart from
    /// absent.
    /// </summary>
    private int CryptGetWithOldSupport(string fieldName)
    {
        int ret = SPlayerPrefs.GetInt(fieldName, -1);

        if(ret == -1)
        {
            ret = PlayerPrefs.GetInt(fieldName);
            SPlayerPrefs.SetInt(fieldName, ret);
        }

        return ret;
    }

    private void GAStartSession()
    {
        if (!startSession)
        {
            // With no saved time, prevTime is set 72 hours in the past, so the first
            // SendGAStatistic finds the full period already elapsed.
            string dayTime = SPlayerPrefs.GetString("DayTime", string.Empty);

            if (dayTime != string.Empty)
            {
                // The saved value is a file-time tick count written by SendGAStatistic. long.Parse
                // throws if the string is not a number.
                prevTime = DateTime.FromFileTime(long.Parse(dayTime));
            }
            else
            {
                DateTime timeNow = DateTime.Now;
                prevTime = timeNow - pushNotifyPeriod;
            }

            // Builds the purchase and price caches before the unlock checks and CheckToShowLock
            // below use them.
            LoadLvlsUnLock();

            challengeID = SPlayerPrefs.GetInt("challengeID");
            if (challengeID < 0)
                challengeID = 0;

            noAddsStarsAdded = IntEnc.DeSerializeFromStr("noAddsStarsAdded", 0);
            isCommercialSkip = IntEnc.DeSerializeFromStr("isCommercialSkip", 0);

            guiController.GetMainMenuScript().CheckForSkipPurchase();

            IsGameRated = PlayerPrefs.GetInt("IsRated") == 1 ? true : false;
            IsGameRated2 = PlayerPrefs.GetInt("IsRated2") == 1 ? true : false;

            // The default of minus the period makes the reward available at challenge level 0,
            // because 0 - (-P) = P, which meets the >= P test.
            lastFaceBookChallenge = SPlayerPrefs.GetInt("lastFaceBookChallenge", -facebookRewardPeriod);
            lastRewardVideoChallenge = SPlayerPrefs.GetInt("lastRewardVideoChallenge", -videoRewardPeriod);

            roundToShowSkipAtLose = SPlayerPrefs.GetInt("roundToShowSkipAtLose", 0);

            canShowRate = PlayerPrefs.GetInt("canShowRate") == 1 ? true : false;

            totalTaps = PlayerPrefs.GetInt("totalTaps");
            totalFullTaps = PlayerPrefs.GetInt("totalFullTaps");
            totalScores = PlayerPrefs.GetInt("totalScores");
            totalPlayTime = PlayerPrefs.GetInt("totalPlayTime");
            // Incremented on every session load, and GAEndSession or OnDie saves it back.
            playerAge = PlayerPrefs.GetInt("playerAge");
            playerAge += 1;
            round = 0;
            
            // totalStars and bestScore go through the migration helper, so values kept in plain
            // PlayerPrefs are carried over.
            totalStars = (IntEnc)CryptGetWithOldSupport("totalStars");
            bestScore = (IntEnc)CryptGetWithOldSupport("bestScore");
            guiController.SetTotalStars(totalStars.GetValue());
            SetBestScore(bestScore.GetValue());


            playerTotalRound = PlayerPrefs.GetInt("playerTotalRound");

            Debug.Log("S=" + totalStars.GetValue() + " bS=" + bestScore.GetValue()
               + " pTRound=" + playerTotalRound + " pAge=" + playerAge
               + " tStar=" + totalStars.GetValue() + " Tap=" + totalTaps + "fTap=" + totalFullTaps
               + " tScore=" + totalScores + " tTime=" + totalPlayTime);

            analitic_attributes.Add("playerAge", playerAge.ToString());
            analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());
            analitic_attributes.Add("playerTotalStars", totalStars.ToString());

            analitic_attributes.Clear();
        }

        // Set even when the session had already started. Only the load above is skipped on a
        // repeat call.
        startSession = true;
        // The challenge controller is created only once per component. The call after it shows the
        // challenge window only while gameState is GAME_MENU.
        if (challengeController == null)
        {
            challengeController = new ChallengeController(this, 123456, challengeID);
            LanchGameShowChallengeDelay();
        }

        guiController.CheckToShowLock();
    }

    /// <summary>
    /// Saves everything GAStartSession loaded. It uses challengeController, which is non-null here
    /// because startSession becomes true only after GAStartSession has created it.
    /// </summary>
    private void GAEndSession()
    {
        if (startSession)
        {
            SaveLvlsUnLock();
            noAddsStarsAdded.SerializeStr("noAddsStarsAdded");
            isCommercialSkip.SerializeStr("isCommercialSkip");
            SPlayerPrefs.SetInt("lvlIndex", currLvlInfo.index);
            SPlayerPrefs.SetInt("challengeID", challengeController._lvl.GetValue());
            PlayerPrefs.SetInt("IsRated", IsGameRated ? 1 : 0);
            PlayerPrefs.SetInt("IsRated2", IsGameRated2 ? 1 : 0);
            SPlayerPrefs.SetInt("lastFaceBookChallenge", lastFaceBookChallenge);
            SPlayerPrefs.SetInt("lastRewardVideoChallenge", lastRewardVideoChallenge);
            SPlayerPrefs.SetInt("roundToShowSkipAtLose", roundToShowSkipAtLose);
            PlayerPrefs.SetInt("canShowRate", canShowRate ? 1 : 0);
            PlayerPrefs.SetInt("totalTaps", totalTaps);
            PlayerPrefs.SetInt("totalFullTaps", totalFullTaps);
            PlayerPrefs.SetInt("totalScores", totalScores);
            PlayerPrefs.SetInt("totalPlayTime", totalPlayTime);
            PlayerPrefs.SetInt("playerAge", playerAge);
            // SetBestScore only raises bestScore, so a lower current score leaves the saved best
            // unchanged.
            SetBestScore(score.GetValue());
            SPlayerPrefs.SetInt("totalStars", totalStars.GetValue());
            SPlayerPrefs.SetInt("bestScore", bestScore.GetValue());
            PlayerPrefs.SetInt("playerTotalRound", playerTotalRound);
            PlayerPrefs.Save();

            analitic_attributes.Add("playerAge", playerAge.ToString());
            analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());
            analitic_attributes.Add("playerTotalStars", totalStars.ToString());
            analitic_attributes.Clear();
        }

        startSession = false;
    }

    private void OnApplicationQuit()
    {
        GAEndSession();
    }

    /// <summary>
    /// With a period of 3, a last reward at challenge 2 and a current challenge of 5, the
    /// difference 3 meets the period and the reward counts as available.
    /// </summary>
    public bool IsFaceBookReward()
    {
        return challengeController._lvl.GetValue() - lastFaceBookChallenge >= facebookRewardPeriod;
    }

    /// <summary>
    /// Type 0 grants the rating skip once and records it. Type 1 only checks the Facebook period
    /// and leaves lastFaceBookChallenge unchanged. Type 2 checks the video period and, on success,
    /// moves lastRewardVideoChallenge to the current challenge level and saves it. Any other type,
    /// or a failed check, returns false.
    /// </summary>
    public bool OnSkipForFreePress(int type)
    {
        switch (type)
        {
            case 0:
                if (!IsGameRated)
                {
                    IsGameRated = true;
                    PlayerPrefs.SetInt("IsRated", IsGameRated ? 1 : 0);
                    return true;
                }
                break;
            case 1:
                if (challengeController._lvl.GetValue() - lastFaceBookChallenge >= facebookRewardPeriod)
                {
                    return true;
                }
                break;
            case 2:
                if (challengeController._lvl.GetValue() - lastRewardVideoChallenge >= videoRewardPeriod)
                {
                    lastRewardVideoChallenge = challengeController._lvl.GetValue();
                    SPlayerPrefs.SetInt("lastRewardVideoChallenge", lastRewardVideoChallenge);
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Does nothing outside GAME_MENU, so a call made during play leaves the challenge window
    /// alone.
    /// </summary>
    void LanchGameShowChallengeDelay()
    {
        if (gameState == GameState.GAME_MENU)
        {
            guiController.ShowChallenge(false);
            guiController.SetChallengeChanger(true);
        }
    }
    void LanchGameHideChallengeDelay()
    {
        if (gameState == GameState.GAME_MENU)
        {
            guiController.ShowChallenge(true);
        }
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        object obj;
        if (additionalData.TryGetValue("BEST_SCORE", out obj))
        {

        }
        else if (additionalData.TryGetValue("CHALLENGE", out obj))
        {

        }
        else if (additionalData.TryGetValue("TOTAL_STAR", out obj))
        {

        }
        else if (additionalData.TryGetValue("TO_NEXT_SKIN", out obj))
        {

        }
    }

    /// <summary>
    /// Rebuilds every scheduled local notification. It finds the first unpurchased level in index
    /// order and computes the stars still missing from that prefab's priceToUnlock. It reads
    /// isLvlPurchased and challengeController, so it has to run after GAStartSession. When every
    /// level is owned, deltaStars stays at 999999.
    /// </summary>
    void TestNotify()
    {
        // Real star to get skin
        int deltaStars = 999999;
        // Real next lvl curve
        int nextLvlID = -1;
        for (int lvlIter = 0; lvlIter < isLvlPurchased.Length; lvlIter++)
        {
            if (!isLvlPurchased[lvlIter])
            {
                nextLvlID = lvlIter;
                break;
            }
        }
        if (nextLvlID != -1)
            deltaStars = lvl_prefabs[nextLvlID].GetComponent<LvlScript>().priceToUnlock - totalStars.GetValue();

        //Delays
        int oneDayDelay = 1000 * 60 * 60 * 24;
        //open notify variables
        int rndDay3 = UnityEngine.Random.Range(0, day3NotifyMess.Length);
        // The {m} placeholder is the challenge level plus 2 and {s} is the best score.
        string dayMessMB3 = day3NotifyMess[rndDay3];
        dayMessMB3 = dayMessMB3.Replace("{m}", (challengeController._lvl.GetValue() + 2).ToString());
        dayMessMB3 = dayMessMB3.Replace("{s}", bestScore.ToString());
        //lock notify variables
        string[] dayMessOne = new string[dayNotifyMess.Length];
        int iter = 0;
        foreach (string str in dayNotifyMess)
        {
            int indx = iter;
            string mess = dayNotifyMess[indx];
            // Only message 4 depends on stars. At deltaStars 0 or less it becomes fixed text. From
            // 1 to 500, {c} is replaced, so a price of 1000 with 700 stars gives 300. Above 500 it
            // is swapped for message 0.
            if (indx == 4)
            {
                if (deltaStars <= 500)
                {
                    if (deltaStars <= 0)
                    {
                        mess = "You have enough stars to unlock new level!";
                    }
                    else
                    {
                        mess = mess.Replace("{c}", deltaStars.ToString());
                    }
                }
                else
                {
                    indx = 0;
                        mess = dayNotifyMess[indx];
                }
            }
            mess = mess.Replace("{m}", (challengeController._lvl.GetValue() + 2).ToString());
            mess = mess.Replace("{s}", bestScore.ToString());                
            dayMessOne[iter] = mess;
            iter++;
        }

        // Existing notifications are cleared first, so calling this from Start and again on each
        // pause does not stack duplicates.
        Singleton<Notification>.Instance.ClearNotification();

        Singleton<Notification>.Instance.SetLockRandomStr(dayMessOne);
        // 8 * 60 * 60 * 1000 is 28,800,000 ms, which is eight hours. 3 * oneDayDelay below is
        // 259,200,000 ms, which still fits in an int.
        Singleton<Notification>.Instance.SetLockNotifyDelay(8 * 60 * 60 * 1000);
        Singleton<Notification>.Instance.SheduleOnLockNotification("PopCorn Blast", string.Empty, string.Empty, 7000, 10);

        Singleton<Notification>.Instance.MakeNotification("PopCorn Blast", dayMessMB3, string.Empty, 3 * oneDayDelay, 2);
    }
    /// <summary>
    /// GAStartSession must come before TestNotify, which needs isLvlPurchased and the challenge
    /// controller.
    /// </summary>
    void Start()
    {
        guiController.ChallengeInfoWindow.gameObject.SetActive(false);
        GAStartSession();
        TestNotify();

        // Only a saved -1 means muted, which sets -80 dB on the mixer parameter. The default 0 and
        // the value 1 both mean on, at 0 dB.
        if (PlayerPrefs.GetInt("Sound", 0) == -1)
        {
            soundGroup.audioMixer.SetFloat("soundGroup", -80);
            guiController.GetMainMenuScript().soundBtn.image.sprite = guiController.GetMainMenuScript().soundOff;
        }
        else
        {
            soundGroup.audioMixer.SetFloat("soundGroup", 0);
            guiController.GetMainMenuScript().soundBtn.image.sprite = guiController.GetMainMenuScript().soundOn;
        }

        if (PlayerPrefs.GetInt("Music", 0) == -1)
        {
            musicGroup.audioMixer.SetFloat("musicGroup", -80);
            guiController.GetMainMenuScript().musicBtn.image.sprite = guiController.GetMainMenuScript().musicOff;
        }
        else
        {
            musicGroup.audioMixer.SetFloat("musicGroup", 0);
            guiController.GetMainMenuScript().musicBtn.image.sprite = guiController.GetMainMenuScript().musicOn;
        }

    }

    /// <summary>
    /// Notifications are rescheduled each time the app goes to the background. The in-game pause
    /// menu opens only when a round is actually being played.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            TestNotify();
        }

        if (gameState == GameState.GAME_PLAY)
        {
            guiController.OnPause();
        }
    }

    void Update()
    {
        // Escape is handled in priority order: an open challenge window is closed first, then the
        // menu quits, death and pause return to the menu, and a playable level pauses.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (guiController.ChallengeInfoWindow.gameObject.activeInHierarchy == true)
            {
                guiController.ShowChallenge(true);
            }
            else
            {
                if (gameState == GameState.GAME_MENU)
                {
                    guiController.OnQuitPress();
                }else
                if (gameState == GameState.GAME_DIE)
                {
                    guiController.OnMenuPress();
                }else
                if (gameState == GameState.GAME_PAUSE)
                {
                    guiController.OnMenuPress();
                }else
                if (currLvlInfo.script.IsLevelPlayable())
                {
                    guiController.OnPausePress();
                }
            }
        }
        else
        if (currLvlInfo != null && currLvlInfo.script != null && currLvlInfo.script.IsLevelPlayable())
        {
            // With the debug option shown on small scale factors, pointer positions outside ±1.2 ×
            // fieldSize.x in world x end the frame early. That also skips the time accumulation
            // and the flag resets below.
            if (GameMenu.scaleFactor <= 0.76f && guiController.OptionDEBUG && guiController.OptionDEBUG.activeInHierarchy == true)
            {
                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (mouseWorldPos.x < -ObjPhysics.fieldSize.x * 1.2f || mouseWorldPos.x > ObjPhysics.fieldSize.x * 1.2f)
                {
                    return;
                }
            }
            // If a locked level is being played, the menu confirmation is opened.
            if (!IsLvlUnlock())
            {
                guiController.OnMenuConfirmPress(true);
            }

            // Round time accumulates even while PhysicController.isPause is set, because it is
            // added before the pause check.
            currLvlInfo.startLvlTime += Time.deltaTime;
            if (!PhysicController.isPause && !isPlayPressed)
            {
                tapController.TapCalculation(currLvlInfo.script);
                challengeController.CheckChallenge();

                // Each challenge event spawns its own plane under the game menu's caption and
                // passes it to the controller, which runs the event with it.
                if (challengeController.IsShowFailedAnim())
                {
                    ChallengeFailedPlane fPlane = Instantiate(guiController.challengeFailedPlane,
                        guiController.challengeFailedPlane.transform.position, Quaternion.identity) as ChallengeFailedPlane;
                    fPlane.gameObject.SetActive(true);
                    fPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
                    challengeController.RunFailedEvent(fPlane);
                }

                if (challengeController.IsShowHalfCompliteAnim())
                {
                    // When a half-complete plane is already visible, no second one is made. The
                    // flags are set so the half event counts as handled.
                    if (!ChallengeComplPlane.isShow)
                    {                        
                        ChallengeComplPlane sPlane = Instantiate(guiController.challengeComplPlane,
                            guiController.challengeComplPlane.transform.position, Quaternion.identity) as ChallengeComplPlane;
                        sPlane.gameObject.SetActive(true);
                        sPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
                        challengeController.RunHalfComplitedEvent(sPlane);
                    }
                    else
                    {
                        challengeController.isHalf = false;
                        challengeController.isRunHalfComplited = true;
                    }
                }

                if (challengeController.IsShowCompliteAnim())
                {
                    ChallengeComplPlane sPlane = Instantiate(guiController.challengeComplPlane,
                        guiController.challengeComplPlane.transform.position, Quaternion.identity) as ChallengeComplPlane;
                    sPlane.gameObject.SetActive(true);
                    sPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
                    challengeController.RunComplitedEvent(sPlane);
                }
            }

            // Both flags are cleared at the end of every playable frame that was not cut short
            // above, so a play press suppresses processing for one frame only.
            isPlayPressed = false;

            isSwipeDown = false;
        }
        else if (gameState == GameState.GAME_MENU)
        {
            // menu swipe here
            if (Input.GetMouseButtonDown(0))
            {
                // The drag start is kept in world space. Later frames measure the drag relative to
                // it.
                firstSwipePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                currentSwipePos.Set(firstSwipePos.x, firstSwipePos.y, firstSwipePos.z);
                isSwipeDown = true;
            }else if (Input.GetMouseButtonUp(0) && isSwipeDown)
            {
                isSwipeDown = false;

                currentSwipePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - firstSwipePos;

                // The release threshold is 120 world units. A drag to the right goes to the
                // previous level and a drag to the left goes to the next one. When the matching
                // arrow is not interactable, or the drag is too short, the level snaps back to
                // zero offset.
                if (currentSwipePos.x > 120)
                {
                    if (guiController.GetMainMenuScript().prevBtn.IsInteractable())
                    {
                        guiController.OnPrevPress();
                        guiController.GetMainMenuScript().BtnArrowAllowCheck();
                    }else
                    {
                        currLvlInfo.script.SwipeLvl(new Vector3(0, 0, 0));
                    }
                }
                else if (currentSwipePos.x < -120)
                {
                    if (guiController.GetMainMenuScript().nextBtn.IsInteractable())
                    {
                        guiController.OnNextPess();
                        guiController.GetMainMenuScript().BtnArrowAllowCheck();
                    }else
                    {
                        currLvlInfo.script.SwipeLvl(new Vector3(0, 0, 0));
                    }
                }else
                {
                    currLvlInfo.script.SwipeLvl(new Vector3(0, 0, 0));
                }

                currentSwipePos.Set(0, 0, 0);
            }
            else if(isSwipeDown)
            {
                currentSwipePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - firstSwipePos;
                // The preview follows at half the drag distance, clamped to ±200. For example, a
                // 300-unit drag shows an offset of 150.
                currentSwipePos.x = Mathf.Clamp(currentSwipePos.x / 2.0f, -200, 200);
                currLvlInfo.script.SwipeLvl(currentSwipePos);
            }
        }
        else
        {
            isSwipeDown = false;
        }
    }

    /// <summary>
    /// The slide distance is the screen width in units plus 1.25 field widths, so a level slid by
    /// it leaves the view. For example, 1000 + 600 × 1.25 = 1750.
    /// </summary>
    public float GetMoveInOutDst()
    {
        Vector2 screenSizeInUnits = ControllingCameraAspectScript.screenSizeInUnits;

        return screenSizeInUnits.x + ObjPhysics.fieldSize.x * 1.25f;
    }

    public void PlayLvl()
    {
        addStarsForChallenge = (IntEnc)0;
        // isFromOnMenureturn is true at startup and after PlayReturnToMenu, and RestartLvl clears
        // it. So this full reset of resurrections, time scale, physics and challenge runs only
        // when play starts from the menu.
        if (isFromOnMenureturn)
        {
            resurectings = 0;
            Time.timeScale = 1;
            isFromOnMenureturn = false;
            if (currLvlInfo != null && currLvlInfo.script != null && currLvlInfo.script.physicController != null)
            {
                currLvlInfo.script.physicController.ClearAllData();
            }
            challengeController.ClearChallange();

            ChallengeComplPlane sPlane = Instantiate(guiController.challengeComplPlane,
                guiController.challengeComplPlane.transform.position, Quaternion.identity) as ChallengeComplPlane;
            sPlane.gameObject.SetActive(true);
            sPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
            GetChallengeController().RunHalfComplitedEventMultipleTimes(sPlane);
        }

        guiController.GetGameMenuScript().SkinName.gameObject.SetActive(false);

        currLvlInfo.script.SwipeLvl(new Vector3(0, 0, 0));
        Debug.Log("PlayLvl");
        gameState = GameState.GAME_PLAY;
        PhysicController.isPause = false;
        GameMenu.isDeadFadeEnd = false;
        isPlayPressed = true;
        music.PitchIn(1);
        musicVolume = 0.21f;
        // Fading only when the clip differs keeps a restart from restarting the game track.
        // Otherwise only the volume is reset.
        if (music.GetComponent<AudioSource>().clip != gameAudioClip)
        {
            music.Fade(gameAudioClip, musicVolume, true);
        } else
        {
            music.GetComponent<AudioSource>().volume = musicVolume;
        }
        
        guiController.SetStars(stars.GetValue());
        guiController.GetGameMenuScript().pauseBtn.gameObject.SetActive(true);
        guiController.GetGameMenuScript().upCaption.SetActive(true);

        // The label shows the multiplier, which is the challenge level plus one. The font sizes
        // below shrink with its digit count: 85 for one digit, 80 for two, 60 for three or more.
        guiController.GetGameMenuScript().bestScore.text = string.Empty + (challengeController._lvl.GetValue() + 1);

        float xMulPosY = 0.0f;
        if (guiController.GetGameMenuScript().bestScore.text.Length <= 1)
        {
            guiController.GetGameMenuScript().xMulText.fontSize = 60;
            guiController.GetGameMenuScript().bestScore.fontSize = 85;
            xMulPosY = -9.7f;
        }else 
        if (guiController.GetGameMenuScript().bestScore.text.Length == 2)
        {
            guiController.GetGameMenuScript().xMulText.fontSize = 55;
            guiController.GetGameMenuScript().bestScore.fontSize = 80;
            xMulPosY = -9.2f;
        }else
        {
            guiController.GetGameMenuScript().xMulText.fontSize = 50;
            guiController.GetGameMenuScript().bestScore.fontSize = 60;
            xMulPosY = -4.3f;
       }

        float mulWidth = guiController.GetGameMenuScript().bestScore.preferredWidth;

        Vector3 anchoredPos = guiController.GetGameMenuScript().bestScore.GetComponent<RectTransform>().anchoredPosition;
        // Both labels are placed around half the multiplier's width. With mulWidth 100 and an
        // xMulText width of 40, the multiplier sits at -50 + 20 + 3 - 415 = -442, and the prefix
        // below sits at -50 - 3 - 415 = -468.
        anchoredPos.x = -mulWidth / 2.0f + guiController.GetGameMenuScript().xMulText.preferredWidth / 2.0f + 3 - 415;
        guiController.GetGameMenuScript().bestScore.GetComponent<RectTransform>().anchoredPosition = anchoredPos;

        anchoredPos = guiController.GetGameMenuScript().xMulText.GetComponent<RectTransform>().anchoredPosition;

        anchoredPos.x = -mulWidth / 2.0f - 3 - 415;

        anchoredPos.y = xMulPosY;
        guiController.GetGameMenuScript().xMulText.GetComponent<RectTransform>().anchoredPosition = anchoredPos;

        Singleton<CommercialController>.Instance.EndUpAllCommercial();
    }

    public void PrevLvl()
    {
        Debug.Log("PrevLvl");
        gameState = GameState.GAME_MENU;
        // ClearScore folds the round's stars into totalStars before the level is switched.
        ClearScore();

        // Wraps around. With three levels, the previous level from 0 is 2.
        int newLvlIndex = currLvlInfo.index > 0 ? currLvlInfo.index - 1 : lvls.Length - 1;

        // The old script is kept because Set repoints currLvlInfo to a new instance. The old one
        // then slides out to the right while the new one slides in from the left. NextLvl mirrors
        // this.
        LvlScript oldScript = currLvlInfo.script;
        currLvlInfo.Set(newLvlIndex, this);

        oldScript.MoveOut(new Vector3(GetMoveInOutDst(), 0.0f, 0.0f), false);

        currLvlInfo.script.MoveIn(new Vector3(-GetMoveInOutDst(), 0.0f, 0.0f), false);
        myCamera.transform.localPosition = cameraStart;
        tapController.Restart();
        PhysicController.isPause = false;
        GameMenu.isDeadFadeEnd = false;
    }

    public void NextLvl()
    {
        Debug.Log("NextLvl");
        gameState = GameState.GAME_MENU;
        ClearScore();

        // Wraps around. With three levels, the next level from 2 is 0.
        int newLvlIndex = currLvlInfo.index < lvls.Length - 1 ? currLvlInfo.index + 1 : 0;

        LvlScript oldScript = currLvlInfo.script;
        currLvlInfo.Set(newLvlIndex, this);

        oldScript.MoveOut(new Vector3(-GetMoveInOutDst(), 0.0f, 0.0f), false);
        
        currLvlInfo.script.MoveIn(new Vector3(GetMoveInOutDst(), 0.0f, 0.0f), false);
        myCamera.transform.localPosition = cameraStart;
        tapController.Restart();
        PhysicController.isPause = false;
        GameMenu.isDeadFadeEnd = false;
    }
    
    /// <summary>
    /// Rebuilds the same level in place with zero offsets. Clearing isFromOnMenureturn first makes
    /// PlayLvl skip its menu-start reset, because the score and challenge are cleared here
    /// directly.
    /// </summary>
    public void RestartLvl()
    {
        Debug.Log("RestartLvl");

        LvlScript oldScript = currLvlInfo.script;
        isFromOnMenureturn = false;
        currLvlInfo.Set(currLvlInfo.index, this);

        oldScript.MoveOut(new Vector3(0, 0, 0), true);
        currLvlInfo.script.MoveIn(new Vector3(0, 0, 0), true);
        myCamera.transform.localPosition = cameraStart;
        tapController.Restart();
        ClearScore();
        challengeController.ClearChallange();

        PlayLvl();
    }

    private bool isFromOnMenureturn = true;
    /// <summary>
    /// Only fills and clears the shared attribute buffer. A null subTask is recorded as "None".
    /// </summary>
    public void SkipChallengePress()
    {
        analitic_attributes.Clear();
        analitic_attributes.Add("totalStars", totalStars.ToString());
        analitic_attributes.Add("Level", ((challengeController._lvl.GetValue()) + 1).ToString());
        analitic_attributes.Add("mainTask", challengeController.challenge.mainTask.name);
        analitic_attributes.Add("subTask", challengeController.challenge.subTask == null ? "None" : challengeController.challenge.subTask.name);
        analitic_attributes.Add("Area", challengeController.challenge.isPerArena+"");
        analitic_attributes.Add("isGlobal", challengeController.challenge.isGlobal ? "true" : "false");

        analitic_attributes.Clear();
    }

    private void SendGAStatistic(bool isCoalDie)
    {
        DateTime timeNow = DateTime.Now;
        // prevTime moves forward only after a full 72-hour period has passed, but it is saved on
        // every call.
        TimeSpan elapsedTime = timeNow - prevTime;
        if (elapsedTime >= pushNotifyPeriod)
        {
            prevTime = timeNow;
            Debug.Log("PUSH NOTIFICATION");
        }
        string time = string.Empty + prevTime.ToFileTime();
        SPlayerPrefs.SetString("DayTime", time);

        int lvlHPenalty = 0;

        bool isBossDie = false;
        // Each boss-type object found among the stars adds 6 to the coal count used for
        // FFFFUUU_FACTOR_Y. LOSE is written through the indexer there, so repeated bosses do not
        // throw.
        if (isCoalDie)
        {
            foreach (ObjPhysics oPhys in currLvlInfo.script.physicController.stars)
            {
                if (oPhys.type == ObjPhysics.OType.OBJ_COAL_KIND_BOW)
                {
                    lvlHPenalty += 6;
                    analitic_attributes["LOSE"] = "BOSS";
                    isBossDie = true;
                }
            }

            if (!isBossDie)
            {
                analitic_attributes.Add("LOSE", "COAL");
            }
        }
        else
        {
            analitic_attributes.Add("LOSE", "CORN");
        }

        analitic_attributes.Add("LVL_TIME", ((int)currLvlInfo.startLvlTime).ToString());
        analitic_attributes.Add("SKIN_NAME", currLvlInfo.script.skinName);
        // The X factor is the maximum height as a percentage of fieldSize.y. The Y factor uses
        // integer division: 4 coals plus one boss (6) over 9 corns + 1 gives 100 × 10 / 10 = 100.
        analitic_attributes.Add("FFFFUUU_FACTOR_X", ((int)(100 * currLvlInfo.script.GetMaxHeight()/ObjPhysics.fieldSize.y)).ToString());
        analitic_attributes.Add("FFFFUUU_FACTOR_Y", (100 * (currLvlInfo.script.physicController.coals.Count + lvlHPenalty) / (currLvlInfo.script.physicController.corns.Count + 1)).ToString());
        analitic_attributes.Add("SCORE", score.ToString());
        analitic_attributes.Add("MULTIPLIER", (challengeController._lvl.GetValue() + 1).ToString());

        ++round;
        analitic_attributes.Add("ROUND", round.ToString());
        
        ++playerTotalRound;

        if (currLvlInfo.script.difficultyManager.GetCurrentWave() != null)
        {
            analitic_attributes.Add("DIFFICULTY", DifficultyManager.waveDifficulty + "");
            // WAVE_TYPE is -1 when the global waveDifficulty no longer matches the current wave's
            // ID.x. Otherwise it is the wave's ID.y.
            if (DifficultyManager.waveDifficulty != (int)(currLvlInfo.script.difficultyManager.GetCurrentWave().GetWaveID().x))
            {
                analitic_attributes.Add("WAVE_TYPE", "-1");
            }
            else
            {
                analitic_attributes.Add("WAVE_TYPE", (int)(currLvlInfo.script.difficultyManager.GetCurrentWave().GetWaveID().y) +"");

            }
        }    

        // Lifetime totals grow here, before the round timer and taps are cleared for the next
        // round.
        totalScores += score.GetValue();
        totalPlayTime += (int)currLvlInfo.startLvlTime;

        analitic_attributes.Clear();

        currLvlInfo.startLvlTime = 0;
        tapController.Clear();
    }

    /// <summary>
    /// Handles a death caused by a coal. It enters GAME_DIE, reports statistics, pauses physics and
    /// starts the coal end animation with a camera shake.
    /// </summary>
    public void PlayDie()
    {
        currLvlInfo.script.isEnd = false;
        Debug.Log("PlayDie");
        gameState = GameState.GAME_DIE;
        SendGAStatistic(true);

        tapController.Restart();
        PhysicController.isPause = true;

        CoalDeadAnimation.EndPartsScale = 230.0f;
        CoalDeadAnimation.DirectionRadius = 500.0f;
        CoalDeadAnimation.SpeedGoToCenter = 0.06f;
        guiController.gameOverText = "DON'T TOUCH";
        guiController.GameMenu.SetActive(false);

        if (Singleton<CommercialController>.Instance.IsRewardVideoAwailable())
        {
            // resurectings is raised only when a reward video is available. The first such death
            // since PlayLvl reset the counter from the menu shows the revive menu, and a later one
            // disables the event system instead.
            if ((resurectings += 1) <= 1)
            {
                guiController.resurectMenu.gameObject.SetActive(true);
            }
            else
            {
                guiController.EventSystemSetActive(false);
            }
        }
        else
        {
            guiController.EventSystemSetActive(false);
        }
            

        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().AnimateEndGame(currLvlInfo.script.GetTappedCoal(), guiController, coalBlowSound, crackLoop, false, 0.0f, 50.0f);
        cameraAnim.enabled = true;
        cameraAnim.SetTrigger("isShake");

        // The interstitial starts loading on the same rounds that OnDie may show it.
        if (playerTotalRound >= minRoundsToShowCommercial && playerTotalRound % commercialPeriod == 0)
        {
            Singleton<CommercialController>.Instance.StartLoadInterstitial();
        }

        if (isCommercialSkip.GetValue() == 0)
        {
            Singleton<CommercialController>.Instance.ShowBanner();
        }

        // Above challenge level 15, the half-complete plane also runs at death.
        if (challengeController._lvl > 15)
        {
            ChallengeComplPlane sPlane = Instantiate(guiController.challengeComplPlane,
                guiController.challengeComplPlane.transform.position, Quaternion.identity) as ChallengeComplPlane;
            sPlane.gameObject.SetActive(true);
            sPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
            challengeController.RunHalfComplitedEventMultipleTimes(sPlane);
        }
    }

    /// <summary>
    /// Handles a death caused by an overfilling corn. It differs from PlayDie in the animation
    /// values, the dead corn passed as the focus and the vertical shake, and it does not set
    /// PhysicController.isPause.
    /// </summary>
    public void PlayCornDie(GameObject deadCorn)
    {
        currLvlInfo.script.isEnd = false;
        Debug.Log("PlayCornDie");
        gameState = GameState.GAME_DIE;
        SendGAStatistic(false);

        tapController.Restart();

        CoalDeadAnimation.EndPartsScale = 60.0f;
        CoalDeadAnimation.DirectionRadius = 660.0f;
        CoalDeadAnimation.SpeedGoToCenter = 0.045f;
        guiController.gameOverText = "OVERFILLED";
        guiController.GameMenu.SetActive(false);
        if (Singleton<CommercialController>.Instance.IsRewardVideoAwailable())
        {
            if ((resurectings += 1) <= 1)
            {
                guiController.resurectMenu.gameObject.SetActive(true);
            }
            else
            {
                guiController.EventSystemSetActive(false);
            }
        }
        else
        {
            guiController.EventSystemSetActive(false);
        }
        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().AnimateEndGame(deadCorn, guiController, cornEndBlowSound, crackLoop, true, 0.2f, 50.0f);
        cameraAnim.enabled = true;
        cameraAnim.SetTrigger("isShakeUpDown");

        if (playerTotalRound >= minRoundsToShowCommercial && playerTotalRound % commercialPeriod == 0)
        {
            Singleton<CommercialController>.Instance.StartLoadInterstitial();
        }

        if (isCommercialSkip.GetValue() == 0)
        {
            Singleton<CommercialController>.Instance.ShowBanner();
        }

        if (challengeController._lvl > 15)
        {
            ChallengeComplPlane sPlane = Instantiate(guiController.challengeComplPlane,
                guiController.challengeComplPlane.transform.position, Quaternion.identity) as ChallengeComplPlane;
            sPlane.gameObject.SetActive(true);
            sPlane.gameObject.transform.SetParent(guiController.GetGameMenuScript().upCaption.transform);
            challengeController.RunHalfComplitedEventMultipleTimes(sPlane);
        }
    }

    /// <summary>
    /// Finishes a round. SerializeScore must run before ClearScore, because it multiplies the score
    /// and stores lastScore before the score is zeroed.
    /// </summary>
    public void OnDie()
    {
        guiController.resurectMenu.HideMenu();
        currLvlInfo.script.isEnd = true;
        SerializeScore();
        ClearScore();

        toShareTextID = -1;

        addStarsForChallenge = (IntEnc)challengeController.GetAdditionalStarForChallenge();
        // Challenge stars are added only when the challenge is complete and the bonus is positive.
        // Otherwise the bonus is reset to 0.
        if (addStarsForChallenge > 0 && challengeController.IsComplited())
        {
            totalStars += addStarsForChallenge;
        }
        else
        {
            addStarsForChallenge = (IntEnc)0;
        }

        lvlMultiplier = challengeController._lvl.GetValue();

        SaveLvlsUnLock();
        SPlayerPrefs.SetInt("lvlIndex", currLvlInfo.index);

        SPlayerPrefs.SetInt("challengeID", challengeController._lvl.GetValue());

        PlayerPrefs.SetInt("totalTaps", totalTaps);
        PlayerPrefs.SetInt("totalFullTaps", totalFullTaps);
        PlayerPrefs.SetInt("totalScores", totalScores);
        PlayerPrefs.SetInt("totalPlayTime", totalPlayTime);
        PlayerPrefs.SetInt("playerAge", playerAge);

        SPlayerPrefs.SetInt("totalStars", totalStars.GetValue());
        SPlayerPrefs.SetInt("bestScore", bestScore.GetValue());
        PlayerPrefs.SetInt("playerTotalRound", playerTotalRound);

        challengeController.SaveChallenge();
        PlayerPrefs.Save();

        guiController.GetGameMenuScript().pauseBtn.gameObject.SetActive(false);
        guiController.GetGameMenuScript().upCaption.SetActive(false);

        currLvlInfo.script.ShowLoseBack();
        musicVolume = 0.2625f;
        music.Fade(endAudioClip, musicVolume, true);


        // The notification request is made only while playerTotalRound is between 3 and 5.
        if (playerTotalRound >= 3 && playerTotalRound <= 5)
        {
            Singleton<Notification>.Instance.RequestForLocalNotify();
        }
        
        if (!canShowRate)
        {
            canShowRate = playerTotalRound % minRoundsToShowRate == 0;
        }
     

        // The counter is raised only when the challenge is not complete. While it stays below the
        // period, the first rate prompt comes first, then the second, then a share prompt, then an
        // interstitial. At challenge level 2 the factor is 3, so with shareThreshold 300,
        // newScoreDiff must exceed 900.
        if (!challengeController.IsComplited() && ++roundToShowSkipAtLose < periodToShowSkipAtLose)
        {
            if (!IsGameRated && (minRoundsToShowRate == 0 || canShowRate)
                && guiController.GetLoseMenuScript().newScoreDiff > shareThreshold * (challengeController._lvl.GetValue() + 1) && bestScore > rateIfMoreThan * (challengeController._lvl.GetValue() + 1))
            {
                // Invoke calls the method by its name string, so renaming ShowRateTheGame or
                // ShowShareScore stops these delayed prompts without a compile error.
                Invoke("ShowRateTheGame", 2.5f);
                Debug.Log("ShowRateTheGame FIRST");
            }
            else if (!IsGameRated2 && (minRoundsToShowRate == 0 || canShowRate)
                && playerTotalRound - firstRateRound >= minRoundsToShowRate // need to rate one more time after 20 rate round
                && guiController.GetLoseMenuScript().newScoreDiff > shareThreshold * (challengeController._lvl.GetValue() + 1) && bestScore > rateIfMoreThan * (challengeController._lvl.GetValue() + 1))
            {
                Invoke("ShowRateTheGame", 2.5f);
                Debug.Log("ShowRateTheGame SECOND");
            }
            // share here... if newScoreDiff big enough
            else if (bestScore > shareIfMoreThan * (challengeController._lvl.GetValue() + 1) && guiController.GetLoseMenuScript().newScoreDiff > shareThreshold * (challengeController._lvl.GetValue() + 1))
            {
                Invoke("ShowShareScore", 2.5f);
                Debug.Log("ShowShareScore");
            }
            // its no time to share, just try to spawn commersial
            else if (playerTotalRound >= minRoundsToShowCommercial && playerTotalRound % commercialPeriod == 0)
            {
                if (isCommercialSkip.GetValue() == 0)
                {
                    Singleton<CommercialController>.Instance.ShowUpInterstitial();
                }
                Debug.Log("ShowUpInterstitial");
            }
        }
        else if (playerTotalRound >= minRoundsToShowCommercial && playerTotalRound % commercialPeriod == 0)
        {
            if (isCommercialSkip.GetValue() == 0)
            {
                Singleton<CommercialController>.Instance.ShowUpInterstitial();
            }
            Debug.Log("ShowUpInterstitial");
        }
    }

    void ShowShareScore()
    {
        // ID 0 uses a random exclamation from TapInterface. Any other ID uses that entry of
        // toShareCheckText. The cooling animation stays frozen until the share callback clears the
        // flag.
        toShareTextID = UnityEngine.Random.Range(0, guiController.toShareCheckText.Length);
        string rnd1st = string.Empty;
        if (toShareTextID == 0)
        {
            rnd1st = TapInterface.RndAwesomes[UnityEngine.Random.Range(0, TapInterface.RndAwesomes.Length)] + "!";
        }
        else
        {
            rnd1st = guiController.toShareCheckText[toShareTextID];
        }
        guiController.ShareScoreWindow.WaitConfirm(TryToShareScore, string.Empty + (int)guiController.lastScore, rnd1st);
        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;
    }
    void ShowRateTheGame()
    {
        guiController.PopUpRateWindow.WaitConfirm(TryToRateTheGame, guiController.toRateCheckText);
        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().isCoolingFrozen = true;
    }

    
    public void TryToShareScore(bool isRateCheck)
    {
        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().isCoolingFrozen = false;
    }

    /// <summary>
    /// Any answer unfreezes the animation and clears canShowRate. An accepted prompt marks the
    /// first rating, or the second if the first was already set, records firstRateRound and opens
    /// the store page through an Android VIEW intent. AndroidJavaClass works only in an Android
    /// player.
    /// </summary>
    public void TryToRateTheGame(bool isRateCheck)
    {
        currLvlInfo.lvl.GetComponent<CoalDeadAnimation>().isCoolingFrozen = false;
        canShowRate = false;
        if (isRateCheck)
        {
            if (IsGameRated)
            {
                IsGameRated2 = true;
            }
            IsGameRated = true;
            firstRateRound = playerTotalRound;
            analitic_attributes.Add("totalStars", totalStars.ToString());
            analitic_attributes.Add("playerTotalRound", playerTotalRound.ToString());

            analitic_attributes.Clear();

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.example.popcornblast3");
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            intentObject.Call<AndroidJavaObject>("setData", uriObject);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
    }

    public void ShakeCameraExplosion()
    {
        cameraAnim.enabled = true;
        cameraAnim.SetTrigger("isShakeExplosion");
    }

    public void AddToDeadFade(GameObject cornToFade)
    {
        guiController.GetGameMenuScript().AddToDeadFade(cornToFade);
    }

    public void RemoveFromDeadFade(GameObject cornToFade)
    {
        guiController.GetGameMenuScript().RemoveFromDeadFade(cornToFade);
    }

    /// <summary>
    /// Runs after every Update, so the shifter's and camera's y are pinned to GameMenu.fixUp and
    /// the camera's z to cameraStart.z, whatever moved them this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (currLvlInfo == null || currLvlInfo.script.GetShifterTransform() == null)
        {
            return;
        }

        tmpBasePos = currLvlInfo.script.GetShifterTransform().position;
        tmpBasePos.y = GameMenu.fixUp;
        currLvlInfo.script.GetShifterTransform().position = tmpBasePos;

        cameraShiftedPos = myCamera.transform.localPosition;
        cameraShiftedPos.y = GameMenu.fixUp;
        cameraShiftedPos.z = cameraStart.z;
        myCamera.transform.localPosition = cameraShiftedPos;
    }

    /// <summary>
    /// Any mixer level of -1 dB or more counts as on and is switched to -80 dB, saving -1. Anything
    /// lower is switched to 0 dB, saving 1. Start treats only -1 as off. SwapMusicVolume does the
    /// same for music.
    /// </summary>
    public void SwapSoundsVolume()
    {
        guiController.ClickSource0.Play();
        float dataValue = 0;
        soundGroup.audioMixer.GetFloat("soundGroup", out dataValue);
        if (dataValue >= -1)
        {
            soundGroup.audioMixer.SetFloat("soundGroup", -80);
            guiController.GetMainMenuScript().soundBtn.image.sprite = guiController.GetMainMenuScript().soundOff;
            PlayerPrefs.SetInt("Sound", -1);
        }
        else
        {
            soundGroup.audioMixer.SetFloat("soundGroup", 0);
            guiController.GetMainMenuScript().soundBtn.image.sprite = guiController.GetMainMenuScript().soundOn;
            PlayerPrefs.SetInt("Sound", 1);
        }
    }

    public void SwapMusicVolume()
    {
        float dataValue = 0;
        musicGroup.audioMixer.GetFloat("musicGroup", out dataValue);
        if (dataValue >= -1)
        {
            musicGroup.audioMixer.SetFloat("musicGroup", -80);
            guiController.GetMainMenuScript().musicBtn.image.sprite = guiController.GetMainMenuScript().musicOff;
            PlayerPrefs.SetInt("Music", -1);
        }
        else
        {
            musicGroup.audioMixer.SetFloat("musicGroup", 0);
            guiController.GetMainMenuScript().musicBtn.image.sprite = guiController.GetMainMenuScript().musicOn;
            PlayerPrefs.SetInt("Music", 1);
        }
        guiController.ClickSource0.Play();
    }

    /// <summary>
    /// Applies the multiplier to the stored score: the challenge level plus 2 when complete, plus 1
    /// otherwise. At level 2, a score of 150 becomes 600 when complete and 450 when not.
    /// </summary>
    public void SerializeScore()
    {
        score *= challengeController.IsComplited() ? challengeController._lvl + (IntEnc)2 : challengeController._lvl + (IntEnc)1;
        SetBestScore(score.GetValue());
        guiController.lastScore = score.GetValue();
        guiController.lastStars = stars.GetValue();
        
    }

    public AudioSource GetCornCombotAudio(int id)
    {
        // The index is clamped into the array. With 5 sounds, id 9 gives index 4 and a negative id
        // gives 0.
        id = Mathf.Clamp(id, 0, comboSounds.Length - 1);
        return comboSounds[id];
    }

    public AudioSource GetBombBlowAudio()
    {
        // The int overload of Random.Range excludes the upper bound, so every element can be
        // picked.
        return bombBlowSound[UnityEngine.Random.Range(0, bombBlowSound.Length)];
    }

    public AudioSource GetBombBlowAudio(int id)
    {
        id = Mathf.Clamp(id, 0, bombBlowSound.Length - 1);
        return bombBlowSound[id];
    }

    public AudioSource GetShockBlowAudio()
    {
        return shockBlowSound;
    }

    public AudioSource GetStarBlowAudio()
    {
        return starBlowSound[UnityEngine.Random.Range(0, starBlowSound.Length)];
    }

    public void DeSerializeScore()
    {
    }

    public TapController GetTapController()
    {
        return tapController;
    }

    public GUIController GetGUIController()
    {
        return guiController;
    }

    public void ClearScore()
    {
        // The stars gathered this round are folded into totalStars before being zeroed, so they
        // are never lost. Calling this again right away adds nothing, because stars is already 0.
        // A revive puts the round's stars back (ResurectMenu.IsRestarted), so they are not folded.
        if (!ResurectMenu.IsResurected)
            totalStars += stars;
        score = (IntEnc)0;
        stars = (IntEnc)0;
        guiController.SetScore(score.GetValue());
        guiController.SetStars(stars.GetValue());
        guiController.SetTotalStars(totalStars.GetValue());
    }

    public void AddScore(int vscore)
    {
        // The stored score stays raw and only the label is multiplied. A score of 120 at challenge
        // level 2 shows as 360.
        score += (IntEnc)vscore;
        guiController.SetScore(score.GetValue() * (challengeController == null ? 1 : challengeController._lvl.GetValue() + 1));
    }

    public void SetBestScore(int vbestScore)
    {
        // Only raises the best score, but always refreshes the label.
        if(bestScore < vbestScore)
        {
            bestScore = (IntEnc)vbestScore;
        }
        guiController.SetBestScore(bestScore.GetValue());
    }

    public void AddStars(int vstars)
    {
        stars += (IntEnc)vstars;
        guiController.SetStars(stars.GetValue());
    }

    /// <summary>
    /// Holds one instantiated level: its GameObject, LvlScript, prefab index and the round time
    /// that accumulates in Update and is reset in SendGAStatistic.
    /// </summary>
    public class LvlInfo
    {
        public GameObject lvl;
        public LvlScript script;

        public int index = -1;

        public float startLvlTime = 0;

        public LvlInfo(int index, GameController gameController)
        {
            Set(index, gameController);
        }

        /// <summary>
        /// Instantiates a fresh copy of the prefab at the origin and wires it to the controller.
        /// The previous instance is not destroyed here, so callers keep its script and move it out.
        /// waveDifficulty is reset first, and a saved cached price overrides the prefab price.
        /// </summary>
        public void Set(int index, GameController gameController)
        {
            GameObject prefab = lvls[index];

            DifficultyManager.waveDifficulty = 0;
            lvl = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            this.index = index;
            script = lvl.GetComponent<LvlScript>();
            script.gameController = gameController;
            script.RunInvoke();

            if (lvlPrices != null)
            {
                if (lvlPrices[index] >= 0)
                {
                    script.priceToUnlock = lvlPrices[index];
                }
            }

            Debug.Log("Run level with ID: " + index);
        }
    }

    

    // debug
    private void OnDrawGizmosSelected()
    {
        // Drawn only in the editor while the object is selected.
        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(-1000, gameOverHeight - ObjPhysics.fieldSize.y, 0), new Vector3(1000, gameOverHeight - ObjPhysics.fieldSize.y, 0));
    }

    public ChallengeController GetChallengeController()
    {
        return challengeController;
    }

    /// <summary>
    /// Returns 0 when no level exists, so array lookups by this ID fall back to level 0.
    /// </summary>
    public int GetCurrLvlID() { return currLvlInfo != null ? currLvlInfo.index : 0; }
    public int GetMaxLvlID() { return lvl_prefabs.Length - 1; }
    public LvlScript GetCurrLvlScript() { return currLvlInfo != null ? currLvlInfo.script : null; }

    /// <summary>
    /// Pauses by resetting taps, freezing physics and sliding the music pitch down to pitchOnPause.
    /// </summary>
    public void PlayPause()
    {
        Debug.Log("PlayMenu");
        gameState = GameState.GAME_PAUSE;
        tapController.Reset();
        PhysicController.isPause = true;

        music.PitchOut(pitchOnPause);
    }

    /// <summary>
    /// Setting isFromOnMenureturn makes the next PlayLvl do its full reset. The round's stars are
    /// folded into totalStars here directly, without the revive check in ClearScore. The challenge
    /// window reopens only if it was being shown and the challenge is not complete.
    /// </summary>
    public void PlayReturnToMenu()
    {
        Debug.Log("PlayReturnToMenu");

        guiController.GetMainMenuScript().KindleCheck();

        gameState = GameState.GAME_MENU;
        isFromOnMenureturn = true;
        tapController.Reset();
        PhysicController.isPause = true;
        if (currLvlInfo != null && currLvlInfo.script != null && currLvlInfo.script.physicController != null)
        {
            currLvlInfo.script.physicController.ClearAllData();
        }

        guiController.EventSystemSetActive(true);

        totalStars += stars;
        stars = (IntEnc)0;
        guiController.SetTotalStars(totalStars.GetValue());

        music.PitchIn(1);
        musicVolume = 0.21f;
        music.Fade(menuAudioClip, musicVolume, true);

        Singleton<CommercialController>.Instance.EndUpAllCommercial();
        
        if (guiController.isChallengeMenuShow && !challengeController.IsComplited())
        {
            guiController.ShowChallenge(false);
            guiController.SetChallengeChanger(true);
        }
    }


    

    public FadingAudioSource GetMusic()
    {
        return music;
    }

    /// <summary>
    /// Scratch vectors for LateUpdate, kept as fields to avoid building new ones every frame.
    /// </summary>
    private Vector3 cameraShiftedPos;
    private Vector3 tmpBasePos;

    /// <summary>
    /// Swipe state for the menu drag in Update. The Vector2 initialisers convert to Vector3 with z
    /// 0.
    /// </summary>
    private Vector3 firstSwipePos = new Vector2();
    private Vector3 currentSwipePos = new Vector2();
    private bool isSwipeDown;
}
