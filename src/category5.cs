/*
 * Builds the two spawn waves for difficulty slot 5 and appends them, in order, to the list at
 * index 5 of the array the caller passes. For each wave, MakeDiffList constructs a DifficultyWave
 * and fills its waveCommands list with WaveCommand entries made from a spawn type and one to three
 * numbers. It then calls InitWave(5f) once that list is complete, and only after that adds the
 * wave to difficulties[5].
 */
using System.Collections.Generic;
using UnityEngine;

public class category5
{
	/// <summary>
	/// The array must have at least six elements, and element 5 must already hold a list. Otherwise
	/// the indexing or the first Add throws before anything is appended. A second call appends both
	/// waves again, so the list then holds four.
	/// </summary>
	public static void MakeDiffList(List<DifficultyWave>[] difficulties)
	{
		// This wave uses the one-argument constructor, unlike the second wave. It holds 44
		// commands: coal and light entries with first numbers up to 13.5, then stars from 15 to
		// 23.
		DifficultyWave difficultyWave = new DifficultyWave(5);
		// Each Add creates its own command. Two entries with the same arguments, such as the two
		// coal at 6, therefore give two spawns rather than one.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.8f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.6f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 1f, 0.8f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.8f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.05f, 0.7f, 0.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.6f, 0.3f));
		// From here the coal comes in groups that share one second number and use 0.1 as the
		// third. The groups are 4, 4.5, 4 at -0.7 and two entries at 6 at -0.3. Then come trios at
		// 8, 10 and 12, whose second number rises by 0.3 (0, 0.3, 0.6), and each trio is followed
		// by a light 1.5 after its start. List order does not follow the first number: 4.5 is
		// added before 4.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.7f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4.5f, -0.7f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.7f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, -0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, -0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 8f, -0.8f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8.5f, 0f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 9.5f, 0.8f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10f, 0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10.5f, 0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10f, 0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 11.5f, 0.8f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12f, 0.6f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12.5f, 0.6f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12f, 0.6f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 13.5f, 0.8f, 0.3f));
		// Each star pairs a first number with 47, 77 or 17: 47 from 15 to 16.5, 77 at 17 and 17.5,
		// and 17 from 18 to 18.5.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17.5f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18f, 17f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18f, 17f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18.5f, 17f));
		// These stars give no second value, so they take whatever that constructor form supplies.
		// The values 21 and 23 are each added twice, alternately.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 19f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 19.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 20f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 21f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 23f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 21f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 23f));
		// InitWave runs once this wave's command list is complete, and the wave joins
		// difficulties[5] only afterwards.
		difficultyWave.InitWave(5f);
		difficulties[5].Add(difficultyWave);
		// Reassigning the local leaves the wave already in the list unchanged. This wave passes 1
		// as a second constructor argument and holds 11 commands, each with only a type and a
		// first number.
		difficultyWave = new DifficultyWave(5, 1);
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f));
		// Coal comes at 0, 3, 6 and 9, with three, two, two and two entries. Each bomb sits 1.5
		// after a group: 4.5 after the group at 3, and 10.5 after the group at 9.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 10.5f));
		difficultyWave.InitWave(5f);
		// This wave is appended second, so if the list started empty it sits at index 1, matching
		// the 1 passed to its constructor.
		difficulties[5].Add(difficultyWave);
	}
}
