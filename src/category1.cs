/*
 * Builds the six waves of category 1, IDs (1,0) to (1,5), and appends them to difficulties[1].
 * Each command gives a spawn type, a delay in seconds from the wave's start, and optionally a
 * horizontal position as a fraction of fieldSize.x, which RunCommand mirrors and clamps. Each wave
 * is closed with InitWave(4), which sorts its commands by delay, appends an end command and sets a
 * base rest of 4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//Волны из редактора №1
public class category1
{
    /// <summary>
    /// difficulties[1] must already hold a list; this method only adds to it, reusing one variable
    /// for each new wave.
    /// </summary>
    public static void MakeDiffList(List<DifficultyWave>[] difficulties)
    {
        DifficultyWave wave = new DifficultyWave(1, 0);
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -1));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 1));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 2, 0));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0));
        wave.InitWave(4);

        difficulties[1].Add(wave);

        wave = new DifficultyWave(1, 1);
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -1));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.5f, 0));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 5, 1));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.5f, 0));
        wave.InitWave(4);

        difficulties[1].Add(wave);

        wave = new DifficultyWave(1, 2);
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.8f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.5f, -0.8f));
        // Added out of delay order; the sort in InitWave runs it before the 2.5 s command.
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, -0.8f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 7.5f));
        wave.InitWave(4);

        difficulties[1].Add(wave);

        wave = new DifficultyWave(1, 3);
        // The 0 passed as a second value sets localIronWill to 0 for these coals, since RunCommand
        // tests only the flag.
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0, 0));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2, 0, 0));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0, 0));
        // No position is given, so this light bomb keeps its default spawn position.
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 5));
        wave.InitWave(4);

        difficulties[1].Add(wave);

        wave = new DifficultyWave(1, 4);
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, 0.3f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.3f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_LIGHT, 2.2f, 0.75f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 2.5f));
        wave.InitWave(4);

        difficulties[1].Add(wave);

        wave = new DifficultyWave(1, 5);
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 0, -0.25f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 4, 0.25f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_BOMB, 6, -0.25f));
        wave.waveCommands.Add(new DifficultyWave.WaveCommand(DifficultyWave.SpawnType.SPAWN_COAL, 8, -0.25f));
        wave.InitWave(4);

        difficulties[1].Add(wave);

    }

}
