/*
 * Tests the loot inside the exhibition, the HUD that shows the take, and the two ini options, all
 * through the HeistTest harness. LootTests enters, walks to each loot point, and reads the take
 * text on the next frame. Art pays once per item, the vault opens only after the fingerprint hack,
 * and deposit boxes and tables pay after holding or waiting. SettingsTests starts with Scope Out
 * and Music both set to 1 and checks the loot markers and the music events.
 */
using System.Linq;
using GTA;
using GTA.Native;
using Xunit;

namespace KortzCenterHeist.Tests
{
    public class LootTests : HeistTest
    {
        /// <summary>
        /// Counting sprites from this dictionary shows whether the hack screen is drawn.
        /// </summary>
        const string Minigame = "fingerprint_hacking_minigame";

        [Fact]
        public void ArtIsTakenOnceEachAndRaisesTheTakeByItsKind()
        {
            Enter();
            At(2625.2f, 5885f);
            Press(Control.Context);
            // A second press at the same painting adds nothing, and two painting models remain
            // after one is taken.
            Assert.Equal("~w~TAKE $150000", Take);
            Press(Control.Context);
            Assert.Equal("~w~TAKE $150000", Take);
            Assert.Equal(2, ScriptHost.Entities.Count(e => e.Model.ToString().StartsWith("m26_1_prop_m61_painting")));
            At(2631f, 5885f);
            Press(Control.Context);
            // The display case is smashed with an animation and adds 100000, taking 150000 to
            // 250000; the last item adds 50000 and, like the painting, pays only once.
            Assert.Equal("anim@scripted@kortz@ig10_meth_smash_glass@male@ smash_glass", Player.Animation);
            Assert.Equal("~w~TAKE $250000", Take);
            At(2625.5f, 5899f);
            Press(Control.Context);
            Assert.Equal("~w~TAKE $300000", Take);
            Press(Control.Context);
            Assert.Equal("~w~TAKE $300000", Take);
        }

        [Fact]
        public void TheTakeIsShownOnlyInside()
        {
            // Before entering no text is drawn; inside, the take starts at $0 on a timer bar
            // background, and with Scope Out off no medal markers appear.
            Assert.Empty(ScriptHost.Texts);
            Enter();
            Assert.Equal("~w~TAKE $0", Take);
            Assert.Contains(ScriptHost.Sprites, s => s.Dict == "timerbars" && s.Name == "all_black_bg");
            Assert.DoesNotContain(ScriptHost.Sprites, s => s.Name == "common_medal");
        }

        [Fact]
        public void TheHackOpensTheVaultOnlyWhenEveryRowIsInOrder()
        {
            Enter();
            At(2634f, 5909.3f);
            Press(Control.Context);
            // The first row is stepped R where the solution needs L, so the door stays closed and
            // all ten hack sprites stay drawn.
            Pads("R", "LLL", "RR", "R", "R", "L", "L", "RR");
            Assert.Single(Models("ch_prop_ch_vaultdoor01x"));
            Assert.Equal(10, ScriptHost.Sprites.Count(s => s.Dict == Minigame));
            // Eight up presses bring the selection back to the first row, which then needs two
            // lefts: one to undo the wrong R and one for the L the solution needs.
            for (int i = 0; i < 8; i++) Press(Control.ScriptPadUp);
            Pads("LL");
            Assert.Empty(Models("ch_prop_ch_vaultdoor01x"));
            At(2630f, 5914f);
            Assert.DoesNotContain(ScriptHost.Sprites, s => s.Dict == Minigame);
            Assert.True(Shown("Press ~INPUT_CONTEXT~ to drill the deposit box."));
        }

        [Fact]
        public void ADepositBoxIsDrilledWhileAttackIsHeldAndPaysOnce()
        {
            Enter();
            Solve();
            At(2630f, 5914f);
            Press(Control.Context);
            ScriptHost.Tick(ScriptHost.SceneLength / ScriptHost.FrameTime + 1);
            Assert.True(Shown("Hold ~INPUT_ATTACK~ to drill."));
            // A 50-frame hold followed by a release pays nothing. Holding again for 60 frames pays
            // 25000, and afterwards the box no longer offers the drill prompt.
            ScriptHost.Hold(Control.Attack);
            ScriptHost.Tick(50);
            ScriptHost.Release(Control.Attack);
            ScriptHost.Tick(20);
            Assert.Equal("~w~TAKE $0", Take);
            ScriptHost.Hold(Control.Attack);
            ScriptHost.Tick(60);
            Assert.Equal("~w~TAKE $25000", Take);
            ScriptHost.Release(Control.Attack);
            At(2630f, 5914f);
            Assert.False(Shown("Press ~INPUT_CONTEXT~ to drill the deposit box."));
        }

        [Fact]
        public void ATableIsGrabbedUntilDoneOrCancelledAndThePileGoes()
        {
            Enter();
            Solve();
            At(2629f, 5917f);
            Press(Control.Context);
            ScriptHost.Tick(500);
            Assert.Equal("~w~TAKE $60000", Take);
            Assert.Empty(Models("h4_prop_h4_cash_stack_01a"));
            At(2634f, 5917f);
            Press(Control.Context);
            ScriptHost.Tick(80);
            // The gold table is cancelled after 80 frames, yet 200 frames later the take has risen
            // by 30000 to 90000 and the gold stack is gone.
            Press(Control.FrontendCancel);
            ScriptHost.Tick(200);
            Assert.Equal("~w~TAKE $90000", Take);
            Assert.Empty(Models("h4_prop_h4_gold_stack_01a"));
        }
    }

    public class SettingsTests : HeistTest
    {
        public SettingsTests() : base("1", "1") { }

        /// <summary>
        /// Medal sprites are the loot markers drawn when Scope Out is on.
        /// </summary>
        static int Markers { get { return ScriptHost.Sprites.Count(s => s.Name == "common_medal"); } }

        [Fact]
        public void ScopeOutMarksEachLootItemStillInPlace()
        {
            Enter();
            At(2632f, 5860f);
            // Nine markers are visible from here; after the painting is taken only eight remain,
            // so only loot still in place is marked.
            Assert.Equal(9, Markers);
            At(2625.2f, 5885f);
            Press(Control.Context);
            At(2632f, 5860f);
            Assert.Equal(8, Markers);
        }

        static string[] MusicEvents
        {
            get { return ScriptHost.Calls.Where(c => c.Hash == Hash.TRIGGER_MUSIC_EVENT).Select(c => (string)c.Arguments[0]).ToArray(); }
        }

        [Fact]
        public void TheMusicOptionStartsTheMusicOnEnteringAndStopsItAtTheEnd()
        {
            Enter();
            // With Music on, entering triggers the start event and a death triggers the stop
            // event.
            Assert.Equal("MP261_MUSIC_START", MusicEvents.Last());
            ScriptHost.Kill();
            ScriptHost.Tick();
            Assert.Equal("MP261_STOP_MUSIC_STOP", MusicEvents.Last());
            // Load resets the host, so the earlier events are gone; with Music 0, no event is
            // triggered at all.
            Load("1", "0");
            Enter();
            ScriptHost.Kill();
            ScriptHost.Tick();
            Assert.Empty(MusicEvents);
        }
    }
}
