/*
 * Schedules and places one enemy type's spawns over the course of a wave. Initialize allocates the
 * per-entry arrays and stores the shared Global, then Create records the pattern's parameters and
 * calls one Setup method. That method fills entries through SpawnAssign with a scaled, jittered
 * time and per-side enemy counts, and sets last_spawn. Each frame, Update compares the wave clock
 * against the next entry, fires at most one entry through the placement method for the pattern's
 * type, and reports 1 once all entries have fired.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using EasyStorage;

namespace Vectorius
{
    /// <summary>
    /// As a struct, a copy gets its own counters and flags but shares the same five arrays, since
    /// only the array references are copied.
    /// </summary>
    public struct SpawnPattern
    {
        // Max number of special spawns, change as see fit!
        public const int MAX_SPAWNS = 20;

        /// <summary>
        /// enemy_type is what every placement call creates, and it also indexes the difficulty
        /// spawn-bonus table; global supplies random numbers, audio, player distances and the enemy
        /// manager.
        /// </summary>
        public EnemyType enemy_type;
        public Global global;

        /// <summary>
        /// For every nonzero side weight t, SpawnAssign turns these into a count of count_add + t *
        /// count_mult, plus the bonus.
        /// </summary>
        public int count_add;
        public int count_mult;
        /// <summary>
        /// Each scripted entry time is multiplied by speed and shifted by start_offset, so a speed
        /// of 0.5 halves the gaps between entries.
        /// </summary>
        public float start_offset;
        public float speed;
        /// <summary>
        /// Half-width of the random jitter that VariantTime adds to each entry time.
        /// </summary>
        public float variation;
        public SpawnPatternTypes type;

        /// <summary>
        /// Parallel arrays indexed by entry number, each MAX_SPAWNS long; spawn_time holds the
        /// point on the wave clock passed to Update at which the entry fires.
        /// </summary>
        public float[] spawn_time;
        /// <summary>
        /// Side counts per entry. The placement method for the type decides what each of the four
        /// means, and most of those methods read only the first one or two.
        /// </summary>
        public int[] spawn_type1;
        public int[] spawn_type2;
        public int[] spawn_type3;
        public int[] spawn_type4;
        /// <summary>
        /// Number of entries in use; later entries never fire. It must not exceed MAX_SPAWNS,
        /// because Update reads spawn_time[next_spawn] until next_spawn reaches it.
        /// </summary>
        public int last_spawn;
        /// <summary>
        /// Index of the next entry to fire; Create resets it to 0 and Update advances it by one per
        /// fired entry.
        /// </summary>
        public int next_spawn;
        public bool finished;

        /// <summary>
        /// Must run before Create, because the Setup methods write into these arrays and
        /// SpawnAssign reads global. finished is cleared only here, so a reused pattern needs
        /// Initialize again before it can fire.
        /// </summary>
        public void Initialize(Global g)
        {
            count_add = 0;
            count_mult = 0;
            next_spawn = 0;
            start_offset = 0;
            speed = 0;
            variation = 0;
            finished = false;

            spawn_time = new float[MAX_SPAWNS];
            spawn_type1 = new int[MAX_SPAWNS];
            spawn_type2 = new int[MAX_SPAWNS];
            spawn_type3 = new int[MAX_SPAWNS];
            spawn_type4 = new int[MAX_SPAWNS];
            global = g;
        }

        /// <summary>
        /// Updates the spawning pattern, creates enemies at appropriate times
        /// </summary>
        /// <param name="wave_time"></param>
        /// <returns></returns>
        public int Update(float wave_time)
        {
            // The test is strictly greater-than, so an entry timed at exactly wave_time waits a
            // frame, and the finished check keeps spawn_time from being read past the last entry.
            // Only one entry fires per call, so if several times have passed they fire on
            // successive calls, in index order, even when jitter gave a later entry a smaller
            // time.
            if (!finished && wave_time > spawn_time[next_spawn])
            {
                switch (type)
                {
                    case SpawnPatternTypes.SP_CORNER1:
                    case SpawnPatternTypes.SP_CORNER2:
                    case SpawnPatternTypes.SP_CORNER3:
                        SpawnCorner(next_spawn);
                        break;
                    case SpawnPatternTypes.SP_LEFT_RIGHT1:
                    case SpawnPatternTypes.SP_LEFT_RIGHT2:
                    case SpawnPatternTypes.SP_LEFT_RIGHT3:
                    case SpawnPatternTypes.SP_LR_ONCE:
                        SpawnLeftRight(next_spawn);
                        break;
                    case SpawnPatternTypes.SP_TOP_BOTTOM1:
                    case SpawnPatternTypes.SP_TOP_BOTTOM2:
                    case SpawnPatternTypes.SP_TOP_BOTTOM3:
                        SpawnTopBottom(next_spawn);
                        break;
                    case SpawnPatternTypes.SP_RANDOM1:
                    case SpawnPatternTypes.SP_RANDOM2:
                    case SpawnPatternTypes.SP_RANDOM_ONCE:
                        SpawnRandom(next_spawn);
                        break;
                    // Places enemies the same way as the other random types; it differs only in
                    // skipping the spawn cue below and in its setup.
                    case SpawnPatternTypes.SP_RANDOM_SPECIAL:
                        SpawnRandom(next_spawn);
                        break;
                    case SpawnPatternTypes.SP_CENTER:
                        SpawnCenter(next_spawn);
                        break;
                }
                next_spawn++;
                // With last_spawn 8, firing entry 7 raises next_spawn to 8 and ends the pattern.
                if (next_spawn >= last_spawn)
                    finished = true;
                // The cue plays once per fired entry, however many enemies it created, even when
                // every count in the entry is 0.
                if (type != SpawnPatternTypes.SP_RANDOM_SPECIAL)
                    global.audio.PlayCue("enemy_spawn");
            }
            // Returns 1 on every call once finished, including the call that fired the last entry,
            // and 0 otherwise.
            if (finished)
                return 1;
            return 0;
        }

        /// <summary>
        /// Spawns a specified number of enemies in random places on screen
        /// </summary>
        /// <param name="n"></param>
        public void SpawnRandom(int n)
        {
            // Creates spawn_type1[n] enemies, each at its own point from GetGoodRandomPosition,
            // using a 60 by 60 margin and a minimum distance of 250 from the closest player.
            float EnemyWidth = 60.0f, EnemyHeight = 60.0f;
            int i;
            Vector2 pos = Vector2.Zero;

            for (i = 0; i < spawn_type1[n]; i++)
            {
                pos = GetGoodRandomPosition(EnemyHeight, EnemyWidth, 250.0f);
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

        }

        /// <summary>
        /// Spawns a spicified number of enemies in the center of the screen.
        /// </summary>
        /// <param name="n"></param>
        public void SpawnCenter(int n)
        {
            int i;
            Vector2 pos = Vector2.Zero;

            // Every one of the spawn_type1[n] enemies is created at the same point from
            // global.GetCenter().
            for (i = 0; i < spawn_type1[n]; i++)
            {
                pos = global.GetCenter();
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }
        }

        /// <summary>
        /// Grabs a random position in a semi-safe distance from players.
        /// Used by random spawns for each enemy.
        /// </summary>
        /// <param name="h"></param>
        /// <param name="w"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public Vector2 GetGoodRandomPosition(float h, float w, float range)
        {
            // X is drawn between 64 + w and 1280 - (64 + w), and Y between 36 + h and 720 - (36 +
            // h); with w = h = 60 that gives 124 to 1156 and 96 to 624.
            Vector2 rand = Vector2.Zero;
            rand.X = global.RandomRange(64.0f + w, 1280.0f - (64.0f + w));
            rand.Y = global.RandomRange(36.0f + h, 720.0f - (36.0f + h));

            // A sample closer than range to the nearest player is discarded and the method calls
            // itself for a fresh one, so it returns only a point at least range away.
            if (global.ClosestPlayerDistance(rand) < range)
                return GetGoodRandomPosition(h, w, range);

            return rand;
        }

        /// <summary>
        /// Spawns some number of enemies near the corners of the arena
        /// </summary>
        /// <param name="n"></param>
        public void SpawnCorner(int n)
        {
            // EnemyWidth and EnemyHeight act here as the near and far offsets from each corner,
            // giving a 140-unit band per corner.
            float EnemyWidth = 40.0f, EnemyHeight = 180.0f;     
            int i;
            Vector2 pos = Vector2.Zero;

            for (i = 0; i < spawn_type1[n]; i++)
            {
                // Top left, from spawn_type1: X from 104 to 244 and Y from 76 to 216.
                pos.X = global.RandomRange(64.0f + EnemyWidth,
                    64.0f + EnemyHeight);
                pos.Y = global.RandomRange(36.0f + EnemyWidth,
                    36.0f + EnemyHeight);
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

            for (i = 0; i < spawn_type2[n]; i++)
            {
                // Top right, from spawn_type2: X between 1176 and 1036, with the larger bound
                // passed first, and the same top Y band.
                pos.X = global.RandomRange(1280.0f - (64.0f + EnemyWidth),
                    1280.0f - (64.0f + EnemyHeight));
                pos.Y = global.RandomRange(36.0f + EnemyWidth,
                    36.0f + EnemyHeight);
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

            for (i = 0; i < spawn_type3[n]; i++)
            {
                // Bottom right, from spawn_type3: the right X band with Y between 644 and 504.
                pos.X = global.RandomRange(1280.0f - (64.0f + EnemyWidth),
                    1280.0f - (64.0f + EnemyHeight));
                pos.Y = global.RandomRange(720.0f - (36.0f + EnemyWidth),
                    720.0f - (36.0f + EnemyHeight));
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

            for (i = 0; i < spawn_type4[n]; i++)
            {
                // Bottom left, from spawn_type4: the left X band with the bottom Y band; the four
                // loops follow the t1 to t4 order documented on SpawnAssign.
                pos.X = global.RandomRange(64.0f + EnemyWidth,
                    64.0f + EnemyHeight);
                pos.Y = global.RandomRange(720.0f - (36.0f + EnemyWidth),
                    720.0f - (36.0f + EnemyHeight));
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }
        }

        /// <summary>
        /// Spawns some number of enemies on the left and right side of the arena
        /// </summary>
        /// <param name="n"></param>
        public void SpawnLeftRight(int n)
        {
            // The offsets give a 40-unit band on each side, X 104 to 144 on the left, and
            // EnemyLimit keeps Y between 86 and 634. spawn_type3 and spawn_type4 are not read.
            float EnemyWidth = 40.0f, EnemyHeight = 80.0f, EnemyLimit = 50.0f;
            int i;
            Vector2 pos = Vector2.Zero;

            for (i = 0; i < spawn_type1[n]; i++)
            {
                pos.X = global.RandomRange(64.0f + EnemyWidth, 
                    64.0f + EnemyHeight);
                pos.Y = global.RandomRange(36.0f + EnemyLimit,
                    720.0f - (36.0f + EnemyLimit));
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

            // Right side, from spawn_type2: X between 1176 and 1136.
            for (i = 0; i < spawn_type2[n]; i++)
            {
                pos.X = global.RandomRange(1280.0f - (64.0f + EnemyWidth), 
                    1280.0f - (64.0f + EnemyHeight));
                pos.Y = global.RandomRange(36.0f + EnemyLimit, 
                    720.0f - (36.0f + EnemyLimit));
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }
        }

        /// <summary>
        /// Spawns some number of enemies on the top and bottom of the arena
        /// </summary>
        /// <param name="n"></param>
        public void SpawnTopBottom(int n)
        {
            // Mirrors SpawnLeftRight on the other axis: X spans 114 to 1166, spawn_type1 lands in
            // the top band (Y 76 to 106) and spawn_type2 in the bottom band (Y 644 to 614).
            float EnemyWidth = 40.0f, EnemyHeight = 70.0f, EnemyLimit = 50.0f;
            int i;
            Vector2 pos = Vector2.Zero;

            for (i = 0; i < spawn_type1[n]; i++)
            {
                pos.X = global.RandomRange(64.0f + EnemyLimit, 
                    1280.0f - (64.0f + EnemyLimit));
                pos.Y = global.RandomRange(36.0f + EnemyWidth, 
                    36.0f + EnemyHeight);
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }

            for (i = 0; i < spawn_type2[n]; i++)
            {
                pos.X = global.RandomRange(64.0f + EnemyLimit, 
                    1280.0f - (64.0f + EnemyLimit));
                pos.Y = global.RandomRange(720.0f - (36.0f + EnemyWidth), 
                    720.0f - (36.0f + EnemyHeight));
                global.enemy_manager.CreateEnemy(pos, enemy_type);
            }
        }

        /// <summary>
        /// Sets up a number of variables required by the spawn patterns
        /// </summary>
        /// <param name="et"></param>
        /// <param name="c_add"></param>
        /// <param name="c_mult"></param>
        /// <param name="spt"></param>
        /// <param name="offset"></param>
        /// <param name="spd"></param>
        /// <param name="vrt"></param>
        public void Create(EnemyType et, int c_add, int c_mult, SpawnPatternTypes spt, float offset, float spd, float vrt)
        {
            // These fields must be set before the switch, because each Setup method calls
            // SpawnAssign, which reads count_add, count_mult, start_offset, speed, variation and
            // enemy_type.
            enemy_type = et;
            count_add = c_add;
            count_mult = c_mult;
            start_offset = offset;
            speed = spd;
            variation = vrt;
            type = spt;
            next_spawn = 0;
            // Each Setup method fills entries from index 0 and sets last_spawn; SP_RANDOM3 fills
            // nothing and leaves last_spawn as it was.
            switch (spt)
            {
                case SpawnPatternTypes.SP_CORNER1:
                    SetupCorner1Spawn();
                    break;
                case SpawnPatternTypes.SP_CORNER2:
                    SetupCorner2Spawn();
                    break;
                case SpawnPatternTypes.SP_CORNER3:
                    SetupCorner3Spawn();
                    break;
                case SpawnPatternTypes.SP_LEFT_RIGHT1:
                    SetupLeftRight1Spawn();
                    break;
                case SpawnPatternTypes.SP_LEFT_RIGHT2:
                    SetupLeftRight2Spawn();
                    break;
                case SpawnPatternTypes.SP_LEFT_RIGHT3:
                    SetupLeftRight3Spawn();
                    break;
                case SpawnPatternTypes.SP_LR_ONCE:
                    SetupLeftRightOnce();
                    break;
                case SpawnPatternTypes.SP_TOP_BOTTOM1:
                    SetupTopBottom1Spawn();
                    break;
                case SpawnPatternTypes.SP_TOP_BOTTOM2:
                    SetupTopBottom2Spawn();
                    break;
                case SpawnPatternTypes.SP_TOP_BOTTOM3:
                    SetupTopBottom3Spawn();
                    break;
                case SpawnPatternTypes.SP_RANDOM1:
                    SetupRandom1Spawn();
                    break;
                case SpawnPatternTypes.SP_RANDOM2:
                    SetupRandom2Spawn();
                    break;
                case SpawnPatternTypes.SP_RANDOM_SPECIAL:
                    SetupRandomSpecialSpawn();
                    break;
                case SpawnPatternTypes.SP_RANDOM_ONCE:
                    SetupRandomOnceSpawn();
                    break;
                case SpawnPatternTypes.SP_CENTER:
                    SetupCenterOnceSpawn();
                    break;
                case SpawnPatternTypes.SP_RANDOM3:
                    break;
            }
        }

        /// <summary>
        /// Assigns a spawn type for any given number of spawns
        /// </summary>
        /// <param name="n">The spawn number</param>
        /// <param name="time">The time to spawn, in seconds</param>
        /// <param name="t1">Top Left</param>
        /// <param name="t2">Top Right</param>
        /// <param name="t3">Bottom Right</param>
        /// <param name="t4">Bottom Left</param>
        public void SpawnAssign(int n, float time, int t1, int t2, int t3, int t4)
        {
            // For example, start_offset 5, time 10 and speed 0.8 give 13, which VariantTime then
            // shifts by up to variation either way.
            spawn_time[n] = start_offset + time * speed + VariantTime();
            // A side weight of 0 stays 0, so that side never spawns. Otherwise count_add 1,
            // count_mult 2, weight 3 and a bonus of 1 give 1 + 6 + 1 = 8 enemies; the bonus is
            // read from global.d_spawn_bonus by enemy type and current difficulty.
            spawn_type1[n] = t1 > 0 ? count_add + t1 * count_mult + global.d_spawn_bonus[(int)enemy_type, global.difficulty] : 0;
            spawn_type2[n] = t2 > 0 ? count_add + t2 * count_mult + global.d_spawn_bonus[(int)enemy_type, global.difficulty] : 0;
            spawn_type3[n] = t3 > 0 ? count_add + t3 * count_mult + global.d_spawn_bonus[(int)enemy_type, global.difficulty] : 0;
            spawn_type4[n] = t4 > 0 ? count_add + t4 * count_mult + global.d_spawn_bonus[(int)enemy_type, global.difficulty] : 0;
        }

        /// <summary>
        /// Uses the same timing as SpawnAssign, but its counts leave out the difficulty bonus;
        /// SetupRandomSpecialSpawn applies that bonus to its entry count instead.
        /// </summary>
        public void SpawnAssignSpecial(int n, float time, int t1, int t2, int t3, int t4)
        {
            spawn_time[n] = start_offset + time * speed + VariantTime();
            spawn_type1[n] = t1 > 0 ? count_add + t1 * count_mult : 0;
            spawn_type2[n] = t2 > 0 ? count_add + t2 * count_mult : 0;
            spawn_type3[n] = t3 > 0 ? count_add + t3 * count_mult : 0;
            spawn_type4[n] = t4 > 0 ? count_add + t4 * count_mult : 0;
        }

        /// <summary>
        /// A single entry at scaled time 0, so it fires on the first Update after wave_time passes
        /// start_offset plus jitter; SetupRandomOnceSpawn and SetupLeftRightOnce work the same way.
        /// </summary>
        public void SetupCenterOnceSpawn()
        {
            SpawnAssign(0, 0, 1, 0, 0, 0);
            last_spawn = 1;
        }

        public void SetupRandomOnceSpawn()
        {
            SpawnAssign(0, 0, 1, 0, 0, 0);
            last_spawn = 1;
        }

        public void SetupRandomSpecialSpawn()
        {
            // Add multiple SpawnAssigns to add more spawns
            // Times listed are in seconds, and are not corrected to be right after the last spawn!
            SpawnAssignSpecial(0, 3, 1, 0, 0, 0);
            SpawnAssignSpecial(1, 6, 1, 0, 0, 0);
            SpawnAssignSpecial(2, 8.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(3, 11, 1, 0, 0, 0);
            SpawnAssignSpecial(4, 13, 1, 0, 0, 0);

            SpawnAssignSpecial(5, 13.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(6, 15, 1, 0, 0, 0);
            SpawnAssignSpecial(7, 16.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(8, 17.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(9, 18.5f, 1, 0, 0, 0);

            SpawnAssignSpecial(10, 19.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(11, 20, 1, 0, 0, 0);
            SpawnAssignSpecial(12, 20.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(13, 21, 1, 0, 0, 0);
            SpawnAssignSpecial(14, 21.5f, 1, 0, 0, 0);

            SpawnAssignSpecial(15, 22, 1, 0, 0, 0);
            SpawnAssignSpecial(16, 22.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(17, 23, 1, 0, 0, 0);
            SpawnAssignSpecial(18, 23.5f, 1, 0, 0, 0);
            SpawnAssignSpecial(19, 24, 1, 0, 0, 0);

            // All MAX_SPAWNS entries are filled, but only the first last_spawn fire: 15, minus
            // twice the difficulty's d_wave_shorten, plus the enemy's spawn bonus. For example, a
            // shorten of 1 and a bonus of 2 give 15 - 2 + 2 = 15, ending with the 21.5 entry.
            last_spawn = 15 - global.d_wave_shorten[global.difficulty] * 2 + global.d_spawn_bonus[(int)enemy_type, global.difficulty];
        }
        public void SetupRandom1Spawn()
        {
            SpawnAssign(0, 3, 1, 0, 0, 0);
            SpawnAssign(1, 9, 1, 0, 0, 0);
            SpawnAssign(2, 14, 1, 0, 0, 0);
            SpawnAssign(3, 18, 2, 0, 0, 0);
            SpawnAssign(4, 22, 1, 0, 0, 0);
            SpawnAssign(5, 28, 1, 0, 0, 0);
            SpawnAssign(6, 33, 2, 0, 0, 0);
            SpawnAssign(7, 37, 3, 0, 0, 0);
            // Eight entries normally. When global.challenge is negative, the last
            // d_wave_shorten[difficulty] entries are dropped, so a shorten of 2 leaves entries 0
            // to 5 and ends with the time-28 entry. The same rule ends every eight-entry setup
            // below.
            last_spawn = 8 - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupRandom2Spawn()
        {
            SpawnAssign(0, 2, 2, 0, 0, 0);
            SpawnAssign(1, 6, 2, 0, 0, 0);
            SpawnAssign(2, 10, 3, 0, 0, 0);
            SpawnAssign(3, 15, 4, 0, 0, 0);
            SpawnAssign(4, 20, 2, 0, 0, 0);
            SpawnAssign(5, 25, 3, 0, 0, 0);
            SpawnAssign(6, 30, 5, 0, 0, 0);
            SpawnAssign(7, 35, 6, 0, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupCorner1Spawn()
        {
            // Alternates diagonal pairs: top left with bottom right, then top right with bottom
            // left.
            SpawnAssign(0, 2, 1, 0, 1, 0);
            SpawnAssign(1, 6, 0, 1, 0, 1);
            SpawnAssign(2, 10, 1, 0, 1, 0);
            SpawnAssign(3, 15, 0, 2, 0, 2);
            SpawnAssign(4, 20, 1, 0, 1, 0);
            SpawnAssign(5, 25, 0, 1, 0, 1);
            SpawnAssign(6, 30, 2, 0, 2, 0);
            SpawnAssign(7, 35, 0, 3, 0, 3);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupCorner2Spawn()
        {
            // Uses one corner at a time, cycling top right, top left, bottom left, bottom right.
            SpawnAssign(0, 2, 0, 1, 0, 0);
            SpawnAssign(1, 6, 1, 0, 0, 0);
            SpawnAssign(2, 10, 0, 0, 0, 1);
            SpawnAssign(3, 15, 0, 0, 2, 0);
            SpawnAssign(4, 20, 0, 1, 0, 0);
            SpawnAssign(5, 25, 1, 0, 0, 0);
            SpawnAssign(6, 30, 0, 0, 0, 2);
            SpawnAssign(7, 35, 0, 0, 3, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupCorner3Spawn()
        {
            // Starts at scaled time 0, so the first pair appears as soon as wave_time passes
            // start_offset plus jitter.
            SpawnAssign(0, 0, 1, 1, 0, 0);
            SpawnAssign(1, 5, 0, 0, 1, 1);
            SpawnAssign(2, 10, 0, 1, 0, 1);
            SpawnAssign(3, 15, 1, 1, 1, 1);
            SpawnAssign(4, 20, 1, 1, 0, 0);
            SpawnAssign(5, 25, 0, 0, 1, 1);
            SpawnAssign(6, 30, 1, 1, 1, 1);
            SpawnAssign(7, 35, 1, 1, 1, 1);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupLeftRight1Spawn()
        {
            SpawnAssign(0, 2, 1, 1, 0, 0);
            SpawnAssign(1, 6, 1, 1, 0, 0);
            SpawnAssign(2, 10, 1, 1, 0, 0);
            SpawnAssign(3, 15, 2, 2, 0, 0);
            SpawnAssign(4, 20, 1, 1, 0, 0);
            SpawnAssign(5, 25, 1, 1, 0, 0);
            SpawnAssign(6, 30, 2, 2, 0, 0);
            SpawnAssign(7, 35, 3, 3, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupLeftRight2Spawn()
        {
            // Alternates sides from entry to entry until the last two entries, which hit both
            // sides.
            SpawnAssign(0, 2, 1, 0, 0, 0);
            SpawnAssign(1, 7, 0, 1, 0, 0);
            SpawnAssign(2, 12, 2, 0, 0, 0);
            SpawnAssign(3, 16, 0, 2, 0, 0);
            SpawnAssign(4, 20, 1, 0, 0, 0);
            SpawnAssign(5, 25, 0, 1, 0, 0);
            SpawnAssign(6, 30, 1, 1, 0, 0);
            SpawnAssign(7, 35, 2, 2, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupLeftRight3Spawn()
        {
            SpawnAssign(0, 0, 0, 2, 0, 0);
            SpawnAssign(1, 5, 2, 0, 0, 0);
            SpawnAssign(2, 10, 1, 1, 0, 0);
            SpawnAssign(3, 15, 2, 2, 0, 0);
            SpawnAssign(4, 20, 1, 2, 0, 0);
            SpawnAssign(5, 25, 2, 1, 0, 0);
            SpawnAssign(6, 30, 2, 2, 0, 0);
            SpawnAssign(7, 35, 3, 3, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        public void SetupLeftRightOnce()
        {
            SpawnAssign(0, 0, 1, 1, 0, 0);
            last_spawn = 1;
        }
        public void SetupTopBottom1Spawn()
        {
            SpawnAssign(0, 2, 1, 1, 0, 0);
            SpawnAssign(1, 6, 1, 1, 0, 0);
            SpawnAssign(2, 10, 1, 1, 0, 0);
            SpawnAssign(3, 15, 2, 2, 0, 0);
            SpawnAssign(4, 20, 1, 1, 0, 0);
            SpawnAssign(5, 25, 1, 1, 0, 0);
            SpawnAssign(6, 30, 2, 2, 0, 0);
            SpawnAssign(7, 35, 3, 3, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }
        public void SetupTopBottom2Spawn()
        {
            SpawnAssign(0, 2, 1, 0, 0, 0);
            SpawnAssign(1, 7, 0, 1, 0, 0);
            SpawnAssign(2, 12, 2, 0, 0, 0);
            SpawnAssign(3, 16, 0, 2, 0, 0);
            SpawnAssign(4, 20, 1, 0, 0, 0);
            SpawnAssign(5, 25, 0, 1, 0, 0);
            SpawnAssign(6, 30, 1, 1, 0, 0);
            SpawnAssign(7, 35, 2, 2, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }
        public void SetupTopBottom3Spawn()
        {
            SpawnAssign(0, 0, 0, 2, 0, 0);
            SpawnAssign(1, 5, 2, 0, 0, 0);
            SpawnAssign(2, 10, 1, 1, 0, 0);
            SpawnAssign(3, 15, 2, 2, 0, 0);
            SpawnAssign(4, 20, 1, 2, 0, 0);
            SpawnAssign(5, 25, 2, 1, 0, 0);
            SpawnAssign(6, 30, 2, 2, 0, 0);
            SpawnAssign(7, 35, 3, 3, 0, 0);
            last_spawn = 8  - (global.challenge < 0 ? global.d_wave_shorten[global.difficulty] : 0);
        }

        /// <summary>
        /// Decides the spawn time variation
        /// </summary>
        /// <returns></returns>
        public float VariantTime()
        {
            // Returns global.RandomRange between -variation and variation; SpawnAssign calls it
            // once per entry, so each entry gets its own offset.
            return global.RandomRange(-variation, variation);
        }
    }
}
