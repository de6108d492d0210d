/*
 * Keeps one list of waves per difficulty category (seven in all), builds them lazily on first use,
 * and returns random waves from a chosen category. Init puts one wave in category 0 and lets the
 * category1 to category6 builders fill the rest. GetWave calls Init itself, so callers don't need
 * to call anything first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifficultyList
{
	public static int categories = 7;

	private static bool isInit = false;

	protected static List<DifficultyWave>[] difficulties = new List<DifficultyWave>[categories];

	private static DifficultyWave lastGetWave = null;

	public static void Init()
	{
		if (isInit)
			return;

		isInit = true;

		// allocate lists of difficultieswaves
		for (int i = 0; i < categories; i++)
			difficulties[i] = new List<DifficultyWave>();

		DifficultyWave wave = new DifficultyWave(0, 0);
		wave.InitWave(5f);

		difficulties[0].Add(wave);

		category1.MakeDiffList(difficulties);

		category2.MakeDiffList(difficulties);

		category3.MakeDiffList(difficulties);

		category4.MakeDiffList(difficulties);

		category5.MakeDiffList(difficulties);

		category6.MakeDiffList(difficulties);
	}

	public static DifficultyWave GetWave(int category)
	{
		Init();

		category = Mathf.Clamp(category, 0, categories - 1);

		List<DifficultyWave> list = difficulties[category];

		if (list.Count == 0)
			return null;

		int rnd = Random.Range(0, list.Count);

		// don't get the same wave in the row
		if (list[rnd] == lastGetWave)
		{
			rnd++;

			if (rnd >= list.Count)
				rnd = 0;
		}

		lastGetWave = list[rnd];

		return list[rnd];
	}

	public static int IncreaseDifficulty(int waveDifficulty)
	{
		// Raises the difficulty by one, but the cap is chosen at random as 6 or 5 each call. From
		// 5, the result is 6 half the time and stays 5 otherwise. From 6, it can drop back to 5.
		waveDifficulty = Mathf.Clamp(++waveDifficulty, 0, Random.Range(0, 2) == 0 ? categories - 1 : categories - 2);

		return waveDifficulty;
	}
}
