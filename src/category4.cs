/*
 * Builds one DifficultyWave with constructor arguments 4 and 0, runs InitWave(5f) on its fifteen
 * commands and appends it to difficulties[4]. The array needs at least five elements with a list
 * already at index 4.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easy 4 wave objects
/// </summary>

public class category4
{
    public static void MakeDiffList(List<DifficultyWave>[] difficulties)
    {
        DifficultyWave temp;

        //(D4-1) Pulsating Star with Arrows
        temp = new DifficultyWave(4, 0);
        // This is the only SPAWN_COAL_BOSS command, and no other command here shares its second
        // argument 0.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL_BOSS, 0, 0));
        // Nine coal commands with fourth argument 0 follow at second arguments 1 to 9; the first
        // six alternate third arguments -0.5 and 0.5, and the last three spread to -0.8, 0 and
        // 0.8.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 1f, -0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 3f, -0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5f, -0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 6, 0.5f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 7f, -0.8f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8, 0f, 0));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 9, 0.8f, 0));
        // These five commands use the five-argument overload, and their last values are constant
        // differences: 65f-100f is -35, then -25, -22 and -21, and 65f - 85, with the int promoted
        // to float, is -20.
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 2, 0.75f, 0.3f, 65f-100f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 4, -0.75f, 0.3f, 65f - 90f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 6, 0.6f, 0.3f, 65f - 87f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 8, -0.6f, 0.3f, 65f - 86f));
        temp.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 10, -0.55f, 0.3f, 65f - 85));
        temp.InitWave(5f);
        difficulties[4].Add(temp);
    }
}
