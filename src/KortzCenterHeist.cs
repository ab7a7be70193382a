/*
 * Runs a single heist mission as a per-frame state machine keyed on the missions field. That field
 * is 0 at the planning board, 1 while driving to the entrance, 4 inside the exhibition, and 55
 * once the take is paid. onTick spawns the permanent planning board once, then each frame checks
 * the current stage. On entry it spawns the keypads, art, cameras, guards, vault and padlocks;
 * inside, it polls the loot spots, cameras, lasers, fingerprint hack, deposit-box drill and
 * table-grab sub-states. The spawn helpers choose a model, spawn it through spawnproptolistrdr,
 * then read the new prop from temproprdr. They find each standing spot by attaching a throwaway
 * prop at an offset and keeping its world position. The ini helpers wrap the Win32 profile-string
 * calls on the file at Path, and OnShutdown removes mission state and the board.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Linq;

namespace KortzCenterHeist
{
    public partial class KortzCenterHeist : Script
    {
        
        /// <summary>
        /// Win32 call that writes a key in an ini file; a null value deletes the key and a null key
        /// deletes the whole section, which is how DeleteKey and DeleteSection work through Write.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        /// <summary>
        /// Win32 call that copies a value into RetVal, at most Size characters including the
        /// terminating null, and copies Default instead when the key is absent.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(
            string Section,
            string Key,
            string Default,
            StringBuilder RetVal,
            int Size,
            string FilePath);

        /// <summary>
        /// Full path of the ini file, resolved once in the constructor against the process's
        /// working directory.
        /// </summary>
        private string Path;
        /// <summary>
        /// Simple name of this assembly; Read and Write use it as the section whenever no section
        /// is passed.
        /// </summary>
        private string EXE = Assembly.GetExecutingAssembly().GetName().Name;
        private List<Vehicle> vehlist = new List<Vehicle>();
        private List<Vehicle> vehlist2 = new List<Vehicle>();
        private Prop drillmodelprop;
        private bool useentercutscene = true;
        private int avicci;
        private const string allyrel = "kortzgood";
        private const string badrel = "kortzbad";
        /// <summary>
        /// Drill sub-state for the deposit boxes: -1 is idle, and only then is the drill prompt
        /// offered; onTick advances 10 to 11 and returns to -1 when drilling completes.
        /// </summary>
        private int drillstate = -1;
        private List<Vehicle> misvehs = new List<Vehicle>();
        private int failifenemded = -1;
        private int whctyp = -1;
        private int D0 = 0;
        private int T2 = -1;
        private int T13 = -1;
        private int T14 = -1;
        private Prop attachedWeaponProp;
        /// <summary>
        /// Position of the hack highlight; only the Y value moves, in steps of 0.07 from 0.358 for
        /// row 1 up to 0.848 for row 8.
        /// </summary>
        private float spriteXselect = 0.326f;
        private float spriteYselect = 0.358f;
        /// <summary>
        /// Tint for the currently selected hack row; every other row is drawn in white.
        /// </summary>
        private Color cayogreen = Color.LawnGreen;
        /// <summary>
        /// Texture names drawn in hack rows 1 to 8 by cayobar1 to cayobar8 respectively.
        /// </summary>
        private string cayos1 = "fingerprint_hacking_minigame_fingerprints_01_slice_02";
        private bool firstanimationforcayodone = false;
        private Vehicle tveh;
        private Vehicle tveh2;
        private Vehicle interveh;
        private UIText au, bu,cu,du,eu;
        private int category;
        private string cayos2 = "fingerprint_hacking_minigame_fingerprints_01_slice_05";
        private string cayos3 = "fingerprint_hacking_minigame_fingerprints_01_slice_01";
        private string cayos4 = "fingerprint_hacking_minigame_fingerprints_01_slice_03";
        private string cayos5 = "fingerprint_hacking_minigame_fingerprints_01_slice_04";
        private string cayos6 = "fingerprint_hacking_minigame_fingerprints_01_slice_07";
        private string cayos7 = "fingerprint_hacking_minigame_fingerprints_01_slice_08";
        private string cayos8 = "fingerprint_hacking_minigame_fingerprints_01_slice_06";
        private List<Blip> misblips = new List<Blip>();
        private List<Ped> mispeds = new List<Ped>();
        private int ccsai = -1;
        private int bdai = -1;
        private int st = -1;
        private List<Ped> pedlist = new List<Ped>();
        /// <summary>
        /// Synchronized scene handle whose phase onTick reads while keypadstate is 5; a phase of 1
        /// means the scene has finished.
        /// </summary>
        private int playerscene = 1;
        private List<Blip> objblips2 = new List<Blip>();
        private bool lootcam = false;
        private int ni, m = 0;
        private List<Blip> objblips = new List<Blip>();
        private List<Prop> proplist = new List<Prop>();
        private bool case20ofdisplay = false;
        private Camera _maincam;
        private GTA.Camera MainCam
        {
            get { return _maincam; }
        }
        private Prop lootbagprop;
        private int depositindex;
        private List<Prop> misprops = new List<Prop>();
        private Prop fp1, fp2,fp3,fp4,padlock1,padlock2,padlock3,padlock4;
        private string colorcash = "~w~";
        private bool speakthatshit = false;
        private List<GTA.Native.WeaponComponent> lastComponents = new List<GTA.Native.WeaponComponent>();
        private int grindsoundint;
        private int displaytextcashindex = -1;
        /// <summary>
        /// Table-grab sub-state: -1 idle, 30 starts the enter scene, 31 repeats grabs, 32 waits for
        /// the exit scene and then returns to -1.
        /// </summary>
        private int tablestate = -1;
        /// <summary>
        /// Set when Cancel is pressed during tablestate 31; once true, the next finished grab plays
        /// the exit scene instead of another grab.
        /// </summary>
        private bool stopgrabbing = false;
        private bool da = true;
        private bool inc = false;
        private bool inc2 = false;
        /// <summary>
        /// Fingerprint-hack state: -1 hides the minigame and allows the prompt, 1 draws and reads
        /// the minigame every frame.
        /// </summary>
        private int hackstate = -1;
        private bool tbool1c = true;
        private bool tbool2c = true;
        private bool tbool3c = true;
        private bool tbool4c = true;
        private bool tbool5c = false;
        private int randreward;
        private int D1, D2, D3, D4, D5, D6, D7, D8, D9, D10, D11, D12, D13, D14;
        private int T0,T1,T3,T4,T5,T6,T7,T8,T9,T10,T11,T12;
        /// <summary>
        /// One slice index per hack row, each kept in 0..7 by the modulo steps; the hack is solved
        /// when row k holds k - 1.
        /// </summary>
        private int hackeight, hackseven, hacksix, hackfive, hackfour, hacktwo, hackone, hackthree;
        private List<int> dindexlist = new List<int>();
        private Vector3 mispos;
        private float mished;
        private Prop depositboxprop;
        private bool stealth = false;
        private List<Ped> cutpeds = new List<Ped>();
        private List<Ped> spottedlist = new List<Ped>();
        private float pedViewingAngle = 130f;
        private float pedRangeVision = 30f;
        private Prop laptop2;
        private int washmashstock;
        /// <summary>
        /// While 12, onTick draws the lasers and checks whether any is still on; it becomes 13 once
        /// every entry in laseron is false. spawnpainting borrows this field briefly and restores
        /// it.
        /// </summary>
        private int gate = -1;
        private List<Prop> keypadlist = new List<Prop>();
        /// <summary>
        /// Keypad state: 0 after entry; at 5 onTick waits for the player's scene to end, switches
        /// off the lasers tied to rootprop and returns to 0. trig raises no alarm while it is 5.
        /// </summary>
        private int keypadstate = -1;
        /// <summary>
        /// Scratch holder for a model name; spawndisp, spawnpainting and spawncabinet save it first
        /// and restore it afterwards, so its previous value survives each call.
        /// </summary>
        private string vaultcontstring = "";
        private bool iscontroldisabled = false;
        private string vaultcontstring2 = "";
        private bool instaff = false;
        /// <summary>
        /// Mission stage driving onTick; 0 idle, 1 on the way, 4 inside, 55 paid out.
        /// </summary>
        private int missions = 0;
        private Ped misped;
        private List<int> dl = new List<int>();
        private List<Prop> depositlist = new List<Prop>();
        private bool tbool1, tbool2, tbool3, exitcutscene;
        private int timer;
        private float bagrangefloat2;
        private Prop rootprop;
        private int drillscene;
        private Prop cashpile;
        /// <summary>
        /// One flag per laser set, indexed the same way as keypadlist; a set is drawn and active
        /// while its flag is true.
        /// </summary>
        private List<bool> laseron = new List<bool>();
        private List<Prop> camlist = new List<Prop>();
        private List<Prop> camseelist = new List<Prop>();
        /// <summary>
        /// Y coordinates of the seven tripwire rows drawn while laseron[0] is true, paired index by
        /// index with las1 to las7.
        /// </summary>
        private List<float> lasy = new List<float>();
        private int las1 = 0;
        private int las2 = 0;
        private int las3 = 0;
        private int las4 = 0;
        private int las5 = 0;
        private int las6 = 0;
        private int las7 = 0;
        /// <summary>
        /// Painting props; pind, pstage, pv and pvi each get one entry per painting in
        /// spawnpainting, so the same index refers to the same painting in all of them.
        /// </summary>
        private List<Prop> plist = new List<Prop>();
        /// <summary>
        /// Props that outlive a mission run; index 0 is the planning board, which the start check
        /// reads every frame and only OnShutdown deletes.
        /// </summary>
        private List<Prop> permprops = new List<Prop>();
        private Ped tped;
        private Blip depoblip,objblip;
        /// <summary>
        /// The code reads this right after each spawnproptolistrdr call as the prop just spawned,
        /// so it must be used before the next spawn replaces it.
        /// </summary>
        private Prop temproprdr;
        private string idledict, idleanim, drillpatern;
        private int stage;
        private Prop laptopprop;
        private Blip entranceblip;
        private float outhed2;
        private float outhed1;
        private Vector3 outpos;
        private int aind;
        Vector3 lastp;
        private bool haskeys;
        private int saindex;
        Prop bagprop;
        Prop safeprop;
        private int take100int;
        private Camera _animatedCam;
        private int takeint;
        private int timer2;
        private Prop ascan;
        private int totaltimechecker;
        private string enw2;
        private string enw3;
        private int gate2,gate3,gate4,gate5;
        private bool music;
        private string vaultcontstring22;
        private bool alpha;
        private bool spawns;
        private Prop handcashprop;
        private int drilltimer;
        private string loottype;
        private Prop grabpile;
        private string grabdict;
        private float gr;
        private int grabcount;
        private int totalchecker;
        private int playergrabcasht1;
        private bool cashnuts;
        private Blip grabblip;
        private float tablerangefloat2;
        private string grabanim;
        private int totaltake;
        private int playerentercasht1;
        private float dphase;
        private float dspeed;
        private int vanimi;
        private int playerexitcasht1;
        private UIText testText;
        private int millinttake;
        private UIText cashmenu;
        private int second2;
        private Prop dprop;
        private int allahsidc;
        private int adsafsdfs;
        private int saindex2;
        private Prop goldpile;
        private int lockboxnum;
        private bool iit;
        private bool don;
        private bool alerted;
        private Vehicle tveh3;
        private bool onwdri;
        private Vector3 pp;
        private Prop handcashpropasd;
        private int playerexittrollycasht2;
        private Prop bagprop2;
        private Prop miscbag;
        private int demonDrill;
        private int bl;
        private Entity tentity;
        private Prop vbut;
        private int looptimer;
        private float vx1;
        private float vy1;
        /// <summary>
        /// Coordinates passed to drawupdownlas each frame while laseron[1] is true.
        /// </summary>
        private float vx2 = 2631.345f;
        private float vy2 = 5891.679f;
        /// <summary>
        /// Steal spot for each painting, 1 m along the painting's local negative Y axis, read by
        /// lootnear at the same index as plist.
        /// </summary>
        private List<Vector3> pv = new List<Vector3>();
        /// <summary>
        /// Standing spot for each cabinet, 1 m along the cabinet's local negative Y axis, at the
        /// same index as cabinetlist.
        /// </summary>
        private List<Vector3> cv = new List<Vector3>();
        private List<Prop> cabinetlist = new List<Prop>();
        /// <summary>
        /// Second point per painting, 0.44 m along its local negative Y axis, recorded alongside
        /// pv.
        /// </summary>
        private List<Vector3> pvi = new List<Vector3>();
        /// <summary>
        /// Standing spot for each display, 1 m along the statue's local negative Y axis, at the
        /// same index as displaylist.
        /// </summary>
        private List<Vector3> dv = new List<Vector3>();
        private List<int> pind = new List<int>();
        private List<int> pstage = new List<int>();
        private List<int> depstage = new List<int>();
        /// <summary>
        /// On/off flag per camera, parallel to camlist and camseelist; a camera draws its beam and
        /// can raise the alarm only while its flag is true.
        /// </summary>
        private List<bool> camonlist = new List<bool>();
        private List<Prop> displaylist = new List<Prop>();
        private Prop cctvterm;
        private int lt1;
        private int lt2;
        private int lt12;
        private int lt22;
        private int lt13;
        private int lt23;
        private int lt14;
        private int lt24;
        private int lt15;
        private int lt25;
        private int lt16;
        private int lt26;
        private int lt17;
        private int lt27;
        private int dl1;
        private int dl2;
        private int dl3;
        private int dl4;
        private int dl5;
        private int dl6;
        private int rl1;
        private int rl2;
        private int rl3;
        private int freezetimer;
        private Prop keypad1;
        private Prop keypad2;
        private Prop keypad3;
        private Prop finger;
        private Prop dep1;
        private Prop dep2;
        private Prop padlock5;
        private Prop padlock6;
        private Prop vdoor;
        private bool scopeout = false;
        private bool vunlocked;
        private Prop vdoorold;
        private bool camanims = false;
        private int clip = -1;
        /// <summary>
        /// Subscribes onTick to run every frame and OnShutdown to run when the script is aborted,
        /// so spawned props and blips get removed on reload or exit.
        /// </summary>
        public KortzCenterHeist()
        {
            Tick += onTick;
            Aborted += OnShutdown;
            // FileInfo.FullName resolves this relative path against the current working directory,
            // so the ini is looked up in the scripts folder under wherever the game was started.
            Path = new FileInfo(@"scripts\KortzCenterHeist.ini").FullName;
        }

        /// <summary>
        /// The mission, run by the host every frame: the planning board, the way in, everything
        /// inside the exhibition, the way out and the failure when the player dies.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            // Load: the board and its blip go only in OnShutdown.
            if (!spawns)
            {
                // Guarded by spawns, so load and the board spawn happen once per script lifetime
                // rather than every frame.
                load();
                spawnproptolistrdr("prop_planning_b1", new Vector3(706.5f, -965.0f, 30.4f), new Vector3(0f, 0f, 90f), true, true, -1);
                // Stored as permprops[0]; the start check uses its position, so the board must
                // exist before any tick reaches that check.
                permprops.Add(temproprdr);
                spawnblip(temproprdr.Position, "Kortz Center Heist", 521, BlipColor.Green, true, false, 1);
                spawns = true;
            }
            // Checked before the stage blocks, so a dead player ends the mission in the same
            // frame; missions is 0 when idle, which keeps this from firing outside a run.
            if (missions > 0 && Game.Player.Character.IsDead)
            {
                UI.Notify("Heist failed.");
                clearall();
            }
            // Start
            if (missions == 0 && !exitcutscene && near(permprops[0].Position, 2f))
            {
                Displayhelp("Press ~INPUT_CONTEXT~ to plan the Kortz Center Heist.");
                if (Game.IsControlJustPressed(2, GTA.Control.Context))
                {
                    Game.Player.Character.Task.PlayAnimation("anim@amb@board_room@whiteboard@", "read_01");
                    // Script.Wait blocks this script's tick for 3 s while the board animation
                    // plays; no other stage logic runs meanwhile.
                    Script.Wait(3000);
                    Game.Player.Character.Task.ClearAll();
                    // Clearing before setup removes leftovers from a previous run; the outfit is
                    // saved here so setOutfit can restore it at payout.
                    clearall();
                    saveOutfit(Game.Player.Character);
                    eqbag(true);
                    spawnvan(new Vector3(712.0f, -978.0f, 24.1f), 270f);
                    spawnblip(new Vector3(-2230.0f, 265.0f, 174.6f), "Kortz Center", 1, BlipColor.Yellow, false, true, 2);
                    // spawnblip leaves the new blip in objblip; it is kept as entranceblip because
                    // stage 1 measures distance to it and entry removes it.
                    entranceblip = objblip;
                    PictureNotification("Lester", "The Kortz Center shows its art tonight. Take the van to the entrance, get in unseen and take what you can.", "CHAR_LESTER");
                    missions = 1;
                }
            }
            // Enter: the exhibition is spawned and the player put inside.
            if (missions == 1 && near(entranceblip.Position, 2f))
            {
                Displayhelp("Press ~INPUT_CONTEXT~ to enter the Kortz Center.");
                if (Game.IsControlJustPressed(2, GTA.Control.Context))
                {
                    // Fading out and waiting the full second hides all the spawning and the
                    // teleport below behind a black screen.
                    fade(false, 1000);
                    Script.Wait(1000);
                    // These per-run lists are emptied before refilling, so a second run in the
                    // same session does not keep stale entries.
                    lasy.Clear(); keypadlist.Clear(); laseron.Clear(); pstage.Clear(); dv.Clear(); displaylist.Clear(); camonlist.Clear(); spottedlist.Clear(); depositlist.Clear();
                    // Seven rows 2 m apart, 5896 to 5908, indexed 0 to 6 by the drawbet calls at
                    // gate 12.
                    lasy.AddRange(new float[] { 5896f, 5898f, 5900f, 5902f, 5904f, 5906f, 5908f });
                    las1 = 0; las2 = 4; las3 = 1; las4 = 2; las5 = 4; las6 = 3; las7 = 0;
                    keypad1 = spawnmisprop("prop_ld_keypad_01", new Vector3(2625.0f, 5883.0f, -60.5f), 270f);
                    keypad2 = spawnmisprop("prop_ld_keypad_01", new Vector3(2625.0f, 5887.0f, -60.5f), 270f);
                    keypad3 = spawnmisprop("prop_ld_keypad_01", new Vector3(2639.0f, 5894.0f, -60.5f), 90f);
                    addkeypad(keypad1); addkeypad(keypad2); addkeypad(keypad3);
                    spawnpainting(new Vector3(2624.2f, 5885.0f, -60.5f), 90f);
                    spawnpainting(new Vector3(2639.8f, 5884.0f, -60.5f), 270f);
                    spawnpainting(new Vector3(2624.2f, 5905.0f, -60.5f), 90f);
                    // Each display adds its statue to displaylist and a standing spot to dv, so
                    // the three displays take indices 0 to 2.
                    spawndisp(new Vector3(2631.0f, 5886.0f, -61.98f), 0f);
                    spawndisp(new Vector3(2628.0f, 5900.0f, -61.98f), 0f);
                    spawndisp(new Vector3(2634.0f, 5900.0f, -61.98f), 0f);
                    spawncabinet(new Vector3(2639.5f, 5898.0f, -61.98f), 270f);
                    spawncabinet(new Vector3(2639.5f, 5902.0f, -61.98f), 270f);
                    spawncabinet(new Vector3(2624.5f, 5899.0f, -61.98f), 90f);
                    seccam(new Vector3(2624.5f, 5879.5f, -58f), 135f);
                    seccam(new Vector3(2639.5f, 5912.5f, -58f), 225f);
                    seccam(new Vector3(2631.5f, 5911.5f, -58f), 0f);
                    cctvterm = spawnmisprop("prop_monitor_02", new Vector3(2629.0f, 5880.5f, -61f), 180f);
                    spawnguard(new Vector3(2625.0f, 5912.0f, -60.98f), 90f, false);
                    spawnguard(new Vector3(2639.0f, 5888.0f, -60.98f), 270f, false);
                    spawnguard(new Vector3(2632.0f, 5929.0f, -60.98f), 180f);
                    // Two staff members: pass 0 spawns a man at the south side facing 270, pass 1
                    // a woman facing 90; both idle, wander within 5 m and use the vision range set
                    // by setseeingrange.
                    for (int i = 0; i < 2; i++)
                    {
                        spawnpedtolist(i == 0 ? "a_m_y_business_01" : "a_f_y_business_01", i == 0 ? new Vector3(2637.0f, 5880.5f, -60.98f) : new Vector3(2626.0f, 5893.0f, -60.98f), i == 0 ? 270f : 90f, 1);
                        // rndidle fills idledict and idleanim, which the next line reads, so this
                        // call must come before the animation.
                        rndidle();
                        tped.Task.PlayAnimation(idledict, idleanim, 8f, -1, AnimationFlags.Loop);
                        setrel(false);
                        setNoHear();
                        blockflee();
                        setseeingrange(tped);
                        randomwalk(5f);
                    }
                    // The vault door prop is deleted when the fingerprint hack is solved, which is
                    // the only thing that opens it here.
                    vdoor = spawnmisprop("ch_prop_ch_vaultdoor01x", new Vector3(2631.5f, 5910.5f, -61.98f), 0f);
                    finger = spawnmisprop("ch_prop_fingerprint_scanner_01a", new Vector3(2634.0f, 5910.3f, -60.5f), 0f);
                    dep1 = spawnmisprop("ch_prop_ch_sec_cabinet_01a", new Vector3(2630.0f, 5915.0f, -60.5f), 180f);
                    dep2 = spawnmisprop("ch_prop_ch_sec_cabinet_01a", new Vector3(2633.0f, 5915.0f, -60.5f), 180f);
                    // A box's blip marks it as not yet drilled; the drill prompt requires the
                    // blip, and finishing the drill removes it, so each box pays once.
                    depositlist.Add(dep1); depositlist.Add(dep2);
                    dep1.AddBlip(); dep2.AddBlip();
                    // The table is spawned inline as the attach parent and the cash stack sits
                    // 0.95 m above it; temproprdr then holds the stack, not the table.
                    spawnattatchedprop("h4_prop_h4_cash_stack_01a", new Vector3(0f, 0f, 0.95f), new Vector3(0f, 0f, 0f), spawnmisprop("h4_prop_h4_table_isl_01a", new Vector3(2629.0f, 5918.0f, -61.98f), 0f));
                    cashpile = temproprdr;
                    spawnattatchedprop("h4_prop_h4_gold_stack_01a", new Vector3(0f, 0f, 0.95f), new Vector3(0f, 0f, 0f), spawnmisprop("h4_prop_h4_table_isl_01a", new Vector3(2634.0f, 5918.0f, -61.98f), 0f));
                    goldpile = temproprdr;
                    cashpile.AddBlip(); goldpile.AddBlip();
                    // Six padlocks; each frame onTick calls exitchain for every one that still
                    // exists.
                    padlock1 = spawnmisprop("prop_cs_padlock", new Vector3(2626.0f, 5926.0f, -60.98f), 0f, false);
                    padlock2 = spawnmisprop("prop_cs_padlock", new Vector3(2629.0f, 5926.0f, -60.98f), 0f, false);
                    padlock3 = spawnmisprop("prop_cs_padlock", new Vector3(2632.0f, 5926.0f, -60.98f), 0f, false);
                    padlock4 = spawnmisprop("prop_cs_padlock", new Vector3(2635.0f, 5926.0f, -60.98f), 0f, false);
                    padlock5 = spawnmisprop("prop_cs_padlock", new Vector3(2624.5f, 5922.0f, -60.98f), 90f, false);
                    padlock6 = spawnmisprop("prop_cs_padlock", new Vector3(2639.5f, 5922.0f, -60.98f), 270f, false);
                    spawncutscenepeds();
                    Game.Player.Character.Position = new Vector3(2631.0f, 5881.0f, -60.98f);
                    Game.Player.Character.Heading = 0f;
                    setStealth();
                    // Gate 12 switches on the laser block in stage 4, and keypadstate 0 leaves the
                    // keypads idle.
                    gate = 12;
                    keypadstate = 0;
                    vunlocked = false;
                    drillstate = -1;
                    tablestate = -1;
                    cashmenu = new UIText("", new Point(1000, 683), 0.5f);
                    Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "commonmenu", false);
                    msc("MP261_MUSIC_START");
                    entranceblip.Remove();
                    fade(true, 1000);
                    // Jumps straight from stage 1 to 4; no code in onTick handles stages 2 or 3.
                    missions = 4;
                }
            }
            if (missions == 4)
            {
                TakeDrawSprite();
                // The take label is rebuilt every frame from totaltake, so any addition below
                // shows on the next frame.
                cashmenu.Caption = colorcash + "TAKE $" + totaltake;
                cashmenu.Draw();
                if (scopeout)
                {
                    // In scope-out mode, a medal marker is drawn over every painting, display item
                    // and cabinet item that has not been taken.
                    foreach (Prop p in plist.Concat(displaylist).Concat(cabinetlist))
                    {
                        if (propexist(p)) DrawSpriteIn3D(p.Position, "commonmenu", "common_medal", 0.02f, 0.035f, Color.White);
                    }
                }
                // Guards and staff
                if (stealth) newStealthTick();
                foreach (Ped p in mispeds)
                {
                    // Only non-security peds that are alive and see the player count; each one
                    // adds itself to spottedlist and raises the alarm, and the !alerted check
                    // stops repeats once alerted is true.
                    if (!alerted && propexist(p) && p.Model != "s_m_m_kortzsecurity_01" && p.IsAlive && PedVisionCone(p, Game.Player.Character))
                    {
                        spottedlist.Add(p);
                        alert();
                    }
                }
                // Cameras and the CCTV terminal
                for (int i = 0; i < camlist.Count; i++)
                {
                    if (camonlist[i])
                    {
                        // The beam runs from the camera to its sight point; standing within 2 m of
                        // that point raises the alarm while the camera is on.
                        DrawTexturedBeam(camlist[i].Position, camseelist[i].Position, "commonmenu", "gradient_bgd", 0.01f, Color.FromArgb(100, 255, 0, 0));
                        if (!alerted && near(camseelist[i].Position, 2f)) alert();
                    }
                }
                // The terminal prompt appears only while at least one camera is still on, so it
                // disappears after use.
                if (camonlist.Contains(true) && near(cctvterm.Position, 1.4f))
                {
                    Displayhelp("Press ~INPUT_CONTEXT~ to turn off the security cameras.");
                    if (Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        enteranim();
                        // Turning off all cameras at once also removes each camera's blip, so none
                        // can trigger the alarm again.
                        for (int i = 0; i < camlist.Count; i++)
                        {
                            camonlist[i] = false;
                            camlist[i].CurrentBlip.Remove();
                        }
                        checkpoint();
                    }
                }
                // Lasers and keypads: laseron 0 is the tripwire rows, 1 the vertical grid, 2 the whole grid.
                if (gate == 12)
                {
                    if (laseron[0])
                    {
                        // Each row is drawn at its Y value with the matching las value, for
                        // example row 1 at 5898 with las2 = 4.
                        drawbet(lasy[0], true, las1);
                        drawbet(lasy[1], true, las2);
                        drawbet(lasy[2], true, las3);
                        drawbet(lasy[3], true, las4);
                        drawbet(lasy[4], true, las5);
                        drawbet(lasy[5], true, las6);
                        drawbet(lasy[6], true, las7);
                    }
                    if (laseron[1]) drawupdownlas(vx2, vy2);
                    // Moving on to 13 stops this whole laser block once no set is active.
                    if (!laseron.Contains(true)) gate = 13;
                }
                if (propexist(keypad1)) keypadorcrouch(keypad1);
                if (propexist(keypad2)) keypadorcrouch(keypad2);
                if (propexist(keypad3)) keypadorcrouch(keypad3);
                // The keypad scene has finished once its phase reaches 1; only then are the lasers
                // switched off.
                if (keypadstate == 5 && Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, playerscene) >= 1f)
                {
                    rootprop.CurrentBlip.Remove();
                    for (int i = 0; i < laseron.Count; i++)
                    {
                        // Keypad3 switches off every set; any other keypad switches off only the
                        // set at its own keypadlist index, for example keypadlist[1] clears
                        // laseron[1].
                        if (rootprop == keypad3 || keypadlist[i] == rootprop) laseron[i] = false;
                    }
                    checkpoint();
                    keypadstate = 0;
                }
                // Art
                int n = lootnear(plist, pv, "steal the painting");
                if (n != -1)
                {
                    plist[n].Delete();
                    // pstage records the painting as stolen at the same index.
                    pstage[n] = 1;
                    totaltake += 150000;
                }
                // displaylist holds the statue, so smashing deletes only the statue and leaves the
                // case; each display is worth 100000 after the 2 s smash animation.
                n = lootnear(displaylist, dv, "smash the display");
                if (n != -1)
                {
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@kortz@ig10_meth_smash_glass@male@");
                    Game.Player.Character.Task.PlayAnimation("anim@scripted@kortz@ig10_meth_smash_glass@male@", "smash_glass");
                    Script.Wait(2000);
                    displaylist[n].Delete();
                    totaltake += 100000;
                }
                // Cabinet items are worth 50000 each. With three of each art type the art totals
                // 450000 + 300000 + 150000 = 900000.
                n = lootnear(cabinetlist, cv, "take the piece from the cabinet");
                if (n != -1)
                {
                    cabinetlist[n].Delete();
                    totaltake += 50000;
                }
                // Vault: the fingerprint hack opens the door to the deposit boxes and the tables.
                if (!vunlocked && hackstate == -1 && near(finger.Position, 1.4f))
                {
                    Displayhelp("Press ~INPUT_CONTEXT~ to hack the fingerprint scanner.");
                    if (Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        resethack();
                        hackstate = 1;
                    }
                }
                if (hackstate == 1)
                {
                    const string hackdict = "fingerprint_hacking_minigame";
                    // Player control is disabled on every frame the minigame is shown, so the pad
                    // buttons only move the hack selection.
                    disableplayercontrol();
                    Backroundcayohacking(hackdict, "background");
                    bigprint(hackdict, "fingerprint_hacking_minigame_fingerprints_01");
                    // Maps the highlight Y to a row: 0.358 gives 1, 0.428 gives 2, up to 0.848
                    // giving 8. Math.Round absorbs float drift from repeated 0.07 steps.
                    int row = (int)Math.Round((spriteYselect - 0.358f) / 0.07f) + 1;
                    cayobar1(hackdict, cayos1, row == 1 ? cayogreen : Color.White);
                    cayobar2(hackdict, cayos2, row == 2 ? cayogreen : Color.White);
                    cayobar3(hackdict, cayos3, row == 3 ? cayogreen : Color.White);
                    cayobar4(hackdict, cayos4, row == 4 ? cayogreen : Color.White);
                    cayobar5(hackdict, cayos5, row == 5 ? cayogreen : Color.White);
                    cayobar6(hackdict, cayos6, row == 6 ? cayogreen : Color.White);
                    cayobar7(hackdict, cayos7, row == 7 ? cayogreen : Color.White);
                    cayobar8(hackdict, cayos8, row == 8 ? cayogreen : Color.White);
                    // The row limits keep the highlight within rows 1 to 8, so pressing up on row
                    // 1 or down on row 8 does nothing.
                    if (Game.IsControlJustPressed(2, GTA.Control.ScriptPadUp) && row > 1) spriteYselect -= 0.07f;
                    if (Game.IsControlJustPressed(2, GTA.Control.ScriptPadDown) && row < 8) spriteYselect += 0.07f;
                    // Right steps the selected row's index up through 0..7 and left steps it down.
                    int step = Game.IsControlJustPressed(2, GTA.Control.ScriptPadRight) ? 1 : Game.IsControlJustPressed(2, GTA.Control.ScriptPadLeft) ? 7 : 0;
                    if (step != 0)
                    {
                        switch (row)
                        {
                            // Adding 7 modulo 8 steps down without going negative: a row at 0
                            // becomes 7 on Left, and a row at 7 becomes 0 on Right.
                            case 1: hackone = (hackone + step) % 8; break;
                            case 2: hacktwo = (hacktwo + step) % 8; break;
                            case 3: hackthree = (hackthree + step) % 8; break;
                            case 4: hackfour = (hackfour + step) % 8; break;
                            case 5: hackfive = (hackfive + step) % 8; break;
                            case 6: hacksix = (hacksix + step) % 8; break;
                            case 7: hackseven = (hackseven + step) % 8; break;
                            case 8: hackeight = (hackeight + step) % 8; break;
                        }
                        selectslices();
                    }
                    // Solved only when every row holds its own position, 0 through 7; this unlocks
                    // the vault, deletes its door and hides the minigame.
                    if (hackone == 0 && hacktwo == 1 && hackthree == 2 && hackfour == 3 && hackfive == 4 && hacksix == 5 && hackseven == 6 && hackeight == 7)
                    {
                        vunlocked = true;
                        vdoor.Delete();
                        checkpoint();
                        hackstate = -1;
                    }
                }
                foreach (Prop box in depositlist)
                {
                    // A box is offered only after the vault opens, while no drill is running and
                    // while its blip still exists, that is, before it has been drilled.
                    if (vunlocked && drillstate == -1 && blipexist(box.CurrentBlip) && near(box.Position, 1.4f))
                    {
                        Displayhelp("Press ~INPUT_CONTEXT~ to drill the deposit box.");
                        // The last argument is the box's 1-based place in depositlist: 1 for dep1
                        // and 2 for dep2.
                        if (Game.IsControlJustPressed(2, GTA.Control.Context)) createdepositscene(box, box.CurrentBlip, "pattern_03", depositlist.IndexOf(box) + 1);
                    }
                }
                // Built every frame from drillpatern and lockboxnum; with pattern_03 and 1 it
                // reads anim_heist@hs3f@ig10_lockbox_drill@pattern_03@lockbox_01@male@.
                string drilldict = "anim_heist@hs3f@ig10_lockbox_drill@" + drillpatern + "@lockbox_0" + lockboxnum + "@male@";
                switch (drillstate)
                {
                    // State 10 starts the enter scene once and immediately moves to 11, so it
                    // never replays.
                    case 10:
                        drillscene = playscene(depositboxprop, drilldict, "enter");
                        dphase = 0f;
                        drillstate = 11;
                        break;
                    case 11:
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, drillscene) >= 1f)
                        {
                            Displayhelp("Hold ~INPUT_ATTACK~ to drill.");
                            // Progress grows 0.01 for each frame Attack is held, so completing a
                            // box needs 100 held frames.
                            if (Game.IsControlPressed(2, GTA.Control.Attack)) dphase += 0.01f;
                            if (dphase >= 1f)
                            {
                                playscene(depositboxprop, drilldict, "exit");
                                // Each box pays 25000, and removing its blip keeps the box from
                                // being offered again.
                                totaltake += 25000;
                                depositboxprop.CurrentBlip.Remove();
                                checkpoint();
                                drillstate = -1;
                            }
                        }
                        break;
                }
                foreach (Prop pile in new[] { cashpile, goldpile })
                {
                    // Both tables are offered only after the vault opens and while no grab is
                    // running; the loot type follows which pile the player is at.
                    if (vunlocked && tablestate == -1 && propexist(pile) && near(pile.Position, 1.4f))
                    {
                        Displayhelp("Press ~INPUT_CONTEXT~ to grab the " + (pile == cashpile ? "cash." : "gold."));
                        if (Game.IsControlJustPressed(2, GTA.Control.Context)) createtablelootingscene(pile, pile.CurrentBlip, pile == cashpile ? "Cash" : "Gold");
                    }
                }
                // Table grab: enter, then grabs until four are done or Cancel is pressed, then exit.
                switch (tablestate)
                {
                    case 30:
                        playerentercasht1 = playscene(grabpile, grabdict, "enter");
                        // Copying the enter handle lets state 31 wait for the enter scene to
                        // finish before the first grab.
                        playergrabcasht1 = playerentercasht1;
                        grabcount = 0;
                        tablestate = 31;
                        break;
                    case 31:
                        Displayhelp("Press ~INPUT_FRONTEND_CANCEL~ to stop grabbing.");
                        if (Game.IsControlJustPressed(2, GTA.Control.FrontendCancel)) stopgrabbing = true;
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, playergrabcasht1) >= 1f)
                        {
                            // Grabs continue until grabcount reaches 4, so a full table is four
                            // grabs unless Cancel was pressed.
                            if (stopgrabbing || grabcount == 4)
                            {
                                playerexitcasht1 = playscene(grabpile, grabdict, "exit");
                                tablestate = 32;
                            }
                            else
                            {
                                playergrabcasht1 = playscene(grabpile, grabdict, grabanim);
                                grabcount++;
                                // Gold pays 30000 and cash 15000 per grab, so full tables give
                                // 120000 and 60000.
                                totaltake += loottype == "Gold" ? 30000 : 15000;
                            }
                        }
                        break;
                    case 32:
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, playerexitcasht1) >= 1f)
                        {
                            // Deleting the pile makes propexist false, so the table is not offered
                            // again.
                            grabpile.Delete();
                            if (blipexist(grabblip)) grabblip.Remove();
                            lootcam = false;
                            tablestate = -1;
                        }
                        break;
                }
                // Exit
                foreach (Prop padlock in new[] { padlock1, padlock2, padlock3, padlock4, padlock5, padlock6 })
                {
                    // Each padlock that still exists gets its exitchain check every frame.
                    if (propexist(padlock)) exitchain(padlock);
                }
                if (exitcutscene)
                {
                    // Moving to 55 first keeps this block from running again next frame, so the
                    // take is paid exactly once.
                    missions = 55;
                    Game.Player.Money += totaltake;
                    UI.Notify("~g~Kortz Center Heist passed.~s~ Take: $" + totaltake);
                    setOutfit(Game.Player.Character);
                    eqbag(false);
                    clearall();
                }
            }
            // After the exit cutscene the screen that exitchain faded out comes back, the player's
            // invincibility is restored and the cutscene peds go.
            if (exitcutscene && missions == 0 && !Function.Call<bool>(Hash.IS_CUTSCENE_PLAYING))
            {
                fade(true, 500);
                // Invincibility is set to true only when D5 holds 1, and false otherwise.
                Game.Player.Character.IsInvincible = D5 == 1;
                // Clearing the flag lets the start prompt show again, since that prompt requires
                // exitcutscene to be false.
                exitcutscene = false;
                clearall();
            }
        }

        /// <summary>
        /// Reads one value from the ini file at Path, using the assembly name as the section when
        /// none is given. A missing key comes back as defaul, which is also returned if the call
        /// throws. Values longer than 254 characters are cut to fit the 255-character buffer.
        /// </summary>
        string Read(string Key, string Section = null, string defaul = "")
        {
            try
            {
                var RetVal = new StringBuilder(255);
                // Any exception from the call, such as a failed native call, falls through to the
                // catch and yields defaul.
                GetPrivateProfileString(Section ?? EXE, Key, defaul, RetVal, 255, Path);
                return RetVal.ToString();
            }
            catch (System.Exception)
            {
                return defaul;
            }
        }
        /// <summary>
        /// Passing a null Value or a null Key relies on the profile API's delete behaviour, which
        /// DeleteKey and DeleteSection use.
        /// </summary>
        void Write(string Key, string Value, string Section = null)
        {
            WritePrivateProfileString(Section ?? EXE, Key, Value, Path);
        }

        void DeleteKey(string Key, string Section = null)
        {
            Write(Key, null, Section ?? EXE);
        }

        void DeleteSection(string Section = null)
        {
            Write(null, null, Section ?? EXE);
        }

        bool KeyExists(string Key, string Section = null)
        {
            // A key set to an empty value reads back the same as a missing one, so it counts as
            // not existing.
            return Read(Key, Section, "").Length > 0;
        }
        private void OnShutdown(object sender, EventArgs e)
        {
            // dismisc runs only from stage 4 onward, that is, inside the exhibition or after
            // payout.
            if (missions > 3)
            {
                dismisc();
            }
            clearall();


            {

                objblips2.Add(null);

                // Each blip, including the null entry added just before, is checked with
                // DOES_BLIP_EXIST before removal; then the list is emptied.
                foreach (Blip blip in objblips2)
                {
                    if (Function.Call<bool>(Hash.DOES_BLIP_EXIST, blip))
                    {
                        blip.Remove();
                    }

                }

                objblips2.Clear();

                // Permanent props, including the planning board, are deleted only here, so they
                // stay for the whole session.
                foreach (Prop prop in permprops)
                {
                    if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, prop))
                    {
                        prop.Delete();
                    }

                }

                permprops.Clear();
            }

        }

        void spawndisp(Vector3 a, float b)
        {

            // The glass case is spawned first so the chosen piece can be attached to it.
            spawnproptolistrdr("m26_1_prop_m61_glass_disp_01a", a, new Vector3(0f, 0f, b), true, true, 2);
            var disp = temproprdr;
            // Picks 0 to 15, one per case below: 0–4 statues, 5–9 horses, 10–15 skulls.
            var pick = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 16);
            // The previous vaultcontstring is saved here and restored after the spawn.
            var str = vaultcontstring;

            switch (pick)
            {
                case (0):
                    vaultcontstring = "m26_1_prop_m61_art_statue_01a";
                    break;
                case (1):
                    vaultcontstring = "m26_1_prop_m61_art_statue_01b";
                    break;
                case (2):
                    vaultcontstring = "m26_1_prop_m61_art_statue_01c";
                    break;
                case (3):
                    vaultcontstring = "m26_1_prop_m61_art_statue_01d";
                    break;
                case (4):
                    vaultcontstring = "m26_1_prop_m61_art_statue_01e";
                    break;
                case (5):
                    vaultcontstring = "m26_1_prop_m61_art_horse_01a";
                    break;
                case (6):
                    vaultcontstring = "m26_1_prop_m61_art_horse_01b";
                    break;
                case (7):
                    vaultcontstring = "m26_1_prop_m61_art_horse_01c";
                    break;
                case (8):
                    vaultcontstring = "m26_1_prop_m61_art_horse_01d";
                    break;
                case (9):
                    vaultcontstring = "m26_1_prop_m61_art_horse_01e";
                    break;
                case (10):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01a";
                    break;
                case (11):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01b";
                    break;
                case (12):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01c";
                    break;
                case (13):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01d";
                    break;
                case (14):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01e";
                    break;
                case (15):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01f";
                    break;
            }
            spawnproptolistrdr(vaultcontstring, a, new Vector3(0f, 0f, 0f), true, false, 2);
            vaultcontstring = str;
            // Statues and horses (0–9) sit 1 m above the case origin; skulls (10–15) sit 1.03 m
            // above it.
            if (pick < 10)
            {
                temproprdr.AttachTo(disp, 0, new GTA.Math.Vector3(0f, 0f, 1f), new GTA.Math.Vector3(0f, 0f, 0f));
            }
            else
            {
                temproprdr.AttachTo(disp, 0, new GTA.Math.Vector3(0f, 0f, 1.03f), new GTA.Math.Vector3(0f, 0f, 0f));
            }
            // displaylist gets the piece, not the case, and the spot below is measured from the
            // piece.
            displaylist.Add(temproprdr);
            disp = temproprdr;
            // A throwaway marker attached 1 m along the piece's local negative Y axis gives the
            // standing spot stored in dv; the marker is then deleted.
            spawnproptolistrdr("m26_1_prop_m61_art_skull_01b", a, new Vector3(0f, 0f, 0f), true, false, 2);
            temproprdr.AttachTo(disp, 0, new GTA.Math.Vector3(0f, -1f, 0f), new GTA.Math.Vector3(0f, 0f, 0f));
            dv.Add(temproprdr.Position);
            // Delete is repeated until the marker no longer exists.
            while (propexist(temproprdr))
            {
                temproprdr.Delete();
            }

        }
        void spawnpainting(Vector3 a, float b, int @var = -1)
        {
            var str = vaultcontstring;
            // gate is borrowed as the switch value and restored before spawning, so the laser
            // stage value is not lost.
            var savedgate = gate;


            gate = @var;
            // A @var of -1 picks a random painting from 0 to 13; any other value picks that
            // painting directly.
            if (@var == -1)
            {
                gate = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 14);
            }
            switch (gate)
            {
                case (0):
                    vaultcontstring = "m26_1_prop_m61_painting_27a";
                    break;
                case (1):
                    vaultcontstring = "m26_1_prop_m61_painting_28a";
                    break;
                case (2):
                    vaultcontstring = "m26_1_prop_m61_painting_29a";
                    break;
                case (3):
                    vaultcontstring = "m26_1_prop_m61_painting_30a";
                    break;
                case (4):
                    vaultcontstring = "m26_1_prop_m61_painting_31a";
                    break;
                case (5):
                    vaultcontstring = "m26_1_prop_m61_painting_32a";
                    break;
                case (6):
                    vaultcontstring = "m26_1_prop_m61_painting_33a";
                    break;
                case (7):
                    vaultcontstring = "m26_1_prop_m61_painting_34a";
                    break;
                case (8):
                    vaultcontstring = "m26_1_prop_m61_painting_35a";
                    break;
                case (9):
                    vaultcontstring = "m26_1_prop_m61_painting_36a";
                    break;
                case (10):
                    vaultcontstring = "m26_1_prop_m61_painting_37a";
                    break;
                case (11):
                    vaultcontstring = "m26_1_prop_m61_painting_38a";
                    break;
                case (12):
                    vaultcontstring = "m26_1_prop_m61_painting_39a";
                    break;
                case (13):
                    vaultcontstring = "m26_1_prop_m61_painting_40a";
                    break;

            }

            gate = savedgate;
            // Only the painting itself is rotated to heading b; the markers below inherit the
            // rotation by being attached to it.
            spawnproptolistrdr(vaultcontstring, a, new Vector3(0f, 0f, b), true, false, -1);
            vaultcontstring = str;
            plist.Add(temproprdr);
            // pind and pstage start at 0 for the new painting; pstage becomes 1 when it is stolen.
            pind.Add(0);
            pstage.Add(0);
            var painting = temproprdr;
            // Markers at 1 m and 0.44 m along the painting's local negative Y axis give the pv and
            // pvi points; each marker is deleted straight after its position is read.
            spawnproptolistrdr("m26_1_prop_m61_painting_29a", a, new Vector3(0f, 0f, 0f), true, false, -1);
            temproprdr.AttachTo(painting, 0, new GTA.Math.Vector3(0f, -1f, 0f), new GTA.Math.Vector3(0f, 0f, 0f));
            pv.Add(temproprdr.Position);
            temproprdr.Delete();

            spawnproptolistrdr("m26_1_prop_m61_painting_29a", a, new Vector3(0f, 0f, 0f), true, false, -1);
            temproprdr.AttachTo(painting, 0, new GTA.Math.Vector3(0f, -0.44f, 0f), new GTA.Math.Vector3(0f, 0f, 0f));
            pvi.Add(temproprdr.Position);
            temproprdr.Delete();

        }
        void spawncabinet(Vector3 a, float b)
        {

            var str = vaultcontstring;
            var str2 = vaultcontstring2;
            // Picks 0 to 46; several models repeat across cases, so they come up more often, for
            // example oegg_01f at 13, 20 and 22.
            var pick = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 47);
            switch (pick)
            {
                case (0):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_01a";
                    break;
                case (1):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_02a";
                    break;
                case (2):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_03a";
                    break;
                case (3):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_04a";
                    break;
                case (4):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_05a";
                    break;
                case (5):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_01a";
                    break;
                case (6):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_02a";
                    break;
                case (7):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_03a";
                    break;
                case (8):
                    vaultcontstring = "m26_1_prop_m61_meteorite_01a";
                    break;
                case (9):
                    vaultcontstring = "m26_1_prop_m61_oegg_01a";
                    break;
                case (10):
                    vaultcontstring = "m26_1_prop_m61_oegg_01c";
                    break;
                case (11):
                    vaultcontstring = "m26_1_prop_m61_oegg_01d";
                    break;
                case (12):
                    vaultcontstring = "m26_1_prop_m61_oegg_01e";
                    break;
                case (13):
                    vaultcontstring = "m26_1_prop_m61_oegg_01f";
                    break;
                case (14):
                    vaultcontstring = "m26_1_prop_m61_oegg_01g";
                    break;
                case (15):
                    vaultcontstring = "m26_1_prop_m61_shinystones_01a";
                    break;
                case (16):
                    vaultcontstring = "m26_1_prop_m61_shinystones_02a";
                    break;
                case (17):
                    vaultcontstring = "m26_1_prop_m61_shinystones_02a";
                    break;
                case (18):
                    vaultcontstring = "m26_1_prop_m61_meteorite_01a";
                    break;
                case (19):
                    vaultcontstring = "m26_1_prop_m61_oegg_01a";
                    break;
                case (20):
                    vaultcontstring = "m26_1_prop_m61_oegg_01f";
                    break;
                case (21):
                    vaultcontstring = "m26_1_prop_m61_oegg_01b";
                    break;
                case (22):
                    vaultcontstring = "m26_1_prop_m61_oegg_01f";
                    break;
                case (23):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01a";
                    break;
                case (24):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01b";
                    break;
                case (25):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01c";
                    break;
                case (26):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01d";
                    break;
                case (27):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01e";
                    break;
                case (28):
                    vaultcontstring = "m26_1_prop_m61_art_skull_01f";
                    break;
                case (29):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02a";
                    break;
                case (30):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02b";
                    break;
                case (31):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02c";
                    break;
                case (32):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02d";
                    break;
                case (33):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02e";
                    break;
                case (34):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02a";
                    break;
                case (35):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02b";
                    break;
                case (36):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02c";
                    break;
                case (37):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02d";
                    break;
                case (38):
                    vaultcontstring = "m26_1_prop_m61_art_statue_02e";
                    break;
                case (39):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_01a";
                    break;
                case (40):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_02a";
                    break;
                case (41):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_03a";
                    break;
                case (42):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_04a";
                    break;
                case (43):
                    vaultcontstring = "m26_1_prop_m61_loot_bracelet_05a";
                    break;
                case (44):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_01a";
                    break;
                case (45):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_02a";
                    break;
                case (46):
                    vaultcontstring = "m26_1_prop_m61_loot_rings_03a";
                    break;

            }
            spawnproptolistrdr(vaultcontstring, a, new Vector3(0f, 0f, 0f), true, false, -1);
            var cab = temproprdr;

            // Picks 8–14 and 18–38 (meteorite, eggs, skulls, statues) use cabinet_02a; bracelets,
            // rings and stones use cabinet_01a.
            if ((pick > 7 && pick < 15) || (pick > 17 && pick < 39))
            {
                vaultcontstring2 = "m26_1_prop_m61_cabinet_02a";


            }
            else
            {
                vaultcontstring2 = "m26_1_prop_m61_cabinet_01a";
            }

            // The cabinet is spawned after the item, so temproprdr now holds the cabinet and the
            // item is attached to it below.
            spawnproptolistrdr(vaultcontstring2, a, new Vector3(0f, 0f, b), true, true, 2);


            // Bracelets and stones sit at the cabinet origin, rings 0.63 m up, and every other
            // item 0.85 m up.
            if (vaultcontstring == "m26_1_prop_m61_loot_bracelet_01a" || vaultcontstring == "m26_1_prop_m61_loot_bracelet_02a" || vaultcontstring == "m26_1_prop_m61_loot_bracelet_03a" || vaultcontstring == "m26_1_prop_m61_loot_bracelet_04a" || vaultcontstring == "m26_1_prop_m61_loot_bracelet_05a" || vaultcontstring == "m26_1_prop_m61_shinystones_01a" || vaultcontstring == "m26_1_prop_m61_shinystones_02a")
            {
                cab.AttachTo(temproprdr, 0);
            }
            else if (vaultcontstring == "m26_1_prop_m61_loot_rings_02a" || vaultcontstring == "m26_1_prop_m61_loot_rings_01a" || vaultcontstring == "m26_1_prop_m61_loot_rings_03a")
            {
                cab.AttachTo(temproprdr, 0, new GTA.Math.Vector3(0f, 0f, 0.63f), new GTA.Math.Vector3(0f, 0f, 0f));
            }
            else if (vaultcontstring == "m26_1_prop_m61_oegg_01a" || vaultcontstring == "m26_1_prop_m61_oegg_01b" || vaultcontstring == "m26_1_prop_m61_oegg_01c" || vaultcontstring == "m26_1_prop_m61_oegg_01d" || vaultcontstring == "m26_1_prop_m61_oegg_01e" || vaultcontstring == "m26_1_prop_m61_oegg_01f" || vaultcontstring == "m26_1_prop_m61_oegg_01g" || vaultcontstring == "m26_1_prop_m61_art_skull_01a" || vaultcontstring == "m26_1_prop_m61_art_skull_01b" || vaultcontstring == "m26_1_prop_m61_art_skull_01c" || vaultcontstring == "m26_1_prop_m61_art_skull_01d" || vaultcontstring == "m26_1_prop_m61_art_skull_01e" || vaultcontstring == "m26_1_prop_m61_art_skull_01f" || vaultcontstring == "m26_1_prop_m61_meteorite_01a" || vaultcontstring == "m26_1_prop_m61_art_statue_01a" || vaultcontstring == "m26_1_prop_m61_art_statue_01b" || vaultcontstring == "m26_1_prop_m61_art_statue_01c" || vaultcontstring == "m26_1_prop_m61_art_statue_01d" || vaultcontstring == "m26_1_prop_m61_art_statue_01e" || vaultcontstring == "m26_1_prop_m61_art_statue_02a" || vaultcontstring == "m26_1_prop_m61_art_statue_02b" || vaultcontstring == "m26_1_prop_m61_art_statue_02c" || vaultcontstring == "m26_1_prop_m61_art_statue_02d" || vaultcontstring == "m26_1_prop_m61_art_statue_02e")
            {
                cab.AttachTo(temproprdr, 0, new GTA.Math.Vector3(0f, 0f, 0.85f), new GTA.Math.Vector3(0f, 0f, 0f));
            }
            // cabinetlist holds the item, so taking it deletes only the item and leaves the
            // cabinet.
            cabinetlist.Add(cab);
            vaultcontstring = str;
            vaultcontstring2 = str2;
            // cab now refers to the cabinet, and the marker 1 m along its local negative Y axis
            // gives the standing spot in cv.
            cab = temproprdr;

            spawnproptolistrdr("m26_1_prop_m61_painting_29a", a, new Vector3(0f, 0f, 0f), true, false, -1);
            temproprdr.AttachTo(cab, 0, new GTA.Math.Vector3(0f, -1f, 0f), new GTA.Math.Vector3(0f, 0f, 0f));
            cv.Add(temproprdr.Position);
            temproprdr.Delete();
        }
        
        /// <summary>
        /// The index of the first item still in place whose standing spot the player is within
        /// 1 m of, once Context is pressed there; -1 otherwise. The prompt shows at that spot.
        /// </summary>
        int lootnear(List<Prop> items, List<Vector3> spots, string text)
        {
            // items and spots must be parallel lists of equal length, since spots[i] is read for
            // every item index.
            for (int i = 0; i < items.Count; i++)
            {
                if (propexist(items[i]) && near(spots[i], 1f))
                {
                    Displayhelp("Press ~INPUT_CONTEXT~ to " + text + ".");
                    if (Game.IsControlJustPressed(2, GTA.Control.Context)) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Raises the alarm when gate is 12 and keypadstate is not 5. The alerted flag makes sure
        /// alert is called only once, not again on later calls.
        /// </summary>
        void trig()
        {
            // keypadstate 5 means a keypad scene is playing, and no alarm is raised until it
            // finishes.
            if (gate == 12 && keypadstate != 5)
            {
                if (!alerted)
                {
                    alert();
                }
            }
        }
    }
}
