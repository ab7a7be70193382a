/*
 * Supports several stages of the heist through fields shared across this partial class: the
 * fingerprint hack's slice indices and images, weapon rolls for spawned peds, lockbox drilling
 * setup, guard stealth, the van, keypads and a timed drain counter. resethack sets the eight hack
 * indices together with their matching images, and selectslices recomputes the images from the
 * indices after they change. createdepositscene fills the drilling fields and requests its audio
 * and animations before it sets drillstate. setStealth clears alerted, and newStealthTick does its
 * work only while alerted stays false. keypadorcrouch runs either the keypad prompt or a crouch
 * state machine, and drain lowers D6 in steps once a control is pressed.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System.Drawing;

namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script
    {
        /// <summary>
        /// Maps each of the eight indices hackone to hackeight onto its cayos string. An index n
        /// from 0 to 7 selects slice number n + 1, so every index uses the same eight images. An
        /// index outside 0 to 7 matches no branch, and its cayos string keeps its previous value.
        /// The eight blocks are independent and follow the same rule, so their order does not
        /// matter.
        /// </summary>
        private void selectslices()
        {

            //1.1

            if (hackone == 0)
            {
                // For example, hackone 0 gives slice_01 here, and hackone 7 gives slice_08 in the
                // last branch of this block.
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackone == 1)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackone == 2)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackone == 3)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackone == 4)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackone == 5)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackone == 6)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackone == 7)
            {
                cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }


            //2.1

            if (hacktwo == 0)
            {
                // For example, hacktwo 4 selects slice_05 further down this block, which matches
                // the value resethack gives cayos2.
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hacktwo == 1)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hacktwo == 2)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hacktwo == 3)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hacktwo == 4)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hacktwo == 5)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hacktwo == 6)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hacktwo == 7)
            {
                cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }


            //3.1

            if (hackthree == 0)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackthree == 1)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackthree == 2)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackthree == 3)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackthree == 4)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackthree == 5)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackthree == 6)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackthree == 7)
            {
                cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }

            //4.1

            if (hackfour == 0)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackfour == 1)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackfour == 2)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackfour == 3)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackfour == 4)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackfour == 5)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackfour == 6)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackfour == 7)
            {
                cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }


            //5.1

            if (hackfive == 0)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackfive == 1)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackfive == 2)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackfive == 3)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackfive == 4)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackfive == 5)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackfive == 6)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackfive == 7)
            {
                cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }


            //6.1

            if (hacksix == 0)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hacksix == 1)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hacksix == 2)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hacksix == 3)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hacksix == 4)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hacksix == 5)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hacksix == 6)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hacksix == 7)
            {
                cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }

            //7.1

            if (hackseven == 0)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackseven == 1)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackseven == 2)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackseven == 3)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackseven == 4)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackseven == 5)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackseven == 6)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackseven == 7)
            {
                cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }

            //8.1

            if (hackeight == 0)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            }

            if (hackeight == 1)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            }

            if (hackeight == 2)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            }

            if (hackeight == 3)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            }

            if (hackeight == 4)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            }

            if (hackeight == 5)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
            }

            if (hackeight == 6)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            }

            if (hackeight == 7)
            {
                cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            }
        }
        /// <summary>
        /// Puts the eight indices and eight cayos strings into a matching starting set. Each string
        /// is the slice that selectslices would pick for its index: hackone 1 gives
        /// slice_02, hacktwo 4 gives slice_05, hackthree 0 gives slice_01, and so on. If one of
        /// these index values is changed, change its cayos string to match, or call
        /// selectslices afterwards.
        /// </summary>
        private void resethack()
        {
            // Each index and its cayos string below follow the selectslices rule. For example,
            // hackeight 5 pairs with slice_06, and hackfour 2 pairs with slice_03.
            hackeight = 5;
            firstanimationforcayodone = true;
            hackseven = 7;
            hacksix = 6;
            hackfive = 3;
            hackfour = 2;
            hackthree = 0;
            hacktwo = 4;
            hackone = 1;
            // These two values are the starting selection position that the reset restores with
            // the indices.
            spriteXselect = 0.326f;
            spriteYselect = 0.358f;
            cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
            cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
            cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
            cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
            cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
            cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
            cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
            cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
        }

        /// <summary>
        /// Starts the seated desk animation on the player with default blend and duration
        /// arguments.
        /// </summary>
        private void enteranim()
        {
            Game.Player.Character.Task.PlayAnimation("anim@scripted@player@fix_agy_ig5_handover@male@", "desk_seated");
        }

        /// <summary>
        /// Returns a random weapon for tier a. Tiers 0 and 1 give pistols, and tiers 2 and 3 give
        /// mostly SMGs and rifles. Repeated cases weight the draw. Any a other than 0 to 3, and any
        /// roll that matches no case, gives a Pistol.
        /// </summary>
        private WeaponHash rndw(int a)
        {
            switch (a)
            {
                case 0:
                    // Tier 0 has five cases. Pistol fills two of them, cases 0 and 1, so it is
                    // twice as likely as each of the other three pistols.
                    switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 5))
                    {
                        case 0:
                            return WeaponHash.Pistol;
                        case 1:
                            return WeaponHash.Pistol;
                        case 2:
                            return WeaponHash.HeavyPistol;
                        case 3:
                            return WeaponHash.CombatPistol;
                        case 4:
                            return WeaponHash.APPistol;
                        default:
                            return WeaponHash.Pistol;
                    }
                case 1:
                    // Tier 1 adds the SNS pistol, Pistol50 and both revolvers to the tier 0 set.
                    // Pistol still fills two of the nine cases.
                    switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 9))
                    {
                        case 0:
                            return WeaponHash.Pistol;
                        case 1:
                            return WeaponHash.Pistol;
                        case 2:
                            return WeaponHash.HeavyPistol;
                        case 3:
                            return WeaponHash.CombatPistol;
                        case 4:
                            return WeaponHash.APPistol;
                        case 5:
                            return WeaponHash.SNSPistol;
                        case 6:
                            return WeaponHash.Pistol50;
                        case 7:
                            return WeaponHash.Revolver;
                        case 8:
                            return WeaponHash.RevolverMk2;
                        default:
                            return WeaponHash.Pistol;
                    }
                case 2:
                    // Tier 2 has twelve cases. AssaultRifle fills three, CarbineRifle two, and
                    // each of the remaining seven weapons fills one.
                    switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 12))
                    {
                        case 0:
                            return WeaponHash.CompactRifle;
                        case 1:
                            return WeaponHash.MachinePistol;
                        case 2:
                            return WeaponHash.SMG;
                        case 3:
                            return WeaponHash.MicroSMG;
                        case 4:
                            return WeaponHash.MiniSMG;
                        case 5:
                            // This weapon is given as a raw hash cast to WeaponHash, not as a
                            // named member.
                            return (WeaponHash)350597077;
                        case 6:
                            return WeaponHash.AssaultRifle;
                        case 7:
                            return WeaponHash.AssaultRifle;
                        case 8:
                            return WeaponHash.AssaultRifle;
                        case 9:
                            return WeaponHash.CarbineRifle;
                        case 10:
                            return WeaponHash.CarbineRifle;
                        case 11:
                            return WeaponHash.CarbineRifleMk2;
                        default:
                            return WeaponHash.Pistol;
                    }
                case 3:
                    // Tier 3 weights AssaultRifle, CarbineRifle and CarbineRifleMk2 at three of
                    // twelve cases each. SpecialCarbineMk2, BullpupRifleMk2 and CombatMGMk2 get
                    // one case each.
                    switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 12))
                    {
                        case 0:
                            return WeaponHash.AssaultRifle;
                        case 1:
                            return WeaponHash.AssaultRifle;
                        case 2:
                            return WeaponHash.SpecialCarbineMk2;
                        case 3:
                            return WeaponHash.AssaultRifle;
                        case 4:
                            return WeaponHash.CarbineRifle;
                        case 5:
                            return WeaponHash.BullpupRifleMk2;
                        case 6:
                            return WeaponHash.CarbineRifle;
                        case 7:
                            return WeaponHash.CarbineRifle;
                        case 8:
                            return WeaponHash.CombatMGMk2;
                        case 9:
                            return WeaponHash.CarbineRifleMk2;
                        case 10:
                            return WeaponHash.CarbineRifleMk2;
                        case 11:
                            return WeaponHash.CarbineRifleMk2;
                        default:
                            return WeaponHash.Pistol;
                    }
                // If a is not one of tiers 0 to 3, the method returns a Pistol without rolling.
                default:
                    return WeaponHash.Pistol;
            }
        }
        /// <summary>
        /// Makes tped wander around its current position within range, but only when the random
        /// roll comes out as 1. On other rolls tped keeps whatever task it already has. Callers
        /// should expect most calls to do nothing.
        /// </summary>
        private void randomwalk(float range)
        {
            if (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3) == 1) tped.Task.WanderAround(tped.Position, range);
        }
        /// <summary>
        /// Prepares one lockbox drilling sequence. It stores the target prop, the drill pattern and
        /// the lockbox number, resets the drill counters, and requests the drill sounds and lockbox
        /// animations. The requests are only issued here. Nothing in this method waits for them to
        /// finish loading.
        /// </summary>
        private void createdepositscene(Prop prop, Blip blip, string pattern, int lockbox, bool usePropsBlip = false)
        {
            // The code that runs once drillstate is 10 reads these fields, so they must be set
            // before drillstate changes.
            lockboxnum = lockbox;
            depositboxprop = prop;

            drillpatern = pattern;
            // second2 and demonDrill start each drilling run at fixed values: 3 and 0.
            second2 = 3;

            // The Fleeca drill banks are requested with several argument forms and both path
            // separators. The casino finale bank provides the DRILL_POWER_UP stream loaded below.
            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST\\HEIST_FLEECA_DRILL", false, -1);
            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST\\HEIST_FLEECA_DRILL_2", false, -1);

            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "dlc_heist3\\casino_heist_finale_general_01", 1);

            Function.Call(Hash.LOAD_STREAM, "DRILL_POWER_UP", "casino_heist_finale_general_01");

            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST\\HEIST_FLEECA_DRILL", false, -1);
            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST\\HEIST_FLEECA_DRILL", 1);
            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST\\HEIST_FLEECA_DRILL", false, -1);

            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL", 1);

            demonDrill = 0;

            // Requests the pattern_03 animation dictionaries for lockboxes 01 to 03, whatever
            // pattern string was passed in.
            Function.Call(Hash.REQUEST_ANIM_DICT, "anim_heist@hs3f@ig10_lockbox_drill@pattern_03@lockbox_01@male@");

            Function.Call(Hash.REQUEST_ANIM_DICT, "anim_heist@hs3f@ig10_lockbox_drill@pattern_03@lockbox_02@male@");

            Function.Call(Hash.REQUEST_ANIM_DICT, "anim_heist@hs3f@ig10_lockbox_drill@pattern_03@lockbox_03@male@");

            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "casino_heist_finale_general_01", 0, -1);
            // drillstate is set last, after every field above has its new value.
            drillstate = 10;
        }
        /// <summary>
        /// Enters stealth mode with no alarm raised. newStealthTick checks for detection only while
        /// alerted stays false.
        /// </summary>
        private void setStealth()
        {
            stealth = true;
            alerted = false;
            don = true;
        }
        /// <summary>
        /// Runs once per tick during stealth. Each existing guard that has a clear line of sight in
        /// front of it to the player, and is not already fighting the player, engages when the
        /// player is closer than range. With the default 30, a guard 25 m away engages and one 35 m
        /// away does not. Guards that engage this way do not raise the alarm on their own.
        /// </summary>
        private void newStealthTick(float range = 30)
        {
            // Once alerted is true, the whole method does nothing on later ticks. Each guard is
            // then left with whatever task it was last given.
            if (!alerted)
            {
                foreach (Ped guard in mispeds)
                {
                    if (propexist(guard))
                    {
                        // Detection by sight needs all three checks to pass: line of sight, not
                        // already in combat against the player, and distance under range. Failing
                        // any one of them skips only this engagement step, not the alarm check
                        // below.
                        if (Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT, guard, Game.Player.Character, 17))
                        {
                            if (!guard.IsInCombatAgainst(Game.Player.Character))
                            {
                                // The distance test is strict, so a player at exactly range does
                                // not trigger engagement.
                                if (Game.Player.Character.Position.DistanceTo(guard.Position) < range)
                                {
                                    guard.Weapons.Select(guard.Weapons.BestWeapon);
                                    guard.RelationshipGroup = Game.GenerateHash(badrel);
                                    guard.Task.FightAgainst(Game.Player.Character);
                                }

                            }
                        }
                        // Either of these raises the alarm: a living guard that is shooting, or the
                        // player firing a weapon that is not silenced. The alarm does not depend on
                        // sight or range. It is checked for each guard that exists until it is raised,
                        // so it is raised once.
                        if (!alerted && ((guard.IsAlive && guard.IsShooting) || (Game.Player.Character.IsShooting && !Function.Call<bool>(Hash.IS_PED_CURRENT_WEAPON_SILENCED, Game.Player.Character)))) alert();
                    }
                }
                // This branch runs only when the alert call has set alerted during this same tick.
                // Every existing guard then switches to its best weapon, joins the badrel group
                // and fights the player, whatever its distance or line of sight.
                if (alerted)
                {
                    foreach (Ped guard in mispeds)
                    {
                        if (propexist(guard))
                        {
                            guard.Weapons.Select(guard.Weapons.BestWeapon);
                            guard.RelationshipGroup = Game.GenerateHash(badrel);
                            guard.Task.FightAgainst(Game.Player.Character);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the mail van at position a, facing heading b, and gives it a long-range blue
        /// blip named Alpha Mail Van. The body is also painted worn black.
        /// </summary>
        private void spawnvan(Vector3 a, float b)
        {
            // The lines after this call work on tveh, so they configure whichever vehicle tveh
            // holds once spawnveh returns.
            spawnveh("speedo", a, new Vector3(0, 0, 0), VehicleLockStatus.Unlocked, 2);
            // spawnveh receives a zero rotation, so the heading is applied separately here.
            tveh.Heading = b;
            tveh.AddBlip();
            // Setting IsShortRange to false below keeps this blip on the map at any distance,
            // unlike the short-range keypad blips.
            tveh.CurrentBlip.Sprite = (BlipSprite)616;
            tveh.CurrentBlip.Color = BlipColor.Blue;
            tveh.CurrentBlip.Name = "Alpha Mail Van";
            tveh.CurrentBlip.IsShortRange = false;
            tveh.PrimaryColor = VehicleColor.WornBlack;
            tveh.SecondaryColor = VehicleColor.WornBlack;
        }
        /// <summary>
        /// Every prop is added to keypadlist. A blip and a laseron entry are added only when add is
        /// true. So laseron grows only for props passed with add set to true.
        /// </summary>
        private void addkeypad(Prop a, bool add = true)
        {
            keypadlist.Add(a);
            if (add)
            {
                laseron.Add(true);
                // keypadorcrouch offers its prompt only while blipexist accepts the prop's blip. A
                // prop added with add set to false gets no blip here, so it never shows that
                // prompt.
                a.AddBlip();
                a.CurrentBlip.Sprite = (BlipSprite)772;
                a.CurrentBlip.Color = BlipColor.White;
                a.CurrentBlip.Name = "Keypad";
                a.CurrentBlip.IsShortRange = true;
            }
        }
        /// <summary>
        /// Sets FreezePosition to a on every prop of the given model within range of b. Passing
        /// true pins the props, and false releases them. The scan runs only once GameTime is past
        /// freezetimer. This method does not move freezetimer, so after that time every call scans
        /// again.
        /// </summary>
        private void freezeprops(Vector3 b, string model, bool a = true, float range = 5)
        {

            if (Game.GameTime > freezetimer)
            {
                // The nearby-prop query already filters by model. The loop still compares each
                // prop's Model before changing it.
                Prop[] props = World.GetNearbyProps(b, range, new Model(model));
                if (props.Length > 0)
                {
                    for (int i = 0; i < props.Length; i++)
                    {
                        if (props[i].Model == new Model(model)) props[i].FreezePosition = a;
                    }
                }
            }
        }

        /// <summary>
        /// When near a keypad prop with an active blip, and no grid switch is running (keypadstate
        /// 0), the player can press Context to play the switch animation. Setting keypadstate to 5
        /// blocks a second trigger until other code resets it. Away from the prop, this runs the
        /// crouch state machine instead.
        /// </summary>
        private void keypadorcrouch(Prop a)
        {
            // The prompt needs all three conditions: the player within 1.4 units of the prop, no
            // switch already running, and the prop's blip still present. If any of them fails, the
            // else branch runs the crouch logic instead, including whenever keypadstate is not 0.
            if (Game.Player.Character.Position.DistanceTo(a.Position) < 1.4f && keypadstate == 0 && blipexist(a.CurrentBlip))
            {
                // keypad3 gets the wording for the whole grid. Every other keypad gets the wording
                // for one section.
                if (a == keypad3)
                {
                    Displayhelp("Press ~INPUT_CONTEXT~ to disable the laser grid.");
                }
                else Displayhelp("Press ~INPUT_CONTEXT~ to disable this section of the laser grid.");
                if (Game.IsControlJustPressed(2, GTA.Control.Context))
                {
                    // keypadstate is set first, so the distance check fails on the following ticks
                    // and the prompt cannot start a second scene.
                    keypadstate = 5;
                    rootprop = a;
                    // The player's scene is placed at the keypad's position and turned to the
                    // prop's Z rotation, so the switch_on animation lines up with the box.
                    playerscene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, rootprop.Position.X, rootprop.Position.Y, rootprop.Position.Z, 0f, 0f, rootprop.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, playerscene, "anim@gangops@hanger@fuse_box@", "switch_on", 3f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    // A second scene at the same position and heading plays switch_on_box on the
                    // prop itself. D5 holds its handle, and playerscene holds the player's.
                    D5 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, rootprop.Position.X, rootprop.Position.Y, rootprop.Position.Z, 0f, 0f, rootprop.Rotation.Z, 2);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, rootprop, D5, "switch_on_box", "anim@gangops@hanger@fuse_box@", 1f, -1f, 0, 1148846080);
                }
            }
            else
            {
                // This hint is shown on every tick the player is outside the keypad prompt's
                // conditions.
                GTA.UI.ShowHelpMessage("Hold ~INPUT_ENTER~ to crouch in place.");

                // D0 is the crouch state. 0 means idle, 1 means crouching, 2 means the outro is
                // playing, and 3 is a plain wait. D1 is the timer for the states that use it.
                switch (D0)
                {
                    case 0:
                        if (Game.IsControlJustPressed(2, GTA.Control.Enter))
                        {
                            // Each press moves clip to the next variant, wrapping after 3. For
                            // example, 1 becomes 2, then 3, then 0, then 1. Before the first
                            // press, clip is -1.
                            if (clip != -1)
                            {
                                clip++;
                                if (clip == 4)
                                {
                                    clip = 0;
                                }
                            }
                            else
                            {
                                // The first press picks a random starting variant instead of
                                // stepping from -1.
                                clip = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
                            }
                        }
                        // This test uses the same just-pressed check as the one above. On the
                        // press that changes clip, the intro for the new clip also starts and the
                        // intro timer is set to 1300 ms.
                        if (Game.IsControlJustPressed(2, GTA.Control.Enter))
                        {
                            D0 = 1;
                            D1 = Game.GameTime + 1300;


                            // The animation name is built from the clip number. Clip 2 gives
                            // crouch_02_intro. StayInEndFrame holds the pose until the loop
                            // replaces it.
                            Game.Player.Character.Task.PlayAnimation("anim@scripted@kortz@ig5_crouch@male@", "crouch_0" + clip + "_intro", 8.0f, -1, AnimationFlags.StayInEndFrame);
                        }
                        break;
                    case 1:
                        // D1 set to -1 marks that the loop animation is playing. From then on,
                        // letting go of Enter starts the outro. Until then, releasing Enter has no
                        // effect, because the 1300 ms intro timer is still running.
                        if (D1 == -1)
                        {
                            if (!(Game.IsControlPressed(2, GTA.Control.Enter)))
                            {
                                Game.Player.Character.Task.PlayAnimation("anim@scripted@kortz@ig5_crouch@male@", "crouch_0" + clip + "_outro");

                                D0 = 2;
                                D1 = Game.GameTime + 2000;
                            }
                        }
                        else if (Game.GameTime > D1)
                        {
                            // Once the intro time has passed, the marker is set and the looping
                            // crouch pose starts.
                            D1 = -1;
                            Game.Player.Character.Task.PlayAnimation("anim@scripted@kortz@ig5_crouch@male@", "crouch_0" + clip + "_loop", 8.0f, -1, AnimationFlags.Loop);
                        }
                        break;
                    case 2:
                        if (Game.GameTime > D1)
                        {
                            // Two seconds after the outro starts, the player's tasks are cleared
                            // and the machine returns to idle. Only then can a new press start
                            // another crouch.
                            Game.Player.Character.Task.ClearAll();

                            D0 = 0;

                        }
                        break;
                    // State 3 only waits for D1 to pass and then returns to idle, without playing
                    // or clearing any animation.
                    case 3:
                        if (Game.GameTime > D1)
                        {
                            D0 = 0;
                        }
                        break;

                }
            }

        }
        /// <summary>
        /// Waits for control a to be pressed once, and then lowers D6 by 550 each time a 200 ms
        /// interval passes. Pressed at game time 10000, the first drop comes on the first tick
        /// after 10000, the next after about 10200, and so on. Nothing in this method returns D8 to
        /// 0, so a second press is ignored while D8 stays at 1.
        /// </summary>
        private void drain(GTA.Control a)
        {
            if (D8 == 0)
            {
                // The press time goes into D9, so the first drop can happen on the very next tick.
                if (Game.IsControlJustPressed(2, a))
                {
                    D8 = 1;
                    D9 = Game.GameTime;
                }
            }
            else if (Game.GameTime > D9)
            {
                // D6 goes down by a fixed 550 per step with no lower bound in this method, so it
                // can go below zero.
                D6 -= 550;
                D9 = Game.GameTime + 200;
            }
        }
    }
}
