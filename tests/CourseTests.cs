/*
 * Runs the mission end to end through the HeistTest harness and checks what the host recorded:
 * native calls, entities, blips, help texts, notifications and sprites. The tests follow the
 * mission's order. The load tick places the board, Start at the board begins the heist, Enter
 * moves the player inside, and unlocking an exit pays out and plays the cutscene. Other tests
 * cover failure on death, cleanup on abort, the ini helpers reached through reflection, and the
 * beam sprite geometry.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

namespace KortzCenterHeist.Tests
{
    public class CourseTests : HeistTest
    {
        /// <summary>
        /// Counts hidden freemode peds, which these tests treat as the cutscene cast: 3 once inside
        /// and at the payout, 0 after the cutscene ends.
        /// </summary>
        static int CutscenePeds { get { return ScriptHost.Entities.Count(e => e.Model == "mp_m_freemode_01" && !e.IsVisible); } }

        [Fact]
        public void FirstTickLoadsTheInteriorTheBoardAndTheStartBlip()
        {
            // Both requests must already be recorded by the tick Load ran in the constructor; the
            // board and its blip are checked after one more tick.
            Assert.Contains(ScriptHost.Calls, c => c.Hash == Hash.REQUEST_IPL && (string)c.Arguments[0] == "m26_1_int_art_worshop");
            Assert.Contains(ScriptHost.Calls, c => c.Hash == Hash.REQUEST_ANIM_DICT && (string)c.Arguments[0] == "anim@amb@board_room@whiteboard@");
            ScriptHost.Tick();
            Entity board = Assert.Single(Models("prop_planning_b1"));
            Assert.Equal(board.Position, Assert.Single(Blips("Kortz Center Heist")).Position);
        }

        [Fact]
        public void IniHelpersReadAndWriteThroughTheProfileReplacement()
        {
            // The ini helpers are non-public instance methods, so they are found by name through
            // reflection and invoked on the running script with boxed arguments.
            Func<string, object[], object> call = (name, args) =>
                typeof(KortzCenterHeist).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Script, args);
            // The constructor wrote Scope Out=0, so Read returns "0"; a missing key returns the
            // third argument instead.
            Assert.Equal("0", call("Read", new object[] { "Scope Out", "Settings", "" }));
            Assert.Equal("fallback", call("Read", new object[] { "Missing", "Settings", "fallback" }));
            Assert.False((bool)call("KeyExists", new object[] { "Missing", "Settings" }));
            call("Write", new object[] { "Written", "1", "Settings" });
            Assert.True((bool)call("KeyExists", new object[] { "Written", "Settings" }));
            call("DeleteKey", new object[] { "Written", "Settings" });
            Assert.False((bool)call("KeyExists", new object[] { "Written", "Settings" }));
            Assert.True((bool)call("KeyExists", new object[] { "Scope Out", "Settings" }));
            call("DeleteSection", new object[] { "Settings" });
            Assert.False((bool)call("KeyExists", new object[] { "Scope Out", "Settings" }));
            // Once its only section is deleted the ini file on disk is empty, which shows the
            // helpers write through to the file.
            Assert.Equal("", File.ReadAllText(Path.Combine("scripts", "KortzCenterHeist.ini")));
        }

        [Fact]
        public void ContextAtTheBoardStartsTheHeist()
        {
            // At 3.5 units from the spot Start uses, no prompt may show yet.
            At(706.5f, -960f, 30.4f);
            Assert.Empty(ScriptHost.HelpTexts);
            Start();
            Entity van = Assert.Single(Models("speedo"));
            Assert.Equal("Alpha Mail Van", van.CurrentBlip.Name);
            Assert.True(Assert.Single(Blips("Kortz Center")).ShowRoute);
            Assert.Contains(ScriptHost.Notifications, n => n.StartsWith("Lester: "));
            Press(Control.Context);
            Assert.Single(Models("speedo"));
        }

        [Fact]
        public void ContextAtTheEntranceSpawnsTheExhibitionAndPutsThePlayerInside()
        {
            Start();
            At(-2230f, 265f, 174.6f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to enter the Kortz Center."));
            Press(Control.Context);
            // One tick after the press, the player must already be inside with the fade finished.
            Assert.Equal(new Vector3(2631f, 5881f, -60.98f), Player.Position);
            Assert.False(ScriptHost.FadedOut);
            Assert.Empty(Blips("Kortz Center"));
            Assert.Equal(3, Blips("Security").Length);
            Assert.Equal(3, Blips("Keypad").Length);
            Assert.Equal(3, CutscenePeds);
            Assert.Equal(30, ScriptHost.Lines.Count);
        }

        [Fact]
        public void UnlockingAnExitPaysTheTakeRestoresTheOutfitAndPlaysTheCutscene()
        {
            // Props on anchors 0 to 2 are set first so the test can check that the payout puts
            // each one back.
            Function.Call(Hash.SET_PED_PROP_INDEX, Player, 0, 5, 1, true);
            Function.Call(Hash.SET_PED_PROP_INDEX, Player, 1, 7, 2, true);
            Function.Call(Hash.SET_PED_PROP_INDEX, Player, 2, 3, 0, true);
            Enter();
            // Taking this painting makes the take 150000, which the exit then pays out.
            At(2625.2f, 5885f);
            Press(Control.Context);
            At(2626f, 5925f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to unlock the Exhibition exit."));
            Press(Control.Context);
            Assert.Equal(150000, Game.Player.Money);
            Assert.Contains("~g~Kortz Center Heist passed.~s~ Take: $150000", ScriptHost.Notifications);
            Assert.Equal(new[] { 5, 7, 3 }, new[] { 0, 1, 2 }.Select(a => Function.Call<int>(Hash.GET_PED_PROP_INDEX, Player, a)));
            Assert.True(ScriptHost.CutscenePlaying);
            Assert.True(Player.IsInvincible);
            Assert.Equal(3, CutscenePeds);
            Assert.Empty(Models("prop_cs_padlock"));
            // Ticks enough frames to cover the whole cutscene plus one; after that the player is
            // vulnerable again, the screen is faded in, and the cast is gone.
            ScriptHost.Tick(ScriptHost.CutsceneLength / ScriptHost.FrameTime + 1);
            Assert.False(Player.IsInvincible);
            Assert.False(ScriptHost.FadedOut);
            Assert.Equal(0, CutscenePeds);
            At(706.5f, -963.5f, 30.4f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to plan the Kortz Center Heist."));
        }

        [Fact]
        public void DyingMidHeistFailsItAndLeavesNothingBehind()
        {
            Enter();
            // Only the player and the board, with its start blip, may survive a death; the
            // sequence comparison also fixes their order.
            ScriptHost.Kill();
            ScriptHost.Tick();
            Assert.Contains("Heist failed.", ScriptHost.Notifications);
            Assert.Equal(new[] { "player_zero", "prop_planning_b1" }, ScriptHost.Entities.Select(e => e.Model.ToString()));
            Assert.Equal(new[] { "Kortz Center Heist" }, ScriptHost.Blips.Select(b => b.Name));
        }

        [Fact]
        public void AbortRemovesTheMissionAndWhatTheLoadSpawned()
        {
            Enter();
            // Unlike a death, an abort also removes the board and its blip.
            ScriptHost.Abort();
            Assert.Equal(new Entity[] { Player }, ScriptHost.Entities);
            Assert.Empty(ScriptHost.Blips);
        }

        [Fact]
        public void DrawTexturedBeamStretchesOneSpriteBetweenTheProjectedEnds()
        {
            // The expected values come from projecting both ends with the host's own
            // screen-coordinate native, so the test checks the sprite math and not the projection.
            Vector3 start = new Vector3(-1f, 10f, 1f), end = new Vector3(1f, 12f, 2f);
            var ends = new[] { start, end }.Select(p =>
            {
                OutputArgument x = new OutputArgument(), y = new OutputArgument();
                Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, p.X, p.Y, p.Z, x, y);
                return new PointF(x.GetResult<float>(), y.GetResult<float>());
            }).ToArray();
            ScriptHost.Sprites.Clear();
            KortzCenterHeist.DrawTexturedBeam(start, end, "dict", "beam", 0.01f, Color.Red);
            ScriptHost.Sprite beam = Assert.Single(ScriptHost.Sprites);
            float dx = ends[1].X - ends[0].X, dy = ends[1].Y - ends[0].Y;
            // The sprite sits at the midpoint of the projected ends and is as wide as the
            // thickness and as long as their distance. It is turned by the segment angle plus 90
            // degrees because its length lies along its height. For example, ends at (0.4, 0.5)
            // and (0.6, 0.5) give centre (0.5, 0.5), height 0.2 and heading 90.
            Assert.Equal((ends[0].X + ends[1].X) / 2f, beam.X, 5);
            Assert.Equal((ends[0].Y + ends[1].Y) / 2f, beam.Y, 5);
            Assert.Equal(0.01f, beam.Width);
            Assert.Equal(Math.Sqrt(dx * dx + dy * dy), beam.Height, 5);
            Assert.Equal(Math.Atan2(dy, dx) * 180.0 / Math.PI + 90.0, beam.Heading, 3);
        }
    }
}
