/*
 * Tests how the exhibition's security notices the player and how each measure is switched off.
 * Alerts counts how many times the alert notification was posted. Guards see within a set range,
 * staff and cameras alert on sight, and unsilenced shots and crossed tripwires alert. The CCTV
 * terminal turns the cameras off and the keypads turn off laser sections. The last two tests cover
 * the random staff idles and crouch clips, and the crouch stages of intro, loop and outro.
 */
using System.Linq;
using GTA;
using GTA.Native;
using Xunit;

namespace KortzCenterHeist.Tests
{
    public class SecurityTests : HeistTest
    {
        // The guard at the north end, facing south down the hall.
        static Ped FarGuard { get { return Models("s_m_m_kortzsecurity_01").Cast<Ped>().Single(p => p.Position.Y == 5929f); } }

        [Fact]
        public void AGuardThatSeesThePlayerFightsAndRaisesTheAlarm()
        {
            Enter();
            At(2631f, 5899.5f);
            // Here the player is 29.5 units south of the far guard, well inside its 70-unit sight,
            // so the guard must fight and exactly one alert must be posted.
            Assert.True(FarGuard.IsInCombatAgainst(Player));
            Assert.Equal(1, Alerts);
            // The game reads both ranges as floats: an int would reach it as a tiny range.
            var ranges = ScriptHost.Calls.Where(c => c.Arguments.Length == 2 && c.Arguments[0] == FarGuard);
            // Exactly one hearing-range call and one seeing-range call must target this guard, and
            // each must pass a float.
            Assert.Equal(1f, Assert.IsType<float>(ranges.Single(c => c.Hash == Hash.SET_PED_HEARING_RANGE).Arguments[1]));
            Assert.Equal(70f, Assert.IsType<float>(ranges.Single(c => c.Hash == Hash.SET_PED_SEEING_RANGE).Arguments[1]));
        }

        [Fact]
        public void AGuardDoesNotSeeThePlayerOutOfRangeOrBehindADisplay()
        {
            Enter();
            At(2631f, 5897f);
            At(2634.03f, 5899.5f);
            Assert.False(FarGuard.IsInCombatAgainst(Player));
            Assert.Equal(0, Alerts);
        }

        [Fact]
        public void OnlyAShotFromAWeaponThatIsNotSilencedRaisesTheAlarm()
        {
            Enter();
            Player.Weapons.Give(WeaponHash.Pistol, 100, true, true);
            Player.Silenced = true;
            // One frame firing while silenced posts nothing; with the silencer off and Attack
            // still held, the next frame alerts.
            ScriptHost.Hold(Control.Attack);
            ScriptHost.Tick();
            Assert.Equal(0, Alerts);
            Player.Silenced = false;
            ScriptHost.Tick();
            Assert.Equal(1, Alerts);
        }

        [Fact]
        public void StaffWhoSeeThePlayerRaiseTheAlarmOnce()
        {
            Enter();
            At(2638.5f, 5881.5f);
            // After four frames in view the count is still one, so a sighting does not raise the
            // alarm again on each frame.
            ScriptHost.Tick(3);
            Assert.Equal(1, Alerts);
        }

        [Fact]
        public void StandingAtACamerasViewPointRaisesTheAlarm()
        {
            Enter();
            // Each of the three cameras draws a gradient sprite while it is on.
            Assert.Equal(3, ScriptHost.Sprites.Count(s => s.Name == "gradient_bgd"));
            At(2625.91f, 5880.91f);
            Assert.Equal(1, Alerts);
        }

        [Fact]
        public void TheCctvTerminalTurnsEveryCameraOff()
        {
            Enter();
            At(2629f, 5881.5f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to turn off the security cameras."));
            Press(Control.Context);
            Assert.Equal("anim@scripted@player@fix_agy_ig5_handover@male@ desk_seated", Player.Animation);
            At(2625.91f, 5880.91f);
            Assert.Equal(0, Alerts);
            Assert.DoesNotContain(ScriptHost.Sprites, s => s.Name == "gradient_bgd");
            // After the terminal is used, no camera sprite is drawn and no blip with sprite 604
            // remains.
            Assert.DoesNotContain(ScriptHost.Blips, b => b.Sprite == (BlipSprite)604);
        }

        [Fact]
        public void ATripwireAlertsUnlessThePlayerJumpsTheLowOne()
        {
            Enter();
            Assert.Equal(30, ScriptHost.Lines.Count);
            ScriptHost.Hold(Control.Jump);
            // Holding Jump while at the low wire avoids the alert; releasing it there alerts on
            // the next frame.
            At(2631f, 5898f);
            Assert.Equal(0, Alerts);
            ScriptHost.Release(Control.Jump);
            ScriptHost.Tick();
            Assert.Equal(1, Alerts);
        }

        [Fact]
        public void KeypadsTurnOffTheirSectionsOfTheGrid()
        {
            Enter();
            At(2625.8f, 5883f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to disable this section of the laser grid."));
            Press(Control.Context);
            // Waits out the keypad scene plus two frames; the first keypad removes its own blip
            // and 10 of the 30 beams.
            ScriptHost.Tick(ScriptHost.SceneLength / ScriptHost.FrameTime + 2);
            Assert.Equal(2, Blips("Keypad").Length);
            Assert.Equal(20, ScriptHost.Lines.Count);
            At(2631f, 5896f);
            Assert.Equal(0, Alerts);
            // The cleared point posts nothing, while this point in a section that is still live
            // alerts once.
            At(2631.345f, 5891.679f);
            Assert.Equal(1, Alerts);
            At(2638.5f, 5894f);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to disable the laser grid."));
            // The second keypad removes every remaining beam at once, leaving one keypad blip.
            Press(Control.Context);
            ScriptHost.Tick(ScriptHost.SceneLength / ScriptHost.FrameTime + 2);
            Assert.Single(Blips("Keypad"));
            Assert.Empty(ScriptHost.Lines);
        }

        [Fact]
        public void RandomPicksReachTheFourthStaffIdleAndAFirstCrouchClipBeyondOne()
        {
            // Each seed resets the host with its own random sequence and replays the entry,
            // collecting every staff idle and first crouch clip seen. Over the eight seeds the
            // fourth idle must appear, and at least one first clip must differ from
            // crouch_01_intro.
            var idles = new System.Collections.Generic.HashSet<string>();
            var clips = new System.Collections.Generic.HashSet<string>();
            for (int seed = 1; seed <= 8; seed++)
            {
                ScriptHost.Reset(seed);
                ScriptHost.Start<KortzCenterHeist>();
                Enter();
                idles.UnionWith(Models("a_m_y_business_01").Concat(Models("a_f_y_business_01")).Select(p => ((Ped)p).Animation));
                ScriptHost.Hold(Control.Enter);
                ScriptHost.Tick();
                ScriptHost.Release(Control.Enter);
                clips.Add(Player.Animation);
            }
            Assert.Contains("missmic_4premierjimwaitbef_prem wait_base", idles);
            Assert.Contains(clips, c => !c.EndsWith("crouch_01_intro"));
        }

        [Fact]
        public void HoldingEnterCrouchesThroughIntroLoopAndOutro()
        {
            Enter();
            ScriptHost.Hold(Control.Enter);
            ScriptHost.Tick();
            // The intro is one of crouch_01 to crouch_03. After 40 frames it moves to its loop,
            // releasing Enter plays the outro, and 61 frames later no animation remains.
            Assert.Matches("^anim@scripted@kortz@ig5_crouch@male@ crouch_0[1-3]_intro$", Player.Animation);
            ScriptHost.Tick(40);
            Assert.EndsWith("_loop", Player.Animation);
            ScriptHost.Release(Control.Enter);
            ScriptHost.Tick();
            Assert.EndsWith("_outro", Player.Animation);
            ScriptHost.Tick(61);
            Assert.Null(Player.Animation);
        }
    }
}
