/*
 * Holds the shared enumerations for game flow, enemies, textures, projectiles, items, weapons,
 * teams, spawn patterns, UI layers and elements, particles, difficulty, button state and
 * vibration. Only BState gives explicit values, so every other enum numbers its members from zero
 * in declaration order. Inserting or reordering a member therefore shifts every later value. Every
 * enum except GameState and BState ends with a count member equal to the number of members before
 * it.
 */
namespace Vectorius
{
    /// <summary>
    /// GS_CONTROL is value 0, so it is what an unassigned GameState field holds.
    /// </summary>
    public enum GameState
    {
        GS_CONTROL,
        GS_MAIN_MENU,
        GS_DIFFICULTY,
        GS_CHEATS,
        GS_OPTIONS,
        GS_CAMPAIGN_SELECT,
        GS_CHALLENGE_SELECT,
        GS_GAMEPLAY,
        GS_INTRO,
        GS_ENDING,
        GS_BUYME,
    };

    /// <summary>
    /// The count includes ET_NONE: ET_NONE is 25 and ET_NUM_ENEMY_TYPES is 26.
    /// </summary>
    public enum EnemyType
    {
        ET_FLOATER,
        ET_FLOATER2,
        ET_TANK,
        ET_TANK2,
        ET_COWARD,
        ET_COWARD2,
        ET_BOULDER,
        ET_WANDERER,
        ET_RANDOMIZER,
        ET_SPIDER,
        ET_STREAKER,
        ET_STREAKER2,
        ET_HULK,
        ET_HULK2,
        ET_HORDE,
        ET_CREEPER,
        ET_BLASTER,
        ET_BLASTER2,

        /// <summary>
        /// The three bosses are 18 through 20, and the boss-spawned types follow at 21 through 24.
        /// </summary>
        ET_BOSS1,
        ET_BOSS2,
        ET_BOSS3,

        ET_B3_SAT,
        ET_B3_HORDE,
        ET_B2_PROJ,

        ET_B1_FLOATER,

        ET_NONE,

        ET_NUM_ENEMY_TYPES
    };

    /// <summary>
    /// This is the only enum declared internal, so it cannot appear in a public signature.
    /// </summary>
    internal enum TextureList
    {
        //UI stuffs
        UI_CIRCLE_GAP,
        UI_CIRCLE_PRONG,
        UI_CIRCLE_SPIKES,
        UI_ROUNDED_BAR,
        UI_GRADIENT_BAR,
        UI_BOX,
        UI_GRADIENT_BOX1,
        UI_GRADIENT_BOX2,
        UI_GRADIENT_BOX3,
        UI_CIRCLE,
        UI_GRADIENT_CIRCLE,
        UI_LINE_BAR,
        UI_RING,
        UI_GRADIENT_RING,
        UI_CIRCLE_OPEN1,
        UI_CIRCLE_OPEN2,
        //Logo graphics
        RING_BURST1,
        RING_BURST2,
        RING_BURST3,
        RADIAN_LOGO1,
        RADIAN_LOGO2,
        RADIAN_TITLE1,
        RADIAN_TITLE2,
        //Background flowers
        FLOWER_1,
        FLOWER_1_BLUR,
        //BG Barriers
        BG_FILL1,
        BG_FILL2,
        BG_FILL3,
        BG_FILL4,
        //player graphics
        PLAYER1,
        PLAYER2,
        PLAYER3,
        PLAYER4,
        PLAYER5,
        //weapon fire graphics
        WEAPON_FIRE1,
        WEAPON_FIRE2,
        WEAPON_FIRE3,
        WEAPON_FIRE4,
        WEAPON_FIRE5,
        WEAPON_FIRE6,
        WEAPON_FIRE7,
        WEAPON_FIRE8,
        WEAPON_FIRE9,
        WEAPON_FIRE10,
        WEAPON_FIRE11,
        //Enemy graphics
        ENEMY_FLOATER,
        ENEMY_FLOATER2,
        ENEMY_COWARD,
        ENEMY_COWARD2,
        ENEMY_TANK,
        ENEMY_TANK2,
        ENEMY_WANDERER,
        ENEMY_RANDOMIZER,
        ENEMY_SPIDER,
        ENEMY_STREAKER,
        ENEMY_STREAKER2,
        ENEMY_HORDE,
        ENEMY_HULK,
        ENEMY_HULK2,
        ENEMY_CREEPER,
        ENEMY_BLASTER,
        ENEMY_BLASTER2,

        ENEMY_BOULDER,

        ENEMY_BOSS1,
        ENEMY_BOSS2,
        ENEMY_BOSS3,

        ENEMY_B2_PROJ,
        ENEMY_B3_SAT,
        //Particle graphics
        STAR1,
        STAR2,
        STAR3,
        STAR4,
        ARC1,
        ARC2,
        SUNBEAMS,
        SUNBEAMS2,
        SUNBEAMS3,
        CROSSBEAM,
        //Vectorius title
        TITLE1,
        TITLE2,
        TITLE3,

        //PowerupIcons
        ICON_ARMOR,
        ICON_CHARGE,
        ICON_HEAL,
        ICON_SPEED,
        ICON_SWARM,
        ICON_VORTEX,
        //Weapon icons
        ICON_W_VULCAN,
        ICON_W_HUNTER,
        ICON_W_LANCER,
        ICON_W_SPREAD,
        ICON_W_IMPULSE,
        ICON_W_REFLEX,

        ICON_POWER1,
        ICON_POWER2,
        ICON_POWER3,

        //total number of textures
        NUM_TEXTURELIST
    };

    /// <summary>
    /// These members are reached through the type name, so their PT_ prefix does not clash with
    /// ParticleType's. PT_NUM_PROJECTILE_TYPES is 20.
    /// </summary>
    public enum ProjectileType
    {
        PT_PLAYER_VULCAN,
        PT_PLAYER_HUNTER,
        PT_PLAYER_LANCER,
        PT_PLAYER_SPREAD,
        PT_PLAYER_IMPULSE,
        PT_PLAYER_REFLEX,
        /// <summary>
        /// SWARM and BLAST come after the six weapon projectiles, so the first six values still
        /// match WeaponType one for one.
        /// </summary>
        PT_PLAYER_SWARM,
        PT_PLAYER_BLAST,

        PT_ENEMY_COWARD,
        PT_ENEMY_COWARD2,
        PT_ENEMY_TANK,
        PT_ENEMY_TANK2,
        PT_ENEMY_HULK,
        PT_ENEMY_HULK2,
        PT_ENEMY_BLASTER,
        PT_ENEMY_BLASTER2,

        PT_ENEMY_BOSS1,
        PT_ENEMY_BOSS2,
        PT_ENEMY_BOSS3,
        PT_ENEMY_B3_SAT,

        PT_NUM_PROJECTILE_TYPES
    };

    /// <summary>
    /// IT_VULCAN through IT_REFLEX are 0 to 5 in the same order as WeaponType, so a weapon item's
    /// value equals its WeaponType value.
    /// </summary>
    public enum ItemType
    {
        IT_VULCAN,
        IT_HUNTER,
        IT_LANCER,
        IT_SPREAD,
        IT_IMPULSE,
        IT_REFLEX,
        IT_SPEED,
        IT_CHARGE,
        IT_ARMOR,
        IT_HEAL,
        IT_BOMB_VORTEX,
        IT_BOMB_SWARM,

        IT_NUM_ITEM_TYPES
    };

    public enum WeaponType
    {
        WT_VULCAN,
        WT_HUNTER,
        WT_LANCER,
        WT_SPREAD,
        WT_IMPULSE,
        WT_REFLEX,

        WT_NUM_WEAPON_TYPES
    };

    /// <summary>
    /// NUM_TEAM_TYPES is 4 because it counts TT_NONE along with the three real teams.
    /// </summary>
    public enum TeamType
    {
        TT_PLAYER,
        TT_ENEMY,
        TT_NEUTRAL,

        TT_NONE,

        NUM_TEAM_TYPES
    };

    /// <summary>
    /// The first twelve members repeat TOP_BOTTOM, LEFT_RIGHT, CORNER and RANDOM for suffixes 1 to
    /// 3, so their value is 4 × (suffix − 1) plus the position in that group; for example,
    /// SP_CORNER2 is 4 + 2 = 6.
    /// </summary>
    public enum SpawnPatternTypes
    {
        SP_TOP_BOTTOM1,
        SP_LEFT_RIGHT1,
        SP_CORNER1,
        SP_RANDOM1,
        SP_TOP_BOTTOM2,
        SP_LEFT_RIGHT2,
        SP_CORNER2,
        SP_RANDOM2,
        SP_TOP_BOTTOM3,
        SP_LEFT_RIGHT3,
        SP_CORNER3,
        SP_RANDOM3,
        /// <summary>
        /// SP_CENTER and the members after it, starting at 12, fall outside the four-member groups.
        /// </summary>
        SP_CENTER,
        SP_RANDOM_ONCE,
        SP_LR_ONCE,
        SP_RANDOM_SPECIAL,

        SP_NUM_SPAWN_PATTERNS
    };

    public enum UILayer
    {
        /// <summary>
        /// UIL_NUM is 4.
        /// </summary>
        UIL_BASE,
        UIL_BACK,
        UIL_MIDDLE,
        UIL_FRONT,

        UIL_NUM
    };

    public enum UIElementType
    {
        UI_GAME_BORDER,
        UI_HORIZONTAL_BACKDROP,
        UI_EXPLANATION_BOX,
        UI_TUTORIAL_BOX,
        UI_GROWING_TITLE,
        UI_GROWING_WARNING,
        UI_FINISHED_TITLE,
        UI_MAIN_LOGO,
        UI_MAIN_TITLE,
        UI_JOYJOY_TITLE,
        UI_PRESS_START,
        UI_MENU_DOUBLE,
        UI_MENU_GAME,
        UI_PLAYER_INDICATOR,
        UI_SCORE_DISPLAY,
        UI_STATS_DISPLAY,
        UI_WAVE_TITLE,
        UI_WAVE_DISPLAY,
        UI_WEAPON_LIST,
        /// <summary>
        /// This member keeps the UT_ prefix even though its neighbours use UI_.
        /// </summary>
        UT_RALVELIA_LOGO,
        UI_ENCOURAGEMENT,
        UI_RESPAWN,
        UI_BASE_BOX1,
        UI_ENEMY_SCORE,
        UI_POWER_METER,
        UI_BOSS_METER,
        UI_CHALLENGE_TIMER,
        UI_ROUND_BONUS,

        /// <summary>
        /// Equals 28, the number of element types above it.
        /// </summary>
        UI_NUM_UIELEMENT_TYPES
    };

    /// <summary>
    /// One particle pool per member, indexing global.particle_manager; the ParticleManager
    /// constructor gives each its texture. PT_GLOW_BG, PT_RING_BG and PT_FLASH are drawn beneath
    /// items and enemies, PT_SPIN1_BG with the background, the rest above enemies.
    /// </summary>
    public enum ParticleType
    {
        PT_GLOW_FG,
        PT_RING_BG,
        PT_FLASH,
        PT_RING_FG,

        PT_SPIN1,

        PT_GLOW_BG,
        PT_SPINNER,

        PT_SPIN1_BG,

        PT_NUM
    };

    /// <summary>
    /// Listed in menu order, so a value is both the difficulty index and its menu entry.
    /// </summary>
    public enum Difficulty
    {
        D_RELAXED,
        D_MODERATE,
        D_NORMAL,
        D_HARD,
        D_EXPERT,
        D_LIGHTNING,
        D_ARMORED,

        /// <summary>
        /// Keep last so it counts the difficulties.
        /// </summary>
        D_NUM
    };

    /// <summary>
    /// Compared with the held-frame counts in ControllerState, where 1 marks a new press.
    /// </summary>
    public enum BState
    {
        Released = 0,
        Pressed = 1
    };

    public enum VibrationType
    {
        VT_MENU_SELECT,
        VT_MENU_PRESS,
        VT_WEAPON_FIRE,
        VT_ENEMY_EXPLODE,
        VT_BOSS_BUILDUP,
        VT_BOSS_EXPLODE,
        VT_CHARGE_START,
        VT_CHARGE_END,
        VT_BLAST_WEAK,
        VT_BLAST_STRONG,
        VT_PLAYER_DAMAGE,
        VT_PLAYER_DEATH,
        VT_POWERUP_PICKUP,
        VT_PLAYER_HEAL,
        VT_WAVE_END,

        /// <summary>
        /// Equals 15, one for each vibration kind listed above.
        /// </summary>
        VT_NUM_VIBRATION_TYPES
    };
}
