public class Challenge
{
	public bool isGlobal = true;

	public bool isComplited;

	public TaskList.MainTask mainTask;

	public TaskList.MainTask subTask;

	/// <summary>
	/// Below 1 means no particular level; 1 or more indexes gameController.lvl_prefabs, whose
	/// LvlScript supplies the level name.
	/// </summary>
	public int isPerArena = -1;

	public float limitForTutors;

	public int lvl;

	private GameController gameController;

	public Challenge(GameController gameController)
	{
		this.gameController = gameController;
	}

	public Challenge(GameController gameController, TaskList.MainTask mainTask, TaskList.MainTask subTask, int limmit, bool isGlobal = true, int isPerArena = -1)
	{
		this.gameController = gameController;
		this.mainTask = mainTask;
		this.subTask = subTask;
		this.mainTask.curr_limmit = limmit;
		this.isGlobal = isGlobal;
		this.isPerArena = isPerArena;
		limitForTutors = limmit;
	}

	public string GetChallengeDescription()
	{
		string text = string.Empty;
		// The first three branches each add one qualifier on its own line; any other mix,
		// including none, is joined on one line, coloured only for a level without a sub task.
		if (subTask != null && isGlobal && isPerArena < 1)
		{
			// curr_limmit is cast to int first, so the message's {0} shows a whole number.
			text = string.Format(mainTask.message, (int)mainTask.curr_limmit) + "\n" + subTask.message;
		}
		else if (subTask == null && !isGlobal && isPerArena < 1)
		{
			text = string.Format(mainTask.message, (int)mainTask.curr_limmit) + "\n<color=#56b4fe>IN ONE GAME</color>";
		}
		else if (subTask == null && isGlobal && isPerArena >= 1)
		{
			text = string.Format(mainTask.message, (int)mainTask.curr_limmit) + "\n<color=#56b4fe>ON " + gameController.lvl_prefabs[isPerArena].GetComponent<LvlScript>().skinName + " LEVEL</color>";
		}
		else
		{
			text = string.Format(mainTask.message, (int)mainTask.curr_limmit) + ((!isGlobal) ? " IN ONE GAME" : string.Empty) + ((subTask != null) ? (" " + subTask.message) : string.Empty) + ((isPerArena >= 1) ? ((subTask != null) ? " ON " : " <color=#56b4fe>ON ") + gameController.lvl_prefabs[isPerArena].GetComponent<LvlScript>().skinName + ((subTask == null) ? " LEVEL</color>" : " LEVEL") : string.Empty);
		}
		return text;
	}
}
