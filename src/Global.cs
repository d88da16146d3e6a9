using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
    /// <summary>
    /// State shared by every part of the game: the managers and content handed over by
    /// VectoriusGame, the current run, options, unlocks, stats, the per-difficulty tables, the
    /// colour sets and the small helpers the game objects call.
    /// </summary>
    public class Global
    {
        // Managers and content, set once by the VectoriusGame constructor and LoadContent.
        public PlayerManager player_manager;
        public EnemyManager enemy_manager;
        public ProjectileManager projectile_manager;
        public ItemManager item_manager;
        public SpawnManager spawn_manager;
        public UIManager[] ui_manager;
        public ParticleManager[] particle_manager;
        public Texture2D[] textures;
        public Vector2[] texture_centers;
        public AudioManager audio;
        public BloomComponent bloom;
        public SpriteBatch sprite_batch;
        public SpriteFont game_font;
        public SpriteFont large_font;

        // Looping cues; each stays null until first started.
        public Cue vortex_loop;
        public Cue burst_loop;
        public Cue charge1_loop;
        public Cue charge2_loop;

        // Flags and the end fade read by AudioManager.AudioEffectsUpdate.
        public bool audio_boss_dying;
        public bool audio_damaged;
        public bool audio_death;
        public float audio_done;

        /// <summary>
        /// Friendly (b) and enemy (r) colours of the six colour sets; set n is color_set n - 1 in
        /// VectoriusGame.BackgroundUpdate.
        /// </summary>
        public Color C_1_b1 = new Color(40, 150, 255);
        public Color C_1_b2 = new Color(20, 60, 170);
        public Color C_1_r1 = new Color(255, 60, 40);
        public Color C_1_r2 = new Color(170, 20, 30);
        public Color C_2_b1 = new Color(0, 200, 220);
        public Color C_2_b2 = new Color(0, 90, 130);
        public Color C_2_r1 = new Color(255, 130, 0);
        public Color C_2_r2 = new Color(190, 40, 0);
        public Color C_3_b1 = new Color(120, 110, 255);
        public Color C_3_b2 = new Color(50, 30, 150);
        public Color C_3_r1 = new Color(255, 50, 120);
        public Color C_3_r2 = new Color(160, 0, 60);
        public Color C_4_b1 = new Color(60, 200, 255);
        public Color C_4_b2 = new Color(0, 100, 200);
        public Color C_4_r1 = new Color(255, 90, 0);
        public Color C_4_r2 = new Color(200, 0, 0);
        public Color C_5_b1 = new Color(0, 230, 170);
        public Color C_5_b2 = new Color(0, 110, 110);
        public Color C_5_r1 = new Color(255, 70, 70);
        public Color C_5_r2 = new Color(140, 0, 40);
        public Color C_6_b1 = new Color(170, 140, 255);
        public Color C_6_b2 = new Color(80, 40, 170);
        public Color C_6_r1 = new Color(255, 110, 40);
        public Color C_6_r2 = new Color(180, 30, 20);

        public Color C_white = Color.White;
        public Color C_gold1 = new Color(255, 200, 60);
        public Color C_gold3 = new Color(120, 90, 40);

        /// <summary>
        /// The current friendly and enemy colours. BackgroundUpdate sets them every frame; they
        /// start as the first colour set because the intro reads C_blue1 before that runs.
        /// </summary>
        public Color C_blue1;
        public Color C_blue2;
        public Color C_red1;
        public Color C_red2;

        public Color C_bg_fill;
        public Color C_bg_gradient;
        public Color C_bg_other;
        public Color C_menu_fill;
        public Color C_menu_other;
        public float bg_fill_flash;
        public int bg_texture_index;

        // The current run.
        public int difficulty = (int)Difficulty.D_NORMAL;

        /// <summary>
        /// -1 in the campaign, otherwise the challenge index 0 to 5.
        /// </summary>
        public int challenge = -1;
        public int wave_num = 1;
        public int start_wave = 1;
        public int max_waves = 24;
        public bool turbo;
        public bool paused;
        public bool respawn_paused;
        public bool pause_hide;
        public bool disable_pause_button;
        public int pause_player;
        public bool trial_mode;
        public bool draw_ui = true;

        /// <summary>
        /// 0 is the menu track and 1 to 3 the game tracks. It starts at -1 so the menu music is
        /// started on the first menu frame.
        /// </summary>
        public int music_track = -1;

        // Options; only the options screen turns them off.
        public bool option_music = true;
        public bool option_sfx = true;
        public bool option_vibration = true;

        public int frame_counter_2;

        /// <summary>
        /// Set by VectoriusGame.Draw while frames run slow; effects then use fewer particles.
        /// </summary>
        public bool running_slowly;
        public float profile_draw1;
        public float profile_draw2;
        public float profile_game2;

        public bool tutorial_switched_weapons;
        public bool tutorial_used_charge_shot;

        // Score and stats of the run.
        public int score_total;
        public int kill_streak;

        /// <summary>
        /// Star power meter, full at 1. Changed only through AddStarBonus and ResetStarBonus.
        /// </summary>
        public float star_bonus;

        /// <summary>
        /// Set when the meter fills and a star bomb is placed; cleared when the bomb is picked up.
        /// </summary>
        public bool star_powered;

        /// <summary>
        /// Score tables: 0 is the campaign and 1 to 6 the challenges, so a run goes in
        /// challenge + 1.
        /// </summary>
        public Stats[] stats;
        public int stats_enemies_destroyed;
        public float stats_seconds_played;
        public int stats_shots_fired;
        public int stats_wave_start;

        /// <summary>
        /// End-of-wave messages: the campaign shows entry wave_num - 1, a challenge one of the
        /// four starting at challenge * 4.
        /// </summary>
        public string[] fun_strings = {
            "NICE START!", "WELL DONE!", "GREAT WORK!", "AWESOME!",
            "KEEP IT UP!", "EXCELLENT!", "SUPERB!", "FANTASTIC!",
            "NICE MOVES!", "IMPRESSIVE!", "OUTSTANDING!", "BRILLIANT!",
            "UNSTOPPABLE!", "INCREDIBLE!", "AMAZING!", "SPECTACULAR!",
            "MAGNIFICENT!", "PHENOMENAL!", "ASTOUNDING!", "LEGENDARY!",
            "HEROIC!", "SENSATIONAL!", "UNBELIEVABLE!", "TRIUMPHANT!"
        };

        // Modifiers (cheats) and debug switches.
        public bool cheat_rapid_charge;
        public bool cheat_rapid_fire;
        public bool cheat_super_speed;
        public bool cheat_damage;
        public bool cheat_star_power;
        public bool cheat_invulnerable;
        public bool cheat_auto_fire;
        public bool cheat_half_speed;
        public bool cheat_wave_increment;
        public bool cheat_modified;

        /// <summary>
        /// Index into score_modifier, set by CalculateNumCheats.
        /// </summary>
        public int num_cheats;

        /// <summary>
        /// Number of modifiers on, as shown beside the difficulty; set by CalculateNumCheats.
        /// </summary>
        public int pure_cheats;

        /// <summary>
        /// Score factor for 0 to 4 counted modifiers: each takes away 20%.
        /// </summary>
        public float[] score_modifier = { 1.0f, 0.8f, 0.6f, 0.4f, 0.2f };

        // Unlocks, all locked until earned or loaded. The wave unlocks open start waves 5, 9,
        // 13, 17 and 21.
        public bool unlock_wave_11;
        public bool unlock_wave_21;
        public bool unlock_wave_31;
        public bool unlock_wave_41;
        public bool unlock_wave_51;
        public bool unlock_challenge_1;
        public bool unlock_challenge_2;
        public bool unlock_challenge_3;
        public bool unlock_challenge_4;
        public bool unlock_challenge_5;
        public bool unlock_challenge_6;
        public bool unlock_cheat_1;
        public bool unlock_cheat_2;
        public bool unlock_cheat_3;
        public bool unlock_cheat_4;
        public bool unlock_cheat_5;
        public bool unlock_cheat_6;
        public bool unlock_lightning;
        public bool unlock_armored;

        // Per-difficulty tables, indexed by difficulty in Difficulty order: RELAXED, MODERATE,
        // NORMAL, HARD, EXPERT, LIGHTNING, ARMORED. NORMAL is the 1.0 baseline.

        /// <summary>
        /// Enemy top speed and steering strength. Lightning enemies are the fastest.
        /// </summary>
        public float[] d_move_speed = { 0.7f, 0.85f, 1.0f, 1.1f, 1.2f, 1.4f, 1.0f };

        /// <summary>
        /// HP of the light enemies: much weaker in Lightning, extremely tough in Armored.
        /// </summary>
        public float[] d_mild_hp = { 0.6f, 0.8f, 1.0f, 1.25f, 1.5f, 0.4f, 3.0f };

        /// <summary>
        /// HP of the heavy enemies (hulks, creepers, blasters, satellites).
        /// </summary>
        public float[] d_tough_hp = { 0.6f, 0.8f, 1.0f, 1.25f, 1.5f, 0.5f, 2.5f };

        public float[] d_boss_hp = { 0.6f, 0.8f, 1.0f, 1.2f, 1.4f, 0.6f, 2.0f };

        /// <summary>
        /// Enemy shot speed and homing pull.
        /// </summary>
        public float[] d_proj_speed = { 0.75f, 0.9f, 1.0f, 1.15f, 1.3f, 1.5f, 1.0f };

        /// <summary>
        /// Factor on enemy refire delays, so a larger value means slower fire.
        /// </summary>
        public float[] d_refire_rate = { 1.6f, 1.25f, 1.0f, 0.85f, 0.7f, 0.8f, 1.0f };

        /// <summary>
        /// Factor on the player's recovery time after a hit.
        /// </summary>
        public float[] d_inv_period = { 1.5f, 1.25f, 1.0f, 0.85f, 0.7f, 0.85f, 0.85f };

        /// <summary>
        /// Factor on player shot damage while two players are in the game.
        /// </summary>
        public float[] d_coop_dmg = { 1.2f, 1.1f, 1.0f, 0.9f, 0.8f, 0.9f, 0.9f };

        /// <summary>
        /// Enemy mass, so how hard enemies are to push.
        /// </summary>
        public float[] d_enemy_mass = { 0.8f, 0.9f, 1.0f, 1.1f, 1.2f, 0.7f, 2.0f };

        /// <summary>
        /// Speed of the wave clock: higher brings spawns sooner.
        /// </summary>
        public float[] d_spawn_speed = { 0.8f, 0.9f, 1.0f, 1.1f, 1.2f, 1.3f, 0.8f };

        /// <summary>
        /// Spawn entries dropped from each campaign pattern, so easy and Armored waves are
        /// shorter.
        /// </summary>
        public int[] d_wave_shorten = { 2, 1, 0, 0, 0, 0, 2 };

        /// <summary>
        /// Extra enemies per spawn side, by enemy type and difficulty: Lightning adds one to
        /// every light enemy group. Bosses, boulders and heavy enemies never get more.
        /// </summary>
        public int[,] d_spawn_bonus = {
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_FLOATER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_FLOATER2
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_TANK
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_TANK2
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_COWARD
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_COWARD2
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BOULDER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_WANDERER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_RANDOMIZER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_SPIDER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_STREAKER
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_STREAKER2
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_HULK
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_HULK2
            { 0, 0, 0, 0, 0, 1, 0 },    // ET_HORDE
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_CREEPER
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BLASTER
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BLASTER2
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BOSS1
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BOSS2
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_BOSS3
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_B3_SAT
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_B3_HORDE
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_B2_PROJ
            { 0, 0, 0, 0, 0, 0, 0 },    // ET_B1_FLOATER
            { 0, 0, 0, 0, 0, 0, 0 }     // ET_NONE
        };

        /// <summary>
        /// End-of-wave difficulty bonus; the bonus difficulties pay like Hard.
        /// </summary>
        public int[] d_score_bonus = { 1000, 2500, 5000, 7500, 10000, 7500, 7500 };

        /// <summary>
        /// Must match UIElement.difficulty_string.
        /// </summary>
        public string[] d_name = { "RELAXED", "MODERATE", "NORMAL", "HARD", "EXPERT", "LIGHTNING", "ARMORED" };

        private Random random = new Random();

        /// <summary>
        /// One flip-flop per AlternatingBool slot.
        /// </summary>
        private bool[] alternating = new bool[12];

        public Global()
        {
            C_blue1 = C_1_b1;
            C_blue2 = C_1_b2;
            C_red1 = C_1_r1;
            C_red2 = C_1_r2;

            stats = new Stats[7];
            for (int i = 0; i < stats.Length; i++)
            {
                stats[i].Initialize(i > 0);
            }
        }

        /// <summary>
        /// Uniform value between min and max; min may be the larger bound.
        /// </summary>
        public float RandomRange(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Whole number from min up to, but not including, max.
        /// </summary>
        public byte RandomByteRange(byte min, byte max)
        {
            return (byte)random.Next(min, max);
        }

        public bool RandomBool()
        {
            return random.Next(2) == 0;
        }

        public Vector2 RandomUnitVector()
        {
            float a = RandomRange(0.0f, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
        }

        /// <summary>
        /// Flips the slot's value and returns it, so successive calls on one slot alternate.
        /// </summary>
        public bool AlternatingBool(int slot)
        {
            alternating[slot] = !alternating[slot];
            return alternating[slot];
        }

        /// <summary>
        /// Centre of the 1280x720 screen and of the arena.
        /// </summary>
        public Vector2 GetCenter()
        {
            return new Vector2(640.0f, 360.0f);
        }

        /// <summary>
        /// The angle whose AngleToVector points the opposite way to v, so callers pass the vector
        /// from the target to the object that should face it.
        /// </summary>
        public float VectorToAngle(Vector2 v)
        {
            return (float)Math.Atan2(-v.X, v.Y);
        }

        /// <summary>
        /// Unit vector a sprite drawn with rotation a points along: angle 0 is up the screen and
        /// angles turn clockwise.
        /// </summary>
        public Vector2 AngleToVector(float a)
        {
            return new Vector2((float)Math.Sin(a), -(float)Math.Cos(a));
        }

        /// <summary>
        /// How far b is turned from a, wrapped to within half a turn either way.
        /// </summary>
        public float AngleDiff(float a, float b)
        {
            return MathHelper.WrapAngle(b - a);
        }

        /// <summary>
        /// Maps value from the range in_min..in_max onto out_min..out_max, linearly.
        /// </summary>
        public float MapRange(float in_min, float in_max, float value, float out_min, float out_max)
        {
            return out_min + (value - in_min) * (out_max - out_min) / (in_max - in_min);
        }

        /// <summary>
        /// The colour with red, green and blue scaled by factor; alpha is kept.
        /// </summary>
        public Color AdjustBrightness(Color c, float factor)
        {
            return new Color((int)(c.R * factor), (int)(c.G * factor), (int)(c.B * factor), (int)c.A);
        }

        /// <summary>
        /// True when pos is at least margin inside the play area, 64 to 1216 in X and 36 to 684
        /// in Y.
        /// </summary>
        public bool InPlaySpace(Vector2 pos, float margin)
        {
            return pos.X > 64.0f + margin && pos.X < 1216.0f - margin && pos.Y > 36.0f + margin && pos.Y < 684.0f - margin;
        }

        /// <summary>
        /// The nearest living ship among those in the game. With none alive, player 0 is returned
        /// so callers always get a ship.
        /// </summary>
        public Player ClosestPlayer(Vector2 pos)
        {
            Player closest = player_manager.player[0];
            float closest_dist = float.MaxValue;
            for (int i = 0; i < player_manager.num_players; i++)
            {
                if (player_manager.player[i].alive)
                {
                    float d = (player_manager.player[i].position - pos).LengthSquared();
                    if (d < closest_dist)
                    {
                        closest_dist = d;
                        closest = player_manager.player[i];
                    }
                }
            }
            return closest;
        }

        public Vector2 ClosestPlayerPosition(Vector2 pos)
        {
            return ClosestPlayer(pos).position;
        }

        /// <summary>
        /// Distance to the nearest living ship, or float.MaxValue when none is alive.
        /// </summary>
        public float ClosestPlayerDistance(Vector2 pos)
        {
            float closest_dist = float.MaxValue;
            for (int i = 0; i < player_manager.num_players; i++)
            {
                if (player_manager.player[i].alive)
                {
                    closest_dist = Math.Min(closest_dist, (player_manager.player[i].position - pos).Length());
                }
            }
            return closest_dist;
        }

        /// <summary>
        /// Area blast of radius size: every living enemy inside is damaged, pushed away from pos
        /// and stunned, at full strength at the centre falling to nothing at the edge.
        /// </summary>
        public void CreateExplosion(Vector2 pos, float size, float damage, float push, float stun, Color c)
        {
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
            {
                Enemy e = enemy_manager.enemy[i];
                if (e.alive)
                {
                    Vector2 v = e.position - pos;
                    float d = v.Length();
                    if (d < size)
                    {
                        float f = (size - d) / size;
                        // The floor keeps an enemy sitting on pos from dividing by zero.
                        e.ApplyDamage(damage * f, v / Math.Max(0.001f, d), push * f, stun * f, c);
                    }
                }
            }
            // Rings grow faster for a larger radius, and the dots fly about as far as it reaches.
            particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(pos, 3, 0.05f, 0.1f, size * 0.0002f, size * 0.0003f, 5.0f, 6.0f, c, C_white, 2.0f, 2.5f);
            particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(pos, running_slowly ? 10 : 30, size * 0.015f, size * 0.02f, 0.07f, 0.03f, 1.0f, -0.002f, c, C_white);
        }

        /// <summary>
        /// Records the run in its score table. The campaign records the whole run's play time; a
        /// challenge, being one wave, records the seconds passed in.
        /// </summary>
        public void AddNewScore(float seconds)
        {
            stats[challenge + 1].AddNewStats(score_total, stats_wave_start, wave_num, stats_enemies_destroyed, (int)((challenge < 0) ? stats_seconds_played : seconds));
        }

        /// <summary>
        /// Fills the star power meter, 2.5 times as fast with the super star power modifier. When
        /// it fills, star_powered is set and a star bomb is placed.
        /// </summary>
        public void AddStarBonus(float amount)
        {
            star_bonus += cheat_star_power ? amount * 2.5f : amount;
            if (star_bonus >= 1.0f && !star_powered)
            {
                star_powered = true;
                item_manager.SpawnBomb();
            }
        }

        public void ResetStarBonus()
        {
            star_bonus = 0.0f;
        }

        /// <summary>
        /// pure_cheats counts the modifiers that are on. num_cheats counts them the same way with
        /// invulnerable as two, capped at 4, and selects score_modifier.
        /// </summary>
        public void CalculateNumCheats()
        {
            pure_cheats = 0;
            if (cheat_rapid_charge) pure_cheats++;
            if (cheat_rapid_fire) pure_cheats++;
            if (cheat_super_speed) pure_cheats++;
            if (cheat_damage) pure_cheats++;
            if (cheat_star_power) pure_cheats++;
            if (cheat_invulnerable) pure_cheats++;
            num_cheats = Math.Min(4, pure_cheats + (cheat_invulnerable ? 1 : 0));
        }

        /// <summary>
        /// Announces an unlock in a tutorial box. Challenge unlocks take the upper place and
        /// others the lower one, so the two messages one clear can bring do not overlap.
        /// </summary>
        public void UnlockCheatMessage(string message, bool challengeUnlock)
        {
            ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(GetCenter() - Vector2.UnitY * (challengeUnlock ? 100.0f : 40.0f), UIElementType.UI_TUTORIAL_BOX, challengeUnlock ? "NEW CHALLENGE" : "NEW UNLOCK", message);
        }

        /// <summary>
        /// Headline of the title shown when every ship is destroyed.
        /// </summary>
        public string FinishedString()
        {
            return (challenge < 0) ? "GAME OVER" : "CHALLENGE " + (challenge + 1).ToString() + " FAILED";
        }

        /// <summary>
        /// Formats seconds as m:ss, dropping the fraction.
        /// </summary>
        public string FloatToStringTime(float seconds)
        {
            int s = (int)seconds;
            return (s / 60).ToString() + ":" + (s % 60).ToString("00");
        }
    }
}
