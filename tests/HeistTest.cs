using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KortzCenterHeist.Tests
{
    // Each test runs the script as the host does: a new world, a game folder whose scripts folder
    // holds the ini, the script started there, and frames ticked while the player moves and presses.
    public abstract class HeistTest : IDisposable
    {
        protected const string Alert = "The Kortz Center security have been alerted.";
        protected KortzCenterHeist Script { get; private set; }
        readonly string folder, before = Environment.CurrentDirectory;

        protected HeistTest(string scopeOut = "0", string music = "0")
        {
            folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "scripts"));
            Environment.CurrentDirectory = folder;
            Load(scopeOut, music);
        }

        // Writes the ini, then loads the script into a new world.
        protected void Load(string scopeOut, string music)
        {
            File.WriteAllText(Path.Combine(folder, "scripts", "KortzCenterHeist.ini"), "[Settings]\r\nScope Out=" + scopeOut + "\r\nMusic=" + music + "\r\n");
            ScriptHost.Reset();
            Script = ScriptHost.Start<KortzCenterHeist>();
            ScriptHost.Tick();
        }

        public void Dispose()
        {
            ScriptHost.Abort();
            Environment.CurrentDirectory = before;
            Directory.Delete(folder, true);
        }

        protected static Ped Player { get { return Game.Player.Character; } }

        protected static void At(float x, float y, float z = -60.98f)
        {
            Player.Position = new Vector3(x, y, z);
            ScriptHost.Tick();
        }

        protected static void Press(Control control)
        {
            ScriptHost.Press(control);
            ScriptHost.Tick();
        }

        protected static void Start()
        {
            At(706.5f, -963.5f, 30.4f);
            Press(Control.Context);
        }

        protected static void Enter()
        {
            Start();
            At(-2230f, 265f, 174.6f);
            Press(Control.Context);
            ScriptHost.Tick();
        }

        // Steps each row of the fingerprint hack left or right, from the selected row down.
        protected static void Pads(params string[] rows)
        {
            foreach (string row in rows)
            {
                foreach (char c in row) Press(c == 'L' ? Control.ScriptPadLeft : Control.ScriptPadRight);
                Press(Control.ScriptPadDown);
            }
        }

        // Opens the vault: the hack at the scanner, solved from the rows resethack sets.
        protected static void Solve()
        {
            At(2634f, 5909.3f);
            Press(Control.Context);
            Pads("L", "LLL", "RR", "R", "R", "L", "L", "RR");
        }

        protected static int Alerts { get { return ScriptHost.Notifications.Count(n => n == Alert); } }

        // The take the HUD shows on the next frame.
        protected static string Take
        {
            get
            {
                ScriptHost.Tick();
                return ScriptHost.Texts.Last();
            }
        }

        protected static bool Shown(string help) { return ScriptHost.HelpTexts.Contains(help); }

        protected static Entity[] Models(string model) { return ScriptHost.Entities.Where(e => e.Model == model).ToArray(); }

        protected static Blip[] Blips(string name) { return ScriptHost.Blips.Where(b => b.Name == name).ToArray(); }
    }
}
