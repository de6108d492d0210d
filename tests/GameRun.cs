// Starts the game as the README does, in a child process (the game keeps its state in statics,
// one game to a process as on a phone), types the player's actions and returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Game.Tests
{
    public sealed class GameRun : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Process process;

        Process Start()
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{DataDir}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["GAME_SEED"] = "7";
            return Process.Start(start);
        }

        public string Play(params string[] lines)
        {
            using var process = Start();
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120_000)) { process.Kill(); throw new TimeoutException(output); }
            return output;
        }

        // An open game that answers each action: what it printed up to the end of a `screen`.
        public string Do(params string[] lines)
        {
            process ??= Start();
            foreach (var line in lines.Append("screen")) process.StandardInput.WriteLine(line);
            var output = new StringBuilder();
            string read;
            while ((read = process.StandardOutput.ReadLine()) != null && read != "--")
                output.AppendLine(read);
            return output.ToString();
        }

        // Progress saved before the start, as the game keeps it (PlayerPrefs in the data folder).
        public void SaveProgress(string prefs)
        {
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(Path.Combine(DataDir, "playerprefs.json"), prefs);
        }

        // The last value a screen lists for a text.
        public static string Text(string screen, string name) =>
            Regex.Matches(screen, $@"text {name}: (.*)").Select(m => m.Groups[1].Value.Trim()).LastOrDefault();

        // The pieces of a kind (Corn, Coal, Star, Bomb, Shock, GiantCoal) that a screen lists.
        public static List<(int x, int y)> Pieces(string screen, string kind) =>
            Regex.Matches(screen, $@"piece {kind}\d* at (-?\d+) (-?\d+)")
                .Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToList();

        // Plays on, popping the highest corn far from any coal, until a piece of the kind lies
        // still on the screen; returns its place and name, or null when the round ends or time
        // runs out first.
        public (int x, int y, string id)? PlayUntil(string kind, int tenths = 300)
        {
            var seen = new System.Collections.Generic.Dictionary<string, (int x, int y)>();
            for (int i = 0; i < tenths; i++)
            {
                string screen = Do("wait 0.1");
                if (screen.Contains("text GameOver")) return null;
                foreach (Match m in Regex.Matches(screen, $@"piece {kind}(\d+) at (-?\d+) (-?\d+)"))
                {
                    var at = (x: int.Parse(m.Groups[2].Value), y: int.Parse(m.Groups[3].Value));
                    if (at.y > 100 && at.y < 1750 && seen.TryGetValue(m.Groups[1].Value, out var was) && Math.Abs(was.x - at.x) + Math.Abs(was.y - at.y) < 40)
                        return (at.x, at.y, kind + m.Groups[1].Value);
                    seen[m.Groups[1].Value] = at;
                }
                if (i % 2 == 0) PopCorn(screen);
            }
            return null;
        }

        // Pops the highest corn that lies far from every coal, as a careful player does.
        public void PopCorn(string screen)
        {
            var hazards = Pieces(screen, "Coal").Concat(Pieces(screen, "GiantCoal")).ToList();
            var corn = Pieces(screen, "Corn").Where(c => c.y > 0 && c.y < 1750 && hazards.All(h => Math.Pow(h.x - c.x, 2) + Math.Pow(h.y - c.y, 2) > 450 * 450))
                .OrderByDescending(c => c.y).FirstOrDefault();
            if (corn.y > 0) Do($"touch {corn.x} {corn.y} 0.15");
        }

        public void Dispose()
        {
            if (process != null)
            {
                process.StandardInput.Close();
                process.WaitForExit(60_000);
                process.Dispose();
            }
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }
    }
}
