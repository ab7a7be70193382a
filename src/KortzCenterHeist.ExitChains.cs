/*
 * Runs the exhibition-exit padlocks. When the player is within 1.4 units of a padlock prop and
 * presses the context control, it plays a synchronized unlock animation on the player and the
 * prop, with a scripted camera if camanims is set. It then calls fade, moves the player to a fixed
 * spot chosen by which padlock it was, saves a checkpoint, makes the player invincible and starts
 * the escape cutscene. The Script.Wait calls hold the script for about 5.5 seconds in all, and the
 * method leaves gate at 24 and exitcutscene true.
 */
using GTA;
using GTA.Math;
using System.Windows.Forms;
using GTA.Native;


namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script

    {
        /// <summary>
        /// If b is not one of padlock1 to padlock6, the player keeps their position but still gets
        /// heading 112.5452.
        /// </summary>
        private void exitchain(Prop b)
        {
            if (Game.Player.Character.Position.DistanceTo(b.Position) < 1.4f)
            {
                Displayhelp("Press ~INPUT_CONTEXT~ to unlock the Exhibition exit.");
                // IsControlJustPressed is true only on the frame of the press, so holding the key
                // does not start the sequence again.
                if (Game.IsControlJustPressed(2, GTA.Control.Context))
                {

                    // rootprop anchors the camera animation and both scenes at the padlock's
                    // position and Z rotation.
                    rootprop = b;
                    if (camanims)
                    {
                        _maincam = World.CreateCamera(tentity.Position, new Vector3(0f, 0f, 0f), 50f);
                        _maincam.IsActive = true;
                        Function.Call(
                        Hash.PLAY_CAM_ANIM, MainCam, "action_cam",
                        "anim@scripted@kortz@ig9_chain_key@male@",
                        rootprop.Position.X, rootprop.Position.Y, rootprop.Position.Z, 0f, 0f, rootprop.Rotation.Z, true, 0, 2);
                        World.RenderingCamera = MainCam;
                    }
                    else
                    {
                        lootcam = true;
                    }

                    // The player scene and the chain scene share the same origin and heading, so
                    // the player's hands line up with the chain.
                    playerscene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, rootprop.Position.X, rootprop.Position.Y, rootprop.Position.Z, 0f, 0f, rootprop.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, playerscene, "anim@scripted@kortz@ig9_chain_key@male@", "action_player", 3.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    D5 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, rootprop.Position.X, rootprop.Position.Y, rootprop.Position.Z, 0f, 0f, rootprop.Rotation.Z, 2);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, rootprop, D5, "action_lockchain", "anim@scripted@kortz@ig9_chain_key@male@", 1.0f, -1.0f, 0, 1148846080);
                    gate = 24;
                    // Waiting 2500 ms lets the unlock animation play before the fade.
                    Script.Wait(2500);
                    fade(false, 500);
                    Script.Wait(500);
                    // Teardown follows whichever camera branch was taken above.
                    if (camanims)
                    {
                        World.RenderingCamera = null;
                        _maincam.Destroy();
                    }
                    else
                    {
                        lootcam = false;
                    }

                    // ClearAll ends the synchronized scene task before the player is moved.
                    Game.Player.Character.Task.ClearAll();
                    if (b == padlock1)
                        Game.Player.Character.Position = new Vector3(-2218.569f, 258.0101f, 173.6029f);
                    if (b == padlock2)
                        Game.Player.Character.Position = new Vector3(-2220.875f, 263.2042f, 173.6026f);
                    if (b == padlock3)
                        Game.Player.Character.Position = new Vector3(-2218.667f, 257.8514f, 183.5956f);
                    if (b == padlock4)
                        Game.Player.Character.Position = new Vector3(-2221.051f, 263.0982f, 183.5957f);
                    if (b == padlock5)
                        Game.Player.Character.Position = new Vector3(-2193.812f, 286.3242f, 168.6034f);
                    if (b == padlock6)
                        Game.Player.Character.Position = new Vector3(-2191.671f, 281.2857f, 168.6034f);

                    // padlock5 and padlock6 face roughly the opposite way from padlock1 to padlock4
                    // (298 against 112 degrees), so they get their own heading.
                    if (b == padlock5 || b == padlock6)
                        Game.Player.Character.Heading = 298.3265f;
                    else
                        Game.Player.Character.Heading = 112.5452f;

                    checkpoint();

                    // The player's invincibility is recorded as 1 or 0 before it is forced on.
                    if (Game.Player.Character.IsInvincible)
                        D5 = 1;
                    else
                        D5 = 0;

                    Game.Player.Character.IsInvincible = true;
                    Script.Wait(1000);
                    // The 1500 ms wait is the only time given for the cutscene to load before it
                    // starts.
                    Function.Call(Hash.REQUEST_CUTSCENE, "sum26_kortz_esc_mcs3", 8);
                    Script.Wait(1500);
                    Function.Call(Hash.START_CUTSCENE, 0);
                    gate = 24;
                    exitcutscene = true;
                }
            }
        }

        private void k()

        {
            // GET_RANDOM_INT_IN_RANGE(0, 3) returns 0, 1 or 2, so each call has a one-in-three
            // chance. Going from gate 0 to 5 takes about 15 calls on average.
            if ((gate < 5 && Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3) == 0))
            {
                gate++;
                if (propexist(tped))
                {
                    tped.Delete();
                }
            }

        }
    }

}
