// Stand-in for GTA V and its script host ScriptHookVDotNet v2: the script base class, the game,
// the world and the screen, as far as the script calls them.
using System;
using System.Drawing;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event EventHandler Aborted;

        internal void RaiseTick() { if (Tick != null) Tick(this, EventArgs.Empty); }
        internal void RaiseAborted() { if (Aborted != null) Aborted(this, EventArgs.Empty); }

        // The game goes on while a script waits: its clock moves on by ms.
        public static void Wait(int ms) { ScriptHost.GameTime += ms; }
    }

    public sealed class Player
    {
        internal Player() { }

        public Ped Character { get { return ScriptHost.PlayerPed; } }
        public int Money { get; set; }
        public bool IgnoredByEveryone { get; set; }
    }

    public static class Game
    {
        public static Player Player { get { return ScriptHost.Player; } }
        public static int GameTime { get { return ScriptHost.GameTime; } }
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, where the game reports its actual resolution.
        /// </summary>
        public static Size ScreenResolution { get { return new Size(1920, 1080); } }

        public static bool IsControlJustPressed(int index, Control control) { return ScriptHost.JustPressed.Contains(control); }

        public static bool IsControlPressed(int index, Control control)
        {
            return ScriptHost.JustPressed.Contains(control) || ScriptHost.Held.Contains(control);
        }

        /// <summary>
        /// Does nothing in this stub, so a control the script disables still reads as pressed,
        /// unlike the game, which blocks it for the frame.
        /// </summary>
        public static void DisableControlThisFrame(int index, Control control) { }

        /// <summary>
        /// Here and in FadeScreenOut the time is ignored and the fade is instant, where the game
        /// fades over that many milliseconds.
        /// </summary>
        public static void FadeScreenIn(int time) { ScriptHost.FadedOut = false; }

        public static void FadeScreenOut(int time) { ScriptHost.FadedOut = true; }

        // Jenkins one-at-a-time over the lower-case name, as the game hashes its names.
        public static int GenerateHash(string input)
        {
            uint hash = 0;
            foreach (char c in (input ?? "").ToLowerInvariant())
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return unchecked((int)hash);
        }
    }

    public static class UI
    {
        public static void Notify(string message) { ScriptHost.Notifications.Add(message); }

        public static void ShowHelpMessage(string helpText) { ScriptHost.HelpTexts.Add(helpText); }
    }

    public class UIText
    {
        /// <summary>
        /// position and scale are ignored in this stub, and Draw records only the caption, where
        /// the game draws the text at that place and size.
        /// </summary>
        public UIText(string caption, Point position, float scale)
        {
            Caption = caption;
        }

        public string Caption { get; set; }

        public void Draw() { ScriptHost.Texts.Add(Caption); }
    }

    public static class World
    {
        public static Camera RenderingCamera { get; set; }

        /// <summary>
        /// dynamic and placeOnGround are ignored; the prop stays at the given position, where the
        /// game can set it on the ground.
        /// </summary>
        public static Prop CreateProp(Model model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround)
        {
            return new Prop(model, position, rotation);
        }

        public static Ped CreatePed(Model model, Vector3 position, float heading) { return new Ped(model, position, heading); }

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading) { return new Vehicle(model, position, heading); }

        public static Blip CreateBlip(Vector3 position) { return new Blip(null, position); }

        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov) { return new Camera(); }

        public static Prop[] GetNearbyProps(Vector3 position, float radius, Model model)
        {
            return ScriptHost.Entities.OfType<Prop>().Where(p => p.Model == model && p.Position.DistanceTo(position) <= radius).ToArray();
        }

        // The nearest entity with collision whose 0.5 m sphere the segment crosses; one that holds
        // the source point, as the observer does, is not hit.
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectOptions options)
        {
            Vector3 dir = target - source;
            float length = dir.Length();
            Entity best = null;
            float bestAlong = float.MaxValue;
            foreach (Entity e in ScriptHost.Entities)
            {
                Vector3 rel = e.Position - source;
                if (!e.HasCollision || rel.Length() < 0.5f || length == 0f) continue;
                float along = Vector3.Dot(rel, dir) / length;
                if (along < 0f || along > length + 0.5f) continue;
                if ((rel - dir * (along / length)).Length() < 0.5f && along < bestAlong)
                {
                    best = e;
                    bestAlong = along;
                }
            }
            return new RaycastResult(best);
        }
    }

    public enum Control
    {
        Sprint = 21, Jump = 22, Enter = 23, Attack = 24, Aim = 25, Phone = 27, MoveLeftRight = 30, MoveUpDown = 31,
        MoveUpOnly = 32, MoveDownOnly = 33, MoveLeftOnly = 34, Cover = 44, Context = 51, MeleeAttackLight = 140,
        FrontendDown = 187, FrontendUp = 188, FrontendLeft = 189, FrontendRight = 190, FrontendAccept = 201,
        FrontendCancel = 202, ScriptPadUp = 232, ScriptPadDown = 233, ScriptPadLeft = 234, ScriptPadRight = 235,
        Attack2 = 257,
    }

    public enum BlipColor { White = 0, Red = 1, Green = 2, Blue = 3, Yellow = 5 }

    public enum BlipSprite { Standard = 1 }

    public enum VehicleColor { WornBlack = 21 }

    public enum VehicleLockStatus { None = 0, Unlocked = 1 }

    [Flags]
    public enum AnimationFlags { None = 0, Loop = 1, StayInEndFrame = 2 }

    public enum IntersectOptions { Everything = -1 }

    public enum Bone { SKEL_Spine3 = 24818 }

    public enum WeaponHash : uint
    {
        Unarmed = 2725352035, Pistol = 453432689, CombatPistol = 1593441988, HeavyPistol = 3523564046,
        CarbineRifle = 2210333304, PumpShotgun = 487013001, SMG = 736523883, SMGMk2 = 2024373456,
        AssaultSMG = 4024951519, APPistol = 584646201, SNSPistol = 3218215474, Pistol50 = 2578377531,
        Revolver = 3249783761, RevolverMk2 = 3415619887, CompactRifle = 1649403952, MachinePistol = 3675956304,
        MicroSMG = 324215364, MiniSMG = 3173288789, AssaultRifle = 3220176749, BullpupRifleMk2 = 2228681469,
        CombatMGMk2 = 3686625920, CarbineRifleMk2 = 4208062921, SpecialCarbineMk2 = 2526821735,
    }
}
