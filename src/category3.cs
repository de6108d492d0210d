/*
 * Builds six DifficultyWave objects and appends them to difficulties[3], constructing each with
 * first argument 3 and a second argument counting 0 to 5. Each block fills the new wave's
 * waveCommands list, calls InitWave(5f) once the last command is in, and only then adds the wave
 * to the list, reusing one local for every block. The array must have at least four elements with
 * a list already at index 3, and each call appends another six entries without checking for
 * earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easy 3 wave objects
/// </summary>

public class category3
{
    public static void MakeDiffList(List<DifficultyWave>[] difficulties)
    {
        DifficultyWave temp;

        //(D3-1) Small lines
        temp = new DifficultyWave(3, 0);
        // Two groups of five coal commands have third arguments -0.7, -0.3, 0, 0.3, 0.7 and second
        // arguments forming a peak, 0, 1, 2, 1, 0 and then 4, 5, 6, 5, 4.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.7f,0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1, -0.3f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.7f));
        // In this second group the outer commands take fourth argument 0.6 and the inner three
        // 0.4, whereas the first group gave 0.4 to its left two only and no fourth argument to the
        // rest.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, -0.7f, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5, -0.3f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.0f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5, 0.3f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.7f, 0.6f));
        // Five bombs follow, each with fourth argument 0.3, at second arguments 6.8, 4.9, 7.9, 5.4
        // and 7, added out of ascending order; two of them share third argument -0.4, at 4.9 and
        // 7.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 6.8f, -0.75f, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.9f, -0.4f, 0.3f));
        // -0f is negative zero, which compares equal to 0f in float comparisons.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.9f, -0f, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 5.4f, 0.2f, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7, -0.4f, 0.3f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);

        //(D3-2) Two lines and single
        temp = new DifficultyWave(3, 1);
        // Three coal commands share third argument -0.7 at second arguments 0, 3 and 6; the outer
        // two take fourth argument 0.45 and the middle one none, and the single light at 9 sits on
        // the opposite side at 0.7.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.7f, 0.45f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3, -0.7f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, -0.7f, 0.45f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 9, 0.7f, 0.3f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);


        //(D3-3) Three lines
        temp = new DifficultyWave(3, 2);
        // Coal pairs at -0.6 and 0.6 come at second arguments 0, 4 and 6, with lights at 0.3 and
        // -0.3 at 2 and 6, so three commands share second argument 6.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 2, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, -0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 6, -0.3f));
        // Only this last pair carries a fourth argument, 0.5.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, -0.6f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.6f, 0.5f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);
        
        //(D3-4) Vertical Comets with Side Wall
        temp = new DifficultyWave(3, 3);
        // Five coal commands at second argument 0 step the third argument by 0.2 from -0.8 to 0,
        // each with fourth argument 0.5.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.8f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.6f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.4f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.2f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 2, 0.3f));
        // The matching group at 6 steps from 0.8 down to 0, but its fourth arguments vary, 0.1,
        // 0.4, 0.1, 0.5, 0.5, unlike the uniform 0.5 above.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.8f, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.6f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.4f, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.2f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0f, 0.5f));
        // The light at 8 mirrors the one at 2, third argument -0.3 against 0.3.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 8, -0.3f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);
        
        //(D3-5) 1-Sine
        temp = new DifficultyWave(3, 4);
        // Coal commands sit at second arguments 0, 3, 6, 9, 12 and 15, one or two at each step,
        // with fourth arguments from 0.1 to 0.6.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.9f, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.7f, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, 0.2f, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.9f, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, -0.7f, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9, -0.9f, 0.4f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12, 0.7f, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 15, -0.9f, 0.6f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 15, 0.7f, 0.1f));
        // The three bombs share third argument 0 and are listed after all coal commands, although
        // their second arguments 2, 7 and 12 fall between the coal ones.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 2, 0, 0.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7, 0, 0.1f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 12, 0, 0.3f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);

        //(D3-6) Sad Face I
        temp = new DifficultyWave(3, 5);
        // Two bombs with fourth argument 0 come first in the list, at second arguments 0.5 and
        // 4.5, even though the coal command at 0 is listed after them.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 0.5f, 0.8f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4.5f, 0.6f, 0));
        // Six coal commands at second arguments 0 to 10 in steps of 2 take fourth argument 0.5,
        // with third arguments 0, 0.4, 0.8 and then 0, -0.4, -0.8; the three after them, at 12 to
        // 16, switch to fourth argument 0 and rise from -0.6 to -0.2.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0.4f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.8f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8, -0.4f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 10, -0.8f, 0.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 12, -0.6f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 14, -0.4f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 16, -0.2f, 0));
        // Ten SPAWN_STAR commands use the two-argument overload with unevenly spaced second
        // arguments: steps of 0.2 from 10.3 to 10.9, steps of 0.02 from 11.11 to 11.17, then 12.19
        // and 12.21.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 10.3f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 10.5f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 10.7f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 10.9f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11.11f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11.13f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11.15f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 11.17f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12.19f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_STAR, 12.21f));
        temp.InitWave(5f);
        difficulties[3].Add(temp);
    }
}
