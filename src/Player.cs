/*
 * Runs one controller-driven ship. Each frame, Update either fades a newly spawned ship in, or
 * runs speed tuning, input, burst weapons, border collision and motion in that order; afterwards
 * it sets hit size and sprite from armor and counts down the post-hit grace timer. Holding a
 * trigger builds charge_time, and releasing it calls FireChargeAttack. That either fires a fan at
 * once or loads a burst counter that MaybeFireBurst drains one volley per frame, while MaybeFire
 * handles ordinary aimed shots gated by refire_delay. Rumble uses a 20-slot ring of shakes:
 * PlayShake writes a slot, and UpdateShakes samples each active shake's keyframe curve from the
 * vibration table, keeps the strongest value per motor and retires finished shakes. Respawn
 * creates the weapon-list and indicator UI elements that ApplyDamage destroys when armor reaches
 * zero, and the star burst and vortex loop cues live on global rather than per player.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
    /// <summary>
    /// position, direction, movement, speed, friction, max_speed, size, rotation, alive and global
    /// are not declared here and come from the base type; friction's X, Y and Z are tuned by
    /// Respawn and UpdateSpeed.
    /// </summary>
    public class Player : EntityBase
    {
        // shakes
        public const int MAX_ACTIVE_SHAKES = 20;
        /// <summary>
        /// Index of the slot the next PlayShake writes; it wraps from 19 back to 0 and overwrites
        /// that slot whether or not its shake is still running.
        /// </summary>
        public int next_shake;
        public VibrationType[] shake_type;     // VibrationType indicating which shake pattern to use
        public float[] shake_time;             // Time that shake pattern has been running
        public float[] shake_strength;         // Strength multiplier for the shake pattern
        public bool[] shake_active;            // Is this shake active?
        /// <summary>
        /// One row per VibrationType, indexed by its integer value. Each row holds keyframe triples
        /// (time, left strength, right strength) at columns 0, 3, 6 and 9, and every row has -1 in
        /// column 12; a negative time ends the curve. Times are compared with shake_time, which
        /// grows by FRAME_TIME per frame. Row 0, for example, goes from 0.2/0.2 at time 0 to 0/0 at
        /// time 0.1, and then ends.
        /// </summary>
        public float[,] vibration = new float[,] {
            {   0.0f,       0.2f,   0.2f,    0.1f,   0.0f,  0.0f, -1.0f,   
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.45f,   0.3f,   0.1f,  0.25f,  0.1f,  0.4f,  
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.2f,   0.3f,    0.2f,   0.0f,  0.0f, -1.0f,  
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.4f,   0.7f,   0.05f,  0.3f,  0.3f, 0.35f,  
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.5f,   0.5f,    0.2f,   0.0f,  0.0f, -1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       1.0f,   0.9f,    0.3f,   0.7f,  0.5f,  0.8f,   
                0.3f,       0.0f,   2.5f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.2f,   0.0f,    0.1f,   0.0f,  0.0f, -1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.3f,   0.3f,    0.1f,   0.0f,  0.0f, -1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,      0.15f,  0.3f,    0.2f,   0.0f,  0.0f, -1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.6f,   0.9f,    0.3f,   0.2f,  0.2f,  0.8f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.8f,   0.2f,    0.3f,   0.3f,  0.0f,  0.6f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       1.0f,   1.0f,    0.4f,   0.7f,  0.3f,  1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.0f,  0.45f,    0.4f,   0.0f,  0.0f, -1.0f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.1f,  0.15f,   0.35f,  0.3f,  0.3f,  0.8f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f},
            {   0.0f,       0.4f,  0.15f,   0.25f,  0.3f,  0.0f,  0.7f,
                0.0f,       0.0f,  -1.0f,    0.0f,   0.0f, -1.0f}
        };

        /// <summary>
        /// Indexes input.Controllers. Player 0 gets the blue1 body colour and charge1_loop; any
        /// other number gets the swapped colours and charge2_loop.
        /// </summary>
        public int player_num;      // Which player is this?
        /// <summary>
        /// Fade-in progress: Respawn sets 0 and Update adds 1/120 per frame. While it is below 1,
        /// Update skips input, movement and firing.
        /// </summary>
        public float alpha;         // Opacity
        public Color color;         // Colors of this player
        /// <summary>
        /// weapon_color is the other player's body blue. weapon_color2 and weapon_color3 are the
        /// blends one third and two thirds of the way from blue1 to blue2, and their order is
        /// swapped between the players.
        /// </summary>
        public Color weapon_color;
        public Color weapon_color2;
        public Color weapon_color3;

        public Color old_color;         // Used for tutorial screen swaps
        public Color old_weapon_color;
        public Color old_weapon_color2;
        public Color old_weapon_color3;

        public Vector2 scale;           // Scale of drawn sprite
        public int texture_index;       // Index into player textures
        /// <summary>
        /// Set to 1 by heals and weapon switches, set to the charge level on release, and raised by
        /// burst progress. Update lowers it by 0.025 per frame, so a full flash fades in 40 frames;
        /// the exhaust particle colour moves toward white by this amount.
        /// </summary>
        public float weapon_flash;      // Flash brightness to give weapon a lift

        // adjustable sprite rotations
        public float rotation2;
        /// <summary>
        /// rotation2, rotation3 and rotation4 turn by 0.02, -0.018 and 0.011 radians per frame in
        /// Update.
        /// </summary>
        public float rotation3;
        public float rotation4;

        // Gameplay logic
        public InputHandler input;         // Reference to input manager
        /// <summary>
        /// Hit points, 3 + armor_upgrade when full, so 3 to 5. Update also derives size (12 + 3 per
        /// armor) and the sprite index from it every frame.
        /// </summary>
        public int armor;                  // Number of armor hit points left
        /// <summary>
        /// Grace time. ApplyDamage only removes armor while this is below 0.001. Respawn sets 2.5,
        /// and hits and heals set 3 times the difficulty's d_inv_period entry.
        /// </summary>
        public float damage_recovery;      // Time left until taking damage again
        /// <summary>
        /// Counted in frames. Update lowers it by 1 (by 2 with rapid fire) before ProcessInput
        /// runs, so a volley that sets n allows the next volley n frames later. Every burst volley
        /// resets it to 10, which also holds off charging until the burst ends.
        /// </summary>
        public int refire_delay;           // Time left until you can fire main weapon
        public WeaponType weapon;          // Which weapon is selected now
        /// <summary>
        /// One entry per weapon: -1 means not owned, and 0 to 2 is the upgrade level. SwitchWeapon
        /// and SelectFirstWeapon skip entries below 0, and MaybeFire has cases only for 0, 1 and 2.
        /// </summary>
        public int[] weapon_upgrade;       // Weapon upgrades for each weapon type
        public int weapon_switch;          // Timer for holding a weapon switch
        public int weapon_powerup;         // Timer for using powerup trigger
        public bool alternating;           // Which cannon is firing?
        public float charge_time;          // Duration of charge timer
        /// <summary>
        /// charge_time is capped here, and charge_time / charge_full is the charge ratio used by
        /// ChargeEffects and FireChargeAttack.
        /// </summary>
        public float charge_full;          // Charging time needed for a full charge
        /// <summary>
        /// The three upgrade levels run from 0 to 2; their Upgrade methods refuse to go past 2.
        /// </summary>
        public int charge_upgrade;         // Player upgrade for charge time required
        public int speed_upgrade;          // Player upgrade for movement speed
        public int armor_upgrade;          // Player upgrade for max armor

        // Burst weapon variables
        public int hunter_burst;
        /// <summary>
        /// The burst counters are loaded by FireChargeAttack and drained by MaybeFireBurst. Hunter,
        /// spread and vulcan lose 1 per frame, lancer loses 2, and a counter above 0 means that
        /// burst still fires.
        /// </summary>
        public int vulcan_burst;
        public int reflex_burst;
        public int lancer_burst;
        public int spread_burst;
        /// <summary>
        /// Starting count of the latest spread, lancer or vulcan burst. Lancer and vulcan subtract
        /// their current counter from it to get the number of elapsed steps.
        /// </summary>
        public int lancer_start;
        /// <summary>
        /// Frames left of the star swarm, 600 when SpawnBomb starts it.
        /// </summary>
        public int swarm_burst;

        // UI elements
        public int weapon_display;          // The UI element for our weapon display
        /// <summary>
        /// Handles returned by CreateUIElement on the UIL_BACK layer. Respawn creates both, and
        /// ApplyDamage destroys both when armor reaches 0.
        /// </summary>
        public int indicator;               // The UI element for our indicator

        // Variable for star swarm powerup
        public Vector2 swarm_loc;
        /// <summary>
        /// Frames left of the star vortex, 900 when SpawnBomb starts it.
        /// </summary>
        public int vortex_burst;
        public Vector2 vortex_loc;

        // Physics variables
        public float acceleration;         // How fast do we accelerate
        public float move_dir;

        // Vibration
        public float vibr_left;            // How much to vibrate left motor
        /// <summary>
        /// UpdateShakes writes both values every frame; they stay 0 while global.option_vibration
        /// is off.
        /// </summary>
        public float vibr_right;           // How much to vibrate right motor

        // miscellaneous variables
        public float swirl;                // Angle used for charge particle swirl
        /// <summary>
        /// Set by SpewStars and cleared only by Respawn. While it is set, Update scatters
        /// background stars and pushes background particles every frame.
        /// </summary>
        public bool spew_stars;            // Spew stars from my exhaust
        /// <summary>
        /// UpdateSpeed multiplies max_speed by this; Respawn resets it to 1.
        /// </summary>
        public float speed_reduction;      // Gravity central slows us down

        /// <summary>
        /// Allocates the per-weapon and shake arrays but leaves the ship not alive. input is not
        /// assigned here, so it must be set before Update or any of the menu queries run.
        /// </summary>
        public Player(Global g)
        {
            global = g;
            alive = false;
            weapon_upgrade = new int[(int)WeaponType.WT_NUM_WEAPON_TYPES];
            shake_type = new VibrationType[MAX_ACTIVE_SHAKES];
            shake_strength = new float[MAX_ACTIVE_SHAKES];
            shake_time = new float[MAX_ACTIVE_SHAKES];
            shake_active = new bool[MAX_ACTIVE_SHAKES];
            next_shake = 0;
        }

        /// <summary>
        /// Starts shake vt at strength s in the next ring slot. With replace, every active shake of
        /// the same type first restarts from time 0 at the new strength, and a new slot is claimed
        /// as well. UpdateShakes takes the per-motor maximum rather than the sum, so these copies
        /// do not add up. ChargeEffects passes replace on every charging frame, so the charge
        /// rumble keeps restarting at the current charge ratio.
        /// </summary>
        public void PlayShake(VibrationType vt, float s, bool replace)
        {
            if (replace)
            {
                for (int i = 0; i < MAX_ACTIVE_SHAKES; ++i)
                {
                    // If this shake has the same type, reset the time
                    if (vt == shake_type[i] && shake_active[i])
                    {
                        shake_time[i] = 0.0f;
                        shake_strength[i] = s;
                    }
                }
            }

            shake_type[next_shake] = vt;
            shake_time[next_shake] = 0.0f;
            shake_strength[next_shake] = s;
            shake_active[next_shake] = true;
            // Wraps from 19 to 0, so the 21st shake overwrites the first slot even if it is still
            // active.
            next_shake = (next_shake + 1) % MAX_ACTIVE_SHAKES;
        }

        /// <summary>
        /// Combines all active shakes into vibr_left and vibr_right by taking the per-motor maximum
        /// of curve value times strength. Each sampled shake then advances by one FRAME_TIME. For
        /// example, two shakes giving left values 0.3 and 0.5 produce vibr_left 0.5, not 0.8. With
        /// pause_only, only shakes whose type has integer value 1 or less are sampled or advanced;
        /// the rest keep their time and slot until a normal call.
        /// </summary>
        public void UpdateShakes(bool pause_only)
        {
            // Reset vibration
            float vl = 0.0f, vr = 0.0f;

            // Update all active shakes
            for (int i = 0; i < MAX_ACTIVE_SHAKES; ++i)
            {
                if (shake_active[i])
                {
                    if (!pause_only || (int)shake_type[i] <= 1)
                    {
                        float ivl = GetLeftVibration((int)shake_type[i], shake_time[i]) * shake_strength[i];
                        float ivr = GetRightVibration((int)shake_type[i], shake_time[i]) * shake_strength[i];
                        // Both lookups return -1 at the same key after the curve's last keyframe,
                        // so with a positive strength the left result alone shows the end. Time
                        // advances only while the curve is live.
                        if (ivl >= 0.0f)
                        {
                            vl = Math.Max(vl, ivl);
                            vr = Math.Max(vr, ivr);
                            shake_time[i] += GameTools.FRAME_TIME;
                        }
                        else
                        {
                            shake_active[i] = false;
                        }
                    }
                }
            }

            // The shakes are advanced even when vibration is off, so switching the option on picks
            // up their curves part way through rather than replaying them.
            if (global.option_vibration)
            {
                vibr_left = vl;
                vibr_right = vr;
            }
            else
            {
                vibr_left = 0.0f;
                vibr_right = 0.0f;
            }
        }

        /// <summary>
        /// Samples row v of the vibration table at time t by walking the keyframe triples from
        /// column 0. An exact time match returns that key's left value. A t before the current
        /// key's time is passed to global.MapRange with the previous key (time at index-3, left at
        /// index-2) and this key. Reaching a negative time returns -1. Example, row 0 at t=0.05:
        /// key 0 has time 0, so there is no match; key 3 has time 0.1, so MapRange(0.0, 0.1, 0.05,
        /// 0.2, 0.0) is returned. At t=0.15 the walk reaches -1 and returns -1.
        /// </summary>
        public float GetLeftVibration(int v, float t)
        {
            bool found = false;
            int index = 0;
            // The loop exits only through its returns. t must not be negative, because every row
            // starts at time 0 and a smaller t would read index -3.
            while (!found)
            {
                if (t == vibration[v, index]) return vibration[v, index + 1];

                if (t < vibration[v, index])
                    return global.MapRange(vibration[v, index - 3], vibration[v, index], t, vibration[v, index - 2], vibration[v, index + 1]);

                if (vibration[v, index] < 0.0f) return -1.0f;
                index += 3;
            }

            return 0.0f;
        }

        /// <summary>
        /// Same keyframe walk as GetLeftVibration, but it reads the right-motor column (offset +2)
        /// and passes index-1 and index+2 to MapRange. It ends at the same key, so both motors
        /// finish together.
        /// </summary>
        public float GetRightVibration(int v, float t)
        {
            bool found = false;
            int index = 0;
            while (!found)
            {
                if (t == vibration[v, index]) return vibration[v, index + 2];

                if (t < vibration[v, index])
                    return global.MapRange(vibration[v, index - 3], vibration[v, index], t, vibration[v, index - 1], vibration[v, index + 2]);

                if (vibration[v, index] < 0.0f) return -1.0f;
                index += 3;
            }

            return 0.0f;
        }

        /// <summary>
        /// Respawns at p, then sets the starting loadout: every weapon locked at -1 except Vulcan
        /// at level 0, Vulcan selected, and the charge, speed and armor upgrades set to 0.
        /// </summary>
        public void Create(Vector2 p, int p_num)
        {
            // call respawn initially
            Respawn(p, p_num);

            // ORIGINAL STARTING CONDITIONS
            for (int i = 0; i < (int)WeaponType.WT_NUM_WEAPON_TYPES; ++i)
                weapon_upgrade[i] = -1;
            // SwitchWeapon's search stops only on an owned weapon, so at least one entry must be 0
            // or above; this makes Vulcan that entry.
            weapon_upgrade[(int)WeaponType.WT_VULCAN] = 0;
            weapon = WeaponType.WT_VULCAN;
            charge_upgrade = 0;
            speed_upgrade = 0;
            armor_upgrade = 0;
        }

        /// <summary>
        /// Places the player and resets every per-life value: position, colours, physics tuning,
        /// armor from armor_upgrade, charge_full from charge_upgrade, burst counters and flags. It
        /// then creates a fresh weapon list and indicator. weapon_upgrade and the three upgrade
        /// levels are kept, and alpha 0 starts the fade-in, during which Update ignores input.
        /// </summary>
        public void Respawn(Vector2 p, int p_num)
        {
            player_num = p_num;
            position = p;

            // On waves 0, 8, 16 and so on, the spawn point moves 150 units along +Y, which is
            // downward in XNA screen space.
            if (global.wave_num % 8 == 0)
                position += Vector2.UnitY * 150.0f;

            alpha = 0.0f;
            // Player 0 uses blue1 for the body and blue2 for weapons; the other player gets the
            // swapped pair and swapped blends. UpdatePlayerColor repeats this same assignment.
            if (player_num == 0)
            {
                color = global.C_blue1;
                weapon_color = global.C_blue2;
                weapon_color2 = Color.Lerp(global.C_blue1, global.C_blue2, 0.33f);
                weapon_color3 = Color.Lerp(global.C_blue1, global.C_blue2, 0.66f);
            }
            else
            {
                color = global.C_blue2;
                weapon_color = global.C_blue1;
                weapon_color2 = Color.Lerp(global.C_blue1, global.C_blue2, 0.66f);
                weapon_color3 = Color.Lerp(global.C_blue1, global.C_blue2, 0.33f);
            }
            // Matches PLAYER1 + armor - 1 with the base armor of 3. Update recomputes it every frame.
            texture_index = (int)TextureList.PLAYER3;

            // The sprite is drawn at 40% of its size on both axes.
            scale.X = 0.4f; scale.Y = 0.4f;

            // other member variables
            direction = Vector2.Zero;
            movement = Vector2.Zero;
            speed = 0.0f;
            friction.X = 0.15f; // how quick we slow down
            friction.Y = 0.05f; // how quick we increase direction
            friction.Z = 0.002f; // how quick we turn
            // These values match the speed_upgrade 0 row of UpdateSpeed. The first UpdateSpeed
            // after the fade-in replaces them with the row for the kept speed_upgrade, and only
            // friction.Z stays as set here.
            max_speed = 11.0f;
            acceleration = 0.7f;
            // Update replaces this with 12 + 3 per armor from its first frame, for example 21 for
            // 3 armor.
            size = 18.0f;

            // gameplay variables
            rotation = 0.0f;
            rotation2 = rotation3 = rotation4 = 0.0f;
            move_dir = 0.0f;
            refire_delay = 0;
            // Full armor for this life, 3, 4 or 5.
            armor = 3 + armor_upgrade;
            // Spawn grace. Update counts it down on fade-in frames as well, so it overlaps the
            // 120-frame fade.
            damage_recovery = 2.5f;
            alternating = false;
            charge_time = 0.0f;
            // The kept charge upgrade keeps its charge time: 2.9 s at base, 2.1 s, 1.6 s.
            charge_full = (charge_upgrade == 2) ? 1.6f : (charge_upgrade == 1) ? 2.1f : 2.9f;
            weapon_flash = 0.0f;
            hunter_burst = 0;
            vulcan_burst = 0;
            reflex_burst = 0;
            lancer_burst = 0;
            spread_burst = 0;
            lancer_start = 0;
            swarm_burst = 0;
            // With swarm_burst and vortex_burst zeroed, MaybeFireBurst no longer stops their
            // global loops, so the end of the fade-in in Update stops those loops itself.
            vortex_burst = 0;
            swirl = 0.0f;
            speed_reduction = 1.0f;

            // flags
            spew_stars = false;
            alive = true;

            // create UI element for our ui manager
            Vector2 uipos = Vector2.Zero;
            // Both UI elements are created at the same screen point, and player_index ties each
            // one to this player.
            uipos.X = 1196.0f;
            uipos.Y = 40.0f;
            // A new pair is created on every respawn; ApplyDamage destroys the pair on a fatal
            // hit.
            weapon_display = global.ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(uipos, UIElementType.UI_WEAPON_LIST);
            global.ui_manager[(int)UILayer.UIL_BACK].ui_element[weapon_display].player_index = player_num;

            indicator = global.ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(uipos, UIElementType.UI_PLAYER_INDICATOR);
            global.ui_manager[(int)UILayer.UIL_BACK].ui_element[indicator].player_index = player_num;
        }

        /// <summary>
        /// Marks the ship dead and plays the death effects: a glow burst, rings, a push on
        /// background spinners, the death rumble and cue, and the audio_death flag. It stops only
        /// this player's charge loop. The UI elements are left for ApplyDamage, which destroys them
        /// right after calling this.
        /// </summary>
        public void Destroy()
        {
            // respawn
            alive = false;

            // special particle effects
            global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, 150, 8.0f, 12.0f, 0.07f, 0.07f, 0.1f, -0.002f, color, weapon_color);
            global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 10, 0.1f, 0.15f, 0.05f, 0.1f, 5.0f, 6.5f, color, weapon_color, 2.0f, 3.5f);
            global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, Vector2.Zero, 800.0f, 5.0f);

            // shake
            PlayShake(VibrationType.VT_PLAYER_DEATH, 1.0f, false);

            // sound effects
            global.audio.PlayCue("player_death");
            global.audio_death = true;
            if (player_num == 0)
            {
                // ProcessInput first assigns the charge loop when this player starts charging, so
                // the loop reference may still be null here.
                if (global.charge1_loop != null && global.charge1_loop.IsPlaying)
                    global.charge1_loop.Stop(AudioStopOptions.Immediate);
            }
            else
            {
                if (global.charge2_loop != null && global.charge2_loop.IsPlaying)
                    global.charge2_loop.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Per-frame step. While alpha is below 1, the ship only fades in with spinner particles
        /// and a heal rumble. After that it runs the refire countdown, UpdateSpeed, ProcessInput,
        /// MaybeFireBurst, CollideWithBorders and UpdateMotionComplex in order. Speed tuning
        /// therefore comes before the acceleration ProcessInput applies, and a burst loaded by a
        /// charge release fires its first volley on the same frame. The tail (size, sprite, grace
        /// timer, flash decay and rotations) runs in both phases.
        /// </summary>
        public void Update()
        {
            // if you're not connected, pause the game
            if (!input.Controllers[player_num].Connected)
            {
                // A disconnected controller pauses the game, but the rest of this frame's update
                // still runs.
                global.paused = true;
                global.pause_player = player_num;
            }

            // do tween-in if we're a new player
            if (alpha < 1.0f)
            {
                // 1/120 per frame, so a full fade takes 120 frames, during which the ship neither
                // moves nor fires.
                alpha = Math.Min(1.0f, alpha + 1.0f / 120.0f);
                // Each fade frame spawns one spinner. global.AlternatingBool, with a per-player
                // argument, picks between two variants that differ in colour and in the sign of
                // one argument (0.02 versus -0.02).
                if (global.AlternatingBool(6 + player_num))
                    global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles(position, 1, direction, 0.0f, -2.0f, 0.0f, global.RandomRange(0.0f, (float)Math.PI * 2.0f), 0.02f, Vector2.One * 1.5f, Vector2.One * -0.03f, (global.RandomBool()) ? weapon_color2 : weapon_color3, 0.1f);
                else
                    global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles(position, 1, direction, 0.0f, -2.0f, 0.0f, global.RandomRange(0.0f, (float)Math.PI * 2.0f), -0.02f, Vector2.One * 1.5f, Vector2.One * -0.03f, weapon_color, 0.1f);

                // alpha passes 0.995 only at the very end of the fade. This finale plays a ring
                // burst (5 instead of 10 when running slowly) and a background push, and stops any
                // star vortex or star burst loop still playing.
                if (alpha > 0.995f)
                {
                    global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, (global.running_slowly) ? 5 : 10, 0.07f, 0.1f, 0.05f, 0.08f, 5.0f, 6.5f, color, weapon_color, 2.5f, 3.0f);
                    global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, Vector2.Zero, 400.0f, 4.0f);
                    if (global.vortex_loop != null && global.vortex_loop.IsPlaying)
                        global.vortex_loop.Stop(AudioStopOptions.Immediate);
                    if (global.burst_loop != null && global.burst_loop.IsPlaying)
                        global.burst_loop.Stop(AudioStopOptions.Immediate);
                }
                // The heal rumble's strength follows alpha. With replace false, every fade frame
                // claims a new ring slot.
                PlayShake(VibrationType.VT_PLAYER_HEAL, alpha, false);
            }
            else
            {
                // all other logic and processing
                if (refire_delay > 0)
                {
                    // The value can go below 0 here, for example from 1 to -1 with rapid fire; the
                    // firing and charging checks use <= 0, so firing is still allowed.
                    --refire_delay;
                    if (global.cheat_rapid_fire) --refire_delay;
                }

                UpdateSpeed();
                ProcessInput();
                MaybeFireBurst();
                CollideWithBorders();
                UpdateMotionComplex();

                // spew particle
                float this_scale = 0.1f + Math.Min(speed * 0.02f, 0.2f);
                // The exhaust colour moves toward white by weapon_flash. Its scale is 0.1 plus
                // 0.02 per unit of speed, capped at 0.3: speed 5 gives 0.2, and any speed from 10
                // up gives 0.3.
                Color particle_color = Color.Lerp(weapon_color, global.C_white, weapon_flash);
                global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, 1, direction, speed * 0.25f, 0.5f, 0.01f, 0.0f, 0.0f, Vector2.One * 0.35f, Vector2.One * -0.004f, particle_color, this_scale);

                if (spew_stars)
                {
                    // About half the frames add a background star within 10 units; the push on
                    // every frame uses a small negative strength.
                    if (global.RandomBool())
                        global.particle_manager[(int)ParticleType.PT_SPIN1_BG].CreateBGParticles(position + global.RandomUnitVector() * 10.0f, 1, 2.5f, 5.5f, 0.17f, 0.07f, 0.0f, 0.1f, 1.9f, 2.0f);
                    global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, Vector2.Zero, 500.0f, -0.5f);
                }
            }

            // finally update physical size based on health and scale the sprite

            size = 12.0f + armor * 3.0f;
            // Sprite index follows armor: armor 3 gives PLAYER3, armor 1 gives PLAYER1.
            texture_index = (int)TextureList.PLAYER1 + armor - 1;

            // recovery logic/particles
            if (damage_recovery > 0.0f)
            {
                // The grace timer counts down in both phases; once it reaches or passes 0, the
                // else branch sets it to exactly 0. Ring particles appear on alternate frames
                // chosen by global.AlternatingBool.
                damage_recovery -= GameTools.FRAME_TIME;
                if (global.AlternatingBool(8 + player_num))
                    global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 1, direction, speed * 0.75f, 3.0f, 0.0f, 0.0f, 0.0f, Vector2.One * 0.2f, Vector2.One * global.RandomRange(0.01f, 0.015f), Color.Lerp((global.RandomBool()) ? weapon_color2 : weapon_color3, color, global.RandomRange(0.0f, 1.0f)), 1.5f);
            }
            else
                damage_recovery = 0.0f;

            // reduce charge flash and sprite rotations
            weapon_flash = Math.Max(weapon_flash - 0.025f, 0.0f);
            // The modulo keeps the angles bounded. rotation3 counts down, and C# % keeps the sign
            // of the dividend, so it stays between -2π and 0 while the others stay between 0 and
            // 2π.
            rotation2 = (rotation2 + 0.02f) % (2.0f * (float)Math.PI);
            rotation3 = (rotation3 - 0.018f) % (2.0f * (float)Math.PI);
            rotation4 = (rotation4 + 0.011f) % (2.0f * (float)Math.PI);
        }

        /// <summary>
        /// Called per hit. Outside the grace window, and without the invulnerability cheat, it
        /// spends one armor and restarts the grace timer. At 0 armor it destroys the ship and its
        /// two UI elements; otherwise it flashes the background, plays the damage cue and sets off
        /// an explosion at the ship. Inside the grace window it only shows a small glow burst with
        /// a 0.2-strength rumble. Example: 3 armor drops to 2, then 1, and the third counted hit
        /// reaches 0 and calls Destroy.
        /// </summary>
        public void ApplyDamage()
        {
            // A small residue below 0.001 left by the frame-step subtraction already counts as
            // recovered.
            if (damage_recovery < 0.001f && !global.cheat_invulnerable)
            {
                // do hit particles
                global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, (global.running_slowly) ? 80 : 120, 6.0f, 9.0f, 0.07f, 0.07f, 0.1f, -0.0025f, color, weapon_color);
                global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, (global.running_slowly) ? 6 : 8, 0.05f, 0.1f, 0.05f, 0.1f, 5.0f, 6.5f, color, weapon_color, 2.5f, 3.0f);
                global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, Vector2.Zero, 500.0f, 4.0f);
                PlayShake(VibrationType.VT_PLAYER_DAMAGE, 1.0f, false);

                // do damage logic
                --armor;
                // The grace length scales with the difficulty entry; an entry of 0.5, for example,
                // gives 1.5.
                damage_recovery = 3.0f * global.d_inv_period[global.difficulty];
                if (armor <= 0)
                {
                    // A fatal hit sets the background flash straight to full instead of adding
                    // 0.5.
                    global.bg_fill_flash = 1.0f;
                    Destroy();
                    // Destroy does not release the UI elements, so they are destroyed here; the
                    // next Respawn creates new ones.
                    global.ui_manager[(int)UILayer.UIL_BACK].Destroy(weapon_display);
                    global.ui_manager[(int)UILayer.UIL_BACK].Destroy(indicator);
                }
                else
                {
                    // The non-fatal background flash adds 0.5 and is capped at 1.
                    global.bg_fill_flash = Math.Min(1.0f, global.bg_fill_flash + 0.5f);
                    global.audio.PlayCue("player_damage");
                    global.audio_damaged = true;

                    global.CreateExplosion(position, 400.0f, 25.0f, 1000.0f, 2.0f, color);
                }
            }
            else
            {
                // do damaged particles
                global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, (global.running_slowly) ? 10 : 30, 5.0f, 8.0f, 0.05f, 0.05f, 0.1f, -0.0025f, color, weapon_color);
                // Hits taken during grace cost no armor and get only this light rumble.
                PlayShake(VibrationType.VT_PLAYER_DAMAGE, 0.2f, false);
            }
        }

        /// <summary>
        /// Rewrites friction X and Y, max_speed and acceleration from the super-speed cheat or the
        /// speed_upgrade level, then scales max_speed by speed_reduction. For the cheat and for
        /// levels 0 to 2, max_speed is reassigned before the multiply, so calling this every frame
        /// does not compound the reduction. Example: speed_upgrade 1 with speed_reduction 0.5 gives
        /// max_speed 12.75 × 0.5 = 6.375, while acceleration stays 0.925.
        /// </summary>
        public void UpdateSpeed()
        {
            // The cheat overrides any upgrade level.
            if (global.cheat_super_speed)
            {
                friction.X = 0.32f;
                friction.Y = 0.09f;
                max_speed = 16.0f;
                acceleration = 1.7f;
            }
            else if (speed_upgrade == 0)
            {
                friction.X = 0.15f;
                friction.Y = 0.05f;
                max_speed = 11.0f;
                acceleration = 0.7f;
            }
            else if (speed_upgrade == 1)
            {
                friction.X = 0.175f;
                friction.Y = 0.06f;
                max_speed = 12.75f;
                acceleration = 0.925f;
            }
            else if (speed_upgrade == 2)
            {
                friction.X = 0.2f;
                friction.Y = 0.07f;
                max_speed = 14.5f;
                acceleration = 1.15f;
            }

            max_speed *= speed_reduction;
        }

        /// <summary>
        /// Adds one armor, up to the 3 + armor_upgrade maximum, and restarts the grace timer. It
        /// draws 100 glow particles 250 units out, each moving back toward the ship, and adds a
        /// full weapon flash, heal rumble, background flash and heal cue. Healing at full armor
        /// still plays all of these effects.
        /// </summary>
        public void Heal()
        {
            armor = Math.Min(armor + 1,3+armor_upgrade);
            damage_recovery = 3.0f * global.d_inv_period[global.difficulty];
            Vector2 unit_vec = Vector2.Zero;
            for (int i = 0; i < 100; ++i)
            {
                unit_vec = global.RandomUnitVector();
                global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position + unit_vec * 250.0f, 1, -unit_vec, 8.0f, 1.0f, 0.02f, 0.0f, 0.0f, Vector2.Zero, Vector2.One * 0.004f, color, weapon_color, 1.0f);
            }
            weapon_flash = 1.0f;
            PlayShake(VibrationType.VT_PLAYER_HEAL, 1.0f, false);
            global.bg_fill_flash = Math.Min(1.0f, global.bg_fill_flash + 0.5f);
            global.audio.PlayCue("player_heal");
        }

        /// <summary>
        /// Same effects as Heal, but it sets armor straight to the maximum instead of adding one.
        /// </summary>
        public void HealPlayer()
        {
            armor = 3 + armor_upgrade;
            damage_recovery = 3.0f * global.d_inv_period[global.difficulty];
            Vector2 unit_vec = Vector2.Zero;
            for(int i = 0; i < 100; ++i)
            {
                unit_vec = global.RandomUnitVector();
                global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position + unit_vec * 250.0f, 1, -unit_vec, 8.0f, 1.0f, 0.02f, 0.0f, 0.0f, Vector2.Zero, Vector2.One * 0.004f, color, weapon_color, 1.0f);
            }
            weapon_flash = 1.0f;
            PlayShake(VibrationType.VT_PLAYER_HEAL, 1.0f, false);
            global.bg_fill_flash = Math.Min(1.0f, global.bg_fill_flash + 0.5f);
            global.audio.PlayCue("player_heal");
        }

        /// <summary>
        /// Reads this player's controller: trigger charge and release, movement from the left
        /// stick, aiming and firing from the right stick, weapon switching on the shoulder buttons,
        /// and pause on Start. Charging needs a trigger above 0, no hunter or vulcan burst, and
        /// refire_delay of 0 or less. When any of these fails while charge_time is above 0, the
        /// stored charge is released that frame.
        /// </summary>
        public void ProcessInput()
        {
            // handle charge, reset it if we switched weapons
            if ((input.Controllers[player_num].RTrigger > 0.0f || input.Controllers[player_num].LTrigger > 0.0f) && hunter_burst == 0 && vulcan_burst == 0 && refire_delay <= 0)
            {
                // create charge loop if charge time is 0
                if (charge_time == 0.0f)
                {
                    // charge_time is 0 only on the first charging frame, so the loop cue is
                    // fetched and started once per charge. It is stored on global per player so
                    // the release branch and Destroy can stop it.
                    if (player_num == 0)
                    {
                        global.charge1_loop = global.audio.GetCue("charge_up1");
                        global.charge1_loop.Play();
                    }
                    else
                    {
                        global.charge2_loop = global.audio.GetCue("charge_up2");
                        global.charge2_loop.Play();
                    }
                }

                // Normal charging adds 1/60 per frame: 174 frames (2.9 s) at base, 126 frames (2.1
                // s) at charge_upgrade 1, 96 frames (1.6 s) at charge_upgrade 2. The
                // rapid-charge cheat fills 2% per frame, so 50 frames.
                charge_time = Math.Min(charge_time + ((global.cheat_rapid_charge) ? charge_full * 0.02f : GameTools.FRAME_TIME), charge_full);
                // Runs after the increment, so the ratio it reads is always above 0.
                ChargeEffects();
            }
            else if (charge_time > 0.0f)
            {
                // Release order matters: FireChargeAttack reads charge_time, so clearing it first
                // would fire at level 0.
                FireChargeAttack();
                if (player_num == 0)
                    global.charge1_loop.Stop(AudioStopOptions.Immediate);
                else
                    global.charge2_loop.Stop(AudioStopOptions.Immediate);
                charge_time = 0.0f;
            }

            // get input directions and flip y
            Vector2 leftStick = input.Controllers[player_num].LeftStick;
            Vector2 rightStick = input.Controllers[player_num].RightStick;
            leftStick.Y *= -1.0f;
            // A stick pushed up reports +Y while screen up is -Y. The left stick's flip turns it
            // into a screen-space movement vector, and the right stick's X flip yields the
            // negation of the screen-space aim. The auto-fire branch below negates both components
            // for the same reason.
            rightStick.X *= -1.0f;

            // do we have cheats to auto-aim and auto-fire?
            if (global.cheat_auto_fire)
            {
                // get closest item to autopickup if we're in cheat auto fire mode
                leftStick += global.item_manager.FindClosestItemVec(position);

                // aim at the closest enemy
                rightStick = global.enemy_manager.FindClosestEnemyVec(position);
                // Normalizing gives a non-zero enemy vector unit length, which clears the 0.25
                // dead zone below, so the ship keeps aiming at the nearest enemy. The nearest
                // item's vector is added to the left stick before the length clamp.
                rightStick.Normalize();
                rightStick.X *= -1.0f;
                rightStick.Y *= -1.0f;
            }

            // normalize leftstick if greater than unit
            if (leftStick.LengthSquared() > 1.0f)
                leftStick.Normalize();

            // add movement in left stick direction and acceleration
            AddMotion(leftStick * acceleration);

            // set direction to right stick if valid and fire weapon
            if (rightStick.Length() > 0.25f)
            {
                // rotation changes only past the 0.25 dead zone, so releasing the stick keeps the
                // last heading. Ordinary shots also need both triggers at exactly 0, so holding a
                // trigger to charge blocks them.
                rotation = global.VectorToAngle(rightStick);

                // if we can fire, try shooting (make sure we're not firing a burst weapon
                if (input.Controllers[player_num].LTrigger == 0.0f && input.Controllers[player_num].RTrigger == 0.0f
                    && hunter_burst == 0 && vulcan_burst == 0)
                    MaybeFire();
            }

            // shoulder buttons switch weapons
            if (input.Controllers[player_num].ButtonRB == 1)
                SwitchWeapon(true);
            // If both shoulder buttons report 1 on the same frame, it switches right then left,
            // ending on the starting weapon and playing the switch effects twice.
            if (input.Controllers[player_num].ButtonLB == 1)
                SwitchWeapon(false);

            // handle pause button
            if (input.Controllers[player_num].ButtonStart == 1 && !global.disable_pause_button)
            {
                // Start pauses with this player as pause_player unless global.disable_pause_button
                // is set.
                PlayShake(VibrationType.VT_MENU_PRESS, 1.0f, false);
                global.audio.PlayCue("ui_select");
                global.paused = true;
                global.pause_player = player_num;
            }
        }

        public void SpewStars()
        {
            spew_stars = true;
        }

        /// <summary>
        /// These menu queries read the same controller as gameplay and return true only when
        /// InputHandler reports the button as 1. Unpause and Select both accept Start.
        /// </summary>
        public bool Unpause()
        {
            if (input.Controllers[player_num].ButtonStart == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Zeroes both motors directly through InputHandler; vibr_left and vibr_right keep their
        /// values.
        /// </summary>
        public void PauseVibration()
        {
            input.SetControllerVibration(player_num, 0.0f, 0.0f);
        }

        public bool Select()
        {
            if (input.Controllers[player_num].ButtonStart == 1 || input.Controllers[player_num].ButtonA == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Back or B counts as deselect.
        /// </summary>
        public bool Deselect()
        {
            if (input.Controllers[player_num].ButtonBack == 1 || input.Controllers[player_num].ButtonB == 1)
                return true;
            return false;
        }

        public bool MenuUp()
        {
            if (input.Controllers[player_num].MenuUp == 1)
                return true;
            return false;
        }

        public bool MenuDown()
        {
            if (input.Controllers[player_num].MenuDown == 1)
                return true;
            return false;
        }

        public bool MenuHidden()
        {
            if (input.Controllers[player_num].ButtonY == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Starts a star swarm (600 frames) or star vortex (900 frames) at pos and starts its loop
        /// cue on global. MaybeFireBurst then drives the effect each frame and stops the cue when
        /// the counter reaches 0. A second call of the same kind restarts the count and replaces
        /// the global cue reference.
        /// </summary>
        public void SpawnBomb(bool vortex, Vector2 pos)
        {
            // stars
            if (!vortex)
            {
                swarm_burst = 600;
                swarm_loc = pos;
                // sound effect
                global.burst_loop = global.audio.GetCue("star_burst");
                global.burst_loop.Play();
            }
            else
            {
                vortex_burst = 900;
                vortex_loc = pos;

                // sound effect
                global.vortex_loop = global.audio.GetCue("star_vortex");
                global.vortex_loop.Play();
            }
        }

        /// <summary>
        /// Moves weapon forward until it lands on an owned entry (level 0 or above). The walk does
        /// not wrap, so some weapon at or after the current index must be owned; in the state
        /// Create leaves, it stays on Vulcan.
        /// </summary>
        public void SelectFirstWeapon()
        {
            bool found = false;
            while (!found)
            {
                if (weapon_upgrade[(int)weapon] >= 0)
                    found = true;
                else
                    weapon = (WeaponType)((int)weapon + 1);
            }
        }

        /// <summary>
        /// Steps weapon forward or back, with wrap-around, until it reaches an owned one. Stepping
        /// left from index 0 with N types gives (0 - 1 + N) % N = N - 1. With only one owned
        /// weapon, the search comes back to it after a full cycle, and the rumble, colour refresh,
        /// UI weapon list and cue still run.
        /// </summary>
        public void SwitchWeapon(bool right)
        {
            bool found = false;
            while (!found)
            {
                if (right)
                    weapon = (WeaponType)(((int)weapon + 1) % (int)WeaponType.WT_NUM_WEAPON_TYPES);
                else
                    weapon = (WeaponType)(((int)weapon - 1 + (int)WeaponType.WT_NUM_WEAPON_TYPES) % (int)WeaponType.WT_NUM_WEAPON_TYPES);
                if (weapon_upgrade[(int)weapon] >= 0)
                    found = true;
            }

            // Landing on any weapon other than enum value 0 records the tutorial step.
            if ((int)weapon != 0)
                global.tutorial_switched_weapons = true;

            // always shake with weapon switches
            PlayShake(VibrationType.VT_WEAPON_FIRE, 1.0f, false);
            // Also sets weapon_flash to 1, so each switch lights the weapon.
            UpdatePlayerColor();

            // switch the weapon list UI element
            global.ui_manager[(int)UILayer.UIL_BACK].ActivateMyWeaponList(player_num);

            // play menu sound cue
            global.audio.PlayCue("player_switch");
        }

        /// <summary>
        /// Reapplies the same per-player colours as Respawn and lights the weapon flash; the
        /// colours depend only on player_num, not on the selected weapon.
        /// </summary>
        public void UpdatePlayerColor()
        {
            weapon_flash = 1.0f;
            if (player_num == 0)
            {
                color = global.C_blue1;
                weapon_color = global.C_blue2;
                weapon_color2 = Color.Lerp(global.C_blue1, global.C_blue2, 0.33f);
                weapon_color3 = Color.Lerp(global.C_blue1, global.C_blue2, 0.66f);
            }
            else
            {
                color = global.C_blue2;
                weapon_color = global.C_blue1;
                weapon_color2 = Color.Lerp(global.C_blue1, global.C_blue2, 0.66f);
                weapon_color3 = Color.Lerp(global.C_blue1, global.C_blue2, 0.33f);
            }
        }

        /// <summary>
        /// Runs on each charging frame with r = charge_time / charge_full, above 0 and at most 1.
        /// It restarts the charge-start rumble at strength r, and the charge-end rumble once r
        /// passes 0.99. It turns the swirl angle by -0.1 radians and emits one ring particle 7
        /// units out at that angle, with growth rising with r. It swirls background particles with
        /// terms that grow with r, for example (0.5 + r) × 200 = 300 at r = 0.5, and sets this
        /// player's charge audio to r × 100.
        /// </summary>
        public void ChargeEffects()
        {
            float r = charge_time / charge_full;

            // do charge vibrations
            PlayShake(VibrationType.VT_CHARGE_START, r, true);
            if (r > 0.99f)
                PlayShake(VibrationType.VT_CHARGE_END, 1.0f, true);

            // C# % keeps the sign, so the decreasing angle stays between -2π and 0.
            swirl = (swirl - 0.1f) % ((float)Math.PI * 2.0f);

            Vector2 swirlDist = global.AngleToVector(swirl);
            global.particle_manager[(int)ParticleType.PT_RING_BG].CreateParticles(position + swirlDist * 7.0f, 1, direction, speed * 0.5f, 2.5f, 0.0f, global.RandomRange(0.0f, (float)Math.PI * 2.0f), global.RandomRange(-0.07f, -0.03f), Vector2.One * 0.1f, Vector2.One * (global.RandomRange(0.01f + r * 0.02f, 0.02f + r * 0.02f)), Color.Lerp((global.RandomBool()) ? weapon_color2 : weapon_color3, weapon_color, global.RandomRange(0.0f, 1.0f)), 1.5f);
            global.particle_manager[(int)ParticleType.PT_SPIN1_BG].SwirlParticles(position, (0.5f + r) * 200.0f, (0.1f + r) * -0.1f, (0.1f + r) * 0.45f);

            // set charge loop volume
            if (player_num == 0)
                global.audio.SetCharge1(r * 100.0f);
            else
                global.audio.SetCharge2(r * 100.0f);
        }

        /// <summary>
        /// Raises a weapon's level by one. From -1 this unlocks the weapon at level 0; a weapon
        /// already at 2 is left unchanged and gets no rumble.
        /// </summary>
        public void UpgradeWeapon(WeaponType wt)
        {
            int level = weapon_upgrade[(int)wt];
            ++level;
            if (level > 2)
                return;
            weapon_upgrade[(int)wt] = level;
            PlayShake(VibrationType.VT_POWERUP_PICKUP, 1.0f, false);
        }

        /// <summary>
        /// Levels run from 0 to 2, and the new charge_full applies at once; Respawn computes the
        /// same value later. A charge in progress keeps its charge_time, so its ratio jumps: 1.45
        /// of 2.9 (0.5) becomes 1.45 of 2.1 (about 0.69).
        /// </summary>
        public void UpgradeCharge()
        {
            int level = charge_upgrade;
            ++level;
            if (level > 2)
                return;
            charge_upgrade = level;
            PlayShake(VibrationType.VT_POWERUP_PICKUP, 1.0f, false);

            if (charge_upgrade == 1)
                charge_full = 2.1f;
            else if (charge_upgrade == 2)
                charge_full = 1.6f;
        }

        /// <summary>
        /// Raises the armor cap by one, to at most two upgrades, and refills armor to the new cap;
        /// 1 armor at upgrade 0, for example, becomes 4.
        /// </summary>
        public void UpgradeArmor()
        {
            int level = armor_upgrade;
            ++level;
            if (level > 2)
                return;

            armor_upgrade = level;
            PlayShake(VibrationType.VT_POWERUP_PICKUP, 1.0f, false);
            armor = 3 + armor_upgrade;
        }

        /// <summary>
        /// Applies the new speed at once through UpdateSpeed instead of waiting for the next frame.
        /// </summary>
        public void UpgradeSpeed()
        {
            int level = speed_upgrade;
            ++level;
            if (level > 2)
                return;

            speed_upgrade = level;
            PlayShake(VibrationType.VT_POWERUP_PICKUP, 1.0f, false);
            UpdateSpeed();
        }

        /// <summary>
        /// Spends the stored charge for the selected weapon at level = charge_time / charge_full,
        /// from 0 to 1. Impulse and Reflex fire a full fan at once; Spread, Hunter, Lancer and
        /// Vulcan only load a burst counter for MaybeFireBurst to drain. Counts scale with level
        /// and never fall below 1 (2 for Spread and Reflex). It then sets the weapon flash to level
        /// and plays particles, a rumble of strength 0.4 to 1.0 and this player's fire cue.
        /// </summary>
        public void FireChargeAttack()
        {
            float level = charge_time / charge_full;
            Vector2 unit_dir = global.AngleToVector(rotation); // starting angle
            int num_fire;
            float impulse_dist, off_angle;

            // Bursts keep this at 10 while they run, and Impulse and Reflex raise it to 20, which
            // also delays the next charge.
            refire_delay = 10;
            weapon_flash = level;

            switch (weapon)
            {
                case WeaponType.WT_SPREAD:
                    // Up to 50 frames of four-shot spread at full charge; level 0.5, for example,
                    // gives 2 + 24 = 26.
                    num_fire = 2 + ((int)(48.0f * level));
                    lancer_start = spread_burst = num_fire;
                    break;
                case WeaponType.WT_HUNTER:
                    // 1 + 34 × level frames of three hunters each, so 3 to 105 hunters in all.
                    num_fire = 1 + ((int)(34.0f * level));
                    hunter_burst = num_fire;
                    break;
                case WeaponType.WT_IMPULSE:
                    num_fire = 1 + ((int)(29.0f * level));
                    impulse_dist = 12.0f;
                    // The shots are 12 degrees apart and centred on the aim, and total is half the
                    // fan width. Three shots give total 12 and offsets of -12, 0 and +12 degrees;
                    // the full 30 span -174 to +174, almost a circle.
                    float total = ((float)(num_fire - 1)) * 0.5f * impulse_dist;
                    for (int i = 0; i < num_fire; ++i)
                    {
                        off_angle = -total + ((float)i) * impulse_dist;
                        // Converts degrees to radians.
                        off_angle *= (float)Math.PI * 2.0f / 360.0f;
                        global.projectile_manager.CreateProjectile(position, rotation - off_angle, ProjectileType.PT_PLAYER_IMPULSE);
                    }
                    refire_delay = 20;
                    break;
                case WeaponType.WT_LANCER:
                    // Up to 60 steps. MaybeFireBurst fires two mirrored pairs per frame and
                    // subtracts 2, so a full charge lasts 30 frames.
                    num_fire = 1 + ((int)(59.0f * level));
                    lancer_start = lancer_burst = num_fire;
                    break;
                case WeaponType.WT_VULCAN:
                    // Up to 45 frames of two vulcan rounds. lancer_start records the start count
                    // so the scatter can widen as the burst goes on.
                    num_fire = 1 + ((int)(44.0f * level));
                    lancer_start = vulcan_burst = num_fire;
                    break;
                case WeaponType.WT_REFLEX:
                    num_fire = 2 + ((int)(58.0f * level));
                    impulse_dist = 3.0f;
                    // The shots are 3 degrees apart, and each also gets a copy turned by π. At
                    // level 0 that is 2 shots at ±1.5 degrees, four projectiles in all.
                    total = ((float)(num_fire - 1)) * 0.5f * impulse_dist;
                    for (int i = 0; i < num_fire; ++i)
                    {
                        off_angle = -total + ((float)i) * impulse_dist;
                        off_angle *= (float)Math.PI * 2.0f / 360.0f;
                        global.projectile_manager.CreateProjectile(position, rotation - off_angle, ProjectileType.PT_PLAYER_REFLEX);
                        global.projectile_manager.CreateProjectile(position, rotation - off_angle + (float)Math.PI, ProjectileType.PT_PLAYER_REFLEX);
                    }
                    refire_delay = 20;
                    break;
            }

            // Only charges above a quarter count for the tutorial.
            if (level > 0.25f)
                global.tutorial_used_charge_shot = true;

            // do charge flash graphics
            global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, 50 + (int)(level * 150.0f), 3.0f, 4.0f + level * 2.0f, 0.08f, 0.05f, 1.0f, -0.002f, weapon_color2, global.C_white);
            // The glow count is 50 + 150 × level (50 to 200), and the push strength also grows
            // with charge.
            global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, (0.5f + level) * 300.0f, (0.5f + level) * 2.5f);
            PlayShake(VibrationType.VT_BLAST_STRONG, 0.4f + level * 0.6f, false);

            // sound effects
            if(player_num==0)
                global.audio.PlayCue("charge_fire1");
            else
                global.audio.PlayCue("charge_fire2");
        }

        /// <summary>
        /// Runs on every frame after the fade-in, right after ProcessInput. Each burst counter
        /// above 0 fires one volley and counts down on its own, so bursts can overlap, and each
        /// volley resets refire_delay to 10. max_flash is a counter divided by that weapon's
        /// largest charged count (35, 50, 45 or 60), and weapon_flash keeps the larger of that and
        /// its own decaying value. It also ticks the swarm and vortex bombs, fading their audio
        /// filters and stopping their loops at 0.
        /// </summary>
        public void MaybeFireBurst()
        {
            bool played = false;
            float max_flash = 0.0f;
            // hunter
            if (hunter_burst > 0)
            {
                global.projectile_manager.CreateProjectile(position, global.RandomRange(0.0f, (float)(Math.PI * 2.0)), ProjectileType.PT_PLAYER_HUNTER);
                global.projectile_manager.CreateProjectile(position, global.RandomRange(0.0f, (float)(Math.PI * 2.0)), ProjectileType.PT_PLAYER_HUNTER);
                global.projectile_manager.CreateProjectile(position, global.RandomRange(0.0f, (float)(Math.PI * 2.0)), ProjectileType.PT_PLAYER_HUNTER);
                --hunter_burst;
                // Computed after the decrement, so the first volley of a 35-frame burst gives
                // 34/35.
                max_flash = (float)hunter_burst / 35.0f;

                played = true;
                refire_delay = 10;

                // sound effect
                global.audio.PlayCue("fire_hunter3");
            }

            // spread
            if (spread_burst > 0)
            {
                // The fan narrows as the counter drops. offset is 0.4 degrees per remaining frame,
                // the shots go at ±offset and ±3 × offset, and all are shifted by 0.2 degrees per
                // remaining frame, with the sign flipping on parity. At 50: offset 20°, shots at
                // ±20° and ±60°, all shifted +10°.
                float offset = (float)spread_burst * 0.4f * (float)Math.PI / 180.0f;
                float extra_off = (float)spread_burst * (float)Math.PI / 180.0f * ((spread_burst % 2 == 0) ? 0.2f : -0.2f);
                global.projectile_manager.CreateProjectile(position, rotation + offset * 3.0f + extra_off, ProjectileType.PT_PLAYER_SPREAD);
                global.projectile_manager.CreateProjectile(position, rotation + offset + extra_off, ProjectileType.PT_PLAYER_SPREAD);
                global.projectile_manager.CreateProjectile(position, rotation - offset + extra_off, ProjectileType.PT_PLAYER_SPREAD);
                global.projectile_manager.CreateProjectile(position, rotation - offset * 3.0f + extra_off, ProjectileType.PT_PLAYER_SPREAD);
                // Computed before the decrement, so a full 50-frame burst starts at a flash of
                // 1.0.
                max_flash = (float)spread_burst / 50.0f;
                // The fire cue plays only when the decremented counter is a multiple of 3.
                --spread_burst;
                played = true;
                refire_delay = 10;

                // sound effect
                if(spread_burst % 3 == 0) global.audio.PlayCue("fire_spread3");
            }

            // vulcan
            if (vulcan_burst > 0)
            {
                // Half-width, in radians, of the random scatter: it starts at 0.05 and grows 0.005
                // per elapsed frame, capped at 0.35. A full 45-frame burst reaches 0.05 + 44/200 =
                // 0.27 on its last frame.
                float vangle = Math.Min(0.35f, 0.05f + (float)(lancer_start - vulcan_burst) / 200.0f);
                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-vangle, vangle), ProjectileType.PT_PLAYER_VULCAN);
                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-vangle, vangle), ProjectileType.PT_PLAYER_VULCAN);
                vulcan_burst--;
                max_flash = (float)vulcan_burst / 45.0f;
                played = true;
                refire_delay = 10;

                // sound effect
                global.audio.PlayCue("fire_vulcan3");
            }

            // lancer
            if (lancer_burst > 0)
            {
                // Step k = lancer_start - lancer_burst fires a mirrored pair at ±(6k + 3) degrees,
                // and this frame also fires step k + 1. With 60 steps, the first frame fires ±3°
                // and ±9°, and the last (lancer_burst 2) fires ±351° and ±357°, so the pairs sweep
                // the full circle.
                float cangle = (float)(lancer_start - lancer_burst) * 6.0f + 3.0f;
                cangle *= (float)Math.PI * 2.0f / 360.0f;
                global.projectile_manager.CreateProjectile(position, rotation + cangle, ProjectileType.PT_PLAYER_LANCER);
                global.projectile_manager.CreateProjectile(position, rotation - cangle, ProjectileType.PT_PLAYER_LANCER);
                cangle = (float)(lancer_start - (lancer_burst - 1)) * 6.0f + 3.0f;
                cangle *= (float)Math.PI * 2.0f / 360.0f;
                global.projectile_manager.CreateProjectile(position, rotation + cangle, ProjectileType.PT_PLAYER_LANCER);
                global.projectile_manager.CreateProjectile(position, rotation - cangle, ProjectileType.PT_PLAYER_LANCER);
                max_flash = (float)lancer_burst / 60.0f;
                // Steps by 2, so an odd count ends at -1; the > 0 test still stops it.
                lancer_burst -= 2;
                played = true;
                refire_delay = 10;

                // sound effect
                global.audio.PlayCue("fire_lancer3");
            }

            // Takes the larger value, so a burst never dims a brighter flash set elsewhere.
            weapon_flash = Math.Max(weapon_flash, max_flash);

            // play vibration burst if played
            if (played)
                PlayShake(VibrationType.VT_BLAST_WEAK, 1.0f, false);

            // microbomb spawner
            if (swarm_burst > 0)
            {
                // swarm -- lag it by 2 frames
                if (swarm_burst % 2 == 0)
                    global.projectile_manager.CreateProjectile(swarm_loc, global.RandomRange(0.0f, (float)Math.PI * 2.0f), ProjectileType.PT_PLAYER_SWARM);

                // Swarm projectiles spawn only on even counter values, 300 over the 600 frames,
                // while this ring particle and push run every frame.
                global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(swarm_loc, 1, 0.02f, 0.05f, 0.02f, 0.04f, 3.0f, 4.5f, global.C_blue1, global.C_white, 1.5f, 2.5f);
                global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(swarm_loc, Vector2.Zero, 150.0f, 0.2f);
                swarm_burst--;
                // The filter value is 100 - remaining / 6: 0 at the start (600), 50 halfway (300),
                // 100 at the end.
                global.audio.SetBurstFilter(100.0f - ((float)swarm_burst / 6.0f));
                if (swarm_burst == 0)
                    global.burst_loop.Stop(AudioStopOptions.Immediate);
            }
            if (vortex_burst > 0)
            {
                vortex_burst--;
                // The decrement comes first, so the filter starts at 100 - 899/9, about 0.1, and
                // reaches 100 when the count ends.
                global.audio.SetVortexFilter(100.0f - ((float)vortex_burst / 9.0f));
                if (vortex_burst == 0)
                    global.vortex_loop.Stop(AudioStopOptions.Immediate);
                // pvol falls from 899/1200 (about 0.75) to 0, so the (2 - pvol) factors grow from
                // about 1.25 to 2 and the swirl strengthens as the vortex runs out.
                float pvol = (float)vortex_burst / (60.0f * 20.0f);
                global.particle_manager[(int)ParticleType.PT_RING_BG].CreateParticles(vortex_loc, 1, Vector2.Zero, 0.0f, -1.0f, 0.0f, global.RandomRange(0.0f, (float)Math.PI * 2.0f), global.RandomRange(0.01f, 0.06f), Vector2.One * global.RandomRange(1.2f, 2.0f), Vector2.One * -0.015f, Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0.0f, 1.0f)), 0.05f);
                global.particle_manager[(int)ParticleType.PT_SPIN1_BG].SwirlParticles(vortex_loc, 500.0f * (2.0f - pvol), 0.1f * (2.5f - pvol), 0.4f * (2.0f - pvol));
                // Enemies are swirled with the same growth; the first argument rises from about
                // 750 to 1200.
                global.enemy_manager.SwirlEnemies(vortex_loc, 600.0f * (2.0f - pvol), 0.1f * (2.0f - pvol), 0.4f * (2.0f - pvol));
            }
        }

        /// <summary>
        /// Fires one ordinary volley of the selected weapon at its upgrade level once refire_delay
        /// is 0 or less, then sets the delay for the next one. Update decrements before
        /// ProcessInput calls this, so a delay of n fires every n frames while the stick is held;
        /// Vulcan level 2, with delay 2, fires every other frame. A level or weapon without a case
        /// fires nothing and leaves the delay unchanged.
        /// </summary>
        public void MaybeFire()
        {
            // setup
            Vector2 unit_dir = Vector2.Zero; // starting angle
            // cannon_loc becomes the aim vector turned 90 degrees, (y, -x), and is used to offset
            // the side cannons.
            Vector2 cannon_loc = Vector2.Zero; // weapon cannon center

            if (refire_delay <= 0)
            {
                switch (weapon)
                {
                    case WeaponType.WT_SPREAD:
                        // level is declared in this first case and reused by the later ones, since
                        // the switch sections share one scope.
                        int level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                // Level 0 fires four shots at ±0.05 and ±0.15 radians. Each level
                                // adds two shots and widens the fan, to ±0.2 and then ±0.25.
                                global.projectile_manager.CreateProjectile(position, rotation + 0.15f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.05f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.05f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.15f, ProjectileType.PT_PLAYER_SPREAD);
                                refire_delay = 8;

                                // sound effect
                                global.audio.PlayCue("fire_spread");
                                break;
                            case 1:
                                global.projectile_manager.CreateProjectile(position, rotation + 0.2f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.12f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.04f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.04f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.12f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.2f, ProjectileType.PT_PLAYER_SPREAD);
                                refire_delay = 8;

                                // sound effect
                                global.audio.PlayCue("fire_spread2");
                                break;
                            case 2:
                                global.projectile_manager.CreateProjectile(position, rotation + 0.25f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.18f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.11f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.0365f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.0365f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.11f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.18f, ProjectileType.PT_PLAYER_SPREAD);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.25f, ProjectileType.PT_PLAYER_SPREAD);
                                refire_delay = 8;

                                // sound effect
                                global.audio.PlayCue("fire_spread3");
                                break;
                        }
                        break;
                    case WeaponType.WT_HUNTER:
                        level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                // Hunters scatter randomly within ±0.4 radians; each level adds
                                // one shot, and the delay stays 7.
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                refire_delay = 7;

                                // sound effect
                                global.audio.PlayCue("fire_hunter");
                                break;
                            case 1:
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                refire_delay = 7;

                                // sound effect
                                global.audio.PlayCue("fire_hunter2");
                                break;
                            case 2:
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.4f, 0.4f), ProjectileType.PT_PLAYER_HUNTER);
                                refire_delay = 7;

                                // sound effect
                                global.audio.PlayCue("fire_hunter3");
                                break;
                        }
                        break;
                    case WeaponType.WT_IMPULSE:
                        level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                global.projectile_manager.CreateProjectile(position, rotation, ProjectileType.PT_PLAYER_IMPULSE);
                                refire_delay = 10;

                                // sound effect
                                global.audio.PlayCue("fire_impulse");
                                break;
                            // Level 1 fires the same single shot with a shorter delay; level 2
                            // fires two shots at ±0.2 radians.
                            case 1:
                                global.projectile_manager.CreateProjectile(position, rotation, ProjectileType.PT_PLAYER_IMPULSE);
                                refire_delay = 7;

                                // sound effect
                                global.audio.PlayCue("fire_impulse2");
                                break;
                            case 2:
                                global.projectile_manager.CreateProjectile(position, rotation + 0.2f, ProjectileType.PT_PLAYER_IMPULSE);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.2f, ProjectileType.PT_PLAYER_IMPULSE);
                                refire_delay = 9;

                                // sound effect
                                global.audio.PlayCue("fire_impulse3");
                                break;
                        }
                        break;
                    case WeaponType.WT_LANCER:
                        level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                // The flag flips on every shot, so level-0 lancer alternates
                                // between cannons 10 units to either side.
                                if (alternating)
                                {
                                    global.projectile_manager.CreateProjectile(position + cannon_loc * 10.0f, rotation, ProjectileType.PT_PLAYER_LANCER);
                                    alternating = false;
                                }
                                else
                                {
                                    global.projectile_manager.CreateProjectile(position - cannon_loc * 10.0f, rotation, ProjectileType.PT_PLAYER_LANCER);
                                    alternating = true;
                                }
                                refire_delay = 4;

                                // sound effect
                                global.audio.PlayCue("fire_lancer");
                                break;
                            case 1:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                // Level 1 fires both side cannons, 13 units out, together.
                                global.projectile_manager.CreateProjectile(position + cannon_loc * 13.0f, rotation, ProjectileType.PT_PLAYER_LANCER);
                                global.projectile_manager.CreateProjectile(position - cannon_loc * 13.0f, rotation, ProjectileType.PT_PLAYER_LANCER);
                                refire_delay = 6;

                                // sound effect
                                global.audio.PlayCue("fire_lancer2");
                                break;
                            case 2:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                // The side shots, 17 units out, are angled 0.03 radians opposite
                                // to the sign of their offset, and a centre shot is added.
                                global.projectile_manager.CreateProjectile(position + cannon_loc * 17.0f, rotation - 0.03f, ProjectileType.PT_PLAYER_LANCER);
                                global.projectile_manager.CreateProjectile(position, rotation, ProjectileType.PT_PLAYER_LANCER);
                                global.projectile_manager.CreateProjectile(position - cannon_loc * 17.0f, rotation + 0.03f, ProjectileType.PT_PLAYER_LANCER);
                                refire_delay = 6;

                                // sound effect
                                global.audio.PlayCue("fire_lancer3");
                                break;
                        }
                        break;
                    case WeaponType.WT_VULCAN:
                        level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                // Vulcan trades accuracy for rate across levels: jitter of ±0.04,
                                // ±0.05 and ±0.06 radians with delays of 4, 3 and 2.
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.04f, 0.04f), ProjectileType.PT_PLAYER_VULCAN);
                                refire_delay = 4;

                                // sound effect
                                global.audio.PlayCue("fire_vulcan");
                                break;
                            case 1:
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.05f, 0.05f), ProjectileType.PT_PLAYER_VULCAN);
                                refire_delay = 3;

                                // sound effect
                                global.audio.PlayCue("fire_vulcan2");
                                break;
                            case 2:
                                global.projectile_manager.CreateProjectile(position, rotation + global.RandomRange(-0.06f, 0.06f), ProjectileType.PT_PLAYER_VULCAN);
                                refire_delay = 2;

                                // sound effect
                                global.audio.PlayCue("fire_vulcan3");
                                break;
                        }
                        break;
                    case WeaponType.WT_REFLEX:
                        level = weapon_upgrade[(int)weapon];
                        switch (level)
                        {
                            case 0:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                // Every reflex level also fires backward (+π). Level 0 adds two
                                // forward shots at ±0.08 radians.
                                global.projectile_manager.CreateProjectile(position, rotation + (float)Math.PI, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.08f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.08f, ProjectileType.PT_PLAYER_REFLEX);
                                refire_delay = 9;

                                // sound effect
                                global.audio.PlayCue("fire_reflex");
                                break;
                            case 1:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                global.projectile_manager.CreateProjectile(position, rotation + (float)Math.PI, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.11f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.11f, ProjectileType.PT_PLAYER_REFLEX);
                                refire_delay = 8;

                                // sound effect
                                global.audio.PlayCue("fire_reflex2");
                                break;
                            case 2:
                                unit_dir = global.AngleToVector(rotation);
                                cannon_loc.X = unit_dir.Y;
                                cannon_loc.Y = -unit_dir.X;
                                // Level 2 fires two rear shots at π ± 0.1 and four forward shots
                                // at ±0.06 and ±0.18 radians.
                                global.projectile_manager.CreateProjectile(position, rotation + (float)Math.PI + 0.1f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation + (float)Math.PI - 0.1f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.18f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation + 0.06f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.06f, ProjectileType.PT_PLAYER_REFLEX);
                                global.projectile_manager.CreateProjectile(position, rotation - 0.18f, ProjectileType.PT_PLAYER_REFLEX);
                                refire_delay = 9;

                                // sound effect
                                global.audio.PlayCue("fire_reflex3");
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
