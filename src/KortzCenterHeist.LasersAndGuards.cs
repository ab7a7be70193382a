/*
 * Draws red laser beams in a fixed area each frame and calls trig() whenever the player stands
 * within a small band of a beam, and sets up security guards. drawbet draws horizontal beams
 * across a fixed X span at a given Y, and drawupdownlas draws a row of vertical beams along X.
 * spawnguard calls spawnpedtolist, then configures tped with a weapon from guardweapon, a blip,
 * relationship group and senses. Behaviour depends on packed int stats and the shared alerted
 * flag.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script
    {
        /// <summary>
        /// Beams only trip when a is true. Values 0 to 3 of drawsecondabove keep the main beam at
        /// -61.0895 and add a second line reaching -60.27 for values 1 to 3; 4 or more draws a
        /// single lower beam.
        /// </summary>
        void drawbet(float y, bool a, int drawsecondabove = 0)
        {
            if (drawsecondabove < 4)
            {
                Function.Call(Hash.DRAW_LINE, 2623.99f, y, -61.0895f, 2640f, y, -61.0895f, 255, 0, 0, 255);
                // Trips when the player's Y is within 0.4 of y and Z is above -61.
                if (((((Game.Player.Character.Position.Y < (y + 0.4f)) && (Game.Player.Character.Position.Y > (y - 0.4f))) && a) && (Game.Player.Character.Position.Z > -61f)))
                {
                    trig();
                }
                switch (drawsecondabove)
                {
                    case 1:
                        Function.Call(Hash.DRAW_LINE, 2623.99f, y, -61.0895f, 2640f, y, -60.27f, 255, 0, 0, 255);
                        break;
                    case 2:
                        Function.Call(Hash.DRAW_LINE, 2623.99f, y, -60.27f, 2640f, y, -60.27f, 255, 0, 0, 255);
                        break;
                    case 3:
                        Function.Call(Hash.DRAW_LINE, 2623.99f, y, -60.27f, 2640f, y, -61.0895f, 255, 0, 0, 255);
                        break;
                }
            }
            else
            {
                Function.Call(Hash.DRAW_LINE, 2623.99f, y, -61.9795f, 2640f, y, -61.9795f, 255, 0, 0, 255);
                if (((((Game.Player.Character.Position.Y < (y + 0.4f)) && (Game.Player.Character.Position.Y > (y - 0.4f))) && a) && (Game.Player.Character.Position.Z > -61f)))
                {
                    // The lower beam can be cleared by jumping over it.
                    if (!Game.Player.Character.IsJumping)
                    {
                        trig();
                    }
                }
            }
        }
        /// <summary>
        /// Vertical beams run from Z -56 to -64 every 1.5 units, leftward while above x-10 and
        /// rightward while below x+18. For x=0 that is 0 down to -9 and 0 up to 16.5.
        /// </summary>
        void drawupdownlas(float x, float y)
        {
            Function.Call(Hash.DRAW_LINE, x, y, -56f, x, y, -64f, 255, 0, 0, 255);
            for (float a = x; a > (x - 10f); a -= 1.5f)
            {
                Function.Call(Hash.DRAW_LINE, a, y, -56f, a, y, -64f, 255, 0, 0, 255);
                // The target uses the player's own Z, so only horizontal distance within 0.3
                // counts.
                if ((Game.Player.Character.Position.DistanceTo(new Vector3(a, y, Game.Player.Character.Position.Z)) < 0.3f))
                {
                    trig();
                }
            }
            for (float n = x; n < (x + 18f); n += 1.5f)
            {
                Function.Call(Hash.DRAW_LINE, n, y, -56f, n, y, -64f, 255, 0, 0, 255);
                if ((Game.Player.Character.Position.DistanceTo(new Vector3(n, y, Game.Player.Character.Position.Z)) < 0.3f))
                {
                    trig();
                }
            }
            if ((Game.Player.Character.Position.DistanceTo(new Vector3(x, y, Game.Player.Character.Position.Z)) < 0.3F))
            {
                trig();
            }
        }
        WeaponHash guardweapon()
        {
            // Stat 8 values 0 to 7 pick a weapon; any other value gives a Pistol.
            switch (Function.Call<int>(Hash.GET_PACK_INT_STAT, 0, 8))
            {
                case 0:
                    return WeaponHash.Pistol;
                case 1:
                    return WeaponHash.CombatPistol;
                case 2:
                    return WeaponHash.HeavyPistol;
                case 3:
                    return WeaponHash.CarbineRifle;
                case 4:
                    return WeaponHash.PumpShotgun;
                case 5:
                    return WeaponHash.SMG;
                case 6:
                    return WeaponHash.SMGMk2;
                case 7:
                    return WeaponHash.AssaultSMG;
                default:
                    return WeaponHash.Pistol;
            }
        }
        
        void spawnguard(Vector3 a, float b, bool canwander = true, bool topl2 = false)
        {
            spawnpedtolist("s_m_m_kortzsecurity_01", a, b, 1);
            // Stat 2 equal to 0 makes the guard hold the weapon at once.
            tped.Weapons.Give(guardweapon(), 999, Function.Call<int>(Hash.GET_PACK_INT_STAT, 0, 2) == 0, false);
            tped.AddBlip();
            tped.CurrentBlip.Color = BlipColor.Red;
            tped.CurrentBlip.Name = "Security";
            tped.CurrentBlip.Scale = 0.5f;
            // Guards wander within 20 units only when stat 5 is below 2 and canwander is set.
            if ((Function.Call<int>(Hash.GET_PACK_INT_STAT, 0, 5) < 2) && canwander)
            {
                tped.Task.WanderAround(tped.Position, 20f);
            }
            tped.RelationshipGroup = Game.GenerateHash(badrel);
            if (alerted)
            {
                tped.Task.FightAgainst(Game.Player.Character);
            }
            if (topl2)
            {
                pedlist.Add(tped);
            }
            // Hearing range 1 leaves detection mostly to sight at 70.
            Function.Call(Hash.SET_PED_HEARING_RANGE, tped, 1f);
            Function.Call(Hash.SET_PED_SEEING_RANGE, tped, 70f);
            // The view cone on the blip is shown only while the guards are not yet alerted.
            if (!alerted)
            {
                Function.Call(Hash.SET_BLIP_SHOW_CONE, tped.CurrentBlip, true);
            }
        }
    }
}
