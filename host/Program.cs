// The start program: does the engine's part for the game in src/. It builds what the scene held
// (Scene.cs), runs the frame loop of the stand-in engine, and takes the player's actions from
// standard input, one a line; in the renderer's place, `screen` lists what the player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        const float FrameTime = 1f / 60f;
        static bool quitSent;

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string data = Environment.GetEnvironmentVariable("GAME_DATA");
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") data = args[i + 1];
            Application.persistentDataPath = Path.GetFullPath(data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "popcorn-game"));
            Directory.CreateDirectory(Application.persistentDataPath);
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));

            Scene.Build();
            Frames(1);
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                try { Command(w); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("? " + line.Trim()); }
            }
            if (!quitSent) Engine.ApplicationQuit();
            return 0;
        }

        static void Command(string[] w)
        {
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0])
            {
                case "wait": Frames(Seconds(F(1))); break;
                case "touch": Touch(new Vector2(F(1), F(2)), w.Length > 3 ? F(3) : 0.1f); break;
                case "drag": Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4))); break;
                case "press": Press(string.Join(" ", w.Skip(1))); break;
                case "set": Set(w[1], F(2)); break;
                case "key":
                    if (w[1] != "Escape") { Console.WriteLine("? key " + w[1]); break; }
                    Input.keyUp = KeyCode.Escape; Frames(1); Input.keyUp = KeyCode.None; Frames(1); break;
                case "background": Engine.ApplicationPause(true); Frames(1); break;
                case "foreground": Engine.ApplicationPause(false); Frames(1); break;
                case "screen": Console.Write(Listing.Screen()); break;
                case "quit": Engine.ApplicationQuit(); quitSent = Application.quitRequested = true; break;
                default: Console.WriteLine("? " + string.Join(" ", w)); break;
            }
        }

        static int Seconds(float s) => Math.Max(1, (int)Math.Round(s / FrameTime));

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Application.quitRequested; i++)
            {
                Engine.Frame(FrameTime);
                Input.mouseDown = Input.mouseUp = false;
            }
        }

        // A finger down, held, then lifted; the phone also reports it as the mouse, as Unity does.
        static void Touch(Vector2 at, float seconds)
        {
            Finger(at, TouchPhase.Began, true, false);
            for (int i = 0, n = Seconds(seconds); i < n; i++) Finger(at, TouchPhase.Stationary, false, false);
            Finger(at, TouchPhase.Ended, false, true);
            Input.currentTouches = new UnityEngine.Touch[0];
            Frames(1);
        }

        static void Finger(Vector2 at, TouchPhase phase, bool down, bool up)
        {
            Input.currentTouches = new[] { new UnityEngine.Touch { fingerId = 0, position = at, phase = phase } };
            Input.mouse = at;
            Input.mouseDown = down;
            Input.mouseUp = up;
            Frames(1);
        }

        // A mouse swipe over a quarter second, as the menu reads one.
        static void Drag(Vector2 from, Vector2 to)
        {
            Input.mouse = from; Input.mouseDown = true; Frames(1);
            for (int i = 1; i <= 15; i++) { Input.mouse = Vector2.Lerp(from, to, i / 15f); Frames(1); }
            Input.mouseUp = true; Frames(1);
        }

        static void Press(string name)
        {
            var button = Listing.Active<Button>().FirstOrDefault(b => b.gameObject.name == name);
            string refused = button == null ? "no active button " + name
                : !button.IsInteractable() ? name + " is not interactable"
                : !Listing.InputOn(button) ? "input is off" : null;
            if (refused != null) { Console.WriteLine("refused: " + refused); return; }
            Console.WriteLine("pressed " + name);
            // As in the engine, an exception in a listener is printed and the game goes on.
            try { button.onClick.Invoke(); }
            catch (Exception e) { Console.WriteLine($"Exception in {name}.onClick: {e}"); }
            Frames(1);
        }

        // Moves an active slider to a value, or turns a toggle on (1) or off (0).
        static void Set(string name, float value)
        {
            var slider = Listing.Active<Slider>().FirstOrDefault(s => s.gameObject.name == name);
            var toggle = Listing.Active<Toggle>().FirstOrDefault(s => s.gameObject.name == name);
            if (slider != null) slider.value = value;
            else if (toggle != null) toggle.isOn = value != 0;
            else { Console.WriteLine("refused: no active slider or toggle " + name); return; }
            Frames(1);
        }
    }
}
