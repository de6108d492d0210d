// Starts the game as the README does, in a child process (the game keeps its state in statics,
// one game to a process as on a phone), types the player's actions and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    public sealed class GameRun : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public string Play(params string[] lines)
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{DataDir}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.Environment["GAME_SEED"] = "7";
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120_000)) { process.Kill(); throw new TimeoutException(output); }
            return output + error.Result;
        }

        public void Dispose()
        {
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }
    }
}
