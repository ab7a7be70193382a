/*
 * Tears down and rebuilds heist state, and draws the hacking screen. clearall deletes every
 * tracked prop, ped, vehicle and blip, stops the music and resets the take counters and mode
 * flags. Spawn and setup helpers pass their result through the shared fields tveh, tped and
 * temproprdr, so a caller must read or set those right after the call, before another helper
 * overwrites them. The drawing helpers place tinted sprites at fixed screen positions and request
 * the texture dictionary whenever it is not loaded yet, so they must be called every frame.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;

namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script

    {
        /// <summary>
        /// Returns the heist to an idle state by removing everything it spawned and resetting the
        /// mode fields it uses, so a later setup starts from empty lists and cleared flags.
        /// </summary>
        private void clearall()
        {
            Function.Call(Hash.REMOVE_ANIM_DICT, "anim@scripted@kortz@ig10_meth_smash_glass@male@");
            // The keypad and hacking states are set to -1 here, and m is set to 0 now and back to
            // 1 at the end.
            lootcam = false;
            keypadstate = -1;
            hackstate = -1;
            m = 0;
            pind.Clear();
            // Each list gets a null entry appended before its loop; the existence check runs on
            // every entry, including that one, and the Clear after the loop drops it.
            plist.Add(null);
            pv.Clear();
            pvi.Clear();
            cv.Clear();
            foreach (Prop p in plist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            plist.Clear();
            misprops.Add(null);
            foreach (Prop p in misprops)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            misprops.Clear();
            camlist.Add(null);
            foreach (Prop p in camlist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            camlist.Clear();
            camseelist.Add(null);
            foreach (Prop p in camseelist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            camseelist.Clear();
            cabinetlist.Add(null);
            foreach (Prop p in cabinetlist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            cabinetlist.Clear();
            pedlist.Add(null);
            foreach (Ped ped in pedlist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, ped)) { ped.Delete(); }
            }
            pedlist.Clear();
            objblips.Add(null);
            // Both blip lists are walked before either is cleared; DOES_BLIP_EXIST guards each
            // Remove, so blips already gone are skipped.
            foreach (Blip blip in objblips)
            {
                if (Function.Call<bool>(Hash.DOES_BLIP_EXIST, blip)) { blip.Remove(); }
            }
            misblips.Add(null);
            foreach (Blip blip in misblips)
            {
                if (Function.Call<bool>(Hash.DOES_BLIP_EXIST, blip)) { blip.Remove(); }
            }
            misblips.Clear();
            objblips.Clear();
            proplist.Add(null);
            foreach (Prop p in proplist)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, p)) { p.Delete(); }
            }
            proplist.Clear();
            m = 1;
            mispeds.Add(null);
            foreach (Ped ped in mispeds)
            {
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, ped)) { ped.Delete(); }
            }
            mispeds.Clear();
            vehlist.Add(null);
            foreach (Vehicle ve in vehlist)
            {
                if (propexist(ve)) { ve.Delete(); }
            }
            vehlist.Clear();
            // Stops the mission music, if it is on, in the middle of the vehicle cleanup.
            dismisc();
            vehlist2.Add(null);
            foreach (Vehicle ve in vehlist2)
            {
                if (propexist(ve)) { ve.Delete(); }
            }
            vehlist2.Clear();
            // Zeroes the four take counters, so the next run's take starts at 0.
            cleartake();
            misvehs.Add(null);
            foreach (Vehicle ve in misvehs)
            {
                if (propexist(ve)) { ve.Delete(); }
            }
            misvehs.Clear();
            // Cutscene peds are kept when missions is 55. This test must come before missions is
            // reset to 0 below, or the peds would always be deleted.
            if (!(missions == 55))
            {
                cutpeds.Add(null);
                foreach (Ped ped in cutpeds)
                {
                    if (propexist(ped)) { ped.Delete(); }
                }
                cutpeds.Clear();
            }
            missions = 0;
            stealth = false;
            m = 1;
        }
        /// <summary>
        /// Moves the ped in tped into the group named by badrel when bad is true, otherwise into
        /// allyrel, using the hash of that name. tped must already hold the intended ped.
        /// </summary>
        private void setrel(bool bad = false)
        {
            if (bad)
            {
                tped.RelationshipGroup = Game.GenerateHash(badrel);
            }
            else
            {
                tped.RelationshipGroup = Game.GenerateHash(allyrel);
            }
        }
        /// <summary>
        /// Shows or hides a bag on the player in one of three ways, picked by model: story
        /// characters get component 9, freemode models get component 5, and any other model gets a
        /// bag prop attached to its upper spine.
        /// </summary>
        private void eqbag(bool on)
        {
            if (on)
            {
                // Story characters skip to the else branch below, which sets component 9 to
                // drawable 1 to show the bag and 0 to hide it.
                if (Game.Player.Character.Model != "player_zero"
                    && Game.Player.Character.Model != "player_two"
                    && Game.Player.Character.Model != "player_one")
                {
                    if (Game.Player.Character.Model == "mp_m_freemode_01"
                    || Game.Player.Character.Model == "mp_f_freemode_01")
                    {
                        // Freemode models wear the bag as drawable 45 of component 5; turning the
                        // bag off sets that component back to drawable 0.
                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 45, 0, 2);
                    }
                    else
                    {
                        // The prop is spawned only when miscbag does not exist, so repeated calls
                        // with on set to true do not stack bags.
                        if (!propexist(miscbag))
                        {
                            spawnproptolistrdr("h4_p_h4_m_bag_var22_arm_s", Game.Player.Character.Position, new Vector3(0.0f, 0.0f, 0.0f), true, false, 0, false);
                            // The offset of -0.27 on the spine bone and the 180/90 rotation seat
                            // the bag prop on the back; HasCollision is then switched off on it.
                            temproprdr.AttachTo(Game.Player.Character, Game.Player.Character.GetBoneIndex(Bone.SKEL_Spine3), new Vector3(-0.27f, 0.0f, 0.0f), new Vector3(180f, 90f, 0.0f));
                            miscbag = temproprdr;
                            miscbag.HasCollision = false;
                        }
                    }
                }
                else
                {
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 9, 1, 0, 2);
                }
            }
            else
            {
                // Hiding follows the same model split as showing, so each model undoes only the
                // bag type it was given.
                if (Game.Player.Character.Model != "player_zero"
                    && Game.Player.Character.Model != "player_two"
                    && Game.Player.Character.Model != "player_one")
                {
                    if (Game.Player.Character.Model == "mp_m_freemode_01"
                    || Game.Player.Character.Model == "mp_f_freemode_01")
                    {
                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 2);
                    }
                    else
                    {
                        // Only the prop is deleted here; miscbag keeps its reference, and
                        // propexist decides whether a later call respawns it.
                        if (propexist(miscbag))
                        {
                            miscbag.Delete();
                        }
                    }
                }
                else
                {
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 9, 0, 0, 2);
                }
            }
        }
        /// <summary>
        /// Creates a vehicle at pos, waits until it exists, then applies the rotation and lock
        /// status. The result is left in tveh. list picks which list tracks it for clearall: 0 for
        /// vehlist, 1 for vehlist2, 2 for misvehs.
        /// </summary>
        private void spawnveh(Model name, Vector3 pos, Vector3 rot, VehicleLockStatus lockcar, int list = 0)
        {
            Vehicle newVeh = World.CreateVehicle(name, pos, 0);
            // World.CreateVehicle gives null when the model has not loaded in time, so it is asked
            // again until it gives the vehicle.
            while (newVeh == null)
            {
                Script.Wait(50);
                newVeh = World.CreateVehicle(name, pos, 0);
            }
            while (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, newVeh)) Script.Wait(50);
            tveh = newVeh;
            tveh.Rotation = rot;
            tveh.LockStatus = lockcar;
            // A list value other than 0, 1 or 2 adds the vehicle to no list, so clearall will not
            // delete it.
            switch (list)
            {
                case 0:
                    vehlist.Add(tveh);
                    break;
                case 1:
                    vehlist2.Add(tveh);
                    break;
                case 2:
                    misvehs.Add(tveh);
                    break;
            }
        }
        /// <summary>
        /// Spawns with zero rotation, then sets the heading on tveh, the field spawnveh just
        /// filled. For example, head = 90 gives a vehicle facing 90 degrees with no pitch or roll.
        /// </summary>
        private void spawnvehhead(Model name, Vector3 pos, float head, VehicleLockStatus lockcar, int list = 0)
        {
            spawnveh(name, pos, new Vector3(0f, 0f, 0f), lockcar, list);
            tveh.Heading = head;
        }
        /// <summary>
        /// Fires the named music event only when music is on, and turns off wanted-level music at
        /// the same time so the two do not play together.
        /// </summary>
        private void msc(string a)
        {
            if (music)
            {
                Function.Call(Hash.TRIGGER_MUSIC_EVENT, a);
                Function.Call(Hash.SET_AUDIO_FLAG, "WantedMusicDisabled", true);
            }
        }
        /// <summary>
        /// Undoes msc: it sends the stop event and turns wanted-level music back on. It does
        /// nothing when music is off.
        /// </summary>
        private void dismisc()
        {
            if (music)
            {
                Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP261_STOP_MUSIC_STOP");
                Function.Call(Hash.SET_AUDIO_FLAG, "WantedMusicDisabled", false);
            }
        }
        /// <summary>
        /// The same pos and rot are passed to the spawn and then reused as the attach offset and
        /// rotation relative to bone 0 of parent, so they act as values local to parent once
        /// attached.
        /// </summary>
        private void spawnattatchedprop(string model, Vector3 pos, Vector3 rot, Prop parent, int a = 0)
        {
            spawnproptolistrdr(model, pos, rot, true, true, a, false);
            temproprdr.AttachTo(parent, 0, pos, rot);
            temproprdr.HasCollision = true;

        }
        /// <summary>
        /// Spawns a frozen prop with heading b into misprops, so that clearall removes it, and
        /// returns it.
        /// </summary>
        private Prop spawnmisprop(string model, Vector3 pos, float b, bool collision = true)
        {
            spawnproptolistrdr(model, pos, new Vector3(0f, 0f, b), true, collision, 2);
            return temproprdr;
        }
        /// <summary>
        /// Loads the HUD mini-game sound bank before playing the checkpoint sound on the frontend,
        /// so the sound does not depend on any entity's position.
        /// </summary>
        private static void checkpoint()
        {
            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_MINI_GAME_SOUNDSET", 1);
            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "CHECKPOINT_PERFECT", "HUD_MINI_GAME_SOUNDSET", 1);
        }
        /// <summary>
        /// Ends the stealth phase: stealth becomes false and alerted becomes true, and the player
        /// is notified.
        /// </summary>
        private void alert()
        {
            stealth = false;
            alerted = true;
            UI.Notify("The Kortz Center security have been alerted.");
            // While in staff disguise, the player is ignored by everyone. That status is cleared
            // here so peds react once security is alerted.
            if (instaff)
            {
                instaff = false;
                Game.Player.IgnoredByEveryone = false;
            }
            // Hides the view cone on the blip of each living mission ped that still has one. Dead
            // peds and peds without a blip are skipped.
            foreach (Ped e in mispeds)
            {
                if (propexist(e))
                {
                    if (e.IsAlive && blipexist(e.CurrentBlip))
                    {
                        Function.Call(Hash.SET_BLIP_SHOW_CONE, e.CurrentBlip, false);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the seeing and hearing range of the ped in tped to zero.
        /// </summary>
        private void setNoHear()
        {
            Function.Call(Hash.SET_PED_SEEING_RANGE, tped, 0);
            Function.Call(Hash.SET_PED_HEARING_RANGE, tped, 0);
        }
        /// <summary>
        /// Acts on the ped in tped. It clears its flee attributes, sets combat attribute 17, and
        /// keeps its current task running.
        /// </summary>
        private void blockflee()
        {
            Function.Call(Hash.SET_PED_FLEE_ATTRIBUTES, tped, 0, 0);
            Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, tped, 17, 1);
            Function.Call(Hash.SET_PED_FLEE_ATTRIBUTES, tped, 0, 0);
            Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, tped, 17, 1);
            Function.Call(Hash.SET_PED_KEEP_TASK, tped, true);
        }
        /// <summary>
        /// DISABLE_CONTROL_ACTION lasts for a single frame only, so this must be called every frame
        /// for as long as the controls should stay blocked. All of the calls use control group 2.
        /// </summary>
        private void disableplayercontrol(bool a = true)
        {
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 2, (int)GTA.Control.Enter, a);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 2, (int)GTA.Control.Attack2, a);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 2, (int)GTA.Control.MeleeAttackLight, a);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 2, (int)GTA.Control.Attack, a);
            // The loop covers control ids 30 through 34, five in all, each passed the same value
            // of a.
            for (int i = 30; i < 35; i++)
            {
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 2, i, a);
            }
        }
        /// <summary>
        /// Zeroes the four take counters together so that none of them keeps a value from an
        /// earlier run.
        /// </summary>
        private void cleartake()
        {
            take100int = 0;
            takeint = 0;
            millinttake = 0;
            totaltake = 0;
        }

        /// <summary>
        /// Draws the sprite over the whole screen: it is centred at 0.5, 0.5 with width and height
        /// of 1, and tinted LawnGreen. The phone control is also blocked for this frame.
        /// </summary>
        private void Backroundcayohacking(string textureDict, string textureName)
        {
            Game.DisableControlThisFrame(2, GTA.Control.Phone);
            var x = 0.5f;
            var y = 0.5f;
            var widthMult = 1f;
            var heightMult = 1f;
            var rotation = 0f;
            var color = Color.LawnGreen;
            // When the dictionary is not loaded, this frame only requests it and draws nothing.
            // The sprite appears on the first call after loading finishes.
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Draws a LawnGreen sprite centred at 0.63, 0.6 that is a quarter of the screen wide and
        /// half of it high. It uses the same load-or-request step as the other helpers.
        /// </summary>
        private void bigprint(string textureDict, string textureName)
        {
            var x = 0.63f;
            var y = 0.6f;
            var widthMult = 0.25f;
            var heightMult = 0.5f;
            var rotation = 0f;
            var color = Color.LawnGreen;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Draws the first of eight stacked bars, all at x 0.326 and 0.24 wide, in the colour the
        /// caller passes. Each bar is 0.07 high and each step down is 0.07, so the bars touch. Bar
        /// 1, centred at y 0.358, spans 0.323 to 0.393, and that is where bar 2 begins.
        /// </summary>
        private void cayobar1(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.358f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 2 is centred at y 0.428, one step of 0.07 below bar 1.
        /// </summary>
        private void cayobar2(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.428f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 3 is centred at y 0.498, so it spans 0.463 to 0.533.
        /// </summary>
        private void cayobar3(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.498f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 4 is centred at y 0.568. Like every bar, it draws only once its dictionary is
        /// loaded.
        /// </summary>
        private void cayobar4(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.568f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 5 is centred at y 0.638, so it spans 0.603 to 0.673.
        /// </summary>
        private void cayobar5(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.638f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 6 is centred at y 0.708, one step below bar 5.
        /// </summary>
        private void cayobar6(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.708f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 7 is centred at y 0.778, so it spans 0.743 to 0.813.
        /// </summary>
        private void cayobar7(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.778f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
        /// <summary>
        /// Bar 8, the last, is centred at y 0.848, so the stack ends at y 0.883.
        /// </summary>
        private void cayobar8(string textureDict, string textureName, Color colora)
        {
            var x = 0.326f;
            var y = 0.848f;
            var widthMult = 0.24f;
            var heightMult = 0.07f;
            var rotation = 0f;
            var color = colora;
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, widthMult, heightMult, rotation,
                    color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
    }
}
