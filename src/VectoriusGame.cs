/*
 * Runs the whole game as one XNA Game subclass. The constructor builds every manager and hands
 * them all to one shared Global object, and LoadContent loads the textures and fonts by index.
 * Each Update passes control, according to game_state, to one screen method (intro, press-start, a
 * menu or gameplay); that method advances its own sub_state step by step on the fixed
 * GameTools.FRAME_TIME. Gameplay and the menus opened from its pause screen share sub_state, so
 * previous_state holds the gameplay step while a menu borrows it. Unlocks and per-mode stats are
 * copied into GameSaveData and written or read through an EasyStorage device. Draw chooses between
 * a menu layering and a gameplay layering, and keeps a smoothed frame-time figure.
 */
#region Using Statements
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EasyStorage;

#endregion

namespace Vectorius
{
    /// <summary>
    /// All state lives in instance fields. Screens talk to each other through game_state,
    /// sub_state, pause_state, menu_selection and the flags on global rather than through return
    /// values. A method that changes screens therefore usually sets several of these together, and
    /// a screen rebuilds its UI whenever it finds its step at 0.
    /// </summary>
    public class VectoriusGame : Game
    {
        /// <summary>
        /// Set by InitializeSaveLoad to the shared EasyStorage device once a storage prompt has
        /// been started; SaveToDevice and LoadFromDevice go through it.
        /// </summary>
        private ISaveDevice saveDevice;
        private SharedSaveDevice sharedSaveDevice;
        /// <summary>
        /// The one save file name, used to test for, delete, write and read the file.
        /// </summary>
        private const string fileName = "JoyJoy.xml";
        /// <summary>
        /// Built once in the constructor for GameSaveData and shared by SerializeSaveData and
        /// DeserializeSaveData.
        /// </summary>
        private readonly XmlSerializer serializer;
        /// <summary>
        /// Staging copy that SaveGameData fills from global and SerializeSaveData writes. It is
        /// created on the first save and reused after that.
        /// </summary>
        private GameSaveData GameDataSaved;
        /// <summary>
        /// Result of the last deserialize; LoadGameData copies it into global.
        /// </summary>
        private GameSaveData GameDataLoaded;

        /// <summary>
        /// Each LAST_* value is the highest valid index of a menu, inclusive; it serves both for
        /// wrap-around and for the highlight loops. The main menu's index 4 (BUY NOW) can be
        /// reached only in trial mode; otherwise the limit used is 3.
        /// </summary>
        private const int LAST_MAINMENU_SELECTION = 4;
        /// <summary>
        /// The challenge, campaign and modifier lists each have six entries, 0 to 5, matching the
        /// six rows of their string tables.
        /// </summary>
        private const int LAST_CHALLENGE_SELECTION = 5;
		private const int LAST_CAMPAIGN_SELECTION = 5;
		private const int LAST_CHEAT_SELECTION = 5;
		/// <summary>
		/// The options screen has three toggles: vibration, sound effects and music.
		/// </summary>
		private const int LAST_OPTION_SELECTION = 2;
        /// <summary>
        /// Seven difficulties, 0 to 6. Indices 5 and 6 are the bonus modes gated by
        /// unlock_lightning and unlock_armored.
        /// </summary>
        private const int LAST_DIFFICULTY_SELECTION = 6;
        /// <summary>
        /// The buy screen has three entries; 0 and 1 both start a purchase.
        /// </summary>
        private const int LAST_BUYME_SELECTION = 2;
        /// <summary>
        /// The pause menu holds resume, modifiers, difficulty and quit; the challenge-done screen
        /// below holds yes and no.
        /// </summary>
        public const int LAST_PAUSE_SELECTION = 3;
        public const int LAST_CHALLENGE_DONE_SELECTION = 1;

        /// <summary>
        /// Base alpha of the player crossbeam rings, multiplied by the player's alpha. At full
        /// alpha this gives 64 of 255.
        /// </summary>
        private const float beam_alpha = 64.0f;

        /// <summary>
        /// LoadContent fills these at the same index as texture_files, so every TextureList value
        /// used for lookup must equal the position of its file in that list. texture_centers holds
        /// half the width and half the height of each texture, for use as a draw origin.
        /// </summary>
        private Texture2D[] textures;
        private Vector2[] texture_centers;
        private SpriteFont game_font;
        private SpriteFont large_font;
        private GraphicsDeviceManager graphics;
        private SpriteBatch sprite_batch;
        /// <summary>
        /// Registered with Components and also shared through global.bloom.
        /// </summary>
        private BloomComponent bloom;

        /// <summary>
        /// Render targets at full 1280x720 and half 640x360 size, created in LoadContent once the
        /// graphics device exists.
        /// </summary>
        private RenderTarget2D target1;
        private RenderTarget2D target2;

        /// <summary>
        /// Shared context object. Every manager gets this same instance, and the constructor stores
        /// the managers back into it, so the managers reach each other through it.
        /// </summary>
        private Global global;
        /// <summary>
        /// One particle pool per ParticleType value, indexed by (int)ParticleType.
        /// </summary>
        private ParticleManager[] particle_manager;
        private PlayerManager player_manager;
        private EnemyManager enemy_manager;
        private ProjectileManager projectile_manager;
        private ItemManager item_manager;
        private SpawnManager spawn_manager;
        /// <summary>
        /// One UI manager per UILayer, indexed by (int)UILayer. The draw order is base, then back,
        /// then middle and front.
        /// </summary>
        private UIManager[] ui_manager;
        private InputHandler input;
        private AudioManager audio;

        /// <summary>
        /// first_frame makes the first active Update start the intro. alternate_frame flips on each
        /// gameplay frame so that the half-speed cheat runs the game logic only on every second
        /// frame.
        /// </summary>
        private bool first_frame = true;
        private bool alternate_frame = true;
        /// <summary>
        /// Set once the players are first created in a campaign run. After a later death the same
        /// players are then respawned with their weapons instead of new ones being created.
        /// </summary>
        private bool save_weapons;
        /// <summary>
        /// The screen that Update and Draw act on.
        /// </summary>
        private GameState game_state;
        /// <summary>
        /// Step within the current screen; setting it to 0 makes the screen rebuild its UI on its
        /// next call. Gameplay shares it with the menus reached from pause.
        /// </summary>
        private int sub_state;
        /// <summary>
        /// Step of the paused overlays (pause menu, challenge done, respawn). Kept separate from
        /// sub_state, so showing an overlay leaves the gameplay step alone.
        /// </summary>
        private int pause_state;
        /// <summary>
        /// Gameplay sub_state saved before a paused sub-screen borrows sub_state; it is written
        /// back when that screen returns to gameplay.
        /// </summary>
        private int previous_state;
        /// <summary>
        /// Highlighted entry of whichever menu is active. Each menu wraps it between 0 and its
        /// LAST_* constant.
        /// </summary>
        private int menu_selection;
        /// <summary>
        /// Seconds spent in the current step. It advances by GameTools.FRAME_TIME per call rather
        /// than by real time, and a step resets it when it begins a timed wait.
        /// </summary>
        private float state_timer;
        /// <summary>
        /// Running total of elapsed game-time milliseconds, added on each active Update.
        /// </summary>
        private int last_update_time;
        /// <summary>
        /// Restarted at the top of Update and stopped at the end of Draw, so one reading covers
        /// update plus draw for a frame.
        /// </summary>
        Stopwatch watch;

        /// <summary>
        /// UI element indices of the intro logo and title, -1 while not created. They are checked
        /// so that skipping the intro neither fades a missing logo nor creates a second title.
        /// </summary>
        private int logo_index = -1;
        private int title_index = -1;
        /// <summary>
        /// Target fill colour of the intro fade, taken from global.C_blue1 when the intro starts.
        /// </summary>
        private Color c_bg;

        /// <summary>
        /// UI element index of the press-start prompt, flashed when start is pressed.
        /// </summary>
        private int start_index;


        /// <summary>
        /// Each *_selections array maps a menu position to the UI element index returned by
        /// CreateUIElement, with -1 meaning unused. The same menu_selections array is reused by the
        /// main menu, the buy screen, the pause menu and the challenge-done screen.
        /// </summary>
        public int[] menu_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        public int[] challenge_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        /// <summary>
        /// Rows indexed by challenge number. Column 0 is the title and column 1 the description
        /// shown in the explanation box.
        /// </summary>
        public string[,] challenge_strings = new string[,] {
            {"SWARMER LIGHT", "Weaker swarming enemies. Hunter and Lancer weapons. High speed and charge upgrades."}, 
            {"SHOOTER LIGHT", "Weaker shooting enemies. Vulcan and Spread weapons. High armor and charge upgrades."}, 
            {"SWARMER HEAVY", "Heavy swarming enemies. Impulse and Reflex weapons. All medium upgrades."}, 
            {"SHOOTER HEAVY", "Heavy shooter enemies. Lancer, Spread, and Impulse weapons. All upgrades."}, 
            {"VARIETY HOUR", "Most enemy types. Vulcan, Hunter, and Impulse weapons. All upgrades."}, 
            {"BOSS RUSH", "Heavy and boss enemies. All weapons. All upgrades."}
        };
        /// <summary>
        /// Lock hints, row for row with challenge_strings. One is shown in place of the stats
        /// display while that challenge is locked.
        /// </summary>
        public string[,] unlock_challenge_strings = new string[,] {
            {"CHALLENGE LOCKED", "Defeat Wave 4 in Campaign to Unlock"}, 
            {"CHALLENGE LOCKED", "Defeat Wave 8 in Campaign or Challenge 1 to Unlock"}, 
            {"CHALLENGE LOCKED", "Defeat Wave 12 in Campaign or Challenge 2 to Unlock"}, 
            {"CHALLENGE LOCKED", "Defeat Wave 16 in Campaign or Challenge 3 to Unlock"}, 
            {"CHALLENGE LOCKED", "Defeat Wave 20 in Campaign or Challenge 4 to Unlock"}, 
            {"CHALLENGE LOCKED", "Defeat Wave 24 in Campaign or Challenge 5 to Unlock"}
        };

        public int[] campaign_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        /// <summary>
        /// Extra waves added to the chosen campaign start, 0 to 3, cycled by a hidden input while
        /// the wave-increment cheat is on. For example, entry 2 with offset 3 starts at wave 9 + 3
        /// = 12.
        /// </summary>
        public int wave_offset = 0;
        /// <summary>
        /// Row i belongs to campaign entry i and is shown only while that entry is locked.
        /// </summary>
        public string[,] unlock_campaign_strings = new string[,] {
            {"WAVE START LOCKED", "Warning, you broke the game!"}, 
            {"WAVE START LOCKED", "Defeat Wave 4 to Unlock"}, 
            {"WAVE START LOCKED", "Defeat Wave 8 to Unlock"}, 
            {"WAVE START LOCKED", "Defeat Wave 12 to Unlock"}, 
            {"WAVE START LOCKED", "Defeat Wave 16 to Unlock"}, 
            {"WAVE START LOCKED", "Defeat Wave 20 to Unlock"}
        };

		public int[] cheat_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// Rows follow the toggle order in CheatsUpdate and the flags unlock_cheat_1 to
        /// unlock_cheat_6.
        /// </summary>
        public string[,] cheat_strings = new string[,] {
            {"QUICK CHARGE", "Charge shot charges extremely fast."}, 
            {"RAPID FIRE", "Fire twice as fast as usual."}, 
            {"HYPER SPEED", "Move very quickly."}, 
            {"AWESOME DAMAGE", "All shots do a lot more damage."}, 
            {"SUPER STAR POWER", "Gain a lot more star power from destroying enemies."}, 
            {"INVULNERABLE", "Nothing can hurt you."}
        };
        /// <summary>
        /// Lock hints, row for row with cheat_strings.
        /// </summary>
        public string[,] unlock_cheat_strings = new string[,] {
            {"MODIFIER LOCKED", "Defeat Challenge 1 - Swarm Light to Unlock"}, 
            {"MODIFIER LOCKED", "Defeat Challenge 2 - Shooter Light to Unlock"}, 
            {"MODIFIER LOCKED", "Defeat Challenge 3 - Swarm Heavy to Unlock"}, 
            {"MODIFIER LOCKED", "Defeat Challenge 4 - Shooter Heavy to Unlock"}, 
            {"MODIFIER LOCKED", "Defeat Challenge 5 - Variety Hour to Unlock"}, 
            {"MODIFIER LOCKED", "Defeat Challenge 6 - Boss Rush to Unlock"}
        };

		/// <summary>
		/// Element indices of the three option toggles.
		/// </summary>
		public int[] option_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        public int[] difficulty_selections = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// Rows are indexed by difficulty value. The same value is stored in global.difficulty and
        /// indexes global.d_score_bonus and global.d_name.
        /// </summary>
        public string[,] difficulty_strings = new string[,] {
            {"RELAXED", "Relaxing gameplay pace, ideal for those getting used to twin-stick controls."}, 
            {"MODERATE", "Decent pace for getting used to the controls and rules of the game."}, 
            {"NORMAL", "A solid challenge for twin-stick shooter players."}, 
            {"HARD", "A serious test of skills and reflexes."}, 
            {"EXPERT", "Only for the most experienced players who've mastered the game."}, 
            {"LIGHTNING", "Bonus Mode: Enemies are faster, much weaker and more numerous than usual."}, 
            {"ARMORED", "Bonus Mode: Enemies are extremely tough but less numerous."}
        };
        /// <summary>
        /// Rows line up with difficulty_strings. A row is shown only when its entry's element is
        /// locked, and only the two bonus entries receive an unlock value in DifficultyUpdate.
        /// </summary>
        public string[,] unlock_difficulty_strings = new string[,] {
            {"", ""}, 
            {"", ""}, 
            {"", ""}, 
            {"", ""}, 
            {"", ""}, 
            {"DIFFICULTY LOCKED", "Defeat Wave 24 in Campaign to Unlock"}, 
            {"DIFFICULTY LOCKED", "Defeat Wave 24 in Campaign to Unlock"}
        };

	    /// <summary>
	    /// UI element index of the challenge countdown. Its anim_state going below 0 ends a
	    /// challenge wave in gameplay step 6.
	    /// </summary>
	    private int challenge_timer = -1;
        /// <summary>
        /// Step of the three-part end-of-wave bonus tally in gameplay step 7.
        /// </summary>
        private int micro_state;
        /// <summary>
        /// Seconds spent in the current wave. It is reset when the wave spawns and feeds the
        /// efficiency bonus and the recorded time (plus 2 s).
        /// </summary>
        private float wave_seconds;
        /// <summary>
        /// Score multiplier for the active modifier count. It is read once when a wave ends, so the
        /// whole tally uses one value.
        /// </summary>
        private float score_mod;
        /// <summary>
        /// Total score when the wave spawned; the efficiency bonus uses the difference from it.
        /// </summary>
        private int wave_start_score;
        /// <summary>
        /// tutorial_state limits the wave-1 charge-shot hint to one showing per wave.
        /// charge_tutorial does the same for waves 2 to 5 and is cleared during the bonus tally.
        /// </summary>
        private int tutorial_state = 0;
        private int charge_tutorial = 0;
        /// <summary>
        /// Paused gameplay picks one overlay in this order: challenge_done, then respawn_done, then
        /// trial_done, otherwise the normal pause menu.
        /// </summary>
        private bool challenge_done;
        private bool trial_done;
        /// <summary>
        /// Makes the difficulty hint appear at most once per session.
        /// </summary>
        private bool difficulty_hint;
        private bool respawn_done;
        /// <summary>
        /// Keeps the start-wave weapon loadout from being applied more than once per run.
        /// </summary>
        private bool loaded_weapons;

        /// <summary>
        /// Seconds until the next background bar element. It is reset to a random value between 0.3
        /// and 0.5.
        /// </summary>
        private float bg_bar_timer = 0.1f;
        /// <summary>
        /// Blend weight of the old palette: 1 right after a change, falling to 0.
        /// </summary>
        private float color_slide = 0.0f;
        /// <summary>
        /// Palette indices 0 to 5 match global.C_1_* to C_6_*. old_color_set is the palette being
        /// faded from.
        /// </summary>
        private int old_color_set = 0;
        private int color_set = 0;

        private string[] texture_files = new string[] {
            /*0-9*/   "ui_circle_gap", "ui_circle_prong", "ui_circle_spikes", "ui_rounded_bar", "ui_gradient_bar", "ui_box128", "ui_boxgradient128", "ui_boxgradient2", "ui_boxgradient3",
                        "ui_circle128",
            /*10-19*/ "ui_circlegradient128", "ui_line_bar", "ui_ring128", "ui_ring_gradient2", "ui_circle_open1", "ui_circle_open2", "ring_burst1", "ring_burst2", "ring_burst3",
                        "radian_logo1",
            /*20-29*/ "radian_logo2", "ralvelia_title1", "ralvelia_title2", "flower4", "flower1_blur", "bg_fill2", "bg_fill3", "bg_fill4", "bg_fill5", "player1",
            /*30-39*/ "player2", "player3", "player4", "player5", "weapons/weapon_fire1a", "weapons/weapon_fire2a", "weapons/weapon_fire3a", "weapons/weapon_fire4b", "weapons/weapon_fire5b", "weapons/weapon_fire6a",
            /*40-49*/ "weapons/weapon_fire7", "weapons/weapon_fire8", "weapons/weapon_fire9", "weapons/weapon_fire10", "weapons/weapon_fire11", "enemies/enemy_floater1", "enemies/enemy_floater2", "enemies/enemy_coward1", "enemies/enemy_coward2", "enemies/enemy_tank1",
            /*50-59*/ "enemies/enemy_tank2", "enemies/enemy_wanderer1", "enemies/enemy_random1", "enemies/enemy_spider1", "enemies/enemy_streaker1", "enemies/enemy_streaker2", "enemies/enemy_horde1", "enemies/enemy_hulk1", "enemies/enemy_hulk2", "enemies/enemy_creeper1",
            /*60-69*/ "enemies/enemy_blaster1", "enemies/enemy_blaster2", "enemies/enemy_boulder1", "enemies/enemy_boss1", "enemies/enemy_boss2", "enemies/enemy_boss3", "enemies/enemy_b2_proj1", "enemies/enemy_b3_sat1", "star1", "star2",
            /*70-79*/ "star3", "star4", "arc1", "arc3", "sunbeams2", "sunbeams3", "sunbeams4", "crossbeam1", "title1", "title2",
            /*80-89*/ "title3", "icons/icon_armor", "icons/icon_charge", "icons/icon_heal", "icons/icon_speed", "icons/icon_swarm", "icons/icon_vortex", "icons/icon_vulcan", "icons/icon_hunter", "icons/icon_lancer",
            /*90-95*/ "icons/icon_spread", "icons/icon_impulse", "icons/icon_reflex", "icons/icon_power1", "icons/icon_power2", "icons/icon_power3", 
                        ""
        };

	    /// <summary>
	    /// Mirror of global.running_slowly, set in Draw.
	    /// </summary>
	    public bool running_slow = false;

        /// <summary>
        /// Creates and wires every subsystem before the graphics device exists. Components
        /// registered here are updated by base.Update.
        /// </summary>
        public VectoriusGame()
        {
            serializer = new XmlSerializer(typeof(GameSaveData));
            global = new Global();
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Gamer services must be registered for the Guide trial check and the marketplace
            // calls used later.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            // Fixed 1280x720 back buffer; hard-coded screen positions throughout this class, such
            // as the player-two hint at x 960, assume this size.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.SynchronizeWithVerticalRetrace = true;

            // One pool per particle type, sized from ParticleManager.max_pt.
            particle_manager = new ParticleManager[(int)ParticleType.PT_NUM];
            for (int i = 0; i < (int)ParticleType.PT_NUM; ++i)
            {
                particle_manager[i] = new ParticleManager( (ParticleType)i, global, ParticleManager.max_pt[i] );
            }
            player_manager = new PlayerManager(global);
            enemy_manager = new EnemyManager(global);
            projectile_manager = new ProjectileManager(global);
            item_manager = new ItemManager(global);
            spawn_manager = new SpawnManager(global);
            ui_manager = new UIManager[(int)UILayer.UIL_NUM];
            for (int i = 0; i < (int)UILayer.UIL_NUM; ++i)
            {
                ui_manager[i] = new UIManager(global);
            }

            // All layers are constructed first and then initialized in a second loop, each
            // Initialize receiving its own layer number.
            for (int i = 0; i < (int)UILayer.UIL_NUM; ++i)
            {
                ui_manager[i].Initialize(i);
            }

            input = new InputHandler();
            // The arrays hold NUM_TEXTURELIST (96) entries while texture_files lists one more, the
            // trailing "". LoadContent loops over textures.Length, so that last entry is never loaded.
            textures = new Texture2D[(int)TextureList.NUM_TEXTURELIST];
            texture_centers = new Vector2[(int)TextureList.NUM_TEXTURELIST];
            // Every player slot reads the same InputHandler; the handler itself tells the
            // controllers apart.
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; ++i)
            {
                player_manager.player[i].input = input;
            }
            // Loads the XACT settings, wave bank and sound bank from Content and registers the
            // manager as a service.
            audio = new AudioManager(this, @"Content\Vectorius.xgs", @"Content\Vectorius.xwb", @"Content\Vectorius.xsb", global);
            Services.AddService(typeof(AudioManager), audio);

            bloom = new BloomComponent(this);
            Components.Add(bloom);

            // Publishing the managers through global is how they reach each other, so these
            // assignments have to come before any manager's Update.
            global.player_manager = player_manager;
            global.enemy_manager = enemy_manager;
            global.projectile_manager = projectile_manager;
            global.item_manager = item_manager;
            global.spawn_manager = spawn_manager;
            global.ui_manager = ui_manager;
            global.particle_manager = particle_manager;
            global.texture_centers = texture_centers;
            global.textures = textures;
            global.audio = audio;
            global.bloom = bloom;
            global.paused = false;
            // Variable time step with vsync. Update runs once per displayed frame, yet game logic
            // still advances by the constant GameTools.FRAME_TIME on each call, so game speed
            // follows the frame rate.
            IsFixedTimeStep = false;
        }

        /// <summary>
        /// Starts storage selection for the full game and returns whether it did. In trial mode
        /// nothing happens and false is returned, so Update's trial check keeps trying each frame
        /// until the game is bought. Otherwise a loading notice appears, an EasyStorage
        /// SharedSaveDevice is added as a component, its events are hooked and the device prompt is
        /// opened. The load itself happens later, in the DeviceSelected handler.
        /// </summary>
        public bool InitializeSaveLoad()
        {
            if (Guide.IsTrialMode)
            {
                return false;
            }
            int save_box = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_TUTORIAL_BOX, "LOADING", "Do not turn off your Xbox");
            // CreateUIElement returns -1 when it makes no element, and the notice setup is then
            // skipped.
            if (save_box > -1)
            {
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].alpha = 1.0f;
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].anim_state = 8.0f;
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].fade_speed = 4.0f;
            }            
            sharedSaveDevice = new SharedSaveDevice("JoyJoy");
            Components.Add(sharedSaveDevice);
            
            // Loading starts only once the player has chosen a device.
            sharedSaveDevice.DeviceSelected += (s, e) =>
            {
                LoadFromDevice();
            };
            // Cancel and disconnect are both answered with SaveDeviceEventResponse.Force, and the
            // prompt is directed at the player on the first controller slot. Each event gets two
            // handlers, one per field they set.
            sharedSaveDevice.DeviceSelectorCanceled += (s, e) => { e.Response = SaveDeviceEventResponse.Force; };
            sharedSaveDevice.DeviceSelectorCanceled += (s, e) => { SetControllerIndex(s, e); };
            sharedSaveDevice.DeviceDisconnected += (s, e) => { e.Response = SaveDeviceEventResponse.Force; };
            sharedSaveDevice.DeviceDisconnected += (s, e) => { SetControllerIndex(s, e); };
            // Opens the selector; the load is driven by the DeviceSelected event, not by this
            // call.
            sharedSaveDevice.PromptForDevice();
                        
            saveDevice = sharedSaveDevice;
            return true;
        }

	    /// <summary>
	    /// Points the storage prompt at the player whose controller index sits in input slot 0.
	    /// </summary>
	    public void SetControllerIndex(object sender, SaveDeviceEventArgs eventArgs)
        {
            eventArgs.PlayerToPrompt = (PlayerIndex)input.Controllers[0].ControllerIndex;
        }

        /// <summary>
        /// Loads the save file if it exists and copies it into global. A missing file or a failed
        /// load leaves global as it was, so a first run starts with the defaults. Any exception is
        /// caught and only traced.
        /// </summary>
        private void LoadFromDevice()
        {
            try
            {
                if (!saveDevice.FileExists(fileName))
                {
                    Trace.WriteLine("Failed to find file.");
                    return;
                }
                // Load hands the file stream to DeserializeSaveData; LoadGameData runs only when
                // Load reports success.
                if (!saveDevice.Load(fileName, DeserializeSaveData))
                {
                    Trace.WriteLine("Failed to load file.");
                    return;
                }
                Trace.WriteLine("Loaded save file.");
                LoadGameData();
            }
            catch
            {
                Trace.WriteLine("Load failed horribly.");
            }
        }

        /// <summary>
        /// Shows a saving notice and writes progress on a new thread, so storage work runs beside
        /// the game loop. Nothing happens in trial mode. The thread first copies global into
        /// GameDataSaved, then deletes any existing file and writes a fresh one through
        /// SerializeSaveData; failures are only traced.
        /// </summary>
        private void SaveToDevice()
        {
            if (Guide.IsTrialMode)
            {
                return;
            }
            int save_box = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_TUTORIAL_BOX, "SAVING", "Do not turn off your Xbox");
            if (save_box > -1)
            {
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].alpha = 1.0f;
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].anim_state = 8.0f;
                ui_manager[(int)UILayer.UIL_FRONT].ui_element[save_box].fade_speed = 4.0f;
            }
            // SaveGameData runs on the new thread, so it reads global while the game loop keeps
            // running.
            new Thread(() =>
            {
                SaveGameData();
                try
                {                    
                    // Delete file if one already exists
                    if (saveDevice.FileExists(fileName))
                    {
                        saveDevice.Delete(fileName);
                    }
                    // Save calls SerializeSaveData with the stream to write.
                    if (!saveDevice.Save(fileName, SerializeSaveData))
                    {
                        Trace.WriteLine("Failed to save file.");
                        return;
                    }
                    Trace.WriteLine("Saved game data.");
                }
                catch
                {
                    Trace.WriteLine("Save failed horribly.");
                }
            }) { Priority = ThreadPriority.Normal }
            .Start();
        }

        /// <summary>
        /// Copies the unlock flags and the three best stats of the campaign and of each of the six
        /// challenges from global into GameDataSaved. Each stats array is packed three values per
        /// rank: index 3i holds the score, 3i+1 the enemy count and 3i+2 the seconds. Rank 1
        /// therefore lands at 3, 4 and 5.
        /// </summary>
        private void SaveGameData()
        {
            if (GameDataSaved == null)
            {
                GameDataSaved = new GameSaveData();
            }
            GameDataSaved.unlock_wave_11 = global.unlock_wave_11;
            GameDataSaved.unlock_wave_21 = global.unlock_wave_21;
            GameDataSaved.unlock_wave_31 = global.unlock_wave_31;
            GameDataSaved.unlock_wave_41 = global.unlock_wave_41;
            GameDataSaved.unlock_wave_51 = global.unlock_wave_51;
            GameDataSaved.unlock_challenge_1 = global.unlock_challenge_1;
            GameDataSaved.unlock_challenge_2 = global.unlock_challenge_2;
            GameDataSaved.unlock_challenge_3 = global.unlock_challenge_3;
            GameDataSaved.unlock_challenge_4 = global.unlock_challenge_4;
            GameDataSaved.unlock_challenge_5 = global.unlock_challenge_5;
            GameDataSaved.unlock_challenge_6 = global.unlock_challenge_6;
            GameDataSaved.unlock_cheat_1 = global.unlock_cheat_1;
            GameDataSaved.unlock_cheat_2 = global.unlock_cheat_2;
            GameDataSaved.unlock_cheat_3 = global.unlock_cheat_3;
            GameDataSaved.unlock_cheat_4 = global.unlock_cheat_4;
            GameDataSaved.unlock_cheat_5 = global.unlock_cheat_5;
            GameDataSaved.unlock_cheat_6 = global.unlock_cheat_6;
            GameDataSaved.unlock_lightning = global.unlock_lightning;
            GameDataSaved.unlock_armored = global.unlock_armored;
            // global.stats[0] is the campaign; stats[1] to stats[6] are challenges 1 to 6.
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_campaign[i * 3] = global.stats[0].scores[i];
                GameDataSaved.stats_campaign[(i * 3) + 1] = global.stats[0].enemies[i];
                GameDataSaved.stats_campaign[(i * 3) + 2] = global.stats[0].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge1[i * 3] = global.stats[1].scores[i];
                GameDataSaved.stats_challenge1[(i * 3) + 1] = global.stats[1].enemies[i];
                GameDataSaved.stats_challenge1[(i * 3) + 2] = global.stats[1].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge2[i * 3] = global.stats[2].scores[i];
                GameDataSaved.stats_challenge2[(i * 3) + 1] = global.stats[2].enemies[i];
                GameDataSaved.stats_challenge2[(i * 3) + 2] = global.stats[2].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge3[i * 3] = global.stats[3].scores[i];
                GameDataSaved.stats_challenge3[(i * 3) + 1] = global.stats[3].enemies[i];
                GameDataSaved.stats_challenge3[(i * 3) + 2] = global.stats[3].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge4[i * 3] = global.stats[4].scores[i];
                GameDataSaved.stats_challenge4[(i * 3) + 1] = global.stats[4].enemies[i];
                GameDataSaved.stats_challenge4[(i * 3) + 2] = global.stats[4].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge5[i * 3] = global.stats[5].scores[i];
                GameDataSaved.stats_challenge5[(i * 3) + 1] = global.stats[5].enemies[i];
                GameDataSaved.stats_challenge5[(i * 3) + 2] = global.stats[5].seconds[i];
            }
            for (int i = 0; i < 3; ++i)
            {
                GameDataSaved.stats_challenge6[i * 3] = global.stats[6].scores[i];
                GameDataSaved.stats_challenge6[(i * 3) + 1] = global.stats[6].enemies[i];
                GameDataSaved.stats_challenge6[(i * 3) + 2] = global.stats[6].seconds[i];
            }
        }

        /// <summary>
        /// Reverse of SaveGameData, reading GameDataLoaded with the same three-per-rank layout. It
        /// relies on DeserializeSaveData having set GameDataLoaded.
        /// </summary>
        private void LoadGameData()
        {
            global.unlock_wave_11 = GameDataLoaded.unlock_wave_11;
            global.unlock_wave_21 = GameDataLoaded.unlock_wave_21;
            global.unlock_wave_31 = GameDataLoaded.unlock_wave_31;
            global.unlock_wave_41 = GameDataLoaded.unlock_wave_41;
            global.unlock_wave_51 = GameDataLoaded.unlock_wave_51;
            global.unlock_challenge_1 = GameDataLoaded.unlock_challenge_1;
            global.unlock_challenge_2 = GameDataLoaded.unlock_challenge_2;
            global.unlock_challenge_3 = GameDataLoaded.unlock_challenge_3;
            global.unlock_challenge_4 = GameDataLoaded.unlock_challenge_4;
            global.unlock_challenge_5 = GameDataLoaded.unlock_challenge_5;
            global.unlock_challenge_6 = GameDataLoaded.unlock_challenge_6;
            global.unlock_cheat_1 = true;
            global.unlock_cheat_2 = true;
            global.unlock_cheat_3 = true;
            global.unlock_cheat_4 = true;
            global.unlock_cheat_5 = true;
            global.unlock_cheat_6 = true;
            global.unlock_lightning = GameDataLoaded.unlock_lightning;
            global.unlock_armored = GameDataLoaded.unlock_armored;

            for (int i = 0; i < 3; ++i)
            {
                global.stats[0].scores[i] = GameDataLoaded.stats_campaign[i * 3];
                global.stats[0].enemies[i] = GameDataLoaded.stats_campaign[(i * 3) + 1];
                global.stats[0].seconds[i] = GameDataLoaded.stats_campaign[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[1].scores[i] = GameDataLoaded.stats_challenge1[i * 3];
                global.stats[1].enemies[i] = GameDataLoaded.stats_challenge1[(i * 3) + 1];
                global.stats[1].seconds[i] = GameDataLoaded.stats_challenge1[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[2].scores[i] = GameDataLoaded.stats_challenge2[i * 3];
                global.stats[2].enemies[i] = GameDataLoaded.stats_challenge2[(i * 3) + 1];
                global.stats[2].seconds[i] = GameDataLoaded.stats_challenge2[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[3].scores[i] = GameDataLoaded.stats_challenge3[i * 3];
                global.stats[3].enemies[i] = GameDataLoaded.stats_challenge3[(i * 3) + 1];
                global.stats[3].seconds[i] = GameDataLoaded.stats_challenge3[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[4].scores[i] = GameDataLoaded.stats_challenge4[i * 3];
                global.stats[4].enemies[i] = GameDataLoaded.stats_challenge4[(i * 3) + 1];
                global.stats[4].seconds[i] = GameDataLoaded.stats_challenge4[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[5].scores[i] = GameDataLoaded.stats_challenge5[i * 3];
                global.stats[5].enemies[i] = GameDataLoaded.stats_challenge5[(i * 3) + 1];
                global.stats[5].seconds[i] = GameDataLoaded.stats_challenge5[(i * 3) + 2];
            }
            for (int i = 0; i < 3; ++i)
            {
                global.stats[6].scores[i] = GameDataLoaded.stats_challenge6[i * 3];
                global.stats[6].enemies[i] = GameDataLoaded.stats_challenge6[(i * 3) + 1];
                global.stats[6].seconds[i] = GameDataLoaded.stats_challenge6[(i * 3) + 2];
            }
        }

        /// <summary>
        /// Callback for saveDevice.Save; writes GameDataSaved as XML to the stream EasyStorage
        /// provides.
        /// </summary>
        void SerializeSaveData(Stream stream)
        {
            serializer.Serialize(stream, GameDataSaved);
        }

        /// <summary>
        /// Callback for saveDevice.Load; replaces GameDataLoaded with the deserialized object. The
        /// as cast yields null if the stream holds some other type.
        /// </summary>
        void DeserializeSaveData(Stream stream)
        {
            if (GameDataLoaded == null) { GameDataLoaded = new GameSaveData(); }            
            GameDataLoaded = serializer.Deserialize(stream) as GameSaveData;
        }

        /// <summary>
        /// Starts the profiling stopwatch and clears the smoothed draw figures before
        /// base.Initialize, which goes on to call LoadContent.
        /// </summary>
        protected override void Initialize()
        {
            watch = new Stopwatch();
            watch.Reset();
            watch.Start();
            global.profile_game2 = 0.0f;
            global.profile_draw2 = 0.0f;
            base.Initialize();
        }

        /// <summary>
        /// Loads one texture by index and records its centre, the default draw origin later on; a
        /// 128x64 texture gets the centre (64, 32).
        /// </summary>
        private void LoadTexture(int t_num)
        {
            textures[t_num] = Content.Load<Texture2D>(texture_files[t_num]);
            texture_centers[t_num] = new Vector2(textures[t_num].Width / 2.0f, textures[t_num].Height / 2.0f);
        }

        /// <summary>
        /// Loads every texture by index, so textures[i] comes from texture_files[i], and shares the
        /// sprite batch and fonts through global. The render targets are made here because they
        /// need the graphics device.
        /// </summary>
        protected override void LoadContent()
        {
            sprite_batch = new SpriteBatch(GraphicsDevice);
            global.sprite_batch = sprite_batch;
            for (int i = 0; i < (textures.Length); ++i)
            {
                LoadTexture(i);
            }
            game_font = Content.Load<SpriteFont>("SmallFont");
            global.game_font = game_font;

            large_font = Content.Load<SpriteFont>("LargeFont");
            global.large_font = large_font;

            target1 = new RenderTarget2D(GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.None);
            target2 = new RenderTarget2D(GraphicsDevice, 640, 360, false, SurfaceFormat.Color, DepthFormat.None);
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Per-frame entry point. While the window is active, it updates audio, runs the trial and
        /// storage check, hands control to the current screen and picks the music. While inactive,
        /// it stops vibration and pauses gameplay. The stopwatch restart here pairs with the stop
        /// at the end of Draw.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            watch.Reset();
            watch.Start();

            if (IsActive)
            {
                audio.Update(gameTime);
                // On the first active frame the intro starts from step 0, and the wave counter is
                // set to 1.
                if (first_frame)
                {
                    game_state = GameState.GS_INTRO;
                    state_timer = 0.0f;
                    sub_state = 0;
                    first_frame = false;
                    global.C_menu_fill = global.C_white;
                    global.wave_num = 1;
                }
                // Trial checks wait until the intro and press-start screens are over. When the
                // game stops being a trial after having been one, storage is set up and trial_mode
                // is cleared. InitializeSaveLoad returns false while still in trial, so trial_mode
                // stays true and the attempt repeats on the next frame.
                if (game_state != GameState.GS_INTRO && game_state != GameState.GS_CONTROL)
                {
                    if (Guide.IsTrialMode)
                    {
                        // Trial-only mode; wait to sign in until after tutorial
                        global.trial_mode = true;
                    }
                    else if (global.trial_mode)
                    {
                        if (InitializeSaveLoad())
                        {
                            // Storage mode; load full game
                            global.trial_mode = false;
                        }
                    }
                    else
                    {
                        // Still full game mode
                        global.trial_mode = false;
                    }
                }                                        

                // Each screen method advances its own step and may switch game_state; the new
                // screen first runs on the next Update.
                switch (game_state)
                {
                    case GameState.GS_INTRO:
                        IntroUpdate();
                        break;
                    case GameState.GS_CONTROL:
                        ControlUpdate();
                        break;
                    case GameState.GS_MAIN_MENU:
                        MainMenuUpdate();
                        break;
                    case GameState.GS_CAMPAIGN_SELECT:
                        CampaignSelectUpdate();
                        break;
                    case GameState.GS_CHALLENGE_SELECT:
                        ChallengeSelectUpdate();
                        break;
                    case GameState.GS_DIFFICULTY:
                        DifficultyUpdate();
                        break;
                    case GameState.GS_CHEATS:
                        CheatsUpdate();
                        break;
                    case GameState.GS_OPTIONS:
                        OptionsUpdate();
                        break;
                    case GameState.GS_BUYME:
                        BuyMeUpdate();
                        break;
                    case GameState.GS_GAMEPLAY:
                        // Half-speed cheat: gameplay logic runs only on alternate frames, so at 60
                        // updates a second it advances 30 times.
                        if (global.cheat_half_speed)
                        {
                            if (alternate_frame)
                            {
                                GameplayUpdate();
                            }
                            alternate_frame = !alternate_frame;
                        }
                        else
                        {
                            GameplayUpdate();
                        }
                        break;
                }
                // Menu music plays outside gameplay unless the game is paused, so menus opened
                // from pause keep the game track. music_track caches the playing track, which
                // means PlayMusic is called only on a change; setting it to -1 elsewhere forces a
                // restart.
                if (game_state != GameState.GS_GAMEPLAY && !global.paused)
                {
                    if (global.music_track != 0)
                    {
                        audio.PlayMusic("music_menu");
                        global.music_track = 0;
                    }
                    // Menu vibration is stepped here, only outside active play.
                    player_manager.UpdateVibration();
                }
                else
                {
                    // In gameplay, or in any paused state, the track follows DesiredMusicTrack.
                    int music_track = DesiredMusicTrack();
                    if (global.music_track != music_track)
                    {
                        switch (music_track)
                        {
                            case 1:
                                audio.PlayMusic("music_game1");
                                break;
                            case 2:
                                audio.PlayMusic("music_game2");
                                break;
                            case 3:
                                audio.PlayMusic("music_game3");
                                break;
                        }
                        global.music_track = music_track;
                    }
                }
                last_update_time += gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                // Losing focus stops vibration on both controllers and, during gameplay, pauses
                // the game, so play picks up again through the pause menu.
                input.SetControllerVibration(0, 0.0f, 0.0f);
                input.SetControllerVibration(1, 0.0f, 0.0f);
                if (game_state == GameState.GS_GAMEPLAY)
                {
                    global.paused = true;
                }
            }
            // base.Update runs the registered components: gamer services, bloom and, once added,
            // the save device.
            base.Update(gameTime);
        }

        /// <summary>
        /// Chooses the gameplay track. In the campaign (challenge &lt; 0) it goes by wave: 1 to 8
        /// give track 1, 9 to 16 give 2, and later waves give 3, so wave 9 plays track 2. Challenge
        /// indices 0 and 3 map to 1, 1 and 4 to 2, and any other to 3, so challenge index 5 plays
        /// track 3.
        /// </summary>
        public int DesiredMusicTrack()
        {
            if (global.challenge < 0)
            {
                if (global.wave_num <= 8)
                {
                    return 1;
                }
                else if (global.wave_num <= 16)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
            else
            {
                if (global.challenge == 0 || global.challenge == 3)
                {
                    return 1;
                }
                else if (global.challenge == 1 || global.challenge == 4)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
        }

        /// <summary>
        /// Shared per-frame update for the menu screens. Input and the middle and front UI layers
        /// always update. The base and back layers and the background particle types update only
        /// when not paused, so a menu opened from pause leaves the frozen game scene as it was. It
        /// ends with BackgroundUpdate for the palette and flash.
        /// </summary>
        public void MenuUpdate()
        {
            input.Update();
            ui_manager[(int)UILayer.UIL_MIDDLE].Update();
            ui_manager[(int)UILayer.UIL_FRONT].Update();
            if (!global.paused)
            {
                ui_manager[(int)UILayer.UIL_BASE].Update();
                ui_manager[(int)UILayer.UIL_BACK].Update();
                particle_manager[(int)ParticleType.PT_SPIN1].Update();
                particle_manager[(int)ParticleType.PT_RING_BG].Update();
                particle_manager[(int)ParticleType.PT_FLASH].Update();
                particle_manager[(int)ParticleType.PT_RING_FG].Update();
                particle_manager[(int)ParticleType.PT_GLOW_FG].Update();
                particle_manager[(int)ParticleType.PT_GLOW_BG].Update();
                particle_manager[(int)ParticleType.PT_SPINNER].Update();
                particle_manager[(int)ParticleType.PT_SPIN1_BG].Update();
                particle_manager[(int)ParticleType.PT_SPIN1_BG].BackgroundWrap();
            }
            BackgroundUpdate();
        }

        /// <summary>
        /// Timed intro run by sub_state and state_timer. It sets up, fades the fill colour over 2
        /// s, shows the logo, waits 1 s, shows the title, waits 2 s, fades the logo, waits 1 s and
        /// then goes to the press-start screen. Any press that FindPlayerOne(false) finds skips
        /// straight there.
        /// </summary>
        public void IntroUpdate()
        {
            state_timer += GameTools.FRAME_TIME;            
            switch ( sub_state )
            {
                case ( 0 ):
                    logo_index = -1;
                    title_index = -1;
                    c_bg = global.C_blue1;
                    global.bg_fill_flash = 1.0f;
                    sub_state = 1;
                    state_timer = 0.0f;
                    break;
                case ( 1 ):
                    // The factor state_timer * 0.5 runs from 0 to 1 over the 2 s wait; at 1 s it
                    // sits halfway between white and c_bg.
                    global.C_menu_fill = Color.Lerp(global.C_white, c_bg, state_timer * 0.5f);
                    if (state_timer > 2.0f)
                    {
                        sub_state = 2;
                    }
                    break;
                case ( 2 ):
                    logo_index = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 160.0f, UIElementType.UI_MAIN_LOGO);
                    sub_state = 3;
                    state_timer = 0.0f;
                    break;
                case ( 3 ):
                    if (state_timer > 1.0f)
                    {
                        sub_state = 4;
                    }
                    break;
                case ( 4 ):
                    global.bg_fill_flash = 1.0f;

                    title_index = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 160.0f, UIElementType.UI_MAIN_TITLE);
                    sub_state = 5;
                    state_timer = 0.0f;
                    break;
                case ( 5 ):
                    if (state_timer > 2.0f)
                    {
                        sub_state = 6;
                    }
                    break;
                case ( 6 ):
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[logo_index].FadeAndDie();
                    sub_state = 7;
                    state_timer = 0.0f;
                    break;
                case ( 7 ):
                    if (state_timer > 1.0f)
                    {
                        game_state = GameState.GS_CONTROL;
                        sub_state = 0;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            // Skipping sets the final fill colour, fades the logo if it exists and creates the
            // title only if step 4 has not made it yet. This leaves the screen as the normal end
            // of the intro would.
            if (input.FindPlayerOne(false))
            {
                game_state = GameState.GS_CONTROL;
                sub_state = 0;
                global.C_menu_fill = c_bg;
                if (logo_index > -1)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[logo_index].FadeAndDie();
                }
                if (title_index < 0)
                {
                    title_index = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 160.0f, UIElementType.UI_MAIN_TITLE);
                }
            }
        }

        /// <summary>
        /// Press-start screen. It shows the title and prompt and plays a hit cue, and after 0.7 s
        /// it accepts FindPlayerOne(true). Then it flashes the prompt, starts storage selection and
        /// enters the main menu at entry 0.
        /// </summary>
        public void ControlUpdate()
        {
            state_timer += GameTools.FRAME_TIME;
            switch (sub_state)
            {
                case (0):
                    global.bg_fill_flash = 1.0f;
                    ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter(), UIElementType.UI_JOYJOY_TITLE);
                    global.audio.PlayCue("joyjoy_hit");
                    start_index = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_PRESS_START );
                    sub_state = 1;
                    state_timer = 0.0f;
                    break;
                case (1):
                    if (state_timer > 0.7f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                if (input.FindPlayerOne(true))
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[start_index].SelectionFlash();
                    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_PRESS_START);
                    // Storage selection starts once a controller has claimed player one;
                    // SetControllerIndex then aims the device prompt at that controller.
                    InitializeSaveLoad();
                    game_state = GameState.GS_MAIN_MENU;
                    menu_selection = 0;
                    sub_state = 0;
                    global.bg_fill_flash = 1.0f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                    global.audio.PlayCue("ui_select");
                }
            }
        }

        /// <summary>
        /// Main menu. Step 0 creates the entries (BUY NOW only in trial mode), stops loop sounds
        /// and brings back the title elements if an earlier screen removed them. After a 0.05 s
        /// wait, step 2 handles wrap-around navigation and selection. The last reachable index is
        /// LAST_MAINMENU_SELECTION in trial mode and one less otherwise.
        /// </summary>
        public void MainMenuUpdate()
        {
            global.audio_boss_dying = false;
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
                    menu_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 150.0f, UIElementType.UI_MENU_GAME, "CAMPAIGN");
                    menu_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 175.0f, UIElementType.UI_MENU_GAME, "CHALLENGES");
                    menu_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_MENU_GAME, "MODIFIERS");
                    menu_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 225.0f, UIElementType.UI_MENU_GAME, "QUIT");
                    if (global.trial_mode)
                    {
                        menu_selections[4] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 250.0f, UIElementType.UI_MENU_GAME, "BUY NOW");
                    }
                    else
                    {
                        menu_selections[4] = -1;
                    }
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[0]].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
                    StopLoopSounds();
                    if (!ui_manager[(int)UILayer.UIL_FRONT].TypeExists(UIElementType.UI_MAIN_TITLE))
                    {
                        ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 160.0f, UIElementType.UI_MAIN_TITLE);
                    }
                    if (!ui_manager[(int)UILayer.UIL_FRONT].TypeExists(UIElementType.UI_JOYJOY_TITLE))
                    {
                        ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter(), UIElementType.UI_JOYJOY_TITLE);
                    }
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                // If the game is bought while this menu is up, the BUY NOW entry fades out and its
                // index is cleared so it is faded only once.
                if (!global.trial_mode)
                {
                    if (menu_selections[4] != -1)
                    {
                        ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[4]].FadeAndDie();
                        menu_selections[4] = -1;
                    }
                }
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
                    if (menu_selection < 0)
                    {
                        // Wrap: moving up from 0 goes to 3 in the full game, or to 4 in trial
                        // mode.
                        menu_selection = (global.trial_mode ? LAST_MAINMENU_SELECTION : (LAST_MAINMENU_SELECTION - 1));
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
                    if (menu_selection > (global.trial_mode ? LAST_MAINMENU_SELECTION : (LAST_MAINMENU_SELECTION - 1)))
                    {
                        menu_selection = 0;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                // Every frame each entry's highlight is set from menu_selection. The chosen entry
                // also pulses and flashes when select is pressed.
                for (int i = 0; i <= (global.trial_mode ? LAST_MAINMENU_SELECTION : (LAST_MAINMENU_SELECTION - 1)); ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[0].Select() && menu_selection == i)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionFlash();
                    }
                }

                if (player_manager.player[0].Select())
                {
					global.bg_fill_flash = 0.5f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                    global.audio.PlayCue("ui_select");
                    // Entering campaign or challenges clears the front UI, sets difficulty to
                    // normal and pause_player to 0. Campaign also sets challenge to -1, which the
                    // other screens read as campaign mode.
                    switch (menu_selection)
                    {
                        // CAMPAIGN
                        case (0):
                            ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
						    global.turbo = false;
                            global.challenge = -1;
                            game_state = GameState.GS_CAMPAIGN_SELECT;
                            sub_state = 0;
                            menu_selection = 0;
                            global.difficulty = (int)Difficulty.D_NORMAL;
                            global.pause_player = 0;
                            break;
                        // CHALLENGES
                        case (1):
                            ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
						    global.turbo = false;
                            game_state = GameState.GS_CHALLENGE_SELECT;
                            sub_state = 0;
                            menu_selection = 0;
                            global.difficulty = (int)Difficulty.D_NORMAL;
                            global.pause_player = 0;
                            break;
                        // MODIFIERS
                        case (2):
                            ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                            game_state = GameState.GS_CHEATS;
                            sub_state = 0;
                            menu_selection = 0;
                            global.pause_player = 0;
                            break;
                        // QUIT
                        case (3):
                            // In trial mode QUIT opens the buy screen instead of exiting.
                            if (global.trial_mode)
                            {
                                ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                                game_state = GameState.GS_BUYME;
                                sub_state = 0;
                                menu_selection = 0;
                            }
                            else
                            {
                                Exit();
                                player_manager.player[0].PauseVibration();
                            }
                            break;
                        // BUY NOW
                        case (4):
                            // BUY NOW clears all UI, lets this menu rebuild from step 0 and then
                            // offers the purchase.
                            ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
                            ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                            ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                            game_state = GameState.GS_MAIN_MENU;
                            menu_selection = 0;
                            pause_state = 0;
                            sub_state = 0;
                            MaybeBuyGame();
                            break;
						default:
							break;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the marketplace for the player on input slot 0 if that profile may buy. Otherwise
        /// it replaces any tutorial box with a notice near the top of the screen.
        /// </summary>
        public void MaybeBuyGame()
        {
            if (((PlayerIndex)input.Controllers[0].ControllerIndex).CanBuyGame())
            {
                Guide.ShowMarketplace((PlayerIndex)input.Controllers[0].ControllerIndex);
            }
            else
            {
                ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_TUTORIAL_BOX);
                ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 280.0f, UIElementType.UI_TUTORIAL_BOX, "GAMERTAG PRIVILEGES", "The signed-in Gamertag is not allowed to purchase marketplace content");
            }
        }

	    /// <summary>
	    /// Challenge list. Step 0 draws the backdrop and the six entries with their unlock flags.
	    /// It then shows the highlighted challenge's description and either its lock hint or its
	    /// stats display, and moving the highlight rebuilds those boxes. Select on an unlocked
	    /// entry moves to difficulty selection for a one-wave run; on a locked entry it gives only
	    /// a weaker flash and shake. Back returns to the main menu.
	    /// </summary>
	    public void ChallengeSelectUpdate()
        {
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
				    // global.challenge starts at 0 to match entry 0.
				    global.challenge = 0;
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "CHALLENGE");
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 90;
				    // With the list starting 59 px above centre, the six entries at 25 px steps
				    // run from -59 to +66.
				    center.Y -= 59;
                    challenge_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 1", "SWARMER LIGHT");
                    challenge_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 2", "SHOOTER LIGHT");
                    challenge_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 3", "SWARMER HEAVY");
                    challenge_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 75.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 4", "SHOOTER HEAVY");
                    challenge_selections[4] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 100.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 5", "VARIETY HOUR");
                    challenge_selections[5] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 125.0f, UIElementType.UI_MENU_GAME, "CHALLENGE 6", "BOSS RUSH");
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[0]].unlock = global.unlock_challenge_1;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[1]].unlock = global.unlock_challenge_2;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[2]].unlock = global.unlock_challenge_3;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[3]].unlock = global.unlock_challenge_4;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[4]].unlock = global.unlock_challenge_5;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[5]].unlock = global.unlock_challenge_6;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[0]].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
				    // The description box at +200 is always shown. The slot at +280 gets a lock
				    // hint for a locked entry; an unlocked entry gets the stats display at the top
				    // instead.
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, challenge_strings[menu_selection, 0], challenge_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_challenge_strings[menu_selection, 0], unlock_challenge_strings[menu_selection, 1]);
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 260.0f, UIElementType.UI_STATS_DISPLAY);
				    }
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
				    if (menu_selection < 0)
				    {
					    menu_selection = LAST_CHALLENGE_SELECTION;
				    }
				    // global.challenge follows the highlight before the stats display is
				    // recreated.
				    global.challenge = menu_selection;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
				    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_STATS_DISPLAY);
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, challenge_strings[menu_selection, 0], challenge_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_challenge_strings[menu_selection, 0], unlock_challenge_strings[menu_selection, 1]);
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 260.0f, UIElementType.UI_STATS_DISPLAY);
				    }
                    global.audio.PlayCue("ui_move");
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
				    if (menu_selection > LAST_CHALLENGE_SELECTION)
				    {
					    menu_selection = 0;
				    }
				    global.challenge = menu_selection;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
				    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_STATS_DISPLAY);
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, challenge_strings[menu_selection, 0], challenge_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_challenge_strings[menu_selection, 0], unlock_challenge_strings[menu_selection, 1]);
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 260.0f, UIElementType.UI_STATS_DISPLAY);
				    }
                    global.audio.PlayCue("ui_move");
                }
                for (int i = 0; i <= LAST_CHALLENGE_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[i]].selected = (menu_selection == i);
                    // Pulse and flash happen only for an unlocked entry, so a locked one gets just
                    // the weaker feedback below.
                    if (player_manager.player[0].Select() && menu_selection == i && ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[menu_selection]].unlock)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[0].Select())
                {
				    if (ui_manager[(int)UILayer.UIL_FRONT].ui_element[challenge_selections[menu_selection]].unlock)
				    {
					    global.bg_fill_flash = 1.0f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                        ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    global.challenge = menu_selection;
					    game_state = GameState.GS_DIFFICULTY;
					    // A challenge is one wave: wave_num, start_wave and max_waves are all 1,
					    // so winning it leads straight to the completion sequence.
					    global.wave_num = 1;
					    global.max_waves = global.start_wave = 1;
					    sub_state = 0;
				    }
				    else
				    {
					    global.bg_fill_flash = 0.3f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.5f, false);
				    }
                }
                else if (player_manager.player[0].Deselect())
                {
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                    game_state = GameState.GS_MAIN_MENU;
                    menu_selection = 0;
                    sub_state = 0;
                    global.bg_fill_flash = 1.0f;
                    global.audio.PlayCue("ui_back");
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
                }
            }
        }

		/// <summary>
		/// Campaign start-wave list, built like the challenge list. Entry k starts at wave 1 + 4k
		/// plus wave_offset, so entry 3 is wave 13. Every run ends at wave 24, and select leads on
		/// to difficulty selection.
		/// </summary>
		public void CampaignSelectUpdate()
        {
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "STARTING WAVE");
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 90;
				    center.Y -= 59;
                    campaign_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "WAVE 1", "ONE WEAPON");
                    campaign_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "WAVE 5", "ALL WEAPONS");
                    campaign_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "WAVE 9", "UPGRADES");
                    campaign_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 75.0f, UIElementType.UI_MENU_GAME, "WAVE 13", "FULL UPGRADES");
                    campaign_selections[4] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 100.0f, UIElementType.UI_MENU_GAME, "WAVE 17", "FULL UPGRADES");
                    campaign_selections[5] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 125.0f, UIElementType.UI_MENU_GAME, "WAVE 21", "FULL UPGRADES");
                    // Entries 1 to 5 take their lock state from unlock_wave_11 to unlock_wave_51.
                    // Entry 0 gets no value here and keeps what CreateUIElement gave it.
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[1]].unlock = global.unlock_wave_11;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[2]].unlock = global.unlock_wave_21;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[3]].unlock = global.unlock_wave_31;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[4]].unlock = global.unlock_wave_41;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[5]].unlock = global.unlock_wave_51;
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[0]].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
                    // Campaign lock hints sit at +200, since there is no description box. The
                    // stats display is shown whatever the lock state.
                    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[menu_selection]].unlock)
                    {
                        ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, unlock_campaign_strings[menu_selection, 0], unlock_campaign_strings[menu_selection, 1]);
                    }
				    ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(global.GetCenter() - Vector2.UnitY * 260.0f, UIElementType.UI_STATS_DISPLAY);
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                // Hidden shortcut, live only with the wave-increment cheat: each MenuHidden press
                // cycles wave_offset through 0, 1, 2, 3, 0 with a flash and shake.
                if (global.cheat_wave_increment)
                {
                    if (player_manager.player[0].MenuHidden())
                    {
					    wave_offset = (wave_offset + 1) % 4;
					    global.bg_fill_flash = 0.5f;
					    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    }
                }
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
				    if (menu_selection < 0)
				    {
					    menu_selection = LAST_CAMPAIGN_SELECTION;
				    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
                    global.audio.PlayCue("ui_move");
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, unlock_campaign_strings[menu_selection, 0], unlock_campaign_strings[menu_selection, 1]);
				    }
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
				    if (menu_selection > LAST_CAMPAIGN_SELECTION)
				    {
					    menu_selection = 0;
				    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, unlock_campaign_strings[menu_selection, 0], unlock_campaign_strings[menu_selection, 1]);
				    }
                }
                for (int i = 0; i <= LAST_CAMPAIGN_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[0].Select() && menu_selection == i && ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[menu_selection]].unlock)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[0].Select())
                {
				    if (ui_manager[(int)UILayer.UIL_FRONT].ui_element[campaign_selections[menu_selection]].unlock)
				    {
					    global.bg_fill_flash = 1.0f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                        ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    global.challenge = -1;
					    game_state = GameState.GS_DIFFICULTY;
					    // wave_num and start_wave are set equal, which is how gameplay recognises
					    // the run's first wave and applies the start loadout.
					    global.max_waves = 24;
					    sub_state = 0;
					    switch ( menu_selection )
					    {
						    case ( 0 ):
						        global.turbo = false;
							    // With offset 2, entry 0 starts at wave 3.
							    global.wave_num = global.start_wave = 1 + wave_offset;
							    break;
						    case ( 1 ):
							    global.turbo = false;
							    global.wave_num = global.start_wave = 5 + wave_offset;
							    break;
						    case ( 2 ):
							    global.turbo = false;
							    global.wave_num = global.start_wave = 9 + wave_offset;
							    break;
						    case ( 3 ):
							    global.turbo = false;
							    global.wave_num = global.start_wave = 13 + wave_offset;
							    break;
						    case ( 4 ):
							    global.turbo = false;
							    global.wave_num = global.start_wave = 17 + wave_offset;
							    break;
						    case ( 5 ):
							    global.turbo = false;
							    global.wave_num = global.start_wave = 21 + wave_offset;
							    break;
						    default:
							    break;
					    }

				    }
				    else
				    {
					    global.bg_fill_flash = 0.3f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.5f, false);
				    }
                }
                else if (player_manager.player[0].Deselect())
                {
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                    game_state = GameState.GS_MAIN_MENU;
                    menu_selection = 0;
                    sub_state = 0;
                    global.bg_fill_flash = 1.0f;
                    global.audio.PlayCue("ui_back");
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
                }
            }
        }

        /// <summary>
        /// Modifier toggles, reached from the main menu and from the pause menu. Input comes from
        /// the controller of global.pause_player, which the main menu sets to 0. Selecting an
        /// unlocked toggle flips its global flag and rebuilds the screen from step 0, so the ON/OFF
        /// labels are redrawn. menu_selection is kept across the rebuild, so the highlight stays
        /// put.
        /// </summary>
        public void CheatsUpdate()
        {
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "MODIFIERS");
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 90;
				    center.Y -= 59;
                    // The labels read the current flags, which is why a toggle rebuilds the whole
                    // screen.
                    cheat_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_DOUBLE, "QUICK CHARGE", (global.cheat_rapid_charge ? "ON!" : "OFF"));
                    cheat_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_DOUBLE, "RAPID FIRE", (global.cheat_rapid_fire ? "ON!" : "OFF"));
                    cheat_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_DOUBLE, "HYPER SPEED", (global.cheat_super_speed ? "ON!" : "OFF"));
                    cheat_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 75.0f, UIElementType.UI_MENU_DOUBLE, "AWESOME DAMAGE", (global.cheat_damage ? "ON!" : "OFF"));
                    cheat_selections[4] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 100.0f, UIElementType.UI_MENU_DOUBLE, "SUPER STAR POWER", (global.cheat_star_power ? "ON!" : "OFF"));
                    cheat_selections[5] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 125.0f, UIElementType.UI_MENU_DOUBLE, "INVULNERABLE", (global.cheat_invulnerable ? "ON!" : "OFF"));
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[0]].unlock = global.unlock_cheat_1;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[1]].unlock = global.unlock_cheat_2;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[2]].unlock = global.unlock_cheat_3;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[3]].unlock = global.unlock_cheat_4;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[4]].unlock = global.unlock_cheat_5;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[5]].unlock = global.unlock_cheat_6;
                    // Uses menu_selection rather than 0 so a rebuild after a toggle keeps the
                    // highlight.
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
				    // The score-reduction note is recreated together with each description,
				    // because moving the highlight destroys every explanation box.
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "MODIFIER SCORE REDUCTION", "1 mod: 20%, 2 mods: 40%, 3 mods: 60%, 4+ mods: 80% (Invulnerable counts as 2)");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, cheat_strings[menu_selection, 0], cheat_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_cheat_strings[menu_selection, 0], unlock_cheat_strings[menu_selection, 1]);
				    }
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                if (player_manager.player[global.pause_player].MenuUp())
                {
                    menu_selection--;
				    if (menu_selection < 0)
				    {
					    menu_selection = LAST_CHEAT_SELECTION;
				    }
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "MODIFIER SCORE REDUCTION", "1 mod: 20%, 2 mods: 40%, 3 mods: 60%, 4+ mods: 80% (Invulnerable counts as 2)");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, cheat_strings[menu_selection, 0], cheat_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_cheat_strings[menu_selection, 0], unlock_cheat_strings[menu_selection, 1]);
				    }
                }
                else if (player_manager.player[global.pause_player].MenuDown())
                {
                    menu_selection++;
				    if (menu_selection > LAST_CHEAT_SELECTION)
				    {
					    menu_selection = 0;
				    }
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "MODIFIER SCORE REDUCTION", "1 mod: 20%, 2 mods: 40%, 3 mods: 60%, 4+ mods: 80% (Invulnerable counts as 2)");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, cheat_strings[menu_selection, 0], cheat_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_cheat_strings[menu_selection, 0], unlock_cheat_strings[menu_selection, 1]);
				    }
                }
                for (int i = 0; i <= LAST_CHEAT_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[global.pause_player].Select() && menu_selection == i && ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].unlock)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[global.pause_player].Select())
                {
				    if (ui_manager[(int)UILayer.UIL_FRONT].ui_element[cheat_selections[menu_selection]].unlock)
				    {
					    // When paused, only this screen's element types are removed, keeping the
					    // gameplay HUD; cheat_modified records that something changed mid-game.
					    if (!global.paused)
					    {
					        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    }
					    else
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_DOUBLE);
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						    global.cheat_modified = true;
					    }
					    sub_state = 0;
					    global.bg_fill_flash = 1.0f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
					    // game_state stays GS_CHEATS, and with sub_state 0 the next call rebuilds
					    // this screen.
					    game_state = GameState.GS_CHEATS;
					    switch (menu_selection)
					    {
						    case ( 0 ):
							    global.cheat_rapid_charge = !global.cheat_rapid_charge;
							    break;
						    case ( 1 ):
							    global.cheat_rapid_fire = !global.cheat_rapid_fire;
							    break;
						    case ( 2 ):
							    global.cheat_super_speed = !global.cheat_super_speed;
							    break;
						    case ( 3 ):
							    global.cheat_damage = !global.cheat_damage;
							    break;
						    case ( 4 ):
							    global.cheat_star_power = !global.cheat_star_power;
							    break;
						    case ( 5 ):
							    global.cheat_invulnerable = !global.cheat_invulnerable;
							    break;
						    default:
							    break;
					    }
				    }
				    else
				    {
					    global.bg_fill_flash = 0.3f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 0.5f, false);
				    }
                }
                else if (player_manager.player[global.pause_player].Deselect())
                {
				    // From pause, back returns to gameplay with the saved step and pause_state 0
				    // while global.paused stays true, so the pause menu is rebuilt on the next
				    // frame.
				    if (!global.paused)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    game_state = GameState.GS_MAIN_MENU;
					    menu_selection = 0;
					    sub_state = 0;
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_DOUBLE);
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
					    game_state = GameState.GS_GAMEPLAY;
					    sub_state = previous_state;
					    pause_state = 0;
				    }
				    // The modifier count is recalculated on leaving, whether to the menu or to
				    // gameplay.
				    global.CalculateNumCheats();
				    global.bg_fill_flash = 1.0f;
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
                    global.audio.PlayCue("ui_back");
                }
            }
        }
		
		/// <summary>
		/// Options toggles for vibration, sound effects and music, laid out like the modifiers
		/// screen. Select flips the flag and rebuilds; back returns to the main menu or, when
		/// paused, to gameplay at the saved step.
		/// </summary>
		public void OptionsUpdate()
		{
			Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "OPTIONS");
				    // The three entries, 25 px apart, start 21 px above centre inside a 53 px
				    // backdrop.
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 53.0f;
				    center.Y -= 21.0f;
                    option_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_DOUBLE, "Vibration", (global.option_vibration ? "ON" : "Off"));
                    option_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_DOUBLE, "Sound Effects", (global.option_sfx ? "ON" : "Off"));
                    option_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_DOUBLE, "Music", (global.option_music ? "ON" : "Off"));
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[option_selections[menu_selection]].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
                    if (menu_selection < 0)
                    {
                        menu_selection = LAST_OPTION_SELECTION;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
                    if (menu_selection > LAST_OPTION_SELECTION)
                    {
                        menu_selection = 0;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                for (int i = 0; i <= LAST_OPTION_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[option_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[0].Select() && menu_selection == i)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[option_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[option_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[0].Select())
                {
				    if (!global.paused)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_DOUBLE);
				    }
				    sub_state = 0;
				    global.bg_fill_flash = 1.0f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
				    game_state = GameState.GS_OPTIONS;
				    switch (menu_selection)
				    {
					    case ( 0 ):
						    global.option_vibration = !global.option_vibration;
						    break;
					    case ( 1 ):
						    global.option_sfx = !global.option_sfx;
						    break;
					    case ( 2 ):
						    global.option_music = !global.option_music;
						    break;
					    default:
						    break;
				    }
                }
                else if (player_manager.player[0].Deselect())
                {
				    if (!global.paused)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    game_state = GameState.GS_MAIN_MENU;
					    menu_selection = 0;
					    sub_state = 0;
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_DOUBLE);
					    game_state = GameState.GS_GAMEPLAY;
					    sub_state = previous_state;
					    pause_state = 0;
				    }
				    global.bg_fill_flash = 1.0f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
                    global.audio.PlayCue("ui_back");
                }
            }
		}

        /// <summary>
        /// Difficulty choice, used both before a run and from the pause menu. Before a run the
        /// highlight starts at normal; from pause it starts at the current difficulty, set by
        /// PauseMenu. Confirming before a run starts gameplay at step 0. Confirming while paused
        /// applies the new value, counts a change as a modifier change and calls
        /// SpawnNextWave(false) before returning to the saved gameplay step.
        /// </summary>
        public void DifficultyUpdate()
        {
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "DIFFICULTY");
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 102.5f;
				    center.Y -= 71.0f;
                    difficulty_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "RELAXED");
                    difficulty_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "MODERATE");
                    difficulty_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "NORMAL");
                    difficulty_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 75.0f, UIElementType.UI_MENU_GAME, "HARD");
                    difficulty_selections[4] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 100.0f, UIElementType.UI_MENU_GAME, "EXPERT");
                    difficulty_selections[5] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 125.0f, UIElementType.UI_MENU_GAME, "BONUS: LIGHTNING");
                    difficulty_selections[6] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 150.0f, UIElementType.UI_MENU_GAME, "BONUS: ARMORED");
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[5]].unlock = global.unlock_lightning;
				    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[6]].unlock = global.unlock_armored;
				    // A paused entry keeps menu_selection as PauseMenu set it.
				    if (!global.paused)
				    {
					    menu_selection = (int)Difficulty.D_NORMAL;
				    }
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].selected = true;
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "DIFFICULTY SCORING", "Higher difficulties are higher scoring, with Bonus difficulties similar to Hard");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, difficulty_strings[menu_selection, 0], difficulty_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_difficulty_strings[menu_selection, 0], unlock_difficulty_strings[menu_selection, 1]);
				    }
                    sub_state = 1;
                    state_timer = 0.0f;
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            if (sub_state == 2)
            {
                if (player_manager.player[global.pause_player].MenuUp())
                {
                    menu_selection--;
				    if (menu_selection < 0)
				    {
					    menu_selection = LAST_DIFFICULTY_SELECTION;
				    }
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "DIFFICULTY SCORING", "Higher difficulties are higher scoring, with Bonus difficulties similar to Hard");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, difficulty_strings[menu_selection, 0], difficulty_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_difficulty_strings[menu_selection, 0], unlock_difficulty_strings[menu_selection, 1]);
				    }
                }
                else if (player_manager.player[global.pause_player].MenuDown())
                {
                    menu_selection++;
				    if (menu_selection > LAST_DIFFICULTY_SELECTION)
				    {
					    menu_selection = 0;
				    }
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
				    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() - Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "DIFFICULTY SCORING", "Higher difficulties are higher scoring, with Bonus difficulties similar to Hard");
				    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, difficulty_strings[menu_selection, 0], difficulty_strings[menu_selection, 1]);
				    if (!ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].unlock)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_EXPLANATION_BOX, unlock_difficulty_strings[menu_selection, 0], unlock_difficulty_strings[menu_selection, 1]);
				    }
                }
                for (int i = 0; i <= LAST_DIFFICULTY_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[global.pause_player].Select() && menu_selection == i && ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].unlock)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[global.pause_player].Select())
                {
				    if (ui_manager[(int)UILayer.UIL_FRONT].ui_element[difficulty_selections[menu_selection]].unlock)
				    {
					    global.bg_fill_flash = 1.0f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
					    if (!global.paused)
					    {
					        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
						    global.difficulty = menu_selection;
						    game_state = GameState.GS_GAMEPLAY;
						    sub_state = 0;
					    }
					    else
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						    // A mid-run change is flagged like a modifier change, and the modifier
						    // count is recalculated.
						    if (global.difficulty != menu_selection)
						    {
							    global.cheat_modified = true;
							    global.CalculateNumCheats();
						    }
						    global.difficulty = menu_selection;
						    spawn_manager.SpawnNextWave(false);
						    game_state = GameState.GS_GAMEPLAY;
						    sub_state = previous_state;
						    pause_state = 0;
					    }
				    }
				    else
				    {
					    global.bg_fill_flash = 0.3f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 0.5f, false);
				    }
                }
                else if (player_manager.player[global.pause_player].Deselect())
                {
				    global.bg_fill_flash = 1.0f;
                    player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
                    global.audio.PlayCue("ui_back");
				    if (!global.paused)
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    // Back before a run returns to the list the run came from, using
					    // global.challenge (-1 means campaign).
					    if (global.challenge < 0)
					    {
						    game_state = GameState.GS_CAMPAIGN_SELECT;
					    }
					    else
					    {
						    game_state = GameState.GS_CHALLENGE_SELECT;
					    }
					    menu_selection = 0;
					    sub_state = 0;
				    }
				    else
				    {
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
					    game_state = GameState.GS_GAMEPLAY;
					    sub_state = previous_state;
					    pause_state = 0;
				    }
                }
            }
        }

        /// <summary>
        /// Purchase offer. Unpaused, it is the trial QUIT screen: buying first returns to the main
        /// menu, and NO THANKS exits. Paused, it is the trial limit reached mid-game: buying and
        /// leaving trial mode resumes the saved gameplay step, and declining records the score,
        /// calls SaveToDevice, resets and returns to the main menu. Back while paused gives only a
        /// rejection cue.
        /// </summary>
        public void BuyMeUpdate()
        {
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch ( sub_state )
            {
                case(0):
				    int horizontal_backdrop;
				    if (global.paused)
				    {
						horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "Buy ralvelia JoyJoy and Continue Playing?");
				    }
				    else
				    {
						horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "Buy ralvelia JoyJoy?");
				    }
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 52.5f;
				    center.Y -= 21.0f;
                    menu_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "YES!");
                    menu_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "ONLY A DOLLAR? SURE");
				    if (global.paused)
				    {
					    menu_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "NO THANKS! I'M DONE");
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "CONTINUE PLAYING", "Your game will continue where you left off if you buy now");
				    }
				    else
				    {
					    menu_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "NO THANKS!");
				    }
				    menu_selection = 0;
                    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[0].selected = true;
                    sub_state = 1;
                    state_timer = 0.0f;
                    break;
                case(1):
                    if (state_timer > 0.05f)
                    {
                        sub_state = 2;
                    }
                    break;
                default:
                    break;
            }
            MenuUpdate();
            // Checked every frame: once a purchase ends trial mode while this paused screen is up,
            // gameplay resumes at once without any menu choice.
            if (global.paused && !Guide.IsTrialMode)
            {
			    trial_done = false;
			    game_state = GameState.GS_GAMEPLAY;
			    sub_state = previous_state;
			    pause_state = 0;
			    global.pause_player = 0;
			    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
			    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
			    ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
            }
            if (sub_state == 2)
            {
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
                    if (menu_selection < 0)
                    {
                        menu_selection = LAST_BUYME_SELECTION;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
                    if (menu_selection > LAST_BUYME_SELECTION)
                    {
                        menu_selection = 0;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                for (int i = 0; i <= LAST_BUYME_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[0].Select() && menu_selection == i)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[0].Select())
                {
					global.bg_fill_flash = 1.0f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
				    switch (menu_selection)
				    {
						case ( 0 ):
						case ( 1 ):
							if (!global.paused)
							{
								ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
								ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
								ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
								game_state = GameState.GS_MAIN_MENU;
								menu_selection = 0;
								pause_state = 0;
								sub_state = 0;
								MaybeBuyGame();
							}
							else
							{
								MaybeBuyGame();
								// Still a trial after the marketplace call, so the screen is
								// rebuilt from step 0 and stays up.
								if (Guide.IsTrialMode)
							    {
									ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
									ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
									ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
									sub_state = 0;
								}
								else
								{
									trial_done = false;
									game_state = GameState.GS_GAMEPLAY;
									sub_state = previous_state;
									pause_state = 0;
									global.pause_player = 0;
									ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
									ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
									ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
								}
							}
						    break;
						case ( 2 ):
							if (!global.paused)
							{
								Exit();
								player_manager.player[0].PauseVibration();
							}
							else
							{
							    global.paused = false;
							    // The recorded time is wave time plus 2 s, the same adjustment
							    // used wherever a score is added.
							    global.AddNewScore(wave_seconds + 2.0f);
								SaveToDevice();
								ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
								ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
								ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
								ResetGameplay();
								game_state = GameState.GS_MAIN_MENU;
								menu_selection = 0;
								pause_state = 0;
								sub_state = 0;
								global.paused = false;
								global.bg_fill_flash = 1.0f;
							}
						    break;
				    }
                }
                else if (player_manager.player[0].Deselect())
                {
				    if (!global.paused)
				    {
					    global.bg_fill_flash = 1.0f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
					    global.audio.PlayCue("ui_back");
					    ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
					    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
					    game_state = GameState.GS_MAIN_MENU;
					    menu_selection = 0;
					    pause_state = 0;
					    sub_state = 0;
				    }
				    else
				    {
					    global.bg_fill_flash = 0.5f;
                        player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 0.6f, false);
					    global.audio.PlayCue("proj_hit");
				    }
                }
            }
        }

        /// <summary>
        /// Gameplay step machine plus the per-frame simulation. Unpaused, steps run as follows: 0
        /// builds the HUD, 1 resets per-wave flags, 3 creates or heals players and loads weapons, 4
        /// waits 2 s, 5 spawns the wave, 6 plays it, 7 tallies bonuses, 8 handles death, 15
        /// restarts after death and 9 to 14 run the completion sequence. Then all systems update.
        /// Paused, one overlay runs instead.
        /// </summary>
        public void GameplayUpdate()
        {
            Vector2 center = global.GetCenter();
            if (!global.paused)
            {
                // Play time counts only unpaused frames.
                global.stats_seconds_played += GameTools.FRAME_TIME;
                state_timer += GameTools.FRAME_TIME;

                switch (sub_state)
                {
                    case (0):
                        save_weapons = false;
                        center.Y -= 200.0f;
                        ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_GAME_BORDER);
                        ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_WAVE_TITLE);
                        // The score bar and power meter sit at y 58, and the wave display at (69,
                        // 54).
                        center.Y = 58.0f;
                        ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_SCORE_DISPLAY);
                        ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(Vector2.UnitX * 69.0f + Vector2.UnitY * 54.0f, UIElementType.UI_WAVE_DISPLAY);
                        ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_POWER_METER);
                        sub_state = 1;
                        // Run stats start from the current wave, and the finish screens report
                        // them.
                        global.stats_wave_start = global.wave_num;
                        global.stats_seconds_played = 0.0f;
                        global.stats_enemies_destroyed = 0;
                        global.tutorial_used_charge_shot = false;
                        global.tutorial_switched_weapons = false;
                        global.disable_pause_button = false;
                        loaded_weapons = false;
                        StopLoopSounds();
                        // Challenges add a countdown element whose index is kept in
                        // challenge_timer for step 6.
                        if (global.challenge > -1)
                        {
                            center = global.GetCenter() + Vector2.UnitY * 285.0f;
                            challenge_timer = ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_CHALLENGE_TIMER);
                        }
                        break;
                    case (1):
                        // Start of every wave and of every retry. It clears the encouragement
                        // text, replays the wave title and clears the overlay flags, which must be
                        // false again before play.
                        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_ENCOURAGEMENT);
                        ui_manager[(int)UILayer.UIL_MIDDLE].Reset(UIElementType.UI_WAVE_TITLE);
                        challenge_done = false;
                        global.cheat_modified = false;
                        respawn_done = false;
                        global.CalculateNumCheats();
                        sub_state = 2;
                        break;
                    // Step 2 only passes on to step 3, putting one frame between the reset and the
                    // player setup.
                    case (2):
                        sub_state = 3;
                        break;
                    case (3):
                        // Killed() is true both before any player exists and after a death. A new
                        // run, or any challenge, creates players; a later campaign death respawns
                        // the existing ones. If nobody died, players are healed between waves.
                        if (player_manager.Killed())
                        {
                            if (!save_weapons || global.challenge >= 0)
                            {
                                player_manager.CreatePlayers(global.GetCenter());
                                save_weapons = true;
                            }
                            else
                            {
                                player_manager.RespawnPlayers(global.GetCenter());
                            }
                        }
                        else
                        {
                            player_manager.HealAllPlayers();
                        }
                        // Challenges load their fixed loadout every wave. A campaign loads a start
                        // loadout once, on its first wave: start wave 13 or later gets
                        // LoadTurboWeapons, 9 to 12 LoadWave21Weapons, 5 to 8 LoadWave11Weapons,
                        // and 1 to 4 none.
                        if (global.challenge > -1)
                        {
                            player_manager.LoadChallengeWeapons(global.challenge);
                        }
                        else if (!loaded_weapons && global.start_wave == global.wave_num)
                        {
                            if (global.start_wave >= 13)
                            {
                                player_manager.LoadTurboWeapons();
                            }
                            else if (global.start_wave >= 9)
                            {
                                player_manager.LoadWave21Weapons();
                            }
                            else if (global.start_wave >= 5)
                            {
                                player_manager.LoadWave11Weapons();
                            }
                            loaded_weapons = true;
                        }

                        sub_state = 4;
                        state_timer = 0.0f;
                        break;
                    case (4):
                        // Two seconds pass before spawning, and the previous wave's bonus lines
                        // are removed when they end.
                        if (state_timer > 2.0f)
                        {
                            sub_state = 5;
                            ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_ROUND_BONUS);
                        }
                        break;
                    case (5):
                        // The baseline for the efficiency bonus is taken as the wave spawns.
                        wave_seconds = 0.0f;
                        wave_start_score = global.score_total;
                        spawn_manager.SpawnNextWave(true);
                        sub_state = 6;
                        tutorial_state = 0;
					    // A join hint for player two appears at the top right while only one
					    // player is in.
					    if (player_manager.num_players < 2)
					    {
						    Vector2 pos_p2 = Vector2.UnitX * 960.0f + Vector2.UnitY * 71.0f;
						    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(pos_p2, UIElementType.UI_TUTORIAL_BOX, "PLAYER 2", "Press Start to Join");
					    }
					    // Weapon lists are shown only on the run's first wave.
					    if (global.start_wave == global.wave_num)
					    {
						    ui_manager[(int)UILayer.UIL_BACK].ActivateMyWeaponList(0);
						    if (player_manager.num_players > 1)
						    {
							    ui_manager[(int)UILayer.UIL_BACK].ActivateMyWeaponList(1);
						    }
					    }
					    // Every fourth wave gets a warning. Multiples of 8 announce a boss and the
					    // rest a swarm, so wave 8 gives the boss text and wave 12 the swarm text.
					    if (global.wave_num % 4 == 0)
					    {
						    if (global.wave_num % 8 == 0)
						    {
							    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_WARNING, "INCOMING BOSS!", "");
						    }
						    else
						    {
							    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_WARNING, "INCOMING SWARM!", "");
						    }
						    global.audio.PlayCue("wave_start");
					    }
                        break;
                    case (6):
                        wave_seconds += GameTools.FRAME_TIME;
                        // A wave ends when a challenge countdown reports anim_state below 0, or
                        // when the spawner reports finished. This branch is tested before the
                        // death branch, so if both happen in one frame the wave counts as won.
                        if ((global.challenge > -1 && (ui_manager[(int)UILayer.UIL_BACK].ui_element[challenge_timer].anim_state < 0.0f)) || spawn_manager.finished)
                        {
						    sub_state = 7;
						    micro_state = 0;
						    state_timer = 0.0f;
						    global.audio.PlayCue("wave_complete");
						    // score_modifier is indexed by the modifier count, and the value is
						    // fixed here for the whole tally.
						    score_mod = global.score_modifier[global.num_cheats];
						    if (global.challenge < 0)
						    {
								// The campaign shows fun_strings[wave_num - 1] and checks wave
								// unlocks. A challenge draws from the block starting at challenge
								// * 4, removes its countdown and clears the remaining enemies and
								// spawns.
								ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center - Vector2.UnitY * 200.0f, UIElementType.UI_ENCOURAGEMENT, global.fun_strings[global.wave_num - 1]);
							    MaybeUnlockWave();
						    }
						    else
						    {
							    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center - Vector2.UnitY * 200.0f, UIElementType.UI_ENCOURAGEMENT, global.fun_strings[(global.challenge * 4) + global.RandomByteRange(0, 4)]);
                                ui_manager[(int)UILayer.UIL_BACK].Destroy(challenge_timer);
							    enemy_manager.KillAll();
							    spawn_manager.Stop();
						    }						    
						    projectile_manager.DestroyAllEnemy();
						    // The last wave switches to the finished music.
						    if (global.wave_num == global.max_waves)
						    {
								global.audio_boss_dying = false;
								audio.PlayMusic("music_finished");
						    }
                        }
                        else if (player_manager.Killed())
                        {
                            // On death all enemies, spawns and players are removed, star power
                            // ends and a summary title is shown. Step 8 then waits before opening
                            // the respawn or retry overlay.
                            enemy_manager.KillAll();
                            spawn_manager.Stop();
                            player_manager.Destroy();
						    global.star_powered = false;
						    sub_state = 8;
                            if (global.challenge < 0)
                            {
                                state_timer = 0.0f;
						    }
						    else
						    {
							    state_timer = 0.0f;
							    ui_manager[(int)UILayer.UIL_BACK].Destroy(challenge_timer);
						    }
						    int finished_title = ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter(), UIElementType.UI_FINISHED_TITLE, global.FinishedString(), "You Scored " + global.score_total.ToString());
						    ui_manager[(int)UILayer.UIL_BACK].ui_element[finished_title].display_string3 = "You Destroyed " + global.stats_enemies_destroyed.ToString() + " Enemies";
						    ui_manager[(int)UILayer.UIL_BACK].ui_element[finished_title].display_string4 = "You Lived " + global.FloatToStringTime(global.stats_seconds_played);
						    ui_manager[(int)UILayer.UIL_BACK].DestroyType(UIElementType.UI_TUTORIAL_BOX);
                        }
					    // Charge-shot hint: on wave 1 of a non-turbo campaign after 10 s, and on
					    // waves 2 to 5 after 10 s if no charge shot has been used yet.
					    if (global.wave_num == 1 && !global.turbo && global.challenge < 0)
					    {
						    if (wave_seconds > 10.0f && tutorial_state == 0)
						    {
							    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_TUTORIAL_BOX, "CHARGE SHOT", "Hold LT or RT to charge a special attack");
							    tutorial_state = 1;
						    }
					    }
					    else if (global.wave_num > 1 && global.wave_num < 6 && global.challenge < 0)
					    {
						    if (wave_seconds > 10.0f && charge_tutorial == 0 && !global.tutorial_used_charge_shot)
						    {
							    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_TUTORIAL_BOX, "CHARGE SHOT", "Hold LT or RT to charge a special attack");
							    charge_tutorial = 1;
						    }
					    }
                        else if (global.wave_num == 8 && wave_seconds > 3.0f && global.trial_mode)
                        {
                            // Trial limit: 3 s into wave 8 the game pauses with trial_done set.
                            // sub_state is saved in previous_state and set to 0, because the buy
                            // screen run from the paused branch uses sub_state for its own steps.
                            global.paused = true;
                            previous_state = sub_state;
                            sub_state = 0;
                            trial_done = true;
                            global.bg_fill_flash = 1.0f;
                        }
                        break;
                    case (7):
                        if (global.challenge >= 0 || global.challenge < 0)
                        {
                            // The tally adds three bonuses at 0, 0.25 and 0.5 s, one per
                            // micro_state step, each multiplied by score_mod.
                            if (state_timer > 0.0f && micro_state == 0)
                            {
                                // Efficiency bonus: wave score divided by (wave seconds + 52) in
                                // integer division, times 100. For example, 5000 points in 48 s
                                // give 5000 / 100 = 50, so 5000, which becomes 4000 with a
                                // score_mod of 0.8.
                                int wave_score = global.score_total - wave_start_score;
                                int wave_bounty = (wave_score / (int)(wave_seconds + 52.0f)) * ((global.challenge < 0) ? 100 : 100);
							    wave_bounty = (int)(wave_bounty * score_mod);

                                string secondString = "Efficiency: " + wave_score.ToString() + " In " + global.FloatToStringTime(wave_seconds + 2.0f);
                                ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 170.0f, UIElementType.UI_ROUND_BONUS, secondString, wave_bounty.ToString());
                                global.score_total += wave_bounty;
                                micro_state = 1;
                                charge_tutorial = 0;
                            }
                            else if (state_timer > 0.25f && micro_state == 1)
                            {
                                // Hits are counted from missing armour: 3 + armor_upgrade - armor,
                                // summed over both players when two are playing.
                                int damage_taken = 3 + player_manager.player[0].armor_upgrade - player_manager.player[0].armor;
                                if (player_manager.num_players > 1)
                                {
                                    damage_taken += 3 + player_manager.player[1].armor_upgrade - player_manager.player[1].armor;
                                }
                                // No hits gives 10000. Otherwise the bonus is 7500 - 2500 per hit,
                                // floored at 0, so 1 hit gives 5000, 2 hits 2500 and 3 or more 0.
                                // Challenges double it.
                                int damage_check = ((((damage_taken == 0) ? 10000 : Math.Max(0, 7500 - (damage_taken * 2500))) * ((global.challenge < 0) ? 1 : 2)));
							    damage_check = (int)(damage_check * score_mod);

                                string damageString = "Damage Taken: " + damage_taken.ToString() + ((damage_taken == 1) ? " Hit" : " Hits");
                                ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 225.0f, UIElementType.UI_ROUND_BONUS, damageString, damage_check.ToString());
                                global.score_total += damage_check;
                                micro_state = 2;
                            }
                            else if (state_timer > 0.5f && micro_state == 2)
                            {
                                // The difficulty bonus comes from d_score_bonus for the current
                                // difficulty and is doubled in challenges.
                                int diff_check = global.d_score_bonus[global.difficulty] * ((global.challenge < 0) ? 1 : 2);
							    diff_check = (int)(diff_check * score_mod);

                                string diffString = "Difficulty: " + (global.d_name[global.difficulty]);
                                ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center + Vector2.UnitY * 280.0f, UIElementType.UI_ROUND_BONUS, diffString, diff_check.ToString());
                                global.score_total += diff_check;
                                micro_state = 3;
                            }
                        }
                        // After 3 s the run either ends, when this was wave max_waves, or moves to
                        // the next wave through step 1.
                        if (state_timer > 3.0f)
                        {
                            if (global.wave_num == global.max_waves)
                            {
                                sub_state = 9;
                            }
                            else
                            {
                                sub_state = 1;
                                global.wave_num++;

							    global.audio_boss_dying = false;
                                // On reaching wave 3 below normal difficulty, a one-time hint
                                // about changing difficulty appears.
                                if (!difficulty_hint && global.wave_num == 3 && global.difficulty < (int)Difficulty.D_NORMAL)
                                {
                                    difficulty_hint = true;
                                    ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_TUTORIAL_BOX, "DIFFICULTY", "You can change difficulty at any time in the Pause Menu");
                                }
                            }
                        }
                        break;
                    case (8):
                        // Five seconds after a death, a challenge opens the retry overlay and
                        // recreates the countdown for a retry, while a campaign opens the respawn
                        // overlay. Either way the score is recorded and saved, and step 15 waits
                        // until the overlay unpauses the game.
                        if (state_timer > 5.0f)
                        {
                            if (global.challenge > -1)
                            {
								global.audio.PlayCue("ui_select");
                                challenge_done = true;
                                global.paused = true;
    						    center = global.GetCenter() + Vector2.UnitY * 290.0f;
							    challenge_timer = ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_CHALLENGE_TIMER);
                            }
                            else
                            {
                                global.paused = true;
                                respawn_done = true;
                            }
                            global.AddNewScore(wave_seconds + 2.0f);
                            SaveToDevice();
                            sub_state = 15;
                        }
                        break;
                    // After a campaign respawn or a challenge retry, this clears the score, kill
                    // streak and run stats and then replays the same wave from step 1. wave_num is
                    // left as it is.
                    case (15):
					    global.stats_enemies_destroyed = 0;
                        global.score_total = 0;
                        global.kill_streak = 0;
                        sub_state = 1;
                        global.stats_wave_start = global.wave_num;
                        global.stats_seconds_played = 0.0f;
                        // The same difficulty hint, shown once after a campaign death on waves 1
                        // to 3, whatever the difficulty.
                        if (!difficulty_hint && global.wave_num <= 3 && global.challenge < 0)
                        {
                            difficulty_hint = true;
                            ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_TUTORIAL_BOX, "DIFFICULTY", "You can change difficulty at any time in the Pause Menu");
                        }
                        break;
                    // Completion: clears the tally, disables the pause button and shows the
                    // completion title. A challenge also hands out its unlocks, and SpewStars
                    // starts the celebration.
                    case (9):
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_ENCOURAGEMENT);
					    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_ROUND_BONUS);
					    global.disable_pause_button = true;
					    if (global.challenge < 0)
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "CAMPAIGN COMPLETED!", "");
					    }
					    else
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "CHALLENGE " + (global.challenge + 1).ToString() + " COMPLETED!", "");
						    MaybeUnlockChallenge();
					    }
                        sub_state = 10;
					    player_manager.SpewStars();
					    state_timer = 0.0f;
                        break;
                    // Steps 10 to 12 each wait 5 s and then show the next summary line: score,
                    // enemies destroyed and time lived. Campaign time is total play time; a
                    // challenge uses wave time plus 2 s.
                    case (10):
                        if (state_timer > 5.0f)
                        {
						    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "You Scored " + global.score_total.ToString() + "!", "");
						    sub_state = 11;
						    state_timer = 0.0f;
					    }
						break;
				    case (11):
					    if (state_timer > 5.0f)
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "You Destroyed " + global.stats_enemies_destroyed.ToString() + " Enemies!", "");
						    sub_state = 12;
						    state_timer = 0.0f;
					    }
						break;
				    case (12):
					    if (state_timer > 5.0f)
					    {
						    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "You Lived " + global.FloatToStringTime((global.challenge < 0) ? global.stats_seconds_played : (wave_seconds + 2.0f)), "");
						    sub_state = 13;
						    state_timer = 0.0f;
					    }
						break;
				    case (13):
					    if (state_timer > 5.0f)
					    {
						    // A challenge finishes on the retry overlay, recording and saving the
						    // score and recreating the countdown for a retry. A campaign shows the
						    // credits title and moves to step 14.
						    if (global.challenge > -1)
						    {
							    global.AddNewScore(wave_seconds + 2.0f);
							    SaveToDevice();
							    global.audio.PlayCue("ui_select");
							    challenge_done = true;
							    global.paused = true;
							    center = global.GetCenter() + Vector2.UnitY * 290.0f;
							    challenge_timer = ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(center, UIElementType.UI_CHALLENGE_TIMER);
							    global.bg_fill_flash = 1.0f;
							    global.disable_pause_button = false;
						    }
						    else
						    {
								ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter(), UIElementType.UI_GROWING_TITLE, "ralvelia JoyJoy", "Created by Alex Marlow");
								sub_state = 14;
								state_timer = 0.0f;
						    }
					    }
						break;
				    case (14):
					    // Between 6 and 7 s the screen fades to white (flash 0 to 1) and player
					    // controls are reduced by the same amount. At 7 s the score is saved and
					    // everything resets to the main menu.
					    if (state_timer > 6.0f)
					    {
						    global.bg_fill_flash = Math.Min((state_timer - 6.0f), 1.0f);
						    global.player_manager.ReduceControls(global.bg_fill_flash);
					    }
					    if (state_timer > 7.0f)
					    {
							global.AddNewScore(wave_seconds + 2.0f);
							SaveToDevice();
						    ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
						    ResetGameplay();
						    game_state = GameState.GS_MAIN_MENU;
						    menu_selection = 0;
						    pause_state = 0;
						    sub_state = 0;
						    global.paused = false;
						    global.disable_pause_button = false;
						    global.bg_fill_flash = 1.0f;
						    global.audio_done = 0.0f;
					    }
						break;
					default:
						break;
				}
				// Simulation order on each unpaused frame: input, players, enemies, projectiles,
				// items, UI, spawner, particles, background.
				input.Update();
				player_manager.Update();
                enemy_manager.Update();
				projectile_manager.Update();
				item_manager.Update();
			    for (int i = 0; i < (int)UILayer.UIL_NUM; ++i)
			    {
				    ui_manager[i].Update();
			    }
			    spawn_manager.Update();
                particle_manager[(int)ParticleType.PT_SPIN1].Update();
                particle_manager[(int)ParticleType.PT_RING_BG].Update();
                particle_manager[(int)ParticleType.PT_FLASH].Update();
                particle_manager[(int)ParticleType.PT_RING_FG].Update();
                particle_manager[(int)ParticleType.PT_GLOW_FG].Update();
                particle_manager[(int)ParticleType.PT_GLOW_BG].Update();
                particle_manager[(int)ParticleType.PT_SPINNER].Update();
                particle_manager[(int)ParticleType.PT_SPIN1_BG].Update();
			    particle_manager[(int)ParticleType.PT_SPIN1_BG].BackgroundWrap();
			    BackgroundUpdate();
			    // Player two may join only while a wave is in play.
			    if ( sub_state == 6 )
			    {
				    CheckForPlayerTwo();
			    }
			    // pause_state is cleared on every unpaused frame, so the next pause builds its
			    // menu from step 0.
			    pause_state = 0;
			    // Alternates between 0 and 1 on each unpaused frame, for code that acts on every
			    // other frame.
			    global.frame_counter_2 = ((global.frame_counter_2 + 1) % 2);
				// Resumes any loop sounds left paused by a pause.
				PlayLoopSounds();
            }
            else
            {
                // While paused only vibration is paused; no entity updates run.
                player_manager.PauseVibrationOnly();
                if (challenge_done)
                {
                    ChallengeDoneMenu();
                }
                else if (respawn_done)
                {
                    // The respawn overlay also keeps the base UI and the background suns moving.
                    RespawnMenu();
                    ui_manager[(int)UILayer.UIL_BASE].Update();
                    particle_manager[(int)ParticleType.PT_SPIN1_BG].Update();
                    particle_manager[(int)ParticleType.PT_SPIN1_BG].BackgroundWrap();
                }
                else if (trial_done)
                {
                    BuyMeUpdate();
                }
                else
                {
                    PauseMenu();
                }
                // Tells other code whether the current pause is the respawn overlay.
                global.respawn_paused = respawn_done;
				PauseLoopSounds();
            }
			// Projectiles and enemies are sorted on every call, paused or not; DrawProjectiles and
			// DrawEnemies read their sorter arrays.
			global.projectile_manager.SortProjectiles();
			global.enemy_manager.SortEnemies();
        }

		/// <summary>
		/// Resumes each global loop cue that exists and is paused, plus the boss-dying sound; the
		/// counterpart of PauseLoopSounds for leaving a pause.
		/// </summary>
		public void PlayLoopSounds()
		{
			if (global.vortex_loop != null && global.vortex_loop.IsPaused)
			{
				global.vortex_loop.Resume();
			}
			if (global.burst_loop != null && global.burst_loop.IsPaused)
			{
				global.burst_loop.Resume();
			}
			if (global.charge1_loop != null && global.charge1_loop.IsPaused)
			{
				global.charge1_loop.Resume();
			}
			if (global.charge2_loop != null && global.charge2_loop.IsPaused)
			{
				global.charge2_loop.Resume();
			}
			enemy_manager.ResumeBossDying();
		}

		/// <summary>
		/// Pauses each global loop cue that exists and is playing, plus the boss-dying sound. It is
		/// called on every paused gameplay frame, and the IsPlaying checks make the later calls do
		/// nothing.
		/// </summary>
		public void PauseLoopSounds()
		{
			if (global.vortex_loop != null && global.vortex_loop.IsPlaying)
			{
				global.vortex_loop.Pause();
			}
			if (global.burst_loop != null && global.burst_loop.IsPlaying)
			{
				global.burst_loop.Pause();
			}
			if (global.charge1_loop != null && global.charge1_loop.IsPlaying)
			{
				global.charge1_loop.Pause();
			}
			if (global.charge2_loop != null && global.charge2_loop.IsPlaying)
			{
				global.charge2_loop.Pause();
			}
			enemy_manager.PauseBossDying();
		}

		/// <summary>
		/// Stops the four loop cues immediately rather than letting them fade, then the boss-dying
		/// sound and every looping sound the audio manager tracks. Used when a run starts, when the
		/// main menu is built and on a challenge retry.
		/// </summary>
		public void StopLoopSounds()
		{
			if (global.vortex_loop != null && global.vortex_loop.IsPlaying)
			{
				global.vortex_loop.Stop(AudioStopOptions.Immediate);
			}
			if (global.burst_loop != null && global.burst_loop.IsPlaying)
			{
				global.burst_loop.Stop(AudioStopOptions.Immediate);
			}
			if (global.charge1_loop != null && global.charge1_loop.IsPlaying)
			{
				global.charge1_loop.Stop(AudioStopOptions.Immediate);
			}
			if (global.charge2_loop != null && global.charge2_loop.IsPlaying)
			{
				global.charge2_loop.Stop(AudioStopOptions.Immediate);
			}
			enemy_manager.StopBossDying();
			audio.StopAllLoopingSounds();
		}

        /// <summary>
        /// Rewards for finishing challenge index 0 to 5. Each unlocks the next challenge, if there
        /// is one, and the modifier with the same number, so index 0 unlocks challenge 2 and Quick
        /// Charge. Flags already set are left alone, so each message appears only once.
        /// </summary>
        public void MaybeUnlockChallenge()
        {
            switch ( global.challenge )
            {
                case (0):
                    if (!global.unlock_challenge_2)
                    {
                        global.unlock_challenge_2 = true;
                        global.UnlockCheatMessage("Challenge 2 - Shooter Light Unlocked", true);
                    }
                    if (!global.unlock_cheat_1)
                    {
                        global.unlock_cheat_1 = true;
						global.UnlockCheatMessage("Quick Charge Modifier Unlocked", false);
					}
                    break;
                case (1):
                    if (!global.unlock_challenge_3)
                    {
                        global.unlock_challenge_3 = true;
                        global.UnlockCheatMessage("Challenge 3 - Swarm Heavy Unlocked", true);
                    }
                    if (!global.unlock_cheat_2)
                    {
                        global.unlock_cheat_2 = true;
						global.UnlockCheatMessage("Rapid Fire Modifier Unlocked", false);
					}
                    break;
                case (2):
                    if (!global.unlock_challenge_4)
                    {
                        global.unlock_challenge_4 = true;
                        global.UnlockCheatMessage("Challenge 4 - Shooter Heavy Unlocked", true);
                    }
                    if (!global.unlock_cheat_3)
                    {
                        global.unlock_cheat_3 = true;
						global.UnlockCheatMessage("Hyper Speed Modifier Unlocked", false);
					}
                    break;
                case (3):
                    if (!global.unlock_challenge_5)
                    {
                        global.unlock_challenge_5 = true;
                        global.UnlockCheatMessage("Challenge 5 - Variety Hour Unlocked", true);
                    }
                    if (!global.unlock_cheat_4)
                    {
                        global.unlock_cheat_4 = true;
						global.UnlockCheatMessage("Awesome Damage Modifier Unlocked", false);
					}
                    break;
                case (4):
                    if (!global.unlock_challenge_6)
                    {
                        global.unlock_challenge_6 = true;
                        global.UnlockCheatMessage("Challenge 6 - Boss Rush Unlocked", true);
                    }
                    if (!global.unlock_cheat_5)
                    {
                        global.unlock_cheat_5 = true;
						global.UnlockCheatMessage("Super Star Power Modifier Unlocked", false);
					}
                    break;
                case (5):
                    if (!global.unlock_cheat_6)
                    {
                        global.unlock_cheat_6 = true;
						global.UnlockCheatMessage("Invulnerable Modifier Unlocked", false);
					}
                    break;
			    default:
				    break;
            }
        }

        /// <summary>
        /// Rewards for finishing campaign waves 4, 8, 12, 16, 20 and 24. Each opens the next start
        /// wave in the campaign list and one challenge, and wave 24 opens both bonus difficulties;
        /// other waves give nothing. It is called before wave_num is advanced, so the value is the
        /// wave just won.
        /// </summary>
        public void MaybeUnlockWave()
        {
			switch ( global.wave_num )
			{
				case ( 4 ):
					if (!global.unlock_wave_11)
					{
						global.unlock_wave_11 = true;
						global.UnlockCheatMessage("Wave 5 Start Unlocked in Campaign", false);
					}
					if (!global.unlock_challenge_1)
					{
						global.unlock_challenge_1 = true;
						global.UnlockCheatMessage("Challenge 1 - Swarm Light Unlocked", true);
					}
					break;
				case ( 8 ):
					if (!global.unlock_wave_21)
					{
						global.unlock_wave_21 = true;
						global.UnlockCheatMessage("Wave 9 Start Unlocked in Campaign", false);
					}
					if (!global.unlock_challenge_2)
					{
						global.unlock_challenge_2 = true;
						global.UnlockCheatMessage("Challenge 2 - Shooter Light Unlocked", true);
					}
					break;
				case ( 12 ):
					if (!global.unlock_wave_31)
					{
						global.unlock_wave_31 = true;
						global.UnlockCheatMessage("Wave 13 Start Unlocked in Campaign", false);
					}
					if (!global.unlock_challenge_3)
					{
						global.unlock_challenge_3 = true;
						global.UnlockCheatMessage("Challenge 3 - Swarm Heavy Unlocked", true);
					}
					break;
				case ( 16 ):
					if (!global.unlock_wave_41)
					{
						global.unlock_wave_41 = true;
						global.UnlockCheatMessage("Wave 17 Start Unlocked in Campaign", false);
					}
					if (!global.unlock_challenge_4)
					{
						global.unlock_challenge_4 = true;
						global.UnlockCheatMessage("Challenge 4 - Shooter Heavy Unlocked", true);
					}
					break;
				case ( 20 ):
					if (!global.unlock_wave_51)
					{
						global.unlock_wave_51 = true;
						global.UnlockCheatMessage("Wave 21 Start Unlocked in Campaign", false);
					}
					if (!global.unlock_challenge_5)
					{
						global.unlock_challenge_5 = true;
						global.UnlockCheatMessage("Challenge 5 - Variety Hour Unlocked", true);
					}
					break;
				case ( 24 ):
					// Lightning and armored unlock together under the one lightning check.
					if (!global.unlock_lightning)
					{
						global.unlock_lightning = true;
						global.unlock_armored = true;
						global.UnlockCheatMessage("Bonus Difficulties (Lightning and Armored) Unlocked", false);
					}
					if (!global.unlock_challenge_6)
					{
						global.unlock_challenge_6 = true;
						global.UnlockCheatMessage("Challenge 6 - Boss Rush Unlocked", true);
					}
					break;
				default:
					break;
            }
        }

        /// <summary>
        /// Normal pause overlay. With global.pause_hide set, any select resumes and no menu is
        /// shown. Otherwise it builds the pause menu and handles its four entries. Modifiers and
        /// difficulty save the gameplay step in previous_state and borrow sub_state for their
        /// screens. Quit records the score, saves and resets to the main menu, and back resumes.
        /// </summary>
        private void PauseMenu()
        {
            input.Update();
		    if (global.pause_hide)
		    {
                if (player_manager.player[global.pause_player].Select())
                {
                    global.paused = false;
                }
		    }
            else
            {
                Vector2 center = global.GetCenter();
                state_timer += GameTools.FRAME_TIME;
                switch (pause_state)
                {
                    case (0):
                        int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "PAUSED");
				        ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 66.0f;
				        center.Y -= 34.0f;
                        menu_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "RESUME");
                        menu_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "MODIFIERS");
                        menu_selections[2] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 50.0f, UIElementType.UI_MENU_GAME, "DIFFICULTY");
                        menu_selections[3] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 75.0f, UIElementType.UI_MENU_GAME, "QUIT TO MENU");
                        ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[0]].selected = true;
					    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(global.GetCenter() + Vector2.UnitY * 200.0f, UIElementType.UI_EXPLANATION_BOX, "CONTROLS", "  LB/RB - Switch Weapons    LT/RT - Charge SuperShot");
				        menu_selection = 0;
					    pause_state = 1;
					    state_timer = 0.0f;
					    global.bg_fill_flash = 0.5f;
                        break;
                    case (1):
                        if (state_timer > 0.05f)
                        {
                            pause_state = 2;
                        }
                        break;
                    default:
                        break;
                }
                ui_manager[(int)UILayer.UIL_MIDDLE].Update();
                ui_manager[(int)UILayer.UIL_FRONT].Update();
                BackgroundUpdate();
                if (pause_state == 2)
                {
                    if (player_manager.player[global.pause_player].MenuUp())
                    {
					    menu_selection--;
					    if (menu_selection < 0)
					    {
						    menu_selection = LAST_PAUSE_SELECTION;
					    }
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                        global.audio.PlayCue("ui_move");
                    }
                    else if (player_manager.player[global.pause_player].MenuDown())
                    {
					    menu_selection++;
					    if (menu_selection > LAST_PAUSE_SELECTION)
					    {
						    menu_selection = 0;
					    }
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                        global.audio.PlayCue("ui_move");
                    }
                    for ( int i = 0; i <= LAST_PAUSE_SELECTION; ++i )
                    {
                        ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].selected = (menu_selection == i);
                        if (player_manager.player[global.pause_player].Select() && menu_selection == i)
                        {
						    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionPulse(true);
						    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionFlash();
                            global.audio.PlayCue("ui_select");
                        }
                    }
                    if (player_manager.player[global.pause_player].Select())
                    {
                        global.bg_fill_flash = 0.5f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                        // Resume removes only the pause menu's element types, keeping the gameplay
                        // HUD on screen.
                        switch (menu_selection)
                        {
                            case (0):
							    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						        ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
						        global.paused = false;
						        pause_state = 0;
                                break;
                            case (1):
						        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						        ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
						        game_state = GameState.GS_CHEATS;
						        previous_state = sub_state;
						        sub_state = 0;
						        menu_selection = 0;
                                break;
                            case (2):
						        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						        ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						        ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
						        game_state = GameState.GS_DIFFICULTY;
						        previous_state = sub_state;
						        sub_state = 0;
                                // The difficulty screen opens on the current difficulty.
                                menu_selection = global.difficulty;
                                break;
                            case (3):
							    global.paused = false;
							    global.AddNewScore(wave_seconds + 2.0f);
							    SaveToDevice();
							    ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
							    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
							    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
							    ResetGameplay();
							    game_state = GameState.GS_MAIN_MENU;
							    menu_selection = 0;
							    pause_state = 0;
							    sub_state = 0;
							    global.paused = false;
							    global.bg_fill_flash = 1.0f;
							    break;
                            default:
                                break;
                        }
                    }
                    // Back removes the pause menu and resumes; pause_state goes back to 0 so the
                    // next pause rebuilds it.
                    if (player_manager.player[global.pause_player].Deselect())
                    {
                        global.bg_fill_flash = 0.5f;
                        player_manager.player[global.pause_player].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                        global.audio.PlayCue("ui_back");
						ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_EXPLANATION_BOX);
						ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
						ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
						global.paused = false;
						pause_state = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Retry overlay after a challenge ends, by death or by completion. Either choice clears
        /// challenge_done, resets gameplay and the run stats, and removes the players. Yes unpauses
        /// at step 1 and sets music_track to -1 so the track restarts; no, or back, returns to the
        /// main menu.
        /// </summary>
        private void ChallengeDoneMenu()
        {
            input.Update();
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch (pause_state)
            {
                case (0):
                    int horizontal_backdrop = ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_HORIZONTAL_BACKDROP, "PLAY AGAIN?");
				    ui_manager[(int)UILayer.UIL_MIDDLE].ui_element[horizontal_backdrop].height = 43.0f;
				    center.Y -= 9.0f;
                    menu_selections[0] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 0.0f, UIElementType.UI_MENU_GAME, "YES");
                    menu_selections[1] = ui_manager[(int)UILayer.UIL_FRONT].CreateUIElement(center + Vector2.UnitY * 25.0f, UIElementType.UI_MENU_GAME, "NO");
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[0]].selected = true;
                    menu_selection = 0;
                    pause_state = 1;
                    state_timer = 0.0f;
                    global.bg_fill_flash = 0.5f;
                    break;
                case (1):
                    if (state_timer > 0.05f)
                    {
                        pause_state = 2;
                    }
                    break;
                default:
                    break;
            }
            ui_manager[(int)UILayer.UIL_MIDDLE].Update();
            ui_manager[(int)UILayer.UIL_FRONT].Update();
            BackgroundUpdate();
            if (pause_state == 2)
            {
                if (player_manager.player[0].MenuUp())
                {
                    menu_selection--;
                    if (menu_selection < 0)
                    {
                        menu_selection = LAST_CHALLENGE_DONE_SELECTION;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                else if (player_manager.player[0].MenuDown())
                {
                    menu_selection++;
                    if (menu_selection > LAST_CHALLENGE_DONE_SELECTION)
                    {
                        menu_selection = 0;
                    }
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_SELECT, 1.0f, false);
                    global.audio.PlayCue("ui_move");
                }
                for (int i = 0; i <= LAST_CHALLENGE_DONE_SELECTION; ++i)
                {
                    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].selected = (menu_selection == i);
                    if (player_manager.player[0].Select() && menu_selection == i)
                    {
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionPulse(true);
					    ui_manager[(int)UILayer.UIL_FRONT].ui_element[menu_selections[i]].SelectionFlash();
                        global.audio.PlayCue("ui_select");
                    }
                }
                if (player_manager.player[0].Select())
                {
                    global.bg_fill_flash = 0.5f;
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                    challenge_done = false;
					state_timer = 0.0f;
					ResetGameplay();
					global.player_manager.DestroyAll();
					global.stats_enemies_destroyed = 0;
					global.score_total = 0;
					global.kill_streak = 0;
					global.stats_wave_start = global.wave_num;
					global.stats_seconds_played = 0.0f;
                    switch (menu_selection)
                    {
                        case (0):
                            ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_HORIZONTAL_BACKDROP);
                            ui_manager[(int)UILayer.UIL_FRONT].DestroyType(UIElementType.UI_MENU_GAME);
                            global.paused = false;
							global.music_track = -1;
                            pause_state = 0;
					        // Step 1 rather than 0 keeps the HUD and the countdown made before
					        // this overlay opened. With the players removed, step 3 creates new
					        // ones.
					        sub_state = 1;
							StopLoopSounds();
                            break;
                        case (1):
							global.paused = false;
						    ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
						    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
						    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
						    ResetGameplay();
						    game_state = GameState.GS_MAIN_MENU;
						    menu_selection = 0;
						    pause_state = 0;
						    sub_state = 0;
						    global.paused = false;
						    global.bg_fill_flash = 1.0f;
						    break;
                        default:
                            break;
                    }
                }
				if (player_manager.player[0].Deselect())
				{
					global.paused = false;
                    ui_manager[(int)UILayer.UIL_BACK].DestroyAll();
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyAll();
                    ui_manager[(int)UILayer.UIL_FRONT].DestroyAll();
                    ResetGameplay();
                    game_state = GameState.GS_MAIN_MENU;
                    menu_selection = 0;
                    pause_state = 0;
                    sub_state = 0;
                    global.paused = false;
                    global.bg_fill_flash = 1.0f;
                }
            }
        }

        /// <summary>
        /// Respawn overlay after a campaign death. A unpauses, and gameplay carries on at step 15,
        /// which clears the score and replays the wave. Start also clears the score and stats but
        /// leaves the game paused, so the next frame falls through to the later overlays, normally
        /// the pause menu.
        /// </summary>
        private void RespawnMenu()
        {
            input.Update();
            Vector2 center = global.GetCenter();
            state_timer += GameTools.FRAME_TIME;
            switch (pause_state)
            {
                case (0):
                    ui_manager[(int)UILayer.UIL_MIDDLE].CreateUIElement(center, UIElementType.UI_RESPAWN, "Press A to Respawn");
                    global.bg_fill_flash = 0.5f;
                    global.audio.PlayCue("ui_move");
                    pause_state = 1;
                    break;
                case (1):
                    if (state_timer > 0.05f)
                    {
                        pause_state = 2;
                    }
                    break;
                default:
                    break;
            }
            ui_manager[(int)UILayer.UIL_MIDDLE].Update();
            ui_manager[(int)UILayer.UIL_FRONT].Update();
            BackgroundUpdate();
            if (pause_state == 2)
            {
                // Reads controller slot 0's buttons directly rather than through a player.
                if (input.Controllers[0].ButtonA == (int)BState.Pressed)
                {
                    global.paused = false;
                    respawn_done = false;
                    pause_state = 0;
                    global.bg_fill_flash = 1.0f;
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_RESPAWN);
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                    global.audio.PlayCue("ui_select");
                }
                if (input.Controllers[0].ButtonStart == (int)BState.Pressed)
                {
                    respawn_done = false;
                    global.stats_enemies_destroyed = 0;
                    global.score_total = 0;
                    global.kill_streak = 0;
                    global.stats_wave_start = global.wave_num;
                    global.stats_seconds_played = 0.0f;
                    pause_state = 0;
                    global.bg_fill_flash = 0.5f;
                    ui_manager[(int)UILayer.UIL_MIDDLE].DestroyType(UIElementType.UI_RESPAWN);
                    player_manager.player[0].PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                    global.audio.PlayCue("ui_select");
                }
            }
        }

        /// <summary>
        /// Removes all players, enemies, projectiles and items, stops spawning, zeroes the score
        /// and resets the players. The UI is left to the caller.
        /// </summary>
        void ResetGameplay()
        {
            player_manager.DestroyAll();
            spawn_manager.Stop();
            enemy_manager.DestroyAll();
            projectile_manager.DestroyAll();
            item_manager.DestroyAll();
            global.score_total = 0;
            player_manager.ResetPlayers();
        }

        /// <summary>
        /// Lets a second controller join mid-wave: FindPlayerTwo(true) finds it, the count goes to
        /// 2 and player two is spawned.
        /// </summary>
        private void CheckForPlayerTwo()
        {
            if (player_manager.num_players < 2)
            {
                if (input.FindPlayerTwo(true))
                {
                    player_manager.num_players = 2;
                    player_manager.SpawnPlayerTwo();
                }
            }
        }

		/// <summary>
		/// Keeps the palette and background in step with the game. In gameplay or pause, the
		/// campaign uses palette 0 to 2 by third (waves 1 to 8, 9 to 16, 17 to 24), or 3 to 5 on
		/// every fourth wave of that third; challenges use their index. So wave 12 gives 4 and wave
		/// 13 gives 1. It then fades from the old palette, sets the fill and flash colours and
		/// spawns background bars.
		/// </summary>
		private void BackgroundUpdate()
		{
			if ( game_state == GameState.GS_GAMEPLAY || global.paused )
			{
				// previous_color_set only detects a change of set in this frame. The field
				// old_color_set keeps the set being faded from until the slide reaches 0.
				int previous_color_set = color_set;
				// The challenge index doubles as the palette index, 0 to 5.
				if ( global.challenge >= 0 )
				{
					color_set = global.challenge;
				}
				else if ( global.wave_num <= 8 ) // campaign 1
				{
					if ( ( global.wave_num % 4 ) == 0 )
					{
						color_set = 3;
					}
					else
					{
						color_set = 0;
					}
				}
				else if ( global.wave_num <= 16 ) // campaign 2
				{
					if ( ( global.wave_num % 4 ) == 0 )
					{
						color_set = 4;
					}
					else
					{
						color_set = 1;
					}
				}
				else if ( global.wave_num <= 24 ) // campaign 3
				{
					if ( ( global.wave_num % 4 ) == 0 )
					{
						color_set = 5;
					}
					else
					{
						color_set = 2;
					}
				}
				// A change restarts the fade at 1. Otherwise the fade falls by FRAME_TIME * 0.5
				// per call, lasting 2 s of game time, and player colours are refreshed while it
				// runs.
				if ( previous_color_set != color_set )
				{
					color_slide = 1.0f;
				}
				else
				{
					color_slide = Math.Max(0.0f, color_slide - GameTools.FRAME_TIME * 0.5f);
					if ( color_slide > 0.0f )
					{
						player_manager.UpdateColors();
					}
					if ( color_slide == 0.0f )
					{
						// At 0 the fade is over, and the new palette becomes the old one.
						old_color_set = color_set;
					}
				}
			}
			// The current palette is copied into the four working colours first. Past wave 24 in
			// the campaign, color_set keeps its last value.
			switch ( color_set )
			{
				case ( 0 ):
					global.C_blue1 = global.C_1_b1;
					global.C_blue2 = global.C_1_b2;
					global.C_red1 = global.C_1_r1;
					global.C_red2 = global.C_1_r2;
					break;
				case ( 1 ):
					global.C_blue1 = global.C_2_b1;
					global.C_blue2 = global.C_2_b2;
					global.C_red1 = global.C_2_r1;
					global.C_red2 = global.C_2_r2;
					break;
				case ( 2 ):
					global.C_blue1 = global.C_3_b1;
					global.C_blue2 = global.C_3_b2;
					global.C_red1 = global.C_3_r1;
					global.C_red2 = global.C_3_r2;
					break;
				case ( 3 ):
					global.C_blue1 = global.C_4_b1;
					global.C_blue2 = global.C_4_b2;
					global.C_red1 = global.C_4_r1;
					global.C_red2 = global.C_4_r2;
					break;
				case ( 4 ):
					global.C_blue1 = global.C_5_b1;
					global.C_blue2 = global.C_5_b2;
					global.C_red1 = global.C_5_r1;
					global.C_red2 = global.C_5_r2;
					break;
				case ( 5 ):
					global.C_blue1 = global.C_6_b1;
					global.C_blue2 = global.C_6_b2;
					global.C_red1 = global.C_6_r1;
					global.C_red2 = global.C_6_r2;
					break;
			}
			// During a fade each working colour is Lerp(new, old, color_slide): at slide 1 it is
			// the old colour, at 0.5 halfway, at 0 the new one.
			if ( old_color_set != color_set )
			{
				Color co_b1;
				Color co_b2;
				Color co_r1;
				Color co_r2;
				switch ( old_color_set )
				{
					case ( 0 ):
						co_b1 = global.C_1_b1;
						co_b2 = global.C_1_b2;
						co_r1 = global.C_1_r1;
						co_r2 = global.C_1_r2;
						break;
					case ( 1 ):
						co_b1 = global.C_2_b1;
						co_b2 = global.C_2_b2;
						co_r1 = global.C_2_r1;
						co_r2 = global.C_2_r2;
						break;
					case ( 2 ):
						co_b1 = global.C_3_b1;
						co_b2 = global.C_3_b2;
						co_r1 = global.C_3_r1;
						co_r2 = global.C_3_r2;
						break;
					case ( 3 ):
						co_b1 = global.C_4_b1;
						co_b2 = global.C_4_b2;
						co_r1 = global.C_4_r1;
						co_r2 = global.C_4_r2;
						break;
					case ( 4 ):
						co_b1 = global.C_5_b1;
						co_b2 = global.C_5_b2;
						co_r1 = global.C_5_r1;
						co_r2 = global.C_5_r2;
						break;
					case ( 5 ):
					default:
						co_b1 = global.C_6_b1;
						co_b2 = global.C_6_b2;
						co_r1 = global.C_6_r1;
						co_r2 = global.C_6_r2;
						break;
				}
				global.C_blue1 = Color.Lerp(global.C_blue1, co_b1, color_slide);
				global.C_blue2 = Color.Lerp(global.C_blue2, co_b2, color_slide);
				global.C_red1 = Color.Lerp(global.C_red1, co_r1, color_slide);
				global.C_red2 = Color.Lerp(global.C_red2, co_r2, color_slide);
			}
			// The fill colour is the midpoint of the two blues; it is copied to the menu fill
			// before the flash whitens it.
			global.bg_texture_index = (int)TextureList.BG_FILL1;
			global.C_bg_fill = Color.Lerp(global.C_blue1, global.C_blue2, 0.5f);
			global.C_bg_other = global.C_gold1;
			global.C_menu_fill = global.C_bg_fill;
			global.C_menu_other = global.C_bg_other;
			// bg_fill_flash can push the gradient all the way to white but the fill only up to
			// 80%. It decays by 2 per second, so a flash of 1 fades out in 0.5 s.
			global.C_bg_gradient = Color.Lerp(global.C_gold3, global.C_white, Math.Min(global.bg_fill_flash, 1.0f));
			global.C_bg_fill = Color.Lerp(global.C_bg_fill, global.C_white, Math.Min(global.bg_fill_flash, 0.8f));
			global.bg_fill_flash = Math.Max(0.0f, global.bg_fill_flash - GameTools.FRAME_TIME * 2.0f);
			// Background bars keep spawning except while paused, with the respawn overlay as the
			// exception.
			if ( !global.paused || respawn_done )
			{
				bg_bar_timer -= GameTools.FRAME_TIME;
				if ( bg_bar_timer < 0.0f )
				{
					bg_bar_timer = global.RandomRange(0.3f, 0.5f);
					Vector2 bar_pos = global.GetCenter();
					ui_manager[(int)UILayer.UIL_BASE].CreateUIElement(bar_pos, UIElementType.UI_BASE_BOX1);
				}
			}
		}

        protected override void Draw(GameTime gameTime)
        {
            // Menu screens draw as menus unless paused; when paused they sit over the frozen game,
            // so pause submenus show the gameplay behind them.
            switch ( game_state )
            {
                case ( GameState.GS_CONTROL ):
                case ( GameState.GS_MAIN_MENU ):
                case ( GameState.GS_DIFFICULTY ):
                case ( GameState.GS_CHEATS ):
                case ( GameState.GS_OPTIONS ):
				case ( GameState.GS_CAMPAIGN_SELECT ):
				case ( GameState.GS_CHALLENGE_SELECT ):
                case ( GameState.GS_INTRO ):
                case ( GameState.GS_BUYME ):
                    if (!global.paused)
                    {
                        MenuDraw();
                    }
                    else
                    {
                        GameplayDraw();
                    }
                    break;
                case ( GameState.GS_GAMEPLAY ):
                    GameplayDraw();
                    break;
            }

            base.Draw(gameTime);
			watch.Stop();
			global.profile_draw1 = watch.ElapsedMilliseconds;
			// Peak-hold smoothing: a higher reading is taken at once, while a lower one is mixed
			// in at 5%. For example, a held 12 and a reading of 8 give 0.4 + 11.4 = 11.8. Above
			// 9.9 ms the game counts as running slowly.
			global.profile_draw2 = (global.profile_draw1 > global.profile_draw2 ? global.profile_draw1 : (global.profile_draw1 * 0.05f + global.profile_draw2 * 0.95f));
			if ( global.profile_draw2 > 9.9f )
			{
				running_slow = global.running_slowly = true;
			}
			else
			{
				running_slow = global.running_slowly = false;
			}

        }

        /// <summary>
        /// Menu layering. It clears to the fill colour, adds the gradient at twice its size with
        /// additive blending, draws the base UI and then the background suns in their own batch.
        /// Last come the lower particles, the back UI, the upper particles and the top UI.
        /// </summary>
        public void MenuDraw()
        {
            GraphicsDevice.Clear(global.AdjustBrightness(global.C_bg_fill, 1.0f));
            
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            // Scale 2 doubles the gradient texture around the screen centre.
            sprite_batch.Draw(textures[global.bg_texture_index], global.GetCenter(), null, global.C_bg_gradient, 0.0f, texture_centers[global.bg_texture_index], new Vector2(2.0f, 2.0f), SpriteEffects.None, 0.0f);
            sprite_batch.End();
            
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DrawUIBase();
            sprite_batch.End();
            DrawBackground();
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DrawLowerParticles();
            DrawUIBack();
            DrawUpperParticles();
            DrawUITop();

            sprite_batch.End();
        }

        /// <summary>
        /// Gameplay layering, like MenuDraw, with player rings at the bottom of the main batch and
        /// items, enemies, projectiles and players placed between the particle layers. In Deferred
        /// mode later draws land on top.
        /// </summary>
        public void GameplayDraw()
        {
            GraphicsDevice.Clear(global.AdjustBrightness(global.C_bg_fill, 1.0f));

            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            sprite_batch.Draw(textures[global.bg_texture_index], global.GetCenter(), null, global.C_bg_gradient, 0.0f, texture_centers[global.bg_texture_index], new Vector2(2.0f, 2.0f), SpriteEffects.None, 0.0f);
            sprite_batch.End();
            
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DrawUIBase();
            sprite_batch.End();
            DrawBackground();
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DrawPlayerRings();
            DrawLowerParticles();
            DrawUIBack();
            DrawItems();
            DrawEnemies();
            DrawUpperParticles();
            DrawProjectiles();
            DrawPlayers();
            DrawUITop();

            sprite_batch.End();
        }

        /// <summary>
        /// Draws the background particles twice in one batch. First come soft gradient circles at
        /// twice the particle scale, tinted halfway between white and C_blue1 with alpha up to 255;
        /// then white star sprites over them with alpha up to 224. It also sets each live
        /// particle's rot_speed to speed * 0.01 while drawing.
        /// </summary>
        private void DrawBackground()
        {
            Color sun_color = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
            sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_SPIN1_BG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].alive)
                {
                    particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].rot_speed = particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].speed * 0.01f;
                    Color sun2_color = sun_color;
                    // alpha is clamped to 1 before scaling, so 1.5 still gives 255 and 0.5 gives
                    // 127.
                    sun2_color.A = (byte)(255.0f * Math.Min(1.0f, particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].alpha));
                    sprite_batch.Draw(textures[(int)TextureList.UI_GRADIENT_CIRCLE], particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].position, null, sun2_color, 0.0f, texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].scale * 2.0f, SpriteEffects.None, 0.0f);
                }
            }
            sun_color = global.C_white;
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_SPIN1_BG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].alive)
                {
                    Color sun2_color = sun_color;
                    sun2_color.A = (byte)(224.0f * Math.Min(1.0f, particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].alpha));
                    sprite_batch.Draw(textures[(int)TextureList.STAR1], particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].position, null, sun2_color, particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].rotation, texture_centers[(int)TextureList.STAR1], particle_manager[(int)ParticleType.PT_SPIN1_BG].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            sprite_batch.End();

        }

        /// <summary>
        /// Prints the draw profile figures near player one, in black faded by the player's alpha,
        /// at half font size.
        /// </summary>
        private void DebugDraw()
        {
            Vector2 draw_pos = Vector2.Zero;
            Color fill = Color.Black;
            fill.A = (byte)(player_manager.player[0].alpha * 255.0f);

            draw_pos.X = 32.0f;
            draw_pos.Y -= 14.0f;

            draw_pos.Y += 28.0f;
            sprite_batch.DrawString(game_font, ("Draw1: " + ((int)global.profile_draw1).ToString()), player_manager.player[0].position + draw_pos, fill, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
            draw_pos.Y += 28.0f;
            sprite_batch.DrawString(game_font, ("Draw2: " + ((int)global.profile_draw2).ToString()), player_manager.player[0].position + draw_pos, fill, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Two passes of three crossbeam sprites per live player. The first pass uses rotation2 to
        /// rotation4 at scales 0.55 to 0.65, with colours stepping from the weapon colour toward
        /// the player colour. The second pass spins the other way at twice the rate, at smaller
        /// scales, with alpha capped at 128 instead of 255. At full player alpha both come out at
        /// 64.
        /// </summary>
        private void DrawPlayerRings()
        {
            Color fill;
            for (int i = 0; i < player_manager.num_players; ++i)
            {
                if (player_manager.player[i].alive)
                {
                    fill = player_manager.player[i].weapon_color;
                    fill.A = (byte)Math.Min(255, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation2, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.6f, SpriteEffects.None, 0.0f);
                    fill = Color.Lerp(player_manager.player[i].weapon_color, player_manager.player[i].color, 0.25f);
                    fill.A = (byte)Math.Min(255, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation3, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.55f, SpriteEffects.None, 0.0f);
                    fill = Color.Lerp(player_manager.player[i].weapon_color, player_manager.player[i].color, 0.5f);
                    fill.A = (byte)Math.Min(255, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation4, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.65f, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < player_manager.num_players; ++i)
            {
                if (player_manager.player[i].alive)
                {
                    fill = Color.Lerp(player_manager.player[i].weapon_color, player_manager.player[i].color, 0.75f);
                    fill.A = (byte)Math.Min(128, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation2 * -2.0f, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.5f, SpriteEffects.None, 0.0f);
                    fill = player_manager.player[i].color;
                    fill.A = (byte)Math.Min(128, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation3 * -2.0f, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.45f, SpriteEffects.None, 0.0f);
                    fill = Color.Lerp(player_manager.player[i].color, global.C_white, 0.5f);
                    fill.A = (byte)Math.Min(128, (player_manager.player[i].alpha * beam_alpha));
                    sprite_batch.Draw(textures[(int)TextureList.CROSSBEAM], player_manager.player[i].position, null, fill, player_manager.player[i].rotation4 * -2.0f, texture_centers[(int)TextureList.CROSSBEAM], Vector2.One * 0.55f, SpriteEffects.None, 0.0f);
                }
            }
        }

        /// <summary>
        /// Each player texture holds two layers stacked vertically. The top half is drawn in the
        /// weapon colour, and the bottom half over it in the player colour, flashed toward white by
        /// weapon_flash. Both use the same position, rotation and an origin at the centre of one
        /// half. The source height is taken from the width, so each half has to be square.
        /// </summary>
        private void DrawPlayers()
        {
            Color fill;
            Rectangle half_source = Rectangle.Empty;
            Vector2 player_center = Vector2.Zero;
            for (int i = 0; i < player_manager.num_players; ++i)
            {
                if (player_manager.player[i].alive)
                {
                    half_source.X = 0;
                    half_source.Y = 0;
                    half_source.Width = (int)(texture_centers[player_manager.player[i].texture_index].X * 2.0f);
                    half_source.Height = (int)(texture_centers[player_manager.player[i].texture_index].X * 2.0f);
                    player_center = texture_centers[player_manager.player[i].texture_index];
                    player_center.Y /= 2.0f;
                    fill = player_manager.player[i].weapon_color;
                    fill.A = (byte)Math.Min(255, (player_manager.player[i].alpha * 255.0f));
                    sprite_batch.Draw(textures[player_manager.player[i].texture_index], player_manager.player[i].position, half_source, fill, player_manager.player[i].rotation, player_center, player_manager.player[i].scale, SpriteEffects.None, 0.0f);
                    half_source.Y = (int)(texture_centers[player_manager.player[i].texture_index].Y);
                    fill = Color.Lerp(player_manager.player[i].color, global.C_white, player_manager.player[i].weapon_flash);
                    fill.A = (byte)Math.Min(255, (player_manager.player[i].alpha * 255.0f));
                    sprite_batch.Draw(textures[player_manager.player[i].texture_index], player_manager.player[i].position, half_source, fill, player_manager.player[i].rotation, player_center, player_manager.player[i].scale, SpriteEffects.None, 0.0f);

                }
            }
        }
        /// <summary>
        /// Faint rings under each live enemy, with alpha fixed at 16 and 1.5 times the enemy scale.
        /// </summary>
        private void DrawEnemyRings()
        {
            Color fill;
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; ++i)
            {
                if (enemy_manager.enemy[i].alive)
                {
                    fill = enemy_manager.enemy[i].color;
                    fill.A = 16;
                    sprite_batch.Draw(textures[(int)TextureList.UI_GRADIENT_RING], enemy_manager.enemy[i].position, null, fill, enemy_manager.enemy[i].rotation, texture_centers[(int)TextureList.UI_GRADIENT_RING], enemy_manager.enemy[i].scale * 1.5f, SpriteEffects.None, 0.0f);
                }
            }
        }
        /// <summary>
        /// Draws the first num_enemies entries of enemy_manager.sorter in order. They use the same
        /// two-layer texture layout as players: the top in the enemy colour flashed toward white by
        /// flash, the bottom in color2.
        /// </summary>
        private void DrawEnemies()
        {
            Color fill;
            Rectangle half_source = Rectangle.Empty;
            Vector2 enemy_center = Vector2.Zero;
            int index = 0;
            for (int i = 0; i < global.enemy_manager.num_enemies; ++i)
            {
                index = global.enemy_manager.sorter[i];
                half_source.X = 0;
                half_source.Y = 0;
                half_source.Width = (int)(texture_centers[enemy_manager.enemy[index].texture_index].X * 2.0f);
                half_source.Height = (int)(texture_centers[enemy_manager.enemy[index].texture_index].X * 2.0f);
                enemy_center = texture_centers[enemy_manager.enemy[index].texture_index];
                enemy_center.Y /= 2.0f;
                fill = enemy_manager.enemy[index].color;
                fill = Color.Lerp(fill, global.C_white, enemy_manager.enemy[index].flash);
                fill.A = (byte)Math.Min(255, (enemy_manager.enemy[index].alpha * 255.0f));
                sprite_batch.Draw(textures[enemy_manager.enemy[index].texture_index], enemy_manager.enemy[index].position, half_source, fill, enemy_manager.enemy[index].rotation, enemy_center, enemy_manager.enemy[index].scale, SpriteEffects.None, 0.0f);
                half_source.Y = (int)(texture_centers[enemy_manager.enemy[index].texture_index].Y);
                fill = enemy_manager.enemy[index].color2;
                fill.A = (byte)Math.Min(255, (enemy_manager.enemy[index].alpha * 255.0f));
                sprite_batch.Draw(textures[enemy_manager.enemy[index].texture_index], enemy_manager.enemy[index].position, half_source, fill, enemy_manager.enemy[index].rotation, enemy_center, enemy_manager.enemy[index].scale, SpriteEffects.None, 0.0f);
            }
        }

        /// <summary>
        /// Background particle layers in the order glow, ring, flash, each drawn with its stored
        /// colour, rotation and scale around its texture centre.
        /// </summary>
        private void DrawLowerParticles()
        {
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_GLOW_BG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_GLOW_BG].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_GLOW_BG].texture_index], particle_manager[(int)ParticleType.PT_GLOW_BG].particle[i].position, null, particle_manager[(int)ParticleType.PT_GLOW_BG].particle[i].color, particle_manager[(int)ParticleType.PT_GLOW_BG].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_GLOW_BG].texture_index], particle_manager[(int)ParticleType.PT_GLOW_BG].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_RING_BG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_RING_BG].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_RING_BG].texture_index], particle_manager[(int)ParticleType.PT_RING_BG].particle[i].position, null, particle_manager[(int)ParticleType.PT_RING_BG].particle[i].color, particle_manager[(int)ParticleType.PT_RING_BG].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_RING_BG].texture_index], particle_manager[(int)ParticleType.PT_RING_BG].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_FLASH].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_FLASH].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_FLASH].texture_index], particle_manager[(int)ParticleType.PT_FLASH].particle[i].position, null, particle_manager[(int)ParticleType.PT_FLASH].particle[i].color, particle_manager[(int)ParticleType.PT_FLASH].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_FLASH].texture_index], particle_manager[(int)ParticleType.PT_FLASH].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
        }

        /// <summary>
        /// Foreground particle layers: glow, ring, spinner and spin. Spinners use alpha above 1 as
        /// a fade-out: between 1 and 2 the sprite alpha is 255 * (2 - alpha), so 1.5 gives 127.
        /// Past 2 the particle is destroyed here instead of drawn.
        /// </summary>
        private void DrawUpperParticles()
        {
            Color fill;
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_GLOW_FG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_GLOW_FG].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_GLOW_FG].texture_index], particle_manager[(int)ParticleType.PT_GLOW_FG].particle[i].position, null, particle_manager[(int)ParticleType.PT_GLOW_FG].particle[i].color, particle_manager[(int)ParticleType.PT_GLOW_FG].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_GLOW_FG].texture_index], particle_manager[(int)ParticleType.PT_GLOW_FG].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_RING_FG].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_RING_FG].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_RING_FG].texture_index], particle_manager[(int)ParticleType.PT_RING_FG].particle[i].position, null, particle_manager[(int)ParticleType.PT_RING_FG].particle[i].color, particle_manager[(int)ParticleType.PT_RING_FG].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_RING_FG].texture_index], particle_manager[(int)ParticleType.PT_RING_FG].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_SPINNER].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_SPINNER].particle[i].alive)
                {
                    fill = particle_manager[(int)ParticleType.PT_SPINNER].particle[i].color;
                    if (particle_manager[(int)ParticleType.PT_SPINNER].particle[i].alpha > 1.0f)
                    {
                        if (particle_manager[(int)ParticleType.PT_SPINNER].particle[i].alpha > 2.0f)
                        {
                            particle_manager[(int)ParticleType.PT_SPINNER].particle[i].Destroy();
                            continue;
                        }
                        fill.A = (byte)(255 * (2.0f - particle_manager[(int)ParticleType.PT_SPINNER].particle[i].alpha));
                    }
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_SPINNER].texture_index], particle_manager[(int)ParticleType.PT_SPINNER].particle[i].position, null, fill, particle_manager[(int)ParticleType.PT_SPINNER].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_SPINNER].texture_index], particle_manager[(int)ParticleType.PT_SPINNER].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
            for (int i = 0; i < particle_manager[(int)ParticleType.PT_SPIN1].MAX_PARTICLES; ++i)
            {
                if (particle_manager[(int)ParticleType.PT_SPIN1].particle[i].alive)
                {
                    sprite_batch.Draw(textures[particle_manager[(int)ParticleType.PT_SPIN1].texture_index], particle_manager[(int)ParticleType.PT_SPIN1].particle[i].position, null, particle_manager[(int)ParticleType.PT_SPIN1].particle[i].color, particle_manager[(int)ParticleType.PT_SPIN1].particle[i].rotation, texture_centers[particle_manager[(int)ParticleType.PT_SPIN1].texture_index], particle_manager[(int)ParticleType.PT_SPIN1].particle[i].scale, SpriteEffects.None, 0.0f);
                }
            }
        }
        /// <summary>
        /// The base layer always draws; global.draw_ui hides only the back, middle and front
        /// layers.
        /// </summary>
        private void DrawUIBase()
        {
            ui_manager[(int)UILayer.UIL_BASE].Draw();
        }
        private void DrawUIBack()
        {
            if (global.draw_ui)
            {
                ui_manager[(int)UILayer.UIL_BACK].Draw();
            }
        }
        private void DrawUITop()
        {
            if (global.draw_ui)
            {
                ui_manager[(int)UILayer.UIL_MIDDLE].Draw();
                ui_manager[(int)UILayer.UIL_FRONT].Draw();
            }
        }
        /// <summary>
        /// Projectiles in sorter order, each as two overlaid sprites with their own colour,
        /// rotation and scale.
        /// </summary>
        private void DrawProjectiles()
        {
            int index = 0;
            for (int i = 0; i < global.projectile_manager.num_projectiles; ++i)
            {
                index = global.projectile_manager.sorter[i];
                sprite_batch.Draw(textures[projectile_manager.projectile[index].texture_index], projectile_manager.projectile[index].position, null, projectile_manager.projectile[index].color, projectile_manager.projectile[index].rotation, texture_centers[projectile_manager.projectile[index].texture_index], projectile_manager.projectile[index].scale, SpriteEffects.None, 0.0f);
                sprite_batch.Draw(textures[projectile_manager.projectile[index].texture_index], projectile_manager.projectile[index].position, null, projectile_manager.projectile[index].color2, projectile_manager.projectile[index].rotation2, texture_centers[projectile_manager.projectile[index].texture_index], projectile_manager.projectile[index].scale2, SpriteEffects.None, 0.0f);
            }
        }
        /// <summary>
        /// Items draw an optional icon. Then comes either a two-part shape (texture_index3, plus
        /// texture_index2 turned 45 degrees) with a 2 px C_blue2 shadow, or texture_index2 alone
        /// with a 1 px shadow. Labels are centred with a 1 px shadow, the second one 35 px times
        /// scale below, and every part fades with the item's alpha.
        /// </summary>
        private void DrawItems()
        {
            Vector2 str_offset = Vector2.Zero;
            Color fill = global.C_blue1;
            for (int i = 0; i < ItemManager.MAX_ITEMS; ++i)
            {
                if (item_manager.item[i].alive)
                {
                    // A negative texture index means that part is absent.
                    if (item_manager.item[i].texture_index >= 0)
                    {
                        fill = global.C_white;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index], item_manager.item[i].position, null, fill, item_manager.item[i].rotation, texture_centers[item_manager.item[i].texture_index], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                    }
                    if (item_manager.item[i].texture_index3 >= 0)
                    {
                        fill = global.C_blue2;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index3], item_manager.item[i].position + Vector2.One * 2.0f, null, fill, item_manager.item[i].rotation, texture_centers[item_manager.item[i].texture_index3], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index2], item_manager.item[i].position + Vector2.One * 2.0f, null, fill, item_manager.item[i].rotation + MathHelper.PiOver4, texture_centers[item_manager.item[i].texture_index2], item_manager.item[i].scale, SpriteEffects.None, 0.0f);

                        fill = item_manager.item[i].color;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index3], item_manager.item[i].position, null, fill, item_manager.item[i].rotation, texture_centers[item_manager.item[i].texture_index3], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index2], item_manager.item[i].position, null, fill, item_manager.item[i].rotation + MathHelper.PiOver4, texture_centers[item_manager.item[i].texture_index2], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        fill = global.C_blue2;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index2], item_manager.item[i].position + Vector2.One * 1.0f, null, fill, item_manager.item[i].rotation, texture_centers[item_manager.item[i].texture_index2], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                        fill = item_manager.item[i].color;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.Draw(textures[item_manager.item[i].texture_index2], item_manager.item[i].position, null, fill, item_manager.item[i].rotation, texture_centers[item_manager.item[i].texture_index2], item_manager.item[i].scale, SpriteEffects.None, 0.0f);
                    }
                    if (item_manager.item[i].display_string1 != "")
                    {
                        Vector2 half_string = game_font.MeasureString(item_manager.item[i].display_string1) / 2.0f;
                        fill = global.C_blue2;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.DrawString(game_font, item_manager.item[i].display_string1, item_manager.item[i].position + Vector2.One, fill, 0.0f, half_string, item_manager.item[i].scale * 0.8f, SpriteEffects.None, 0.0f);
                        fill = global.C_white;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.DrawString(game_font, item_manager.item[i].display_string1, item_manager.item[i].position, fill, 0.0f, half_string, item_manager.item[i].scale * 0.8f, SpriteEffects.None, 0.0f);
                    }
                    if (item_manager.item[i].display_string2 != "")
                    {
                        str_offset.X = 0.0f;
                        str_offset.Y = 35.0f * item_manager.item[i].scale.Y;
                        Vector2 half_string = game_font.MeasureString(item_manager.item[i].display_string2) / 2.0f;
                        fill = global.C_blue2;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.DrawString(game_font, item_manager.item[i].display_string2, item_manager.item[i].position + str_offset + Vector2.One, fill, 0.0f, half_string, item_manager.item[i].scale * 0.7f, SpriteEffects.None, 0.0f);
                        fill = global.C_white;
                        fill.A = (byte)Math.Min(255, (item_manager.item[i].alpha * 255.0f));
                        sprite_batch.DrawString(game_font, item_manager.item[i].display_string2, item_manager.item[i].position + str_offset, fill, 0.0f, half_string, item_manager.item[i].scale * 0.7f, SpriteEffects.None, 0.0f);
                    }
                }
            }
        }
    }
}
