/*
 * Holds the heist script's helper routines: drawing sprites at world points or at fixed screen
 * spots, spawning props, peds and blips into the script's tracking lists, saving and restoring a
 * ped's outfit, random picks of control strings and idle animations, and a test of whether one ped
 * can see another. The spawn helpers hand their newest entity back through shared fields
 * (temproprdr, tped, objblip) rather than a return value. Callers such as seccam and
 * spawncutscenepeds must therefore read those fields right after each call, before the next spawn
 * overwrites them. TakeDrawSprite, TakeDrawSpriteCustom, mpi and mpg only request their texture
 * dictionary when it is not loaded, so they need repeated calls, such as once per frame, before
 * anything shows.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.Win32;

namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script
    {
        /// <summary>
        /// Draws one sprite stretched between the screen projections of two world points. thickness
        /// becomes the sprite's width and the on-screen distance becomes its height, turned to lie
        /// along the segment. Nothing here requests the dictionary, so it must already be loaded.
        /// </summary>
        public static void DrawTexturedBeam(Vector3 start, Vector3 end, string dict, string name, float thickness, Color color)
        {
            OutputArgument outSx = new OutputArgument(), outSy = new OutputArgument(),
                           outEx = new OutputArgument(), outEy = new OutputArgument();
            // Both points are projected whether or not they are on screen; the boolean results are
            // dropped, so the outputs are used as they come back.
            Function.Call<bool>((Hash)0x34E82F05DF2974F5, start.X, start.Y, start.Z, outSx, outSy);
            Function.Call<bool>((Hash)0x34E82F05DF2974F5, end.X, end.Y, end.Z, outEx, outEy);

            float startOnScreenX = outSx.GetResult<float>();
            float startOnScreenY = outSy.GetResult<float>();
            float endOnScreenX = outEx.GetResult<float>();
            float endOnScreenY = outEy.GetResult<float>();

            // Middle of the line
            float centerX = (startOnScreenX + endOnScreenX) / 2.0f;
            // Example: a start at (0.2, 0.5) and an end at (0.6, 0.5) give a centre of (0.4, 0.5),
            // a length of 0.4 and Atan2(0, 0.4) = 0°, so the heading of 90° lays the sprite flat.
            // A vertical pair from (0.5, 0.2) to (0.5, 0.6) gives 90° + 90° = 180°.
            float centerY = (startOnScreenY + endOnScreenY) / 2.0f;

            // Length between the start and end
            float length = (float)Math.Sqrt(
                Math.Pow(endOnScreenX - startOnScreenX, 2) +
                Math.Pow(endOnScreenY - startOnScreenY, 2)
            );

            // Rotation between the start and end
            float heading = (float)(Math.Atan2(
                endOnScreenY - startOnScreenY,
                endOnScreenX - startOnScreenX
            ) * (180.0 / Math.PI) + 90);

            // Add 90 degrees, because the sprite is facing up by default.

            Function.Call(
                Hash.DRAW_SPRITE,
                dict,
                name,
                centerX,
                centerY,
                thickness,
                length,
                heading,
                color.R,
                color.G,
                color.B,
                color.A
            );
        }

        /// <summary>
        /// Draws a sprite at a world point's screen position, scaled by its distance from the
        /// gameplay camera. Nothing is drawn when the projection call returns false.
        /// </summary>
        private void DrawSpriteIn3D(Vector3 worldPos, string dict, string name, float baseWidth, float baseHeight, Color color)
        {
            OutputArgument outX = new OutputArgument();
            OutputArgument outY = new OutputArgument();

            
            bool onScreen = Function.Call<bool>((Hash)0x34E82F05DF2974F5, worldPos.X, worldPos.Y, worldPos.Z, outX, outY);

            if (onScreen)
            {
                // Etsitään kameran sijainti
                Vector3 camPos = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);

                // Etäisyys kamerasta spritee kohti
                float dist = worldPos.DistanceTo(camPos);

                // Skalauskerroin – kun dist > 5f, sprite pienenee
                float scale = 1.0f / (dist * 0.1f);

                // Rajoitetaan skaalaus järkevään väliin
                if (scale > 2.0f) scale = 2.0f;
                if (scale < 0.1f) scale = 0.1f;

                // With scale = 10 / dist, a point 10 units away is drawn at base size, one 5 units
                // away at twice that, and one 20 units away at half. Anything closer than 5 is
                // capped at 2 and anything past 100 floors at 0.1. A distance of 0 divides to
                // positive infinity, which the cap also turns into 2.
                float width = baseWidth * scale;
                float height = baseHeight * scale;

                // Piirrä
                Function.Call(
                    Hash.DRAW_SPRITE,
                    dict,
                    name,
                    outX.GetResult<float>(),
                    outY.GetResult<float>(),
                    width,
                    height,
                    0f,
                    color.R, color.G, color.B, color.A
                );
            }
        }

        /// <summary>
        /// Places a camera as two props. The first is visible, frozen and colliding, set 0.35 below
        /// a at heading b. The second is an invisible, non-colliding copy attached at offset (0,
        /// -2, -2) in the first prop's own frame. One entry goes into each of camlist, camseelist
        /// and camonlist, so a single index refers to the same camera in all three lists.
        /// </summary>
        private void seccam(Vector3 a, float b)
        {
            Vector3 vector = new Vector3(a.X, a.Y, a.Z - 0.34f - 0.01f);
            Vector3 rot = new Vector3(0f, 0f, b);
            // List -1 keeps the prop out of proplist and misprops, so it is tracked only through
            // the camera lists.
            spawnproptolistrdr("hei_prop_bank_cctv_01", vector, rot, true, collision: true, list: -1);
            camlist.Add(temproprdr);
            // The visible prop has to be held here because the next spawn call overwrites
            // temproprdr.
            GTA.Prop tempProp = temproprdr;
            spawnproptolistrdr("hei_prop_bank_cctv_01", a, new Vector3(0f, 0f, 0f), freeze: true, collision: false, list: -1);
            temproprdr.IsVisible = false;
            Vector3 val = new Vector3(0f, -2f, -2f);
            // Being attached, the hidden prop keeps its offset from the camera prop whenever that
            // prop moves or turns.
            temproprdr.AttachTo(tempProp, 0, val, new Vector3(0f, 0f, 0f));
            camseelist.Add(temproprdr);
            tempProp.AddBlip();
            tempProp.CurrentBlip.Sprite = (BlipSprite)604;
            tempProp.CurrentBlip.IsShortRange = true;
            // Each new camera's flag in camonlist starts as true.
            camonlist.Add(true);
        }
        /// <summary>
        /// Fills cutpeds with three new peds at the player's X and Y but at height 50, each
        /// invincible, hidden, frozen and without collision. The shared field m serves as the loop
        /// counter and is restored afterwards, so its value outside this method is unchanged.
        /// </summary>
        private void spawncutscenepeds()
        {
            int a = m;
            m = 3;
            cutpeds.Clear();
            while (m > 0)
            {
                m--;
                // List 2 puts each ped in cutpeds, and tped points at it so the following lines
                // can set it up.
                spawnpedtolist("mp_m_freemode_01", new GTA.Math.Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, 50f), 0f, 2); ;
                tped.IsInvincible = true;
                tped.IsVisible = false;
                tped.HasCollision = false;
                tped.FreezePosition = true;
            }
            m = a;
        }
        private void load()
        {
            // Requests the interior and the whiteboard animation dictionary without waiting for
            // either to finish loading.
            Function.Call(Hash.REQUEST_IPL, "m26_1_int_art_worshop");
            // Only the exact string "1" turns scopeout or music on; a missing value falls back to "0".
            scopeout = Read("Scope Out", "Settings", "0") == "1";
            music = Read("Music", "Settings", "0") == "1";
            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@amb@board_room@whiteboard@");
        }

        private void painter()
        {
            
        }
        /// <summary>
        /// Records the pile and blip being looted, chooses the grab animation and two ranges by
        /// loot type, and then sets tablestate to 30. Only the exact, case-sensitive strings Gold,
        /// Drives and Book take the gold set, with ranges 0.33 and 0.36. Any other text, null
        /// included, takes the cash set with 0.45 and 0.4.
        /// </summary>
        private void createtablelootingscene(GTA.Prop loot, GTA.Blip blip, string text)
        {
                cashnuts = false;
                lootcam = true;
                stopgrabbing = false;
                grabblip = blip;
                loottype = text;
                grabpile = loot;
                if (text == "Gold" || text == "Drives" || text == "Book")
                {
                    tablerangefloat2 = 0.33f;
                    bagrangefloat2 = 0.36f;
                    grabanim = "grab_gold";
                    grabdict = "anim@scripted@heist@ig1_table_grab@gold@male@";
                }
                else
                {
                    tablerangefloat2 = 0.45f;
                    bagrangefloat2 = 0.4f;
                    grabanim = "grab_cash";
                    grabdict = "anim@scripted@heist@ig1_table_grab@cash@male@";
                }
                tablestate = 30;
        }
        /// <summary>
        /// Starts a synchronized scene at prop a in which the player plays anim from dict, and
        /// returns the scene.
        /// </summary>
        private int playscene(Prop a, string dict, string anim)
        {
            // The scene sits at the prop's position and takes only its Z rotation, so a tilted
            // prop still gives an upright scene.
            int scene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, a.Position.X, a.Position.Y, a.Position.Z, 0f, 0f, a.Rotation.Z, 2);
            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, scene, dict, anim, 3f, -1f, 3341, 16, 1148846080, 0);
            return scene;
        }
        /// <summary>
        /// Sets vaultcontstring from D11 and then advances D11, wrapping 5 back to 0, so repeated
        /// calls step through 0, 1, 2, 3, 4, 5, 0. At 4 no case matches and vaultcontstring keeps
        /// the value set at 3. A value above 5 is never wrapped and only goes on rising. D11 is
        /// also the field saveOutfit fills with component 11's drawable.
        /// </summary>
        private void rndheld()
        {
            switch (D11)
            {
                case 0:
                    vaultcontstring = "INPUT_SPRINT";
                 break;
                case 1:
                    vaultcontstring = "INPUT_ENTER";
                 break;
                case 2:
                    vaultcontstring = "INPUT_JUMP";
                 break;
                case 3:
                    vaultcontstring = "INPUT_ATTACK";
                 break;
                case 5:
                    vaultcontstring = "INPUT_COVER";
                    break;
                case 6:
                    vaultcontstring = "INPUT_COVER";
                    break;
            }

            if (D11 == 5)
            {
                D11 = 0;
            }
            else
            {
                D11 += 1;
            }
        }
        private bool propexist(Entity a)
        {
            return Function.Call<bool>(Hash.DOES_ENTITY_EXIST, a);
        }

        private bool blipexist(Blip a)
        {
            return Function.Call<bool>(Hash.DOES_BLIP_EXIST, a);
        }

        /// <summary>
        /// Whether the player stands within r of a, measured across the floor only.
        /// </summary>
        private bool near(Vector3 a, float r)
        {
            Vector3 p = Game.Player.Character.Position;
            // The player at (0, 0, 10) and a at (3, 4, 0) give a distance of 5, because a's height
            // is replaced by the player's own.
            return p.DistanceTo(new Vector3(a.X, a.Y, p.Z)) < r;
        }
        private void fade(bool a, int b)
        {
            // true fades the screen in over b milliseconds, and false fades it out.
            if (a)
            {
                Game.FadeScreenIn(b);
            }
            else
            {
                Game.FadeScreenOut(b);
            }
        }
        /// <summary>
        /// Picks one of three inputs for each of three strings independently; every switch covers
        /// the values 0 to 2. The first two strings end in a comma and a space and the third ends
        /// in a space alone, so they read as a list when joined in that order.
        /// </summary>
        private void rndinp()
        {
            switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3))
            {
                case 0:
                    vaultcontstring = "~INPUT_SPRINT~, ";
                    break;
                case 1:
                    vaultcontstring = "~INPUT_AIM~, ";
                    break;
                case 2:
                    vaultcontstring = "~INPUT_ATTACK~, ";
                    break;
            }
            switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3))
            {
                case 0:
                    vaultcontstring2 = "~INPUT_ENTER~, ";
                    break;
                case 1:
                    vaultcontstring2 = "~INPUT_SCRIPT_PAD_LEFT~, ";
                    break;
                case 2:
                    vaultcontstring2 = "~INPUT_SCRIPT_PAD_DOWN~, ";
                    break;
            }
            switch (Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3))
            {
                case 0:
                    vaultcontstring22 = "~INPUT_JUMP~ ";
                    break;
                case 1:
                    vaultcontstring22 = "~INPUT_SCRIPT_PAD_RIGHT~ ";
                    break;
                case 2:
                    vaultcontstring22 = "~INPUT_SCRIPT_PAD_UP~ ";
                    break;
            }
        }
        private void Displayhelp(string text)
        {
            // Every call re-enables weapon switching for the player and sets st to 2000 ms past
            // the current game time, before text is passed to the native text calls as a single
            // "STRING" substring.
            Function.Call(Hash.SET_PED_CAN_SWITCH_WEAPON, Game.Player.Character, true);
            st = Game.GameTime + 2000;
            Function.Call((Hash)0x8509B634FBE7DA11, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call((Hash)0x238FFE5C7B0498A6, 0, 0, 1, -1);
        }
        /// <summary>
        /// Creates a blip and leaves it in objblip. List 0, 1 or 2 adds it to objblips, objblips2
        /// or misblips. Any other value stores it only in objblip, which the next call overwrites.
        /// </summary>
        private void spawnblip(Vector3 pos, string name, int sprite, BlipColor color, bool isshortrange, bool showroute, int list = 0)
        {
            objblip = World.CreateBlip(pos);
            objblip.Sprite = (BlipSprite)sprite;
            objblip.Color = color;
            objblip.Name = name; // This text will be seen next the blip when you pause
            objblip.ShowRoute = showroute; // If it's true it will show a route on map
            objblip.IsShortRange = isshortrange; //  If it's true the blip will only display when near it
            switch (list)
            {
                case 0:
                    objblips.Add(objblip);
                    break;
                case 1:
                    objblips2.Add(objblip);
                    break;
                case 2:
                    misblips.Add(objblip);
                    break;
            }
        }
        /// <summary>
        /// Creates a prop and leaves it in temproprdr, adding it to proplist for list 0 or to
        /// misprops for list 2; list 1, -1 or any other value adds it to no list. When the model is
        /// invalid or not in the game archive, nothing is created and temproprdr keeps whatever it
        /// held before.
        /// </summary>
        private void spawnproptolistrdr(string modelname, Vector3 pos, Vector3 rot, bool freeze, bool collision, int list = 0, bool placeonground = false)
        {
            Model val = new Model(modelname);
            val.Request(10000);
            if (val.IsValid && val.IsInCdImage)
            {
                this.temproprdr = null;
                // Unlike spawnpedtolist, this waits in 50 ms steps with no limit until the model
                // loads, and then again until the new prop exists.
                while (!val.IsLoaded)
                {
                    Script.Wait(50);
                }
                this.temproprdr = World.CreateProp(val, pos, rot, false, placeonground);
                while (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, this.temproprdr))
                {
                    Script.Wait(50);
                }
                this.temproprdr.HasCollision = collision;
                this.temproprdr.FreezePosition = freeze;
                // A LOD distance of 999 keeps the prop drawn from far away.
                this.temproprdr.LodDistance = 999;
                switch (list)
                {
                    case 0:
                        this.proplist.Add(this.temproprdr);
                        break;
                    case 2:
                        this.misprops.Add(this.temproprdr);
                        break;
                }
            }
        }
        /// <summary>
        /// Creates a ped with a randomized outfit, leaves it in tped and adds it to pedlist,
        /// mispeds or cutpeds for list 0, 1 or 2. An invalid model returns at once and leaves tped
        /// unchanged.
        /// </summary>
        private void spawnpedtolist(string modelname, Vector3 pos, float heading, int list = 0)
        {
            Model model = new Model(modelname);
            model.Request(10000);
            if (!model.IsValid || !model.IsInCdImage) return;
           
            // Waits at most about 2150 ms in total, then creates the ped whether or not the model
            // has finished loading. World.CreatePed gives null while it has not, so it is asked
            // again until it gives the ped.
            if (!model.IsLoaded) Script.Wait(50);
            if (!model.IsLoaded) Script.Wait(50);
            if (!model.IsLoaded) Script.Wait(50);
            if (!model.IsLoaded) Script.Wait(2000);
            Ped newPed = World.CreatePed(model, pos, heading);
            while (newPed == null)
            {
                Script.Wait(50);
                newPed = World.CreatePed(model, pos, heading);
            }
            while (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, newPed))
                Script.Wait(50);
            newPed.RandomizeOutfit();
            tped = newPed;
            switch (list)
            {
                case 0:
                    pedlist.Add(tped);
                    break;
                case 1:
                    mispeds.Add(tped);
                    break;
                case 2:
                    cutpeds.Add(tped);
                    break;
            }
        }
        /// <summary>
        /// The animation dictionary picked here is stored in idledict and its animation in idleanim.
        /// </summary>
        private void rndidle()
        {
            // Values 0 to 2 pick clips from the first dictionary and 3 picks the second, so the
            // first dictionary comes up three times as often.
            int randomInt = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 4);
            switch (randomInt)
            {
                case 0:
                    idledict = "missheistpaletoscoresetup_setup2";
                    idleanim = "cops_response_waitloop_bank_clerk3";
                    break;
                case 1:
                    idledict = "missheistpaletoscoresetup_setup2";
                    idleanim = "cops_response_waitloop_bank_clerk2";
                    break;
                case 2:
                    idledict = "missheistpaletoscoresetup_setup2";
                    idleanim = "cops_response_waitloop_bank_manager";
                    break;
                case 3:
                    idledict = "missmic_4premierjimwaitbef_prem";
                    idleanim = "wait_base";
                    break;
            }
        }
        private void PictureNotification(string sender, string body, string pic = "CHAR_BLANK_ENTRY")
        {
            // The dictionary named by pic is requested on every call. pic is then passed as both
            // the dictionary and the texture name, together with sender and an empty string, after
            // body has been added as the only text component.
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, pic);
            Function.Call((Hash)0x202709F4C58A0424, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, body);
            Function.Call((Hash)0x5CBF7BADE20DB93E, pic, pic, 0, 1, sender, "", 1.0f);
            Function.Call((Hash)0x2ED7843F8F801023, false, true);
        }
        /// <summary>
        /// The width and height are fixed screen fractions (0.21 x 0.04), whatever the texture's
        /// resolution.
        /// </summary>
        private void TakeDrawSpriteCustom(float spriteX = 0.85f, float spriteY = 0.97f)
        {
            float width = 0.21f;
            float height = 0.04f;
            // A heading of 180 turns the background upside down compared with TakeDrawSprite,
            // which uses 0.
            float heading = 180f;
            Color color = Color.White;

            // While the dictionary is not loaded, a call draws nothing and only requests it, so
            // the bar appears on a later call.
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, "timerbars"))
            {
                Function.Call(Hash.DRAW_SPRITE, "timerbars", "all_black_bg", spriteX, spriteY, width, height, heading, color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "timerbars", false);
            }
        }
        private void mpi(float x = 0.18f)
        {
            Vector3 texture = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, "commonmenu", "interaction_bgd");
            // Dividing the texture's pixel size by the screen's keeps the sprite at its native
            // pixel size at any resolution. For example, a texture 480 px wide on a 1920 px screen
            // gives a width of 0.25.
            float width = texture.X / Game.ScreenResolution.Width;
            float height = texture.Y / Game.ScreenResolution.Height;
            float heading = 180f;
            Color color = Color.White;

            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, "commonmenu"))
            {
                Function.Call(Hash.DRAW_SPRITE, "commonmenu", "interaction_bgd", x, 0.13f, width, height, heading, color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "commonmenu", false);
            }
        }
        /// <summary>
        /// Works like mpi, but draws the gradient texture at a fixed spot, (0.18, 0.35).
        /// </summary>
        private void mpg()
        {
            Vector3 texture = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, "commonmenu", "gradient_bgd");
            float width = texture.X / Game.ScreenResolution.Width;
            float height = texture.Y / Game.ScreenResolution.Height;
            float heading = 180f;
            Color color = Color.White;

            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, "commonmenu"))
            {
                Function.Call(Hash.DRAW_SPRITE, "commonmenu", "gradient_bgd", 0.18f, 0.35f, width, height, heading, color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "commonmenu", false);
            }
        }
        /// <summary>
        /// Reapplies the drawable (D) and texture (T) pairs stored by saveOutfit. Component slots
        /// 0..11 map to D0..D11, and D12..D14 go back on prop anchors 0..2, where saveOutfit read
        /// them.
        /// </summary>
        private void setOutfit(Ped ped)
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 0, D0, T0, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 1, D1, T1, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 2, D2, T2, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 3, D3, T3, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 4, D4, T4, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 5, D5, T5, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 6, D6, T6, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 7, D7, T7, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 8, D8, T8, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 9, D9, T9, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 10, D10, T10, 1);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 11, D11, T11, 1);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 0, D12, T12, 1);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 1, D13, T13, 1);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 2, D14, T14, 1);
        }
        /// <summary>
        /// Must run before setOutfit for the D and T fields to hold this ped's look. Prop textures
        /// for anchors 0 to 2 come from a separate native call rather than
        /// GET_PED_TEXTURE_VARIATION.
        /// </summary>
        private void saveOutfit(Ped ped)
        {
            D0 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 0);
            D1 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 1);
            D2 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 2);
            D3 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 3);
            D4 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 4);
            D5 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 5);
            D6 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 6);
            D7 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 7);
            D8 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 8);
            D9 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 9);
            D10 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 10);
            D11 = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 11);
            D12 = Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 0);
            D13 = Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 1);
            D14 = Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 2);
            T0 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 0);
            T1 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 1);
            T2 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 2);
            T3 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 3);
            T4 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 4);
            T5 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 5);
            T6 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 6);
            T7 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 7);
            T8 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 8);
            T9 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 9);
            T10 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 10);
            T11 = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 11);
            T12 = Function.Call<int>((Hash)0xE131A28626F81AB2, ped, 0);
            T13 = Function.Call<int>((Hash)0xE131A28626F81AB2, ped, 1);
            T14 = Function.Call<int>((Hash)0xE131A28626F81AB2, ped, 2);
        }
        private void setseeingrange(Ped p, float number = 56f)
        {
            // Passes number with p to a native call; callers that leave it out send 56.
            Function.Call((Hash)0xF29CF591C4BF6CEE, p, number);
        }
        /// <summary>
        /// Decides whether observer sees target in three steps: a cone test, a line-of-sight ray,
        /// and then a native check on target that can veto the result. When the player is in a
        /// vehicle, the cone test aims at that vehicle instead of target, while the ray still runs
        /// to target.
        /// </summary>
        private bool PedVisionCone(Ped observer, Ped target)
        {
            Vector3 forwardVector = observer.ForwardVector;
            Vector3 vector;
            if (Game.Player.Character.CurrentVehicle != null && Game.Player.Character.CurrentVehicle.Exists())
            {
                vector = Game.Player.Character.CurrentVehicle.Position - observer.Position;
            }
            else
            {
                vector = target.Position - observer.Position;
            }
            float dot = Vector3.Dot(forwardVector.Normalized, vector.Normalized);
            // If rounding pushes the dot product just outside [-1, 1], Acos gives NaN and the
            // angle test fails.
            float angle = (float)(Math.Acos(dot) * (180.0 / Math.PI));
            // With pedViewingAngle at 90, the cone spans 45° on each side of the facing direction.
            // A target 30° off that direction and closer than pedRangeVision passes.
            bool result = angle < pedViewingAngle / 2f && vector.Length() < pedRangeVision;
            if (result)
            {
                // A ray that hits the target, the player's vehicle or no entity at all leaves
                // result true. Any other entity in between blocks the view.
                RaycastResult raycastResult = World.Raycast(observer.Position, target.Position, IntersectOptions.Everything);
                if (raycastResult.DitHitEntity)

                {
                    if (raycastResult.HitEntity != target && raycastResult.HitEntity != Game.Player.Character.CurrentVehicle)
                    {
                        return false;
                    }
                }
                // When this native check on target returns true, the method returns false even
                // though the target passed the earlier tests.
                if (Function.Call<bool>((Hash)0x5527B8246FEF9B11, target))
                {
                    return false;
                }
            }
            return result;
        }
        /// <summary>
        /// This draws at x 0.85 with the given value as its Y position, and with no rotation.
        /// </summary>
        private void TakeDrawSprite(float y = 0.97f)
        {
            float width = 0.21f; //horizontal length
            float height = 0.04f; //vertical length
            float heading = 0f; //rotation
            Color color = Color.White;

            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, "timerbars"))
            {
                Function.Call(Hash.DRAW_SPRITE, "timerbars", "all_black_bg", 0.85f, y, width, height, heading, color.R, color.G, color.B, color.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "timerbars", false);
            }
        }
    }
}
