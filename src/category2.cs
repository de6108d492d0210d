/*
 * Builds seven DifficultyWave objects and appends them, in order, to the list at index 2 of the
 * array passed in. Each block follows the same sequence: construct a wave with first argument 2
 * and a second argument counting 0 to 6, add WaveCommand entries to its waveCommands list, call
 * InitWave(5f) once every command is in, then add the wave to difficulties[2]. The single local
 * temp is reassigned per block, so each list entry is a distinct object. The array must have at
 * least three elements and difficulties[2] must already hold a list, otherwise the first
 * difficulties[2].Add throws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easy 2 wave objects
/// </summary>

public class category2
{
    /// <summary>
    /// Nothing is returned; the only effect is the appended entries, so calling this twice adds
    /// fourteen waves to difficulties[2], with no check for waves already present.
    /// </summary>
    public static void MakeDiffList(List<DifficultyWave>[] difficulties)
    {
        // Holds the wave under construction; it is overwritten at the start of each block only
        // after the previous wave has been stored in the list, so no wave is lost.
        DifficultyWave temp;


        //(D2-1) Mega Triangle
        temp = new DifficultyWave(2, 0);
        // Four commands whose second argument climbs 0, 2, 4, 6 while the third climbs -0.8,
        // -0.65, -0.4, -0.15, steps of 0.15 and then 0.25 twice.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.8f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, -0.65f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, -0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, -0.15f));
        // InitWave is called once, after the last Add; a command appended below this line would
        // only join the list after InitWave has already run.
        temp.InitWave(5f);
        difficulties[2].Add(temp);


        //(D2-2) Little Triangle
        temp = new DifficultyWave(2, 1);
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.8f));
        // The middle command uses the four-argument overload with fourth value 0.6f, while its
        // neighbours at -0.8 and 0.8 use three arguments; all three share second argument 0.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.8f));
        temp.InitWave(5f);
        difficulties[2].Add(temp);

        //(D2-3) 3-2
        temp = new DifficultyWave(2, 2);
        // A SPAWN_BOMB at third argument 0 sits between two SPAWN_COAL commands at -0.6 and 0.6,
        // with its second argument 1 below their 2.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, -0.6f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 1, 0, 0.35f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0.6f, 0.4f));
        temp.InitWave(5f);
        difficulties[2].Add(temp);
        
        //(D2-4) Vertical
        temp = new DifficultyWave(2, 3);
        // Three coal commands share second argument 0 at -0.6, -0.4 and -0.2, mirrored later by
        // three at 0.6, 0.4 and 0.2; the middle one of the later group uses 6.2f instead of 6.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.2f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 2, 0.35f, 0.28f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6.2f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.2f));
        temp.InitWave(5f);
        difficulties[2].Add(temp);


        //(D2-5) Horizontal
        temp = new DifficultyWave(2, 4);
        // These commands are not in ascending order of their second argument: 1.8, 2.1, 2.3, 1.7,
        // then 0 and 4. InitWave sorts them.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1.8f, 0.9f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.1f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.3f, -0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1.7f, -0.9f, 0));
        // The two SPAWN_LIGHT commands mirror each other in the third argument, 0.35 and -0.35,
        // with second arguments 0 and 4 bracketing the coal commands' 1.7 to 2.3.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 0, 0.35f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 4, -0.35f));
        temp.InitWave(5f);
        difficulties[2].Add(temp);

        //(D2-6) Pinball
        temp = new DifficultyWave(2, 5);
        // Two bombs at second arguments 3 and 7 fall between the five coal commands, whose third
        // argument goes 0, 0.4, 0.8, 0.4, 0 as their second argument steps 0, 2, 4, 6, 8.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 3, 0.8f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.8f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8, 0));
        // The eleven SPAWN_STAR commands use the two-argument overload, so they carry only a
        // second argument; 16, 12 and 15 each appear twice, and List.Add keeps both copies.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 13));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 14));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 17));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 16));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 15));
        temp.InitWave(5f);
        difficulties[2].Add(temp);

        
        //(D2-7) Complex
        temp = new DifficultyWave(2, 6);
        // Five coal commands with fourth argument 0 alternate second arguments 2, 0, 2, 0, 2 while
        // their third argument runs from 0.9 down to -0.9.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0.9f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, 0.4f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, 0f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0f, -0.4f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2f, -0.9f, 0));

        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 1, 0.35f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 0, -0.35f));
        
        // Of the three commands sharing second argument 6, the outer two at 0.9 and -0.9 take
        // fourth argument 0.4 and the one at 0.4 takes 0.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.9f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.4f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, -0.9f, 0.4f));
        
        // The bomb is added last, yet its second argument 4 lies between the earlier groups' 0 to
        // 2 and 6, so list order here does not match the order of second arguments.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4, 0, 0.1f));
        temp.InitWave(5f);
        difficulties[2].Add(temp);
    }
}
