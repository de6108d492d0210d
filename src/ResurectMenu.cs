/*
 * Runs the resurrect menu that lets a player continue a lost run after a rewarded video. While the
 * menu is shown, LateUpdate eases the global time scale toward a target. The menu opens in slow
 * motion, freezes once the video starts, and eases back to normal speed when the video callback
 * hides the menu. Resurect starts the video and immediately rebuilds the level through
 * IsRestarted. IsRestarted snapshots score, stars, difficulty, wave and challenge progress, runs
 * the normal restart, then writes the saved state back. The static IsResurected flag is true only
 * during that restart call.
 */
using UnityEngine;

using UnityEngine.UI;
using Cloner_Device;
public class ResurectMenu : MonoBehaviour {

    public GameController gameController;

    public ResurectMenu()
    {
        
    }

    /// <summary>
    /// Raised only for the duration of OnRestart, so code running inside that restart can tell a
    /// resurrection from a fresh start.
    /// </summary>
    private static bool isResurected = false;
    
    public static bool IsResurected
    {
        get
        {
            return isResurected;
        }
    }
    Animator _animator;

    /// <summary>
    /// Set once the menu starts leaving, so a second Resurect press during the hide cannot start
    /// another video.
    /// </summary>
    private bool isHide = false;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }
    
    public void Resurect()
    {
        // Nothing happens once the level has ended, the menu is already hiding, or no rewarded
        // video is ready.
        if (!gameController.GetCurrLvlScript().isEnd && !isHide && CommercialController.Instance.IsRewardVideoAwailable())
        {
            bool answer = CommercialController.Instance.ShowRewardVideo(Dummy);
            
            if (answer)
            {
                isHide = true;
                // Setting both the target and the live value freezes play at once; LateUpdate then
                // holds it at zero until Dummy runs.
                timeScale = 0;
                Time.timeScale = 0;
                IsRestarted(true);
            }
        }
    }

    public void HideMenu()
    {
        isHide = true;

        if (_animator != null)
        {
            _animator.SetTrigger("Hide");
        }

        timeScale = 1;
        
    }

    /// <summary>
    /// Counts how many times the menu has been opened; only incremented here, never reset.
    /// </summary>
    public static int resurectPerGame = 0;
    float timeScale = 0.51f;

    void LateUpdate()
    {
        // Moves 10% of the remaining gap each frame; starting from 1 toward 0.51 this gives 0.951,
        // then about 0.907, so the slow-down is gradual.
        Time.timeScale = Mathf.Lerp(Time.timeScale, timeScale, .1f);
    }
    

    void EndAnim()
    {
        gameObject.SetActive(false);
    }
	void OnEnable()
	{

        resurectPerGame++;

		isHide = false;
        
        // Each opening starts a slow-motion approach to roughly half speed.
        timeScale = 0.51f;

		gameController.GetGUIController().EventSystemSetActive(true);

        _animator.SetTrigger("Show");

        // Clears any Hide trigger left from a previous closing so it cannot fire right after Show.
        _animator.ResetTrigger("Hide");
	}

    void OnDisable()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Passed as the rewarded-video callback; its argument is ignored, and it restores normal speed
    /// and hides the menu.
    /// </summary>
    public void Dummy(bool isAmIDummy)
    {
        Time.timeScale = 1;

        HideMenu();
    }

    public void IsRestarted(bool isOk)
    {
        if (isOk)
        {
            // Snapshot every value the restart would reset, so it can be restored afterwards.
            IntEnc _score = gameController.score;
            IntEnc _stars = gameController.stars;

            int _difficult = gameController.GetCurrLvlScript().difficultyManager.difficulty;
            int _waveDifficult = DifficultyManager.waveDifficulty;

            int _waveBoss = gameController.GetCurrLvlScript().difficultyManager.waveBoss;

            int _waveBossShowUp = gameController.GetCurrLvlScript().difficultyManager.waveBossShowUp;
            float _waveBossShowUpPeriod = gameController.GetCurrLvlScript().difficultyManager.waveBossShowUpPeriod;
            float _waveBossShowUpPeriodGrow = gameController.GetCurrLvlScript().difficultyManager.waveBossShowUpPeriodGrow;

            int _wavesCount = gameController.GetCurrLvlScript().difficultyManager.wavesCount;

            int challengeCount = 0;

            bool isGlobalChallenge = gameController.GetChallengeController().challenge.isGlobal;

            // A global challenge keeps its counter elsewhere, so only a local task counter is
            // saved and restored.
            if(!isGlobalChallenge)
                challengeCount  = gameController.GetChallengeController().challenge.mainTask.counter;



            isResurected = true;

            gameController.GetGUIController().OnRestart();

            isResurected = false;

            gameController.GetCurrLvlScript().difficultyManager.difficulty = _difficult;
            // The wave is rebuilt from the saved static wave difficulty and restarted before the
            // boss fields are restored.
            gameController.GetCurrLvlScript().difficultyManager.wave = DifficultyList.GetWave(_waveDifficult);
            gameController.GetCurrLvlScript().difficultyManager.wave.StartWave(gameController.GetCurrLvlScript().difficultyManager);

            gameController.GetCurrLvlScript().difficultyManager.waveBoss = _waveBoss;

            gameController.GetCurrLvlScript().difficultyManager.waveBossShowUp = _waveBossShowUp;
            gameController.GetCurrLvlScript().difficultyManager.waveBossShowUpPeriod = _waveBossShowUpPeriod;
            gameController.GetCurrLvlScript().difficultyManager.waveBossShowUpPeriodGrow = _waveBossShowUpPeriodGrow;

            gameController.GetCurrLvlScript().difficultyManager.wavesCount = _wavesCount;

            // The static wave difficulty is cleared after use so a later ordinary restart does not
            // reuse it.
            DifficultyManager.waveDifficulty = 0;

            // Score and stars are applied back through AddScore and AddStars rather than assigned
            // directly.
            gameController.AddScore(_score.GetValue());
            gameController.AddStars(_stars.GetValue());

            if (!isGlobalChallenge)
                gameController.GetChallengeController().challenge.mainTask.counter = challengeCount;

        }
    }
}
