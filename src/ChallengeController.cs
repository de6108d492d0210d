/*
 * Runs a level-based challenge made of a main task, an optional sub task that limits how progress
 * counts, an optional arena binding and a target limit, and keeps it in SPlayerPrefs across
 * sessions. The constructor either builds a challenge for the given level or restores the saved
 * one, then saves. NextLvlChallenge, PrevLvlChallenge and ReMakeLvlChallenge each reset progress
 * state, generate a new challenge and save it. During play, CheckChallenge turns the change in the
 * shared TaskCheckers.dataPerRound since the prevDataPerRound snapshot into main task progress and
 * flags completion, the halfway mark or failure. The IsShow and Run event methods let the
 * interface play each animation once, and ClearChallange ends a round, keeping progress for global
 * challenges and restarting it otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeController
{
	/// <summary>
	/// These default costs and the reward are overwritten by PrepareToNextChallenge, which both
	/// constructor paths run.
	/// </summary>
	public int skipLvlCost = 10;
	public int rerolLvlCost = 10;
	public int nextLvlReward = 10;
	public int secondTaskTreshold = 40;
	public int thirdTaskTreshold = 90;
	public Challenge challenge;
	public ChallengeComplPlane currChallengeComplPlane;
	public ChallengeFailedPlane currChallengeFailedPlane;
	/// <summary>
	/// Current level. GenerateChallenge overwrites it and raises negative values to zero, so
	/// ReMakeLvlChallenge saves and restores it when it builds another level.
	/// </summary>
	public IntEnc _lvl;
	/// <summary>
	/// Main task of the challenge before the current one; GenerateChallenge uses it as the task
	/// before last, so neither of the two recent tasks comes up again.
	/// </summary>
	private TaskList.MainTask _prevTask;
	/// <summary>
	/// Sub task of the challenge that was replaced; GenSubTask will not pick it again.
	/// </summary>
	private TaskList.MainTask _prevSubTask;
	/// <summary>
	/// Whether the last first-challenge generation tried to add a sub task; when true and the level
	/// is 15 or more, GenSubTask tries again only on a roll above 50.
	/// </summary>
	private bool isPrevSubTask;
	/// <summary>
	/// Seconds of this round, summed from Time.deltaTime on each CheckChallenge call; the time task
	/// counter is this plus totalTime.
	/// </summary>
	private float time;
	/// <summary>
	/// These three flags record that the completed, halfway and failed animations already ran, so
	/// the IsShow methods report each one once until a reset clears them.
	/// </summary>
	private bool isRunComplited;
	public bool isRunHalfComplited;
	private bool isRunFailed;
	/// <summary>
	/// Set once the counter reaches the middle between prevCount and the limit; only the reset
	/// methods clear it.
	/// </summary>
	public bool isHalf;
	/// <summary>
	/// Counter value at which the current round's progress started, used for the halfway mark; it
	/// is 0 unless the counter was already at least half the limit.
	/// </summary>
	public int prevCount { get; private set; }
	private GameController gameController;
	/// <summary>
	/// Set when a restricting sub task is broken, and stays set until a reset.
	/// </summary>
	public bool isFailed { get; private set; }
	/// <summary>
	/// Progress carried from earlier rounds of a global score or time challenge, added on top of
	/// this round's own value.
	/// </summary>
	private int totalScore;
	private int totalTime;
	/// <summary>
	/// Arena index tied to the level, computed as level / skinForLvlPeriod; level 44 gives 2.
	/// </summary>
	private int minSkinLvl;
	/// <summary>
	/// Reused buffer holding the change in round data since the last snapshot.
	/// </summary>
	private TaskCheckers.CheckerData dataPerTap = new TaskCheckers.CheckerData();
	private int skinForLvlPeriod = 15;
	private int minLvlForPerRound = 12;
	/// <summary>
	/// Levels are shifted down by this amount before the difficulty curve is read, so level 54
	/// reads the curve at 0.5.
	/// </summary>
	private int tutorLvlShift = 4;

	public bool payForChallenge = true;
	/// <summary>
	/// Levels whose tutorial challenge was already given out, with the level as both key and value.
	/// A level found here gets a random challenge instead of its tutorial.
	/// </summary>
	private Dictionary<int, int> skipedTutorTask = new Dictionary<int, int>();

	/// <summary>
	/// Restores the saved challenge when the taskSaved key is 1, otherwise builds one for lvl. Both
	/// paths end in a save, so storage matches the challenge just set up.
	/// </summary>
	public ChallengeController(GameController gameController, int seed, int lvl)
	{
		isFailed = false;
		isRunFailed = false;
		prevCount = 0;
		// The task lists must be loaded before generation or the lookups by ID in LoadChallenge.
		TaskList.LoadTasks(gameController);
		this.gameController = gameController;
		_lvl = (IntEnc)lvl;
		if(SPlayerPrefs.GetInt("taskSaved") != 1)
		{
			PrepareToNextChallenge();
			GenerateChallenge(_lvl.GetValue(), ref challenge);
		}
		else
		{
			LoadChallenge();
		}
		SaveChallenge();
		// Sub task -1 runs with isFullTap off and every other sub task turns it on; with no sub
		// task the flag is left as it was.
		if(challenge.subTask != null)
		{
			if(challenge.subTask.ID == -1)
			{
				TaskCheckers.dataPerRound.isFullTap = false;
			}
			else
			{
				TaskCheckers.dataPerRound.isFullTap = true;
			}
		}
		minSkinLvl = _lvl.GetValue() / skinForLvlPeriod;
	}

	/// <summary>
	/// Writes the whole challenge state under the keys LoadChallenge reads back. The skipped
	/// tutorial levels are stored as a count under skts and one value per index under skt0, skt1
	/// and so on.
	/// </summary>
	public void SaveChallenge()
	{
		SPlayerPrefs.SetInt("totalStars", gameController.totalStars.GetValue());
		SPlayerPrefs.SetInt("isComplited", IsComplited() ? 1 : 0);
		SPlayerPrefs.SetInt("taskSaved", 1);
		SPlayerPrefs.SetInt("challengeID", _lvl.GetValue());
		// challengeLVL can differ from challengeID after ReMakeLvlChallenge is called with an
		// explicit level.
		SPlayerPrefs.SetInt("challengeLVL", challenge.lvl);
		SPlayerPrefs.SetInt("mainTaskID", challenge.mainTask.ID);
		SPlayerPrefs.SetInt("mainTaskCounter", challenge.mainTask.counter);
		SPlayerPrefs.SetInt("mainTaskLimit", (int)challenge.mainTask.curr_limmit);
		SPlayerPrefs.SetInt("isSubTask", challenge.subTask != null ? 1 : 0);
		SPlayerPrefs.SetInt("isGlobal", challenge.isGlobal ? 1 : 0);
		SPlayerPrefs.SetInt("isArea", challenge.isPerArena);
		SPlayerPrefs.SetInt("totalScore", totalScore);
		SPlayerPrefs.SetInt("totalTime", totalTime);
		SPlayerPrefs.SetInt("isRunHalfComplited", isRunHalfComplited ? 1 : 0);
		if(challenge.subTask != null)
		{
			// SubTaskID is written only when there is a sub task, and LoadChallenge reads it only
			// when isSubTask is 1.
			SPlayerPrefs.SetInt("SubTaskID", challenge.subTask.ID);
		}
		SPlayerPrefs.SetInt("skts", skipedTutorTask.Count);
		int idx = 0;
		foreach(var pair in skipedTutorTask)
		{
			SPlayerPrefs.SetInt("skt" + idx, pair.Value);
			idx++;
		}
	}

	/// <summary>
	/// Linear search by ID that returns null when no task matches; LoadChallenge treats null as an
	/// unknown saved task.
	/// </summary>
	private TaskList.MainTask GetMainTaskByID(List<TaskList.MainTask> tasks, int mainTaskID)
	{
		for(int i = 0;i < tasks.Count;i++)
		{
			if(tasks[i].ID == mainTaskID)
			{
				return tasks[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Rebuilds the challenge from SPlayerPrefs. A challenge saved as completed is replaced by the
	/// next level's; otherwise the saved task, limit, counter and flags are put back, and a saved
	/// task ID that matches no list gives a fresh challenge at the current level.
	/// </summary>
	public void LoadChallenge()
	{
		// The skipped tutorial levels are read first: the next challenge below is generated and
		// saved with them.
		int skippedCount = SPlayerPrefs.GetInt("skts");
		// A negative saved count is treated as no entries.
		if(skippedCount < 0)
		{
			skippedCount = 0;
		}
		for(int i = 0;i < skippedCount;i++)
		{
			int key = SPlayerPrefs.GetInt("skt" + i);
			// Duplicate saved values are kept once.
			if(!skipedTutorTask.ContainsKey(key))
			{
				skipedTutorTask.Add(key, key);
			}
		}
		// Costs and progress are reset before anything is restored, so the values read below are
		// not overwritten.
		PrepareToNextChallenge();
		isRunFailed = false;
		if(SPlayerPrefs.GetInt("isComplited") == 1)
		{
			NextLvlChallenge();
		}
		else
		{
			challenge = new Challenge(gameController);
			challenge.mainTask = GetMainTaskByID(TaskList.mainTasks, SPlayerPrefs.GetInt("mainTaskID"));
			// The bombs-by-shock task (12) is not among the main tasks: it comes only with the
			// tutorial challenges.
			foreach(Challenge tutor in TaskList.tutorList.Values)
			{
				if(challenge.mainTask == null && tutor.mainTask.ID == SPlayerPrefs.GetInt("mainTaskID"))
				{
					challenge.mainTask = tutor.mainTask;
				}
			}
			if(challenge.mainTask == null)
			{
				// Regenerates at the current level, which also resets progress and saves.
				ReMakeLvlChallenge(-1);
			}
			else
			{
				challenge.lvl = SPlayerPrefs.GetInt("challengeLVL");
				challenge.mainTask.counter = SPlayerPrefs.GetInt("mainTaskCounter");
				challenge.mainTask.curr_limmit = SPlayerPrefs.GetInt("mainTaskLimit");
				challenge.isGlobal = SPlayerPrefs.GetInt("isGlobal") == 1;
				// Only global challenges carry progress between sessions; a per-round challenge
				// starts again at zero.
				if(!challenge.isGlobal)
				{
					challenge.mainTask.counter = 0;
				}
				challenge.isPerArena = SPlayerPrefs.GetInt("isArea");
				totalScore = SPlayerPrefs.GetInt("totalScore");
				totalTime = SPlayerPrefs.GetInt("totalTime");
				isRunHalfComplited = SPlayerPrefs.GetInt("isRunHalfComplited") == 1;
				// An ID missing from the sub task list leaves the sub task null.
				if(SPlayerPrefs.GetInt("isSubTask") == 1)
				{
					challenge.subTask = GetMainTaskByID(TaskList.subTasks, SPlayerPrefs.GetInt("SubTaskID"));
				}
			}
		}
		// With limit 100, a counter of 40 gives prevCount 0 and a counter of 60 gives 60, which
		// moves the halfway mark to 80.
		if(challenge.mainTask.counter < challenge.mainTask.curr_limmit / 2f)
		{
			prevCount = 0;
		}
		else
		{
			prevCount = challenge.mainTask.counter;
		}
		// The placeholders are filled in only after isPerArena is restored, since the skin names
		// depend on it.
		FixMainTaskMessage(challenge.mainTask, challenge.subTask);
	}

	public bool IsComplited()
	{
		return challenge.isComplited;
	}

	/// <summary>
	/// Moves one level up: costs come from the new level, a new challenge is built, progress is
	/// reset unless the player is being resurrected, roundToShowSkipAtLose is zeroed and the result
	/// is saved.
	/// </summary>
	public Challenge NextLvlChallenge()
	{
		_lvl++;
		PrepareToNextChallenge();
		GenerateChallenge(_lvl.GetValue(), ref challenge);
		RestartChallange();
		gameController.roundToShowSkipAtLose = 0;
		SaveChallenge();
		return challenge;
	}

	/// <summary>
	/// Same as NextLvlChallenge one level down; GenerateChallenge keeps level 0 as the floor.
	/// </summary>
	public Challenge PrevLvlChallenge()
	{
		_lvl--;
		PrepareToNextChallenge();
		GenerateChallenge(_lvl.GetValue(), ref challenge);
		RestartChallange();
		gameController.roundToShowSkipAtLose = 0;
		SaveChallenge();
		return challenge;
	}

	/// <summary>
	/// With -1 the current level is rolled again. Any other value builds that level's challenge but
	/// restores _lvl, so challenge.lvl then differs from it. Costs come from the current level
	/// because they are set before generation.
	/// </summary>
	public Challenge ReMakeLvlChallenge(int lvl = -1)
	{
		PrepareToNextChallenge();
		if(lvl == -1)
		{
			GenerateChallenge(_lvl.GetValue(), ref challenge);
		}
		else
		{
			int savedLvl = _lvl.GetValue();
			GenerateChallenge(lvl, ref challenge);
			_lvl = (IntEnc)savedLvl;
		}
		RestartChallange();
		SaveChallenge();
		return challenge;
	}

	/// <summary>
	/// Ends a round and destroys any open result panels. A per-round challenge is fully reset,
	/// while a global one keeps its counter and clears only the round data and animation flags.
	/// </summary>
	public void ClearChallange()
	{
		if(currChallengeComplPlane != null)
		{
			currChallengeComplPlane.DestroyAtEnd();
			currChallengeComplPlane = null;
		}
		if(currChallengeFailedPlane != null)
		{
			currChallengeFailedPlane.DestroyAtEnd();
			currChallengeFailedPlane = null;
		}
		if(!challenge.isGlobal)
		{
			RestartChallange();
		}
		else
		{
			if(challenge.mainTask.counter < challenge.mainTask.curr_limmit / 2f)
			{
				prevCount = 0;
			}
			else
			{
				prevCount = challenge.mainTask.counter;
			}
			isFailed = false;
			isRunFailed = false;
			// Time and score counters are recomputed on each call, so the reached value moves into
			// the carried total. A time counter of 30 becomes totalTime 30, and the next round
			// counts from there.
			if(challenge.mainTask.ID == 9) // time
			{
				totalTime = challenge.mainTask.counter;
			}
			else if(challenge.mainTask.ID == 13) // score
			{
				totalScore = challenge.mainTask.counter;
			}

			// Clearing and then copying makes the snapshot equal to the empty round, so the next
			// CheckChallenge sees no leftover difference.
			TaskCheckers.dataPerRound.Clear();
			TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
			time = 0f;
			isRunComplited = false;
			isRunHalfComplited = false;
			isHalf = false;
			if(challenge.subTask != null)
			{
				if(challenge.subTask.ID == -1)
				{
					TaskCheckers.dataPerRound.isFullTap = false;
				}
				else
				{
					TaskCheckers.dataPerRound.isFullTap = true;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while the player is being resurrected, so the run goes on with its progress.
	/// </summary>
	private void RestartChallange()
	{
		if(ResurectMenu.IsResurected == false)
		{
			prevCount = 0;
			TaskCheckers.dataPerRound.Clear();
			TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
			challenge.mainTask.counter = 0;
			time = 0f;
			totalTime = 0;
			totalScore = 0;
			isRunComplited = false;
			isRunHalfComplited = false;
			isRunFailed = false;
			isHalf = false;
			isFailed = false;
			if(challenge.subTask != null)
			{
				if(challenge.subTask.ID == -1)
				{
					TaskCheckers.dataPerRound.isFullTap = false;
				}
				else
				{
					TaskCheckers.dataPerRound.isFullTap = true;
				}
			}
		}
	}

	/// <summary>
	/// Gives a bonus for going past the limit, scaled by level and rounded up to a multiple of 5.
	/// At level 9 with limit 100, a counter of 150 gives overshoot 0.5, and 1.5 × 10 × 0.5 = 7.5 is
	/// cast to 7; the ratio is 1.5, so no extra applies, and 7 rounds up to 10. A counter of 200
	/// gives 15, plus 5, for 20.
	/// </summary>
	public int GetAdditionalStarForChallenge()
	{
		// A zero limit divides by 1 instead.
		float overshoot = (challenge.mainTask.counter - challenge.mainTask.curr_limmit) / ((challenge.mainTask.curr_limmit == 0) ? 1 : challenge.mainTask.curr_limmit);
		int ret = (int)((1.5f * (challenge.lvl + 1)) * overshoot);
		// Reaching the limit exactly or falling short gives nothing.
		if(ret <= 0)
		{
			return 0;
		}
		// Twice the target or more adds 5 before rounding.
		if(((challenge.mainTask.curr_limmit > 0) ? (challenge.mainTask.counter / challenge.mainTask.curr_limmit) : 0) >= 2)
		{
			ret += 5;
		}
		int remainder = ret % 5;
		if(remainder > 0)
		{
			ret = ret - remainder + 5;
		}
		return ret;
	}

	/// <summary>
	/// Turns the change since the prevDataPerRound snapshot into progress according to the sub
	/// task, then takes a new snapshot so the same events are not counted twice. It only ever sets
	/// completion and never clears it, and a broken restriction sets isFailed without counting.
	/// </summary>
	public void CheckChallenge()
	{
		// A challenge bound to an arena counts only there; values below 1 do not restrict.
		if(challenge.isPerArena >= 1 && gameController.GetCurrLvlID() != challenge.isPerArena)
		{
			return;
		}
		dataPerTap.taps = TaskCheckers.dataPerRound.taps - TaskCheckers.prevDataPerRound.taps;
		dataPerTap.fullTaps = TaskCheckers.dataPerRound.fullTaps - TaskCheckers.prevDataPerRound.fullTaps;
		dataPerTap.corns = TaskCheckers.dataPerRound.corns - TaskCheckers.prevDataPerRound.corns;
		dataPerTap.coals = TaskCheckers.dataPerRound.coals - TaskCheckers.prevDataPerRound.coals;
		dataPerTap.stars = TaskCheckers.dataPerRound.stars - TaskCheckers.prevDataPerRound.stars;
		dataPerTap.shock = TaskCheckers.dataPerRound.shock - TaskCheckers.prevDataPerRound.shock;
		dataPerTap.bombs = TaskCheckers.dataPerRound.bombs - TaskCheckers.prevDataPerRound.bombs;
		dataPerTap.boss = TaskCheckers.dataPerRound.boss - TaskCheckers.prevDataPerRound.boss;
		dataPerTap.time = TaskCheckers.dataPerRound.time - TaskCheckers.prevDataPerRound.time;
		dataPerTap.overfilled = TaskCheckers.dataPerRound.overfilled - TaskCheckers.prevDataPerRound.overfilled;
		dataPerTap.cornPerBombs = TaskCheckers.dataPerRound.cornPerBombs - TaskCheckers.prevDataPerRound.cornPerBombs;
		dataPerTap.cornPerShocks = TaskCheckers.dataPerRound.cornPerShocks - TaskCheckers.prevDataPerRound.cornPerShocks;
		dataPerTap.coalPerBomb = TaskCheckers.dataPerRound.coalPerBomb - TaskCheckers.prevDataPerRound.coalPerBomb;
		dataPerTap.coalPerShock = TaskCheckers.dataPerRound.coalPerShock - TaskCheckers.prevDataPerRound.coalPerShock;
		dataPerTap.bombsPerShocks = TaskCheckers.dataPerRound.bombsPerShocks - TaskCheckers.prevDataPerRound.bombsPerShocks;
		// Time advances even on calls where progress is not counted.
		time += Time.deltaTime;
		if((challenge.subTask != null))
		{
			int subTaskID = challenge.subTask.ID;
			// Sub tasks -1 and -2 count only while isTapChange stays false; once it is set, each
			// call marks the challenge failed and takes no snapshot.
			if(subTaskID == -1)
			{
				if(!TaskCheckers.dataPerRound.isTapChange)
				{
					// Time and score counters are recomputed rather than added. The score is
					// multiplied by level + 1 to match the scaled limit, so a score of 120 at
					// level 4 with nothing carried gives 600.
					if(challenge.mainTask.ID == 9) // time
					{
						challenge.mainTask.counter = (int)time + totalTime;
					}
					else if(challenge.mainTask.ID == 13) // score
					{
						challenge.mainTask.counter = gameController.score.GetValue() * (_lvl.GetValue() + 1) + totalScore;
					}
					else
					{
						// Other tasks add the value the task's delegate picks from the change.
						challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
					}
					TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
					if(!challenge.isComplited && challenge.mainTask.Compare())
					{
						Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
						challenge.isComplited = true;
					}
				}
				else
				{
					isFailed = true;
				}
			}
			else if(subTaskID == -2)
			{
				if(!TaskCheckers.dataPerRound.isTapChange)
				{
					if(challenge.mainTask.ID == 9) // time
					{
						challenge.mainTask.counter = (int)time + totalTime;
					}
					else if(challenge.mainTask.ID == 13) // score
					{
						challenge.mainTask.counter = gameController.score.GetValue() * (_lvl.GetValue() + 1) + totalScore;
					}
					else
					{
						challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
					}
					TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
					if(!challenge.isComplited && challenge.mainTask.Compare())
					{
						Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
						challenge.isComplited = true;
					}
				}
				else
				{
					isFailed = true;
				}
			}
			else if(subTaskID == -3)
			{
				// Sub task -3 keeps the largest value seen. No snapshot is taken, so the change
				// keeps growing from the last one, and this branch never sets isFailed.
				challenge.mainTask.counter = Mathf.Max(challenge.mainTask.counter, challenge.mainTask.getDataDelegate.Invoke(dataPerTap));
				if(!challenge.isComplited && challenge.mainTask.Compare())
				{
					Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
					challenge.isComplited = true;
				}
			}
			else if(subTaskID == -4)
			{
				// Sub task -4 fails as soon as the round has any shock or bomb.
				if(TaskCheckers.dataPerRound.shock == 0 && TaskCheckers.dataPerRound.bombs == 0)
				{
					if(challenge.mainTask.ID == 9) // time
					{
						challenge.mainTask.counter = (int)time + totalTime;
					}
					else if(challenge.mainTask.ID == 13) // score
					{
						challenge.mainTask.counter = gameController.score.GetValue() * (_lvl.GetValue() + 1) + totalScore;
					}
					else
					{
						challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
					}
					TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
					if(!challenge.isComplited && challenge.mainTask.Compare())
					{
						Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
						challenge.isComplited = true;
					}
				}
				else
				{
					isFailed = true;
				}
			}
			else if(subTaskID == -5)
			{
				// Sub tasks -5 and -6 count only corns or coals gained by bombs or shocks, and
				// only for main tasks 3 and 7; with any other main task the counter does not move
				// here.
				if(challenge.mainTask.ID == 3) // corns
				{
					challenge.mainTask.counter += dataPerTap.cornPerBombs;
				}
				else if(challenge.mainTask.ID == 7) // coals
				{
					challenge.mainTask.counter += dataPerTap.coalPerBomb;
				}
				TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
				if(!challenge.isComplited && challenge.mainTask.Compare())
				{
					Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
					challenge.isComplited = true;
				}
			}
			else if(subTaskID == -6)
			{
				if(challenge.mainTask.ID == 3) // corns
				{
					challenge.mainTask.counter += dataPerTap.cornPerShocks;
				}
				else if(challenge.mainTask.ID == 7) // coals
				{
					challenge.mainTask.counter += dataPerTap.coalPerShock;
				}
				TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
				if(!challenge.isComplited && challenge.mainTask.Compare())
				{
					Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
					challenge.isComplited = true;
				}
			}
			else if(subTaskID == -7)
			{
				// Sub task -7 fails once any coal is counted in the round.
				if(TaskCheckers.dataPerRound.coals == 0)
				{
					if(challenge.mainTask.ID == 9) // time
					{
						challenge.mainTask.counter = (int)time + totalTime;
					}
					else if(challenge.mainTask.ID == 13) // score
					{
						challenge.mainTask.counter = gameController.score.GetValue() * (_lvl.GetValue() + 1) + totalScore;
					}
					else
					{
						challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
					}
					TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
					if(!challenge.isComplited && challenge.mainTask.Compare())
					{
						Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
						challenge.isComplited = true;
					}
				}
				else
				{
					isFailed = true;
				}
			}
			else if(subTaskID == -8)
			{
				// Sub task -8 counts only while the game menu's dead fade count is positive. No
				// snapshot is taken outside those times, so the change gathered meanwhile is
				// counted when the count next turns positive.
				if(gameController.GetGUIController().GetGameMenuScript().GetDeadFadeCount() > 0)
				{
					challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
					TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
					if(!challenge.isComplited && challenge.mainTask.Compare()) 
					{
						Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit) + " " + challenge.subTask.message);
						challenge.isComplited = true;
					}
				}
			}
		}
		else
		{
			// Without a sub task every change counts.
			if(challenge.mainTask.ID == 9) // time
			{
				challenge.mainTask.counter = (int)time + totalTime;
			}
			else if(challenge.mainTask.ID == 13) // score
			{
				challenge.mainTask.counter = gameController.score.GetValue() * (_lvl.GetValue() + 1) + totalScore;
			}
			else
			{
				challenge.mainTask.counter += challenge.mainTask.getDataDelegate.Invoke(dataPerTap);
			}
			TaskCheckers.prevDataPerRound.Set(TaskCheckers.dataPerRound);
			if(!challenge.isComplited && challenge.mainTask.Compare()) 
			{
				Debug.Log(string.Format(challenge.mainTask.message, (int)challenge.mainTask.curr_limmit));
				challenge.isComplited = true;
			}
		}
		// The halfway mark lies between the round's start and the limit: limit 100 with prevCount
		// 0 gives 50, and with prevCount 60 it gives 80.
		if(challenge.mainTask.counter >= ((challenge.mainTask.curr_limmit - prevCount) / 2) + prevCount)
		{
			isHalf = true;
		}
	}

	/// <summary>
	/// True after completion until RunComplitedEvent sets isRunComplited.
	/// </summary>
	public bool IsShowCompliteAnim()
	{
		return IsComplited() && !isRunComplited;
	}

	/// <summary>
	/// The halfway animation is not offered once the challenge is complete.
	/// </summary>
	public bool IsShowHalfCompliteAnim()
	{
		return !IsComplited() && isHalf && !isRunHalfComplited;
	}

	public bool IsShowFailedAnim()
	{
		return !IsComplited() && isFailed && !isRunFailed;
	}

	/// <summary>
	/// During resurrection neither the flag nor the animation is set, so IsShowCompliteAnim stays
	/// true.
	/// </summary>
	public void RunComplitedEvent(ChallengeComplPlane challengeComplPlane)
	{
		if(ResurectMenu.IsResurected == false)
		{
			isRunComplited = true;
			challengeComplPlane.RunAnimWithStars(this);
		}
	}

	public void RunHalfComplitedEvent(ChallengeComplPlane challengeComplPlane)
	{
		if(ResurectMenu.IsResurected == false)
		{
			isRunHalfComplited = true;
			challengeComplPlane.RunAnimWithStars(this);
		}
	}

	/// <summary>
	/// Can repeat the halfway animation because it sets no flag; with a counter of 0 the panel is
	/// removed instead.
	/// </summary>
	public void RunHalfComplitedEventMultipleTimes(ChallengeComplPlane challengeComplPlane)
	{
		if(ResurectMenu.IsResurected == false)
		{
			if(challenge.mainTask.counter > 0)
			{
				challengeComplPlane.RunAnimWithStars(this);
			}
			else
			{
				challengeComplPlane.DestroyAtEnd();
			}
		}
	}

	/// <summary>
	/// Unlike the other events, this one runs even during resurrection.
	/// </summary>
	public void RunFailedEvent(ChallengeFailedPlane challengeFailedPlane)
	{
		isRunFailed = true;
		challengeFailedPlane.RunAnimWithStars(this);
	}

	/// <summary>
	/// Builds a challenge for lvl into the ref parameter. GenSubTask, TryToAddPerRoundPerArea and
	/// MakeTaskLimmit work on the challenge field, so the steps fit together only when the field
	/// itself is passed, as every call here does.
	/// </summary>
	private void GenerateChallenge(int lvl, ref Challenge challenge, TaskList.MainTask prevTask = null, TaskList.MainTask prevPrevTask = null, bool isSecondChallange = false)
	{
		_lvl = (IntEnc)lvl;
		if(_lvl < 0)
		{
			_lvl = (IntEnc)0;
		}
		// prevPrevTask is read before _prevTask is overwritten below, so it gets the task from two
		// challenges back.
		if(prevPrevTask == null)
		{
			prevPrevTask = _prevTask;
		}
		if(prevTask == null)
		{
			prevTask = _prevTask = challenge != null ? challenge.mainTask : null;
			_prevSubTask = challenge != null ? challenge.subTask : null;
		}
		Challenge tutorChallenge;
		// A tutorial level gives its fixed challenge only the first time, after which the level is
		// recorded in skipedTutorTask. Rolling again while that tutorial is current falls through
		// to random generation.
		if(TaskList.tutorList.TryGetValue(_lvl.GetValue(), out tutorChallenge) && tutorChallenge != challenge)
		{
			int idx;
			if(!skipedTutorTask.TryGetValue(_lvl.GetValue(), out idx))
			{
				// The tutorial object is shared and reused, so its limit is set from
				// limitForTutors each time.
				tutorChallenge.mainTask.curr_limmit = tutorChallenge.limitForTutors;
				skipedTutorTask.Add(_lvl.GetValue(), _lvl.GetValue());
				challenge = tutorChallenge;
			}
			else
			{
				challenge = new Challenge(gameController);
				// Order matters: the sub task is checked against the main task's forbidden list,
				// the arena and per-round choice depend on the sub task, and the limit depends on
				// all of them.
				challenge.mainTask = GenMainTask(prevTask, prevPrevTask);
				GenSubTask(isSecondChallange);
				TryToAddPerRoundPerArea();
				MakeTaskLimmit();
			}
		}
		else
		{
			challenge = new Challenge(gameController);
			challenge.mainTask = GenMainTask(prevTask, prevPrevTask);
			GenSubTask(isSecondChallange);
			TryToAddPerRoundPerArea();
			MakeTaskLimmit();
		}
		if(challenge.subTask != null)
		{
			if(challenge.subTask.ID == -1)
			{
				TaskCheckers.dataPerRound.isFullTap = false;
			}
			else if(challenge.subTask.ID == -5 || challenge.subTask.ID == -6)
			{
				// For task 3 with sub task -5 or -6 the limit is cut to a fifth, for example 500
				// to 100.
				if(challenge.mainTask.ID == 3)
				{
					challenge.mainTask.curr_limmit /= 5f;
				}
				TaskCheckers.dataPerRound.isFullTap = true;
			}
			else
			{
				TaskCheckers.dataPerRound.isFullTap = true;
			}
			TaskCheckers.dataPerRound.isTapChange = false;
			// Limits are rounded down to a tidy step except under sub task -3: 2345 becomes 2300,
			// 347 becomes 340 and 23 becomes 20, while 20 or less is left alone.
			if(challenge.subTask.ID != -3)
			{
				if(challenge.mainTask.curr_limmit > 2000)
				{
					challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 100;
				}
				else if(challenge.mainTask.curr_limmit > 200)
				{
					challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 10;
				}
				else if(challenge.mainTask.curr_limmit > 20)
				{
					challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 5;
				}
			}
		}
		else
		{
			if(challenge.mainTask.curr_limmit > 2000)
			{
				challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 100;
			}
			else if(challenge.mainTask.curr_limmit > 200)
			{
				challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 10;
			}
			else if(challenge.mainTask.curr_limmit > 20)
			{
				challenge.mainTask.curr_limmit -= challenge.mainTask.curr_limmit % 5;
			}
		}
		// The new challenge starts from zero with an integer limit, and its messages are rebuilt
		// for its arena.
		challenge.mainTask.counter = 0;
		challenge.mainTask.curr_limmit = (int)challenge.mainTask.curr_limmit;
		challenge.lvl = _lvl.GetValue();
		FixMainTaskMessage(challenge.mainTask, challenge.subTask);
	}

	/// <summary>
	/// Sets the skip and reroll costs by level band and resets all progress and animation state.
	/// From level 100 the skip cost grows with each hundred: level 250 gives 200 × 2 + 100 = 500,
	/// and reroll 125 is rounded down to a multiple of 50, giving 100.
	/// </summary>
	void PrepareToNextChallenge()
	{
		if(_lvl < 5)
		{
			skipLvlCost = 20;
			rerolLvlCost = 5;
		}
		else if(_lvl < 10)
		{
			skipLvlCost = 50;
			rerolLvlCost = 10;
		}
		else if(_lvl < 50)
		{
			skipLvlCost = 100;
			rerolLvlCost = 25;
		}
		else if(_lvl < 75)
		{
			skipLvlCost = 200;
			rerolLvlCost = 50;
		}
		else if(_lvl < 100)
		{
			skipLvlCost = 300;
			rerolLvlCost = 50;
		}
		else
		{
			skipLvlCost = (_lvl.GetValue() - _lvl.GetValue() % 100) * 2 + 100;
			rerolLvlCost = skipLvlCost / 4;
			rerolLvlCost -= rerolLvlCost % 50;
		}
		// The reward is the level plus 2 on both branches, so level 7 gives 9.
		if(_lvl.GetValue() < 10)
		{
			nextLvlReward = _lvl.GetValue() + 2;
		}
		else
		{
			nextLvlReward = _lvl.GetValue() + 2;
		}
		minSkinLvl = _lvl.GetValue() / skinForLvlPeriod;
		prevCount = 0;
		time = 0f;
		totalScore = 0;
		totalTime = 0;
		isRunComplited = false;
		isRunHalfComplited = false;
		isRunFailed = false;
		isHalf = false;
		isFailed = false;
	}

	/// <summary>
	/// Walks forward from a random index, wrapping around, past the last two tasks, their paired
	/// tasks and tasks above the level. Both loops never end if no task qualifies.
	/// </summary>
	TaskList.MainTask GenMainTask(TaskList.MainTask prevTask, TaskList.MainTask prevPrevTask)
	{
		int idx = Random.Range(0, TaskList.mainTasks.Count);
		TaskList.MainTask task = TaskList.mainTasks[idx];
		while(task == prevPrevTask || task.sameTask == prevPrevTask || _lvl < task.minLvl)
		{
			if(++idx >= TaskList.mainTasks.Count)
			{
				idx = 0;
			}
			task = TaskList.mainTasks[idx];
		}
		while(task == prevTask || task.sameTask == prevTask || task == prevPrevTask || task.sameTask == prevPrevTask || _lvl < task.minLvl)
		{
			if(++idx >= TaskList.mainTasks.Count)
			{
				idx = 0;
			}
			task = TaskList.mainTasks[idx];
		}
		return task;
	}

	/// <summary>
	/// Decides whether to add a sub task and picks one. Only first challenges, where
	/// isSecondChallange is false, update isPrevSubTask or get a sub task.
	/// </summary>
	void GenSubTask(bool isSecondChallange)
	{
		// The roll's lower bound rises with the level, up to 25 at level 125, which makes rolls
		// above 50 likelier: at level 50 the roll falls in 10 to 100 and is above 50 with chance
		// 50/90.
		float rnd = Random.Range(Mathf.Min(_lvl.GetValue() / 5f, 25f), 100f);
		if(rnd > 50f || !isPrevSubTask || _lvl.GetValue() < 15)
		{
			if(!isSecondChallange)
			{
				// The flag is set even when no sub task ends up chosen.
				isPrevSubTask = true;
				int idx = Random.Range(0, TaskList.subTasks.Count);
				challenge.subTask = TaskList.subTasks[idx];
				TaskList.MainTask forbidden;
				int testCount = 0;
				// Walks forward from a random sub task past ones the main task forbids, the
				// previous sub task and those above the level; after a full lap without a match
				// there is none.
				while(challenge.mainTask.forbiddenSubTasks.TryGetValue(challenge.subTask, out forbidden) || _prevSubTask == challenge.subTask || _lvl < challenge.subTask.minLvl)
				{
					if(++idx >= TaskList.subTasks.Count)
					{
						idx = 0;
					}
					challenge.subTask = TaskList.subTasks[idx];
					if(++testCount >= TaskList.subTasks.Count)
					{
						challenge.subTask = null;
						break;
					}
				}
				// A found sub task is kept only with its chance, so a chance of 0.3 keeps it about
				// 30% of the time.
				if(challenge.subTask != null && Random.Range(0f, 1f) > challenge.subTask.chance)
				{
					challenge.subTask = null;
				}
			}
			else
			{
				challenge.subTask = null;
			}
		}
		else
		{
			if(!isSecondChallange)
			{
				isPrevSubTask = false;
			}
			challenge.subTask = null;
		}
	}

	void MakeTaskLimmit()
	{
		// The shifted level is mapped to 0..1 per 100 levels, and the task's growth curve turns
		// that into the blend k between limmit and limmit100; Mathf.Lerp clamps k to 0..1.
		float t = ((int)_lvl - tutorLvlShift) / 100f;
		float k = challenge.mainTask.challengeGrow.Evaluate(t);
		// From level 94 the limit also grows linearly: with growFactor 0.05, level 104 multiplies
		// it by 1 + 0.05 × 10 = 1.5.
		if(_lvl - (IntEnc)tutorLvlShift < 90)
		{
			challenge.mainTask.curr_limmit = Mathf.Lerp(challenge.mainTask.limmit, challenge.mainTask.limmit100, k);
		}
		else
		{
			challenge.mainTask.curr_limmit = Mathf.Lerp(challenge.mainTask.limmit, challenge.mainTask.limmit100, k);
			float extramult = challenge.mainTask.growFactor * (_lvl.GetValue() - tutorLvlShift - 90);
			challenge.mainTask.curr_limmit *= extramult + 1f;
		}
		if(challenge.mainTask.ID == 13) // score
		{
			// Score limits scale by level + 1 to match how CheckChallenge scales the score.
			challenge.mainTask.curr_limmit *= (_lvl.GetValue() + 1);
		}
		// A zero limit becomes 1 so the factors below can scale it.
		if(challenge.mainTask.curr_limmit == 0f)
		{
			challenge.mainTask.curr_limmit = 1f;
		}
		float f;
		// The sub task's factor for this main task scales the limit; without one the limit stays
		// the same.
		if(challenge.subTask != null && challenge.mainTask.subTaskFactors.TryGetValue(challenge.subTask, out f))
		{
			challenge.mainTask.curr_limmit *= f;
		}
		else
		{
			challenge.mainTask.curr_limmit *= 1f;
		}
		// Global challenges take noSufixFactor without a sub task and noPerRoundFactor with one,
		// and per-round challenges take neither.
		if(challenge.subTask == null && challenge.isGlobal)
		{
			challenge.mainTask.curr_limmit *= challenge.mainTask.noSufixFactor;
		}
		else if(challenge.isGlobal)
		{
			challenge.mainTask.curr_limmit *= challenge.mainTask.noPerRoundFactor;
		}
		if(challenge.mainTask.curr_limmit < 1f)
		{
			challenge.mainTask.curr_limmit = 1f;
		}
	}

	/// <summary>
	/// Chooses the arena binding and whether progress is global or per round. It needs the sub task
	/// already set and minSkinLvl from PrepareToNextChallenge.
	/// </summary>
	void TryToAddPerRoundPerArea()
	{
		float rnd = Random.Range(0f, 1f);
		float arenaRnd = Random.Range(0f, 1f);
		// About 40% of challenges are bound to an arena. When minSkinLvl reaches the number of
		// arenas, any arena is picked evenly; otherwise 7 in 8 bind to arena minSkinLvl and 1 in 8
		// to any arena up to it, so minSkinLvl 2 picks from 0, 1 or 2.
		if(arenaRnd > 0.6f)
		{
			if(minSkinLvl >= gameController.lvl_prefabs.Length)
			{
				challenge.isPerArena = Random.Range(0, gameController.lvl_prefabs.Length);
			}
			else if(Random.Range(0, 8) != 0)
			{
				challenge.isPerArena = Mathf.Min(gameController.lvl_prefabs.Length - 1, minSkinLvl);
			}
			else
			{
				challenge.isPerArena = Random.Range(0, Mathf.Min(gameController.lvl_prefabs.Length, minSkinLvl + 1));
			}
		}
		else
		{
			challenge.isPerArena = -1;
		}
		// A challenge becomes per-round only above level 12, on half the rolls, and not when an
		// arena binding and a sub task come together.
		if(_lvl > minLvlForPerRound && (rnd > 0.5f && (challenge.isPerArena == -1 || challenge.subTask == null)))
		{
			challenge.isGlobal = false;
		}
		else
		{
			challenge.isGlobal = true;
		}
	}

	/// <summary>
	/// Rebuilds the messages from their templates each time, so earlier replacements do not stick.
	/// The skin names come from the challenge field's arena, not from the tasks passed in, so that
	/// field must be set first.
	/// </summary>
	public void FixMainTaskMessage(TaskList.MainTask mainTask, TaskList.MainTask subTask)
	{
		mainTask.message = mainTask.tmpMessage;
		if(subTask != null)
		{
			subTask.message = subTask.tmpMessage;
			subTask.failedMessage = subTask.tmpFailedMessage;
		}
		string cornsName = "CORNS";
		string coalsName = "COALS";
		// Arena 0 gets its skin names as well; only -1 keeps the defaults.
		if(challenge.isPerArena >= 0)
		{
			var lvlScript = gameController.lvl_prefabs[challenge.isPerArena].GetComponent<LvlScript>();
			cornsName = lvlScript.skinCornName;
			coalsName = lvlScript.skinCoalName;
		}
		mainTask.message = mainTask.message.Replace("[coals]", coalsName);
		mainTask.message = mainTask.message.Replace("[corns]", cornsName);
		if(subTask != null)
		{
			if(subTask.message != null)
			{
				subTask.message = subTask.message.Replace("[coals]", coalsName);
				subTask.message = subTask.message.Replace("[corns]", cornsName);
			}
			if(subTask.failedMessage != null)
			{
				subTask.failedMessage = subTask.failedMessage.Replace("[coals]", coalsName);
				subTask.failedMessage = subTask.failedMessage.Replace("[corns]", cornsName);
			}
		}
		// Plural endings are used when the limit is above 1.
		if(mainTask.curr_limmit > 1)
		{
			mainTask.message = mainTask.message.Replace("[es]", "ES");
			mainTask.message = mainTask.message.Replace("[s]", "S");
		}
		else
		{
			mainTask.message = mainTask.message.Replace("[es]", string.Empty);
			mainTask.message = mainTask.message.Replace("[s]", string.Empty);
		}
	}
}
