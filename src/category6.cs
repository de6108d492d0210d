/*
 * Builds the four spawn waves for difficulty slot 6 and appends them, in order, to the list at
 * index 6 of the caller's array. Every wave goes through the same steps: construct a
 * DifficultyWave, add WaveCommand entries to its waveCommands list, call InitWave(5f), then add it
 * to difficulties[6]. The first wave uses the one-argument constructor, and the later ones pass 1,
 * 2 and 3 as a second argument. The waves share nothing but the local variable, which is
 * reassigned before each new wave is built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the spawn waves for difficulty slot 6.
/// </summary>
public class category6
{
	/// <summary>
	/// The array needs at least seven elements and a list at index 6. Otherwise the indexing or the
	/// Add that closes the first wave throws, and nothing is appended. Entries already in the list
	/// are kept, and a second call appends four more waves.
	/// </summary>
	public static void MakeDiffList(List<DifficultyWave>[] difficulties)
	{
		// This wave holds 17 commands: ten coal in the two staggered columns, two bombs, a shorter
		// column at 8 and 8.3, and one light.
		DifficultyWave difficultyWave = new DifficultyWave(6);
		// The entries alternate between 0 and 0.3 while the second number steps from -0.9 to -0.1,
		// giving a staggered column. The next five entries repeat this pattern at 4 and 4.3, with
		// the second number mirrored to the positive side.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0.3f, -0.6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.45f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0.3f, -0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, 0.9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4.3f, 0.6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, 0.45f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4.3f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, 0.1f));
		// The bomb and light entries here take five arguments, ending in -39 for both bombs and
		// -29 for the light, while the coal entries take two. Each bomb comes 2 after a coal
		// column starts: 2 after the column at 0, and 6 after the one at 4.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 2f, -0.75f, 0.3f, -39f));
		// This bomb mirrors the one before it: the time is 6 instead of 2, and the second number is
		// 0.75 instead of -0.75.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 6f, 0.75f, 0.3f, -39f));
		// A third column at 8 and 8.3 repeats the positive side of the column at 4, but it has
		// four entries, starting at 0.6 instead of 0.9.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8.3f, 0.6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0.45f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8.3f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0.1f));
		// The light is the last entry. It comes at 9, one after the column at 8 begins, on the
		// negative side at -0.55.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 9f, -0.55f, 0.3f, -29f));
		// InitWave runs only once all 17 commands are in the list, and the wave joins
		// difficulties[6] after that.
		difficultyWave.InitWave(5f);
		difficulties[6].Add(difficultyWave);
		// The coal here comes in trios following t, t+0.5, t, except at 0 and 2, which use t,
		// t+0.05, t. At 0 and 2 the second number steps by 0.1 (-0.8 to -0.6, and 0.8 to 0.6).
		// Every later trio shares one second number: -0.7 at 4, -0.3 at 6, 0 at 8, 0.3 at 10 and
		// 0.6 at 12. Within every trio the third number steps 0.2, 0.3, 0.4.
		difficultyWave = new DifficultyWave(6, 1);
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.8f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0.05f, -0.7f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.6f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 1f, 0.8f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.8f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.05f, 0.7f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.6f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.7f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4.5f, -0.7f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.7f, 0.4f));
		// Every light in this wave uses 0.8 and 0.1, at 1, 5.5, 9.5 and 13.5. That makes four
		// lights, against five in the matching wave of category5, which has lights at 8 and 11.5
		// but none at 5.5.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 5.5f, 0.8f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, -0.3f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6.5f, -0.3f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, -0.3f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8.5f, 0f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, 0f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 9.5f, 0.8f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10f, 0.3f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10.5f, 0.3f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10f, 0.3f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12f, 0.6f, 0.2f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12.5f, 0.6f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12f, 0.6f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 13.5f, 0.8f, 0.1f));
		// The stars use the same three values as in category5 (47, 77, 17). Equal entries, such
		// as the two at 17 with 77, each produce a spawn.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17.5f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18f, 17f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18.5f, 17f));
		// These bare stars pass no second value. Their first numbers are added in ascending order:
		// 18, 19, 19.5, 20, 21, 22, then 23 twice.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 18f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 19f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 19.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 20f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 21f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 22f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 23f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 23f));
		// This wave passes the same 5f as every other wave in category5 and category6, and then
		// becomes the second entry of difficulties[6].
		difficultyWave.InitWave(5f);
		difficulties[6].Add(difficultyWave);
		// This wave has coal fans at 0, 3 and 6, each with four entries; the outer pair of each
		// fan has third number 0.7 and the inner pair 0.1. The fan at 0 spans both sides (-0.7,
		// -0.3, 0.3, 0.7). The fan at 3 stays negative (-0.7 to -0.3), and the fan at 6 mirrors it
		// on the positive side.
		difficultyWave = new DifficultyWave(6, 2);
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.7f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, 0.3f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, 0.7f, 0.7f));
		// The bombs take only a type and a first number and come every 3 from 1.5 (1.5, 4.5, 7.5,
		// 10.5). Each lands 1.5 after the coal group at 0, 3, 6 or 9. The second wave of category5
		// has only the bombs at 4.5 and 10.5.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 1.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -0.7f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -0.6f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -0.4f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -0.3f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, 0.7f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, 0.6f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, 0.4f, 0.1f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, 0.3f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.5f));
		// These four coal at 9 carry no positional numbers, so all four take whatever that
		// constructor form supplies.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 10.5f));
		// These star times are not ascending (12.5, 13, 12.5, 12, 10.5). The last star has a
		// lower first number than the first one.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 13f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 13.5f, 47f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 13f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 13f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12.5f, 77f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12f, 17f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 10.5f, 17f));
		// InitWave runs after the last star. With an initially empty list, the wave becomes the
		// third entry, matching the 2 passed to its constructor.
		difficultyWave.InitWave(5f);
		difficulties[6].Add(difficultyWave);
		// This wave has coal groups at 2, 4 and 7 with a pair of bombs after each, five bare coal
		// at 9, and finally a steady run of coal from 1 to 9.5. The group at 2 spreads
		// symmetrically over -0.7, -0.3, 0, 0.3 and 0.7.
		difficultyWave = new DifficultyWave(6, 3);
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, -0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, -0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.3f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.7f));
		// Each bomb time appears twice (3.5, 4.5 and 7.5), and each Add appends its own command,
		// so the wave holds six bombs.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 3.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 3.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -0.3f));
		// The group at 4 steps from -0.7 to -0.3 by 0.1 and adds one entry at 0 with third number
		// 0.7. Among the coal added before the final run, only this entry passes a third number.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, 0f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0.7f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0.6f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0.4f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0.3f));
		// The group at 7 mirrors the one at 4, from 0.7 down to 0.3 by 0.1, and ends with an entry
		// at 0 that has no third number.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.5f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.5f));
		// Five bare coal at 9, one more than the group at 9 in the previous wave.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f));
		// The last 18 coal run from 1 to 9.5 in steps of 0.5 (1 + 17 × 0.5 = 9.5), all with second
		// number -1 and third number 0. They are appended after every other entry, so their first
		// numbers fall among those already in the list. The run's entries at 2, 4, 7 and 9 share
		// their first numbers with the groups above.
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8.5f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9f, -1f, 0f));
		difficultyWave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9.5f, -1f, 0f));
		// InitWave runs after the final run is added. The wave then becomes the fourth entry of
		// difficulties[6], matching the 3 passed to its constructor when the list started empty.
		difficultyWave.InitWave(5f);
		difficulties[6].Add(difficultyWave);
	}
}
