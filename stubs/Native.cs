// Stand-in for GTA V and its script host ScriptHookVDotNet v2: native calls. Function.Call answers
// the natives whose results the script depends on from the in-memory world of ScriptHost, and
// records every call.
using System;
using System.Collections.Generic;
using GTA.Math;

namespace GTA.Native
{
    // The real hashes of the natives the script calls, so a raw (Hash)0x... and the named member agree.
    public enum Hash : ulong
    {
        SET_PED_COMPONENT_VARIATION = 0x262B14F48D29DE80,
        DRAW_SPRITE = 0xE7FFAE5EBF23D890,
        REQUEST_STREAMED_TEXTURE_DICT = 0xDFA2EF8E04127DD5,
        HAS_STREAMED_TEXTURE_DICT_LOADED = 0x0145F696AAAAD2E4,
        GET_TEXTURE_RESOLUTION = 0x35736EE65BD00C11,
        GET_RANDOM_INT_IN_RANGE = 0xD53343AA4FB7DD28,
        DOES_ENTITY_EXIST = 0x7239B21A38F536BA,
        GET_PED_TEXTURE_VARIATION = 0x04A355E041E004E6,
        GET_PED_DRAWABLE_VARIATION = 0x67F3780DD425D4FC,
        REQUEST_SCRIPT_AUDIO_BANK = 0x2F844A8B08D76685,
        DRAW_LINE = 0x6B7256074AE34680,
        DISABLE_CONTROL_ACTION = 0xFE99B66D079CF6BC,
        REQUEST_ANIM_DICT = 0xD3BD40951412FEF6,
        REMOVE_ANIM_DICT = 0xF66A602F829E2A06,
        DOES_BLIP_EXIST = 0xA6DB27D19ECBB7DA,
        CREATE_SYNCHRONIZED_SCENE = 0x8C18E0F9080ADD73,
        GET_SYNCHRONIZED_SCENE_PHASE = 0xE4A310B1D7FA73CC,
        TASK_SYNCHRONIZED_SCENE = 0xEEA929141F699854,
        PLAY_SYNCHRONIZED_ENTITY_ANIM = 0xC77720A12FE14A86,
        SET_PED_PROP_INDEX = 0x93376B65A266EB5F,
        GET_PED_PROP_INDEX = 0x898CC20EA75BACD8,
        GET_PED_PROP_TEXTURE_INDEX = 0xE131A28626F81AB2,
        GET_PACK_INT_STAT = 0x0BC900A6FE73770C,
        TRIGGER_MUSIC_EVENT = 0x706D57B0F50DA710,
        SET_AUDIO_FLAG = 0xB9EFD5C25018725A,
        SET_PED_SEEING_RANGE = 0xF29CF591C4BF6CEE,
        SET_PED_HEARING_RANGE = 0x33A8F7F7D5F7F33C,
        SET_PED_FLEE_ATTRIBUTES = 0x70A2D1137C8ED7C9,
        SET_PED_COMBAT_ATTRIBUTES = 0x9F7794730795E019,
        SET_PED_KEEP_TASK = 0x971D38760FBC02EF,
        SET_PED_CAN_SWITCH_WEAPON = 0xED7F7EFE9FABF340,
        SET_BLIP_SHOW_CONE = 0x13127EC3665E8EE1,
        ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME = 0x6C188BE134E074AA,
        BEGIN_TEXT_COMMAND_DISPLAY_HELP = 0x8509B634FBE7DA11,
        END_TEXT_COMMAND_DISPLAY_HELP = 0x238FFE5C7B0498A6,
        BEGIN_TEXT_COMMAND_THEFEED_POST = 0x202709F4C58A0424,
        END_TEXT_COMMAND_THEFEED_POST_MESSAGETEXT_WITH_CREW_TAG = 0x5CBF7BADE20DB93E,
        END_TEXT_COMMAND_THEFEED_POST_TICKER = 0x2ED7843F8F801023,
        GET_SCREEN_COORD_FROM_WORLD_COORD = 0x34E82F05DF2974F5,
        GET_GAMEPLAY_CAM_COORD = 0x14D6F5678D8F1B37,
        FORCE_ENTITY_AI_AND_ANIMATION_UPDATE = 0x40FDEDB72F8293B2,
        IS_PED_DIVING = 0x5527B8246FEF9B11,
        IS_PED_CURRENT_WEAPON_SILENCED = 0x65F0C5AE05943EC7,
        HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT = 0x0267D00AF114F17A,
        REQUEST_IPL = 0x41B4893843BBDB74,
        REQUEST_CUTSCENE = 0x7A86743F475D9E09,
        START_CUTSCENE = 0x186D5CB5E7B0FF7B,
        IS_CUTSCENE_PLAYING = 0xD3C2E180A40F031E,
        PLAY_SOUND_FRONTEND = 0x67C540AA08E4A6F5,
        PLAY_CAM_ANIM = 0x9A2D0FB2E7852392,
        LOAD_STREAM = 0x1F1F957154EC51DF,
    }

    public enum WeaponComponent : uint
    {
        Invalid = 0xFFFFFFFF,
    }

    public class InputArgument
    {
        internal readonly object Value;

        internal InputArgument(object value) { Value = value; }

        public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
        public static implicit operator InputArgument(int value) { return new InputArgument(value); }
        public static implicit operator InputArgument(float value) { return new InputArgument(value); }
        public static implicit operator InputArgument(double value) { return new InputArgument((float)value); }
        public static implicit operator InputArgument(string value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Entity value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Blip value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Camera value) { return new InputArgument(value); }
        public static implicit operator InputArgument(OutputArgument value) { return new InputArgument(value); }
    }

    public class OutputArgument
    {
        internal object Value;

        public T GetResult<T>() { return (T)Convert.ChangeType(Value, typeof(T)); }
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Answer(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            object result = Answer(hash, arguments);
            // A native not answered below gives default(T) here, 0, false or null, where the game
            // returns its real result.
            if (result == null) return default(T);
            return (T)result;
        }

        static object Answer(Hash hash, InputArgument[] a)
        {
            object[] v = Array.ConvertAll(a, x => x == null ? null : x.Value);
            ScriptHost.Calls.Add(new ScriptHost.NativeCall(hash, v));
            Ped ped = v.Length > 0 ? v[0] as Ped : null;
            switch (hash)
            {
                case Hash.DOES_ENTITY_EXIST: return v[0] is Entity && ((Entity)v[0]).Exists();
                case Hash.DOES_BLIP_EXIST: return v[0] is Blip && ((Blip)v[0]).Exists();
                case Hash.GET_RANDOM_INT_IN_RANGE: return ScriptHost.Random.Next(Int(v[0]), Int(v[1]));
                // Always 0 in this stub, where the game reads the stored stat.
                case Hash.GET_PACK_INT_STAT: return 0;
                // A requested texture dictionary counts as loaded at once here, where the game
                // streams it in over frames.
                case Hash.REQUEST_STREAMED_TEXTURE_DICT: ScriptHost.TextureDicts.Add((string)v[0]); return null;
                case Hash.HAS_STREAMED_TEXTURE_DICT_LOADED: return ScriptHost.TextureDicts.Contains((string)v[0]);
                // Reports the bank loaded at once, where the game may report false until it has
                // loaded.
                case Hash.REQUEST_SCRIPT_AUDIO_BANK: return true;
                case Hash.CREATE_SYNCHRONIZED_SCENE:
                    ScriptHost.Scenes.Add(Game.GameTime);
                    return ScriptHost.Scenes.Count;
                case Hash.GET_SYNCHRONIZED_SCENE_PHASE:
                    int scene = Int(v[0]);
                    if (scene < 1 || scene > ScriptHost.Scenes.Count) return 0f;
                    // The phase runs linearly from 0 at creation to 1 after SceneLength ms,
                    // whatever animation plays, where the game follows that animation's own
                    // length; 1250 ms after creation gives 0.5.
                    return System.Math.Min(1f, (Game.GameTime - ScriptHost.Scenes[scene - 1]) / (float)ScriptHost.SceneLength);
                case Hash.TASK_SYNCHRONIZED_SCENE: ped.Animation = v[2] + " " + v[3]; return null;
                case Hash.SET_PED_COMPONENT_VARIATION: ped.Variation[Int(v[1])] = new[] { Int(v[2]), Int(v[3]) }; return null;
                case Hash.GET_PED_DRAWABLE_VARIATION: return Variation(ped.Variation, v[1], 0, 0);
                case Hash.GET_PED_TEXTURE_VARIATION: return Variation(ped.Variation, v[1], 1, 0);
                case Hash.SET_PED_PROP_INDEX: ped.Props[Int(v[1])] = new[] { Int(v[2]), Int(v[3]) }; return null;
                case Hash.GET_PED_PROP_INDEX: return Variation(ped.Props, v[1], 0, -1);
                case Hash.GET_PED_PROP_TEXTURE_INDEX: return Variation(ped.Props, v[1], 1, -1);
                case Hash.DRAW_LINE:
                    ScriptHost.Lines.Add(new[] { new Vector3(Float(v[0]), Float(v[1]), Float(v[2])), new Vector3(Float(v[3]), Float(v[4]), Float(v[5])) });
                    return null;
                case Hash.DRAW_SPRITE:
                    ScriptHost.Sprites.Add(new ScriptHost.Sprite((string)v[0], (string)v[1], Float(v[2]), Float(v[3]), Float(v[4]), Float(v[5]), Float(v[6])));
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME: ScriptHost.PendingText = (string)v[0]; return null;
                case Hash.END_TEXT_COMMAND_DISPLAY_HELP: ScriptHost.HelpTexts.Add(ScriptHost.PendingText); return null;
                case Hash.END_TEXT_COMMAND_THEFEED_POST_MESSAGETEXT_WITH_CREW_TAG:
                    ScriptHost.PendingText = v[4] + ": " + ScriptHost.PendingText;
                    return 0;
                case Hash.END_TEXT_COMMAND_THEFEED_POST_TICKER: ScriptHost.Notifications.Add(ScriptHost.PendingText); return 0;
                case Hash.GET_SCREEN_COORD_FROM_WORLD_COORD:
                    float sx, sy;
                    bool onScreen = ScriptHost.WorldToScreen(new Vector3(Float(v[0]), Float(v[1]), Float(v[2])), out sx, out sy);
                    ((OutputArgument)v[3]).Value = sx;
                    ((OutputArgument)v[4]).Value = sy;
                    return onScreen;
                case Hash.GET_GAMEPLAY_CAM_COORD: return ScriptHost.CameraPosition();
                case Hash.IS_PED_DIVING: return false;
                case Hash.IS_PED_CURRENT_WEAPON_SILENCED: return ped.Silenced;
                case Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT:
                    Entity from = (Entity)v[0], to = (Entity)v[1];
                    // Only entities block the line here, as 0.5 m spheres in World.Raycast; the
                    // game also tests buildings and terrain.
                    bool inFront = Vector3.Dot(from.ForwardVector, to.Position - from.Position) > 0f;
                    RaycastResult ray = World.Raycast(from.Position, to.Position, IntersectOptions.Everything);
                    return inFront && (!ray.DitHitEntity || ray.HitEntity == to);
                // The cutscene requested is ignored; any one plays for CutsceneLength ms of game
                // time, where the game plays it to its own end.
                case Hash.START_CUTSCENE: ScriptHost.CutsceneEnds = Game.GameTime + ScriptHost.CutsceneLength; return null;
                case Hash.IS_CUTSCENE_PLAYING: return Game.GameTime < ScriptHost.CutsceneEnds;
                // Every other native is only recorded in ScriptHost.Calls and has no effect,
                // unlike the game, which runs it.
                default: return null;
            }
        }

        static int Int(object o) { return Convert.ToInt32(o); }

        static float Float(object o) { return Convert.ToSingle(o); }

        static int Variation(Dictionary<int, int[]> set, object slot, int part, int none)
        {
            int[] pair;
            return set.TryGetValue(Int(slot), out pair) ? pair[part] : none;
        }
    }
}
