// The example host: starts the script as the script host does (from the game's folder, whose
// scripts folder holds the ini), raises its Tick each frame and Aborted on quit, and lets a person
// play it with typed commands, printing what the game would show.
using System;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;

static class Program
{
    /// <summary>
    /// Counts of notifications and native calls already printed; those lists only grow, so each
    /// Frames call prints just the entries added since the last one.
    /// </summary>
    static int notified, called;
    static bool faded, cutscene;

    static void Main()
    {
        // Relative paths the script opens then resolve against the executable's folder, wherever
        // the program was launched from.
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Start only constructs the script; its Tick handlers run only when a command below
        // advances frames.
        ScriptHost.Start<KortzCenterHeist.KortzCenterHeist>();
        Console.WriteLine("Commands: at X Y Z [heading] | press C | hold C | release C | tick [N] | look | arm [silenced] | die | quit");
        Console.WriteLine("C is a control such as Context, Enter, Attack, Jump, ScriptPadUp, FrontendCancel.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // A missing word raises IndexOutOfRangeException, a non-number FormatException and an
            // unknown control name ArgumentException; these print a message and the loop goes on,
            // while any other exception ends the program.
            try
            {
                switch (w[0])
                {
                    case "at":
                        Game.Player.Character.Position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
                        // Without a fourth number the heading is kept; "at 10 20 30 90" also turns
                        // the player to 90 degrees.
                        if (w.Length > 4) Game.Player.Character.Heading = float.Parse(w[4]);
                        Frames(1);
                        break;
                    // A press counts for one frame only, since ScriptHost.Tick clears the
                    // just-pressed set after it; hold keeps the control pressed until release.
                    case "press": ScriptHost.Press(Parse(w[1])); Frames(1); break;
                    case "hold": ScriptHost.Hold(Parse(w[1])); Frames(1); break;
                    case "release": ScriptHost.Release(Parse(w[1])); Frames(1); break;
                    case "tick": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
                    case "die": ScriptHost.Kill(); Frames(1); break;
                    case "arm":
                        Game.Player.Character.Weapons.Give(WeaponHash.Pistol, 100, true, true);
                        // Only the exact word "silenced" turns suppression on; a plain "arm" turns
                        // it off again.
                        Game.Player.Character.Silenced = w.Length > 1 && w[1] == "silenced";
                        Frames(1);
                        break;
                    case "look": Look(); break;
                    case "quit":
                        ScriptHost.Abort();
                        // One is taken off the entity count for the player ped, which
                        // ScriptHost.Reset adds to Entities.
                        Console.WriteLine("script unloaded: {0} entities, {1} blips left", ScriptHost.Entities.Count - 1, ScriptHost.Blips.Count);
                        return;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        // End of input also unloads the script, so its Aborted handlers run as they do on quit.
        ScriptHost.Abort();
    }

    /// <summary>
    /// Enum.Parse ignores case here and also takes a number, so "context" and "51" both give
    /// Control.Context.
    /// </summary>
    static Control Parse(string name) { return (Control)Enum.Parse(typeof(Control), name, true); }

    static void Frames(int n)
    {
        // Tick clears help texts, lines, sprites and texts at the start of each frame, so after
        // "tick 10" only the tenth frame's drawing prints, but notifications and music from all
        // ten do.
        ScriptHost.Tick(n);
        Ped player = Game.Player.Character;
        Console.WriteLine("[{0} ms] player at {1} heading {2:0} | money ${3}{4}", Game.GameTime, player.Position, player.Heading,
            Game.Player.Money, player.Animation == null ? "" : " | playing " + player.Animation);
        foreach (string text in ScriptHost.HelpTexts.Distinct()) Console.WriteLine("  help: " + text);
        for (; notified < ScriptHost.Notifications.Count; notified++) Console.WriteLine("  notification: " + ScriptHost.Notifications[notified]);
        for (; called < ScriptHost.Calls.Count; called++)
            if (ScriptHost.Calls[called].Hash == Hash.TRIGGER_MUSIC_EVENT) Console.WriteLine("  music: " + ScriptHost.Calls[called].Arguments[0]);
        if (ScriptHost.FadedOut != faded) Console.WriteLine((faded = ScriptHost.FadedOut) ? "  screen faded out" : "  screen faded in");
        if (ScriptHost.CutscenePlaying != cutscene) Console.WriteLine((cutscene = ScriptHost.CutscenePlaying) ? "  cutscene playing" : "  cutscene over");
        if (ScriptHost.Lines.Count + ScriptHost.Sprites.Count > 0)
        {
            // The sprites in the order drawn, a run of the same one counted once.
            string sprites = "";
            // run counts the current run and is raised by the loop step; a sprite followed by one
            // with the same Name is skipped, and the last of a run is printed with its count and
            // sets run to 0, which the step makes 1. Names A, A, B in dictionary d give " | d/A x2
            // | d/B".
            for (int i = 0, run = 1; i < ScriptHost.Sprites.Count; i++, run++)
            {
                string name = ScriptHost.Sprites[i].Dict + "/" + ScriptHost.Sprites[i].Name;
                if (i + 1 < ScriptHost.Sprites.Count && ScriptHost.Sprites[i + 1].Name == ScriptHost.Sprites[i].Name) continue;
                sprites += " | " + name + (run > 1 ? " x" + run : "");
                run = 0;
            }
            Console.WriteLine("  drawn: {0} lines, {1} sprites{2}", ScriptHost.Lines.Count, ScriptHost.Sprites.Count, sprites);
        }
        foreach (string text in ScriptHost.Texts) Console.WriteLine("  text: " + text);
    }

    static void Look()
    {
        Vector3 here = Game.Player.Character.Position;
        foreach (Blip b in ScriptHost.Blips)
            Console.WriteLine("  blip {0} at {1}, {2:0.0} m{3}", b.Name, b.Position, b.Position.DistanceTo(here), b.ShowRoute ? " (route)" : "");
        // Blips are listed at any distance, but entities only within 15 m of the player, leaving
        // the player out.
        foreach (Entity e in ScriptHost.Entities.Where(e => e != Game.Player.Character && e.Position.DistanceTo(here) < 15f))
        {
            Ped ped = e as Ped;
            Console.WriteLine("  {0} {1} at {2} heading {3:0}{4}", e.GetType().Name.ToLower(), e.Model, e.Position, e.Heading,
                ped != null && ped.Target != null ? " fighting the player" : "");
        }
    }
}
