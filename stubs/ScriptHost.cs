// Stand-in for GTA V and its script host ScriptHookVDotNet v2: the host's side. It keeps the
// in-memory world, creates a script as the host does, raises its Tick each frame and Aborted on
// unload, takes the controls a person presses, and records what the game would show.
using System;
using System.Collections.Generic;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public static class ScriptHost
    {
        public const int FrameTime = 33;
        // How long a synchronized scene and a cutscene play, in ms of game time.
        public const int SceneLength = 2500, CutsceneLength = 10000;

        public sealed class NativeCall
        {
            internal NativeCall(Hash hash, object[] arguments) { Hash = hash; Arguments = arguments; }

            public Hash Hash { get; private set; }
            public object[] Arguments { get; private set; }
        }

        public sealed class Sprite
        {
            internal Sprite(string dict, string name, float x, float y, float width, float height, float heading)
            {
                Dict = dict; Name = name; X = x; Y = y; Width = width; Height = height; Heading = heading;
            }

            public string Dict { get; private set; }
            public string Name { get; private set; }
            public float X { get; private set; }
            public float Y { get; private set; }
            public float Width { get; private set; }
            public float Height { get; private set; }
            public float Heading { get; private set; }
        }

        static readonly List<Script> scripts = new List<Script>();

        public static int GameTime { get; internal set; }
        public static Player Player { get; private set; }
        public static Ped PlayerPed { get; private set; }
        public static bool FadedOut { get; internal set; }
        public static bool CutscenePlaying { get { return GameTime < CutsceneEnds; } }

        public static List<Entity> Entities { get; private set; }
        public static List<Blip> Blips { get; private set; }
        // Every native called since the world was made, and every notification posted.
        public static List<NativeCall> Calls { get; private set; }
        public static List<string> Notifications { get; private set; }
        // What the last frame showed: help texts, lines, sprites and texts.
        public static List<string> HelpTexts { get; private set; }
        public static List<Vector3[]> Lines { get; private set; }
        public static List<Sprite> Sprites { get; private set; }
        public static List<string> Texts { get; private set; }

        internal static HashSet<Control> JustPressed, Held;
        internal static HashSet<string> TextureDicts;
        internal static HashSet<int> Models;
        internal static List<int> Scenes;
        internal static Random Random;
        internal static string PendingText;
        internal static int CutsceneEnds;

        static ScriptHost() { Reset(); }

        // A new world: the player stands at the origin, the clock at 0, no script loaded.
        public static void Reset(int seed = 1)
        {
            scripts.Clear();
            GameTime = 0;
            FadedOut = false;
            CutsceneEnds = 0;
            Entities = new List<Entity>();
            Blips = new List<Blip>();
            Calls = new List<NativeCall>();
            Notifications = new List<string>();
            HelpTexts = new List<string>();
            Lines = new List<Vector3[]>();
            Sprites = new List<Sprite>();
            Texts = new List<string>();
            JustPressed = new HashSet<Control>();
            Held = new HashSet<Control>();
            TextureDicts = new HashSet<string>();
            Models = new HashSet<int>();
            Scenes = new List<int>();
            Random = new Random(seed);
            Player = new Player();
            PlayerPed = new Ped("player_zero", new Vector3(), 0f);
        }

        public static T Start<T>() where T : Script
        {
            var script = (T)Activator.CreateInstance(typeof(T));
            scripts.Add(script);
            return script;
        }

        // One frame: the clock moves on, the scripts' Tick runs, presses of this frame end. A dead
        // player is brought back after the frame that saw the death.
        public static void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                HelpTexts.Clear();
                Lines.Clear();
                Sprites.Clear();
                Texts.Clear();
                GameTime += FrameTime;
                foreach (Script script in scripts.ToArray()) script.RaiseTick();
                JustPressed.Clear();
                if (PlayerPed.IsDead) PlayerPed.Health = 200;
            }
        }

        public static void Abort()
        {
            foreach (Script script in scripts) script.RaiseAborted();
            scripts.Clear();
        }

        public static void Press(Control control) { JustPressed.Add(control); }

        public static void Hold(Control control)
        {
            if (Held.Add(control)) JustPressed.Add(control);
        }

        public static void Release(Control control) { Held.Remove(control); }

        public static void Kill() { PlayerPed.Health = 0; }

        // The offset turned by a heading in degrees: facing north, (0,-1,0) is 1 m south.
        public static Vector3 Turn(Vector3 offset, float heading)
        {
            double r = heading * System.Math.PI / 180.0;
            float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
            return new Vector3(offset.X * c - offset.Y * s, offset.X * s + offset.Y * c, offset.Z);
        }

        // The gameplay camera stands 3 m behind the player and 1 m up, looking the player's way.
        public static Vector3 CameraPosition()
        {
            return PlayerPed.Position - PlayerPed.ForwardVector * 3f + new Vector3(0f, 0f, 1f);
        }

        // A 50 degree wide 16:9 view; a point behind the camera or outside the view is off screen.
        internal static bool WorldToScreen(Vector3 point, out float x, out float y)
        {
            Vector3 d = point - CameraPosition(), forward = PlayerPed.ForwardVector;
            Vector3 right = new Vector3(forward.Y, -forward.X, 0f);
            float depth = Vector3.Dot(d, forward), half = (float)System.Math.Tan(25.0 * System.Math.PI / 180.0);
            if (depth <= 0.01f)
            {
                x = y = -1f;
                return false;
            }
            x = 0.5f + 0.5f * Vector3.Dot(d, right) / (depth * half);
            y = 0.5f - 0.5f * d.Z / (depth * half * 9f / 16f);
            return x >= 0f && x <= 1f && y >= 0f && y <= 1f;
        }
    }
}
