/*
 * Drives enemy spawning for one wave or challenge at a time. A Setup method fills the fixed
 * spawn_pattern slots and sets num_spawns; Update then advances a shared clock,
 * group_time_elapsed, by one frame step per call and hands it to each of the first num_spawns
 * patterns in slot order. SpawnNextWave is the entry point: an initial call starts fresh through
 * InitialSetup, while a later call rebuilds the slots, keeps each slot's progress and moves the
 * clock with AdjustWaveTimes. Spawning stops when the patterns' Update results sum to num_spawns,
 * and finished is raised once no enemies remain. While spawning runs, CornerCamp counts down
 * whenever a slow, living player stays in a corner and then rings that player with creepers, one
 * more ring member per trigger.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Vectorius
{
    /// <summary>
    /// Holds the pattern slots, the shared clock and the corner-camping state. Its public flags
    /// finished and spawn_active report progress, and SpawnNextWave, Update and Stop are the
    /// methods here that change them.
    /// </summary>
    public class SpawnManager
    {
		/// <summary>
		/// Base length in seconds of the corner countdown. It is static and writable, so a change
		/// affects every instance. Half of it is the ceiling for corner_timer, which is 4 s with
		/// the value 8.0.
		/// </summary>
		public static float CORNER_TIME = 8.0f;
		/// <summary>
		/// Depth in pixels of the edge bands tested by InCorner, measured inward from x = 64 and x
		/// = 1216 and from y = 36 and y = 684. With 150, a player counts when x is below 214 or
		/// above 1066 and y is below 186 or above 534.
		/// </summary>
		public static float CORNER_SIZE = 150.0f;
        /// <summary>
        /// Fixed slot count. The constructor, InitialSetup, ResetCurrentWave and both loops in
        /// SpawnNextWave cover every slot, while Update and AdjustWaveTimes stop at num_spawns. A
        /// Setup method that passes 50 as the slot to AddSpawnPattern indexes past the array and
        /// throws IndexOutOfRangeException.
        /// </summary>
        public const int MAX_SPAWN_PATTERNS = 50;

        /// <summary>
        /// Slots filled upward from index 0 by the Setup methods through AddSpawnPattern. Only the
        /// first num_spawns take part in Update and AdjustWaveTimes.
        /// </summary>
        public SpawnPattern[] spawn_pattern;
        public int current_spawn;
        /// <summary>
        /// Count of slots the last Setup method filled. Nothing else resets it, so a wave or
        /// challenge number that matches no case keeps the previous count. If it is 0, Update's
        /// status sum of 0 equals it on the first active frame and spawning ends at once.
        /// </summary>
        public int num_spawns;
        public bool count_reached;
        /// <summary>
        /// Raised by Update only while spawn_active is false and the arena holds no enemies, and
        /// cleared by InitialSetup. Stop and a non-initial SpawnNextWave leave it as it is.
        /// </summary>
        public bool finished;
        /// <summary>
        /// True while patterns are being driven. InitialSetup sets it, and Stop or a full status
        /// sum clears it. A non-initial SpawnNextWave does not set it again, so a rebuild leaves
        /// the flag as it was.
        /// </summary>
        public bool spawn_active;
        /// <summary>
        /// Shared wave clock in seconds, scaled by the difficulty's spawn speed, which each
        /// pattern's Update receives. InitialSetup sets it to 0 and AdjustWaveTimes jumps it
        /// forward.
        /// </summary>
        public float group_time_elapsed;
        /// <summary>
        /// Extra clock multiplier used only on frames with no enemies alive. It grows by 0.1 for
        /// each such frame and returns to 2.0 as soon as any enemy exists.
        /// </summary>
        public float group_time_accelerator;

		/// <summary>
		/// Seconds left before the next corner spawn. It drains while a slow player camps and
		/// refills otherwise. The constructor and InitialSetup never assign it, so it starts at the
		/// field default of 0 and carries its value from one wave to the next.
		/// </summary>
		public float corner_timer;
		/// <summary>
		/// Number of corner spawns since the last InitialSetup, capped at 8. Each ring places up to
		/// corner_count + 1 creepers, so 1 on the first trigger and at most 9 once the cap is
		/// reached.
		/// </summary>
		public int corner_count;

        public Global global;

        /// <summary>
        /// Scratch copy of each slot's next_spawn. A non-initial SpawnNextWave takes it before
        /// wiping the slots and writes it back after the Setup method runs, so progress through
        /// each pattern survives the rebuild.
        /// </summary>
        private int[] old_spawn = new int[MAX_SPAWN_PATTERNS];

        /// <summary>
        /// Allocates the slot array and initializes every slot against the shared Global, so a
        /// Setup method can call Create on any slot afterwards.
        /// </summary>
        public SpawnManager(Global g)
        {
            spawn_pattern = new SpawnPattern[MAX_SPAWN_PATTERNS];
            global = g;
            for (int i = 0; i < MAX_SPAWN_PATTERNS; i++)
            {
                spawn_pattern[i].Initialize(global);
            }
            group_time_elapsed = 0.0f;
            // Baseline multiplier for empty-arena frames. Update restores the same 2.0 whenever
            // enemies are present, so both places must change together.
            group_time_accelerator = 2.0f;
            count_reached = false;
            finished = false;
            // Spawning stays off until SpawnNextWave runs. Update calls made before that only
            // check for an empty arena, and an empty arena raises finished.
            spawn_active = false;
        }

        /// <summary>
        /// Runs once per frame and advances the clock by one FRAME_TIME step per call. While
        /// active, it advances the clock, lets the patterns act on the new time, and then runs the
        /// corner check. Once spawning has ended, it only waits for the arena to empty before
        /// raising finished.
        /// </summary>
        public void Update()
        {
            if (spawn_active)
            {
                // Sum of every pattern's Update result for this frame. Spawning ends only when it
                // equals num_spawns exactly.
                int status = 0;
                if (global.enemy_manager.enemy_count == 0)
                {
                    // One fixed 60 Hz frame is FRAME_TIME seconds. While the arena is empty, the clock
                    // runs faster each frame. The accelerator starts at 2.0 and gains 0.1 per
                    // frame, so after one second (60 frames) it is 8.0. At spawn speed 1.0, the
                    // first empty frame advances the clock by 0.0333 s.
                    group_time_elapsed += GameTools.FRAME_TIME * group_time_accelerator * global.d_spawn_speed[global.difficulty];
                    // The accelerator has no cap here, so a long empty stretch speeds the clock
                    // more and more. After two seconds (120 frames) of an empty arena the
                    // multiplier is 2.0 + 12.0 = 14.0.
                    group_time_accelerator += 0.1f;
                }
                else
                {
                    // With enemies alive the clock runs at plain spawn speed, so at speed 1.0 one
                    // frame adds exactly FRAME_TIME. Resetting the accelerator makes the next
                    // empty stretch start again from 2.0.
                    group_time_elapsed += GameTools.FRAME_TIME * global.d_spawn_speed[global.difficulty];
                    group_time_accelerator = 2.0f;
                }
                // Patterns are updated in slot order, and slots from num_spawns upward are skipped
                // even though they still hold whatever Initialize left there.
                for (int i = 0; i < num_spawns; i++)
                {
                    status += spawn_pattern[i].Update(group_time_elapsed);
                }
                // Example: with 5 patterns, spawning stops on the first frame whose five results
                // sum to 5. The test runs after this frame's pattern updates, so anything they
                // spawned now still happens.
                if (status == num_spawns)
                {
                    spawn_active = false;
                }
				// Runs only while spawning is active, so corner spawns stop once the wave's own
				// patterns are done.
				CornerCamp();
            }
            else
            {
				// After spawning ends, the wave counts as finished as soon as no enemies are
				// alive. That includes corner creepers and any enemies left over from the
				// patterns.
				if (global.enemy_manager.enemy_count == 0)
				{
					finished = true;
				}
            }
        }

		/// <summary>
		/// Corner countdown, called from Update once per active frame. While any slow, living
		/// player is in a corner, the timer drains by FRAME_TIME times the spawn speed. When it
		/// reaches zero, a cue plays, creepers appear around every such player, and the timer
		/// refills. Away from corners the timer climbs back at unscaled FRAME_TIME toward the same
		/// ceiling.
		/// </summary>
		public void CornerCamp()
		{
			// Skipped when wave_num is a multiple of 8. In the regular table those are waves 8, 16
			// and 24, which run SetupWave10, SetupWave20 and SetupWave30, each with a single
			// SP_CENTER pattern for ET_BOSS1, ET_BOSS2 or ET_BOSS3.
			if (global.wave_num % 8 != 0)
			{
				if (PlayerInCorner())
				{
					// Math.Max clamps the result to exactly 0.0f, which keeps the exact equality
					// test below reliable. At spawn speed 1.0 and 60 frames per second, a full 4 s
					// timer empties after 240 frames in a corner.
					corner_timer = Math.Max (0.0f, corner_timer - GameTools.FRAME_TIME * global.d_spawn_speed[global.difficulty]);
					if (corner_timer == 0.0f)
					{
						global.audio.PlayCue ("enemy_micro_spawn");
						// Called before corner_count rises, so the first ring asks for 0 + 1 = 1
						// creeper per camping player. Each later ring asks for one more, up to 9.
						SpawnCornerEnemies ();
						corner_count = Math.Min (8, corner_count + 1);
						// With CORNER_TIME at 8.0 and corner_count at most 8, the second term
						// never drops below 8 - 4 = 4, so the refill is always CORNER_TIME / 2 = 4
						// s. Only a CORNER_TIME below 8 lets the count shorten it: with 6.0 and a
						// count of 8, the refill is min(3, 2) = 2 s.
						corner_timer = Math.Min (CORNER_TIME / 2.0f, CORNER_TIME - (corner_count * 0.5f));
					}
				}
				else
				{
					// The refill rate ignores the spawn-speed factor, so an empty timer regains
					// the 4 s ceiling after 240 frames away from corners. The same ceiling is
					// applied here, so time away never builds up more than one full countdown.
					corner_timer = Math.Min (Math.Min (CORNER_TIME / 2.0f, CORNER_TIME - (corner_count * 0.5f)), corner_timer + GameTools.FRAME_TIME);
				}
			}
		}

		/// <summary>
		/// Returns true if any of the first num_players players is alive, moving slower than 5.0
		/// and inside a corner zone; the first match ends the search. A fast player in a corner, or
		/// a dead one, never drains the timer.
		/// </summary>
		public bool PlayerInCorner()
		{
			for (int i = 0; i < global.player_manager.num_players; i++)
			{
				if (global.player_manager.player [i].alive && global.player_manager.player [i].speed < 5.0f && InCorner (global.player_manager.player [i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Both axes must fall inside an edge band, so only the four corner rectangles count and
		/// the middle of an edge does not. Example: (100, 600) has x &lt; 214 and y &gt; 534, so it
		/// returns true. (640, 50) is near the top edge, but x fails both tests, so it returns
		/// false.
		/// </summary>
		public bool InCorner(Player p)
		{
			if (p.position.X < 64.0f + CORNER_SIZE || p.position.X > 1216.0f - CORNER_SIZE)
			{
				if (p.position.Y < 36.0f + CORNER_SIZE || p.position.Y > 684.0f - CORNER_SIZE)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the same three tests as PlayerInCorner to every player. Each player camping when
		/// the timer fires gets a separate ring, so two such players mean two rings and two sets of
		/// CreateEnemy calls.
		/// </summary>
		public void SpawnCornerEnemies()
		{
			for (int i = 0; i < global.player_manager.num_players; i++)
			{
				if (global.player_manager.player [i].alive && global.player_manager.player [i].speed < 5.0f && InCorner (global.player_manager.player [i]))
				{
					SpawnCornerEnemiesAroundPosition (global.player_manager.player [i].position);
				}
			}
		}

		/// <summary>
		/// Places up to corner_count + 1 creepers around pos and tries at most 32 candidate spots.
		/// Directions start along the line from the play area's center through pos and fan out to
		/// alternating sides in 15 degree steps. Each candidate sits at a random distance of 150 to
		/// 250 from pos.
		/// </summary>
		public void SpawnCornerEnemiesAroundPosition(Vector2 pos)
		{
			// 15 degrees converted to radians, about 0.2618.
			float increment = 15.0f * (float)Math.PI / 180.0f;
			// Angle of the vector from the center to pos, so an offset of 0 points further away
			// from the center, past pos.
			float angle_offset = global.VectorToAngle (pos - global.GetCenter ());
			int num_creepers = 0;
			Vector2 new_pos = Vector2.Zero;
			// Integer division in (i+1)/2 pairs the steps: i = 0 gives 0, i = 1 and 2 give 1, and
			// i = 3 and 4 give 2. Even i adds the angle and odd i subtracts it, so the angles run
			// 0, -15, +15, -30, +30 degrees, ending at +225 for i = 30 and -240 for i = 31.
			for (int i = 0; i < 32; i++)
			{
				if (i % 2 == 0)
				{
					new_pos = pos + (global.AngleToVector (angle_offset + (((i+1) / 2) * increment)) * global.RandomRange (150.0f, 250.0f));
				}
				else
				{
					new_pos = pos + (global.AngleToVector (angle_offset - (((i+1) / 2) * increment)) * global.RandomRange (150.0f, 250.0f));
				}

				// A candidate that fails the play-space test with margin 35 is dropped without
				// being counted. The loop can therefore run through all 32 tries and place fewer
				// creepers than corner_count + 1.
				if (global.InPlaySpace(new_pos, 35.0f))
				{
					// The count rises before CreateEnemy is called; if the create fails, the break
					// below ends the ring.
					num_creepers++;
					int id = global.enemy_manager.CreateEnemy (new_pos, EnemyType.ET_CREEPER);
					// A negative id means no enemy was made, and the break stops any further
					// attempts for this ring.
					if (id > -1)
					{
						// Corner creepers are worth no score and use the red color pair. They get
						// 300 hit points times the difficulty's toughness factor and a behavior
						// timer drawn from 5 to 10.
						global.enemy_manager.enemy [id].score_value = 0;
						global.enemy_manager.enemy [id].color = global.C_red2;
						global.enemy_manager.enemy [id].color2 = global.C_red1;
						global.enemy_manager.enemy [id].hp = 300.0f * global.d_tough_hp[global.difficulty];
						global.enemy_manager.enemy [id].behavior_timer = global.RandomRange (5.0f, 10.0f);
					}
					else
					{
						break;
					}
					// Example: with corner_count at 2, the loop stops after the third spot that
					// passes the play-space test.
					if (num_creepers >= corner_count + 1)
					{
						break;
					}
				}
			}
		}

        /// <summary>
        /// Halts pattern updates but leaves the slots, the clock and finished untouched. The next
        /// Update takes the inactive branch and raises finished once no enemies are left.
        /// </summary>
        public void Stop()
        {
            current_spawn = 0;
            spawn_active = false;
        }

        /// <summary>
        /// Fresh start for a wave or challenge. It sets the clock to 0, corner_count to 0 and
        /// spawning on, then reinitializes every slot so the Setup method that follows fills clean
        /// slots. group_time_accelerator and corner_timer keep their current values.
        /// </summary>
        public void InitialSetup()
        {
            current_spawn = 0;
            finished = false;
            spawn_active = true;
            group_time_elapsed = 0.0f;

			corner_count = 0;

            //reset all spawn patterns
            for (int i = 0; i < MAX_SPAWN_PATTERNS; i++)
            {
                spawn_pattern[i].Initialize(global);
            }
        }

        /// <summary>
        /// Reinitializes all 50 slots, not just the first num_spawns, so a shorter wave never
        /// inherits patterns from a longer one in its higher slots. Unlike InitialSetup, it leaves
        /// the clock, the flags and the corner state alone.
        /// </summary>
        public void ResetCurrentWave()
        {
            for (int i = 0; i < MAX_SPAWN_PATTERNS; i++)
            {
                spawn_pattern[i].Initialize(global);
            }
        }

        /// <summary>
        /// Moves the clock just past the earliest pending spawn among unfinished patterns: that
        /// time plus a random 1 to 2 seconds divided by spawn speed. Example: an earliest time of
        /// 42.0 at speed 1.0 gives a clock of 43 to 44, and at speed 2.0 it gives 42.5 to 43.
        /// </summary>
        public void AdjustWaveTimes()
        {
            // Sentinel value. If every pattern is finished, nothing lowers it and the clock lands
            // above 10000.
            float earliest = 9999.0f;
            for (int i = 0; i < num_spawns; i++)
            {
                if (!spawn_pattern[i].finished)
                {
                    // Reads spawn_time at next_spawn. For unfinished slots, the restore step in
                    // SpawnNextWave has just checked that next_spawn is below last_spawn.
                    if (spawn_pattern[i].spawn_time[spawn_pattern[i].next_spawn] < earliest)
                    {
                        earliest = spawn_pattern[i].spawn_time[spawn_pattern[i].next_spawn];
                    }
                }
            }
            group_time_elapsed = earliest + ((global.RandomRange(1.0f, 2.0f) / global.d_spawn_speed[global.difficulty]));
        }

        /// <summary>
        /// Builds the patterns for the current wave_num or challenge. With initial set, it starts
        /// fresh through InitialSetup. Otherwise it snapshots each slot's next_spawn, wipes the
        /// slots, reruns the selected Setup method, writes the snapshot back and retimes the clock.
        /// Both paths use the same selection below.
        /// </summary>
        public void SpawnNextWave(bool initial)
        {
            int i;

            if (initial)
            {
                InitialSetup();
            }
            else
            {
                // The snapshot covers every slot in slot order. The write-back after the Setup
                // call matches progress to slots by index alone.
                for (i = 0; i < MAX_SPAWN_PATTERNS; i++)
                {
                    old_spawn[i] = spawn_pattern[i].next_spawn;
                }
                ResetCurrentWave();
            }

            // A challenge value of -1 selects the regular wave table; any other value selects a
            // challenge by index.
            if (global.challenge == -1)
            {
                // The method suffix is not the wave number: wave 4 runs SetupWave05 and wave 24
                // runs SetupWave30. A wave_num outside 1 to 24 matches no case, which leaves the
                // freshly initialized slots unfilled and num_spawns unchanged.
                switch (global.wave_num)
                {
                    case 1 : SetupWave01(); break;
                    case 2 : SetupWave02(); break;
                    case 3 : SetupWave03(); break;
                    case 4 : SetupWave05(); break;
                    case 5 : SetupWave06(); break;
                    case 6 : SetupWave07(); break;
                    case 7 : SetupWave09(); break;
                    case 8 : SetupWave10(); break;
                    case 9 : SetupWave11(); break;
                    case 10: SetupWave12(); break;
                    case 11: SetupWave13(); break;
                    case 12: SetupWave15(); break;
                    case 13: SetupWave16(); break;
                    case 14: SetupWave17(); break;
                    case 15: SetupWave19(); break;
                    case 16: SetupWave20(); break;
                    case 17: SetupWave21(); break;
                    case 18: SetupWave22(); break;
                    case 19: SetupWave23(); break;
                    case 20: SetupWave25(); break;
                    case 21: SetupWave26(); break;
                    case 22: SetupWave27(); break;
                    case 23: SetupWave29(); break;
                    case 24: SetupWave30(); break;
                }
            }
            else
            {
                // Challenges 0 to 5 map to SetupChallenge01 through SetupChallenge06. Other values
                // match no case, with the same result as an unmatched wave number.
                switch (global.challenge)
                {
                    case 0: SetupChallenge01(); break;
                    case 1: SetupChallenge02(); break;
                    case 2: SetupChallenge03(); break;
                    case 3: SetupChallenge04(); break;
                    case 4: SetupChallenge05(); break;
                    case 5: SetupChallenge06(); break;
                }
            }

            if (!initial)
            {
                for (i = 0; i < MAX_SPAWN_PATTERNS; i++)
                {
                    // Restores progress by slot index. The optional boulder patterns take the
                    // first slots, so whether FindLowestUpgrade returns below 2 during this
                    // rebuild decides which pattern each restored index lands on.
                    spawn_pattern[i].next_spawn = old_spawn[i];
                    // A slot at or past its last_spawn is marked finished, so AdjustWaveTimes
                    // skips it. The check runs on all 50 slots, including those beyond num_spawns.
                    if (spawn_pattern[i].next_spawn >= spawn_pattern[i].last_spawn)
                    {
                        spawn_pattern[i].finished = true;
                    }
                }

                // Runs after the write-back so that it sees the restored next_spawn and finished
                // values.
                AdjustWaveTimes();
            }
        }

        /// <summary>
        /// Calls Create on slot n with the given parameters and returns n + 1, the next free slot.
        /// That return value lets each Setup method chain its calls through one counter. n must
        /// stay below MAX_SPAWN_PATTERNS, or the array access throws.
        /// </summary>
        public int AddSpawnPattern(int n, EnemyType et, int c_add, int c_mult, SpawnPatternTypes spt, float start_offset, float speed, float variation)
        {
            spawn_pattern[n].Create(et, c_add, c_mult, spt, start_offset, speed, variation);
            return n + 1;
        }

        /// <summary>
        /// Thirty-one patterns grouped by start offset around 0, 40, 80, 114 to 119, 156 to 160,
        /// 200 to 204 and 244 to 250, with one boulder at 114. Speeds are 1.0 in the first groups,
        /// 0.9 in the group near 80, 1.0 again from 114 and 1.1 from offset 119 on.
        /// </summary>
        public void SetupChallenge01()
        {
            int current = 0;

            // Each Setup method fills slots from 0 upward; AddSpawnPattern returns the next free
            // slot, and the final count becomes num_spawns. The order of the calls does not set
            // the timing. Start offsets decide that, which is why they can appear out of order, as
            // in 156 to 160.
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 2, 2, SpawnPatternTypes.SP_TOP_BOTTOM1, 0.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_CORNER2, 1.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 2, SpawnPatternTypes.SP_TOP_BOTTOM1, 40.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER2, 41.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 2, SpawnPatternTypes.SP_LEFT_RIGHT1, 42.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 80.0f, 0.9f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 81.0f, 0.9f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_CORNER2, 82.0f, 0.9f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 83.0f, 0.9f, 0.5f);
            // Each boulder pattern in the Setup methods uses SP_RANDOM_ONCE, speed 1.0 and
            // variation 0.0.
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 114.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 116.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 3, SpawnPatternTypes.SP_TOP_BOTTOM2, 117.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_CORNER2, 118.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 119.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 159.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 156.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 160.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER2, 157.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_CORNER1, 158.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 2, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 200.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 2, 2, SpawnPatternTypes.SP_LEFT_RIGHT1, 201.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 2, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 202.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER2, 203.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 1, SpawnPatternTypes.SP_CORNER2, 204.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 244.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 245.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 246.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 247.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_CORNER2, 250.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 249.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 248.0f, 1.1f, 0.5f);
            
            // num_spawns must be set after the last AddSpawnPattern, because Update and
            // AdjustWaveTimes read only this many slots.
            num_spawns = current;
        }

        /// <summary>
        /// Twenty-six patterns built from ET_COWARD, ET_COWARD2, ET_TANK, ET_TANK2, ET_HULK and
        /// ET_BLASTER groups near 0, 40, 80, 119 to 122, 160, 200 and 248, with a boulder at 119.
        /// The last two groups run at speed 1.2 and the rest at 1.0.
        /// </summary>
        public void SetupChallenge02()
        {
            int current = 0;

            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 1.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_CORNER1, 0.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_CORNER1, 41.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_RANDOM2, 40.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 42.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_CORNER3, 43.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_CORNER1, 80.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 81.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 1, 1, SpawnPatternTypes.SP_CORNER2, 82.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 119.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 120.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER2, 121.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_CORNER1, 122.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_RANDOM2, 160.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 161.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 162.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 163.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 200.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 201.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER2, 202.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 203.0f, 1.2f, 0.5f);            
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 2, 1, SpawnPatternTypes.SP_RANDOM1, 248.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 249.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 250.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 251.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 252.0f, 1.2f, 0.5f);                      

            num_spawns = current;
        }

        /// <summary>
        /// Thirty-five patterns mixing horde, creeper, floater, spider, streaker and wanderer types
        /// in groups near 0, 40, 80, 119 to 125, 160, 200 and 240, with a boulder at 119. The
        /// patterns at 162 and 163 use variation 0.25 instead of 0.5, and the wanderer patterns run
        /// at speed 1.1.
        /// </summary>
        public void SetupChallenge03()
        {
            int current = 0;

            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 2, 2, SpawnPatternTypes.SP_LEFT_RIGHT3, 0.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 1.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 2, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 40.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_CORNER2, 41.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 42.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_CORNER3, 43.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_RANDOM1, 44.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 80.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_CORNER1, 83.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 81.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 2, 1, SpawnPatternTypes.SP_RANDOM2, 82.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 84.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 119.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 2, SpawnPatternTypes.SP_CORNER1, 120.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 121.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 2, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 123.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_CORNER3, 122.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 124.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 125.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 160.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_CORNER3, 161.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 162.0f, 1.0f, 0.25f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 163.0f, 1.0f, 0.25f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_CORNER2, 201.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 200.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 202.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 203.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_RANDOM2, 204.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 240.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 241.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 242.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 243.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 244.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_CORNER2, 245.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 246.0f, 1.1f, 0.5f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Twenty-three tank, hulk and blaster patterns on a 32-second spacing, with groups
        /// starting at 0, 32, 64, 96, 128, 160, 192, 224 and 256. All run at speed 0.8 except the
        /// boulder at 127, which runs at 1.0.
        /// </summary>
        public void SetupChallenge04()
        {
            int current = 0;

            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 0.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 32.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_RANDOM2, 33.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 64.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 65.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 1, 1, SpawnPatternTypes.SP_CORNER2, 96.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 1, 2, SpawnPatternTypes.SP_TOP_BOTTOM3, 97.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 127.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER1, 128.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 0, 1, SpawnPatternTypes.SP_RANDOM1, 129.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER2, 160.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 161.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 162.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 192.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_RANDOM1, 193.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 2, 2, SpawnPatternTypes.SP_RANDOM2, 194.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 0, 1, SpawnPatternTypes.SP_CORNER2, 224.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 2, SpawnPatternTypes.SP_RANDOM1, 225.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER3, 226.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 0, 1, SpawnPatternTypes.SP_CORNER2, 256.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 257.0f, 0.8f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_CORNER3, 258.0f, 0.8f, 0.5f);
            
            num_spawns = current;
        }
        
        /// <summary>
        /// Forty-five patterns, the largest count among the Setup methods and still within the 50
        /// slots. All use speed 1.5 and variation 1.0 except the boulder at 119. Groups sit at
        /// offsets 0 to 5, 60 to 66, 119 to 127, 180 to 189 and 240 to 252.
        /// </summary>
        public void SetupChallenge05()
        {
            int current = 0;

            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 0.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 1, 1, SpawnPatternTypes.SP_CORNER2, 1.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER3, 2.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 3.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 4.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_RANDOM1, 5.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_RANDOM1, 61.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 63.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 64.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 0, 1, SpawnPatternTypes.SP_CORNER2, 65.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 60.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 62.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 2, SpawnPatternTypes.SP_TOP_BOTTOM1, 66.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 119.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 121.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 122.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 123.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_CORNER3, 124.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_CORNER2, 125.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 120.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 126.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 127.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 181.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 182.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 183.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER3, 184.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_CORNER2, 185.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 180.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 186.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 187.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 188.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_RANDOM1, 189.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 240.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 241.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 242.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 243.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 244.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_CORNER2, 245.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_CORNER2, 246.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_RANDOM1, 247.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 248.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 249.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 250.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 251.0f, 1.5f, 1.0f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_RANDOM1, 252.0f, 1.5f, 1.0f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Fourteen patterns, including one SP_CENTER pattern each for ET_BOSS1, ET_BOSS2 and
        /// ET_BOSS3 at offsets 40, 120 and 200. Boulders come at 75 and 155, and small mixed groups
        /// fill the gaps.
        /// </summary>
        public void SetupChallenge06()
        {
            int current = 0;

            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 0.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 1.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_CORNER3, 2.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOSS1, 0, 1, SpawnPatternTypes.SP_CENTER, 40.0f, 1.0f, 0.5f);
            // The integer literal 75 converts implicitly to the float start_offset.
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 75, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 0, 1, SpawnPatternTypes.SP_CORNER3, 80.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 81.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_RANDOM2, 82.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOSS2, 0, 1, SpawnPatternTypes.SP_CENTER, 120.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 155.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_CORNER1, 160.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 161.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_CORNER2, 162.0f, 1.0f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BOSS3, 0, 1, SpawnPatternTypes.SP_CENTER, 200.0f, 1.0f, 0.5f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Wave 1: three patterns at offsets 1 to 3 and speed 1.35, plus one boulder at 26.0 when
        /// the lowest upgrade is below 2. Unlike later waves, there is no boulder at 0.
        /// </summary>
        public void SetupWave01()
        {
            int current = 0;

            // A lowest upgrade below 2 adds the boulder patterns first. Each one moves the
            // remaining patterns up a slot and raises num_spawns by one.
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 26.0f, 1.0f, 0.0f);
            }
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 3.0f, 1.35f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.35f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_CORNER2, 2.0f, 1.35f, 0.5f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Wave 2: one tank pattern and four single-coward patterns at offsets 1 to 4 and speed
        /// 1.25. With low upgrades, boulders come at 0 and 24, for 7 slots in all.
        /// </summary>
        public void SetupWave02()
        {
            int current = 0;

            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 24.0f, 1.0f, 0.0f);
            }
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 2.5f, 1.25f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_RANDOM2, 1.0f, 1.25f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_RANDOM2, 3.0f, 1.25f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_RANDOM1, 2.0f, 1.25f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_RANDOM1, 4.0f, 1.25f, 0.5f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Wave 3: horde, spider and wanderer patterns at offsets 1 to 3 and speed 1.2, with
        /// optional boulders at 0 and 22.
        /// </summary>
        public void SetupWave03()
        {
            int current = 0;

            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 22.0f, 1.0f, 0.0f);
            }
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 2.5f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 1.5f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 3.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 2, SpawnPatternTypes.SP_LEFT_RIGHT2, 2.0f, 1.2f, 0.5f);
            
            num_spawns = current;
        }

        public void SetupWave04()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 23.0f, 1.0f, 0.0f);
            }
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 2.5f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 3.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 1.0f, 1.2f, 0.5f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Wave 4: fifteen ET_FLOATER patterns of type SP_RANDOM_SPECIAL, one every 0.2 from 1.0 to
        /// 3.8, each at speed 1.0 with variation 0.0. The optional boulders at 0 and 23 come first,
        /// for up to 17 slots.
        /// </summary>
        public void SetupWave05()
        {
            int current = 0;

            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 23.0f, 1.0f, 0.0f);
            }
            // wm holds the enemy type shared by the block below, so the whole block's type can be
            // changed in one place.
            EnemyType wm = EnemyType.ET_FLOATER;
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.2f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.4f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.6f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.8f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.2f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.4f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.6f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.8f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.0f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.2f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.4f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.6f, 1.0f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.8f, 1.0f, 0.0f);
            
            num_spawns = current;
        }

        /// <summary>
        /// Wave 5: hulk patterns at 2 and 4 and two coward patterns at 1 and 5, speed 1.3, with
        /// optional boulders at 0 and 25.
        /// </summary>
        public void SetupWave06()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 2, SpawnPatternTypes.SP_CORNER1, 5.0f, 1.3f, 0.5f);

            num_spawns = current;
        }

        /// <summary>
        /// Wave 6: four horde patterns at offsets 1 to 4, one streaker and one floater, all at
        /// speed 1.1, with optional boulders at 0 and 22.
        /// </summary>
        public void SetupWave07()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 22.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 4.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_RANDOM2, 3.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_RANDOM2, 2.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 1, SpawnPatternTypes.SP_RANDOM2, 1.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 2, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 2.0f, 1.1f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 3.0f, 1.1f, 0.5f);

            num_spawns = current;
        }

        public void SetupWave08()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 2, SpawnPatternTypes.SP_CORNER2, 3.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_CORNER1, 5.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 7: only a tank pattern at 1 and a blaster pattern at 3, speed 1.25, after optional
        /// boulders at 0 and 25.
        /// </summary>
        public void SetupWave09()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 2, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 1.0f, 1.25f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 3.0f, 1.25f, 0.5f);
           

            num_spawns = current;
        }

        /// <summary>
        /// Wave 8: a single ET_BOSS1 pattern at SP_CENTER from offset 3.0, with one optional
        /// boulder at 0. CornerCamp does nothing on this wave because 8 is a multiple of 8.
        /// </summary>
        public void SetupWave10()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
            }
            current = AddSpawnPattern (current, EnemyType.ET_BOSS1, 0, 1, SpawnPatternTypes.SP_CENTER, 3.0f, 1.0f, 0.5f);
                        
            num_spawns = current;
        }

        /// <summary>
        /// Wave 9: three patterns at offsets 1 to 3 and speed 1.3, two of them ET_COWARD2, with
        /// optional boulders at 0 and 25.
        /// </summary>
        public void SetupWave11()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 2, 1, SpawnPatternTypes.SP_CORNER1, 1.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 10: six patterns at speed 1.3. Three SP_RANDOM2 spider patterns at 1.5, 2.5 and 3.5
        /// run alongside creeper and spider patterns that use the side types.
        /// </summary>
        public void SetupWave12()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 2.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_RANDOM2, 1.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_RANDOM2, 2.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 1, SpawnPatternTypes.SP_RANDOM2, 3.5f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 11: two ET_TANK2 patterns, a blaster and two coward patterns at offsets 1 to 4 and
        /// speed 1.2, with optional boulders at 0 and 23.
        /// </summary>
        public void SetupWave13()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 23.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_CORNER2, 4.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 2.5f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 4.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 1.0f, 1.2f, 0.5f);

            num_spawns = current;
        }


        public void SetupWave14()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 25.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 0, 2, SpawnPatternTypes.SP_LEFT_RIGHT1, 5.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_RANDOM1, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 2, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 1, 2, SpawnPatternTypes.SP_LEFT_RIGHT2, 4.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 12: eighteen ET_FLOATER2 SP_RANDOM_SPECIAL patterns, one every 0.2 from 1.0 to 4.4
        /// at speed 1.2, after one optional boulder at 0.
        /// </summary>
        public void SetupWave15()
        {
            int current = 0;

            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
            }
            EnemyType wm = EnemyType.ET_FLOATER2;
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.0f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.2f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.4f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.6f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.8f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.0f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.2f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.4f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.6f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.8f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.0f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.2f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.4f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.6f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.8f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.0f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.2f, 1.2f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.4f, 1.2f, 0.0f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 13: three horde patterns at 2, 3 and 4 plus coward and streaker patterns at speed
        /// 1.2. From this wave on, the regular table adds only one optional boulder, at 0.
        /// </summary>
        public void SetupWave16()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 2.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 3.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 4.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 1.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 1, SpawnPatternTypes.SP_RANDOM2, 5.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 4.0f, 1.2f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 14: eight patterns at speed 1.3. Each of four types appears twice, two seconds
        /// apart, so the offsets pair up as 1 and 3 or 2 and 4.
        /// </summary>
        public void SetupWave17()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_RANDOM2, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_CORNER2, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_RANDOM2, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 0, 1, SpawnPatternTypes.SP_CORNER2, 2.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        public void SetupWave18()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 1, SpawnPatternTypes.SP_CORNER1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 2, SpawnPatternTypes.SP_RANDOM1, 5.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 2.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 15: a streaker pattern at 1, an ET_HULK2 pattern at 3 and a hulk pattern at 2, all
        /// at speed 1.3.
        /// </summary>
        public void SetupWave19()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER1, 2.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 16: a single ET_BOSS2 pattern at SP_CENTER from offset 3.0. As on wave 8,
        /// CornerCamp is off because 16 is a multiple of 8.
        /// </summary>
        public void SetupWave20()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_BOSS2, 0, 1, SpawnPatternTypes.SP_CENTER, 3.0f, 1.0f, 0.5f);
                        
            num_spawns = current;
        }


        /// <summary>
        /// Wave 17: eight coward and eight spider patterns at half-second steps, split between
        /// SP_LEFT_RIGHT1 and SP_LEFT_RIGHT3, plus one streaker pattern. With the optional boulder
        /// this fills 18 slots.
        /// </summary>
        public void SetupWave21()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);    
            }
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 2.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 3.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 4.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 1.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 2.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 3.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 4.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 1.0f, 1.3f, 0.5f);
            
            num_spawns = current;
        }


        /// <summary>
        /// Wave 18: four patterns at speed 1.2 whose offsets run 4, 3, 2, 1 in call order. Slot
        /// order differs from start order here.
        /// </summary>
        public void SetupWave22()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 4.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 3.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_CORNER1, 2.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_RANDOM2, 1.0f, 1.2f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 19: four patterns at speed 1.2, again listed with offsets from 4 down to 1.
        /// </summary>
        public void SetupWave23()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 4.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 0, 1, SpawnPatternTypes.SP_CORNER2, 3.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT3, 2.0f, 1.2f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT2, 1.0f, 1.2f, 0.5f);

            num_spawns = current;
        }


        public void SetupWave24()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 0, 2, SpawnPatternTypes.SP_CORNER1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 2, SpawnPatternTypes.SP_CORNER3, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 1, 2, SpawnPatternTypes.SP_RANDOM1, 1.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 20: two blocks of fourteen SP_RANDOM_SPECIAL patterns, one every 0.3 from 1.0 to
        /// 4.9, then three creeper patterns at 1.0, 2.5 and 4.0, all at speed 1.4. With the boulder
        /// that makes 32 slots.
        /// </summary>
        public void SetupWave25()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            EnemyType wm = EnemyType.ET_HORDE;
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.0f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.3f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.6f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.9f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.2f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.5f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.8f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.1f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.4f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.7f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.0f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.3f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.6f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.9f, 1.4f, 0.0f);
            // This assignment keeps ET_HORDE, so the block below starts a second horde pattern at
            // each offset from 1.0 to 4.9.
            wm = EnemyType.ET_HORDE;
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.0f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.3f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.6f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.9f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.2f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.5f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.8f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.1f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.4f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 3.7f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.0f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.3f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.6f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.9f, 1.4f, 0.0f);
            wm = EnemyType.ET_CREEPER;
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 1.0f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 2.5f, 1.4f, 0.0f);
            current = AddSpawnPattern (current, wm, 0, 1, SpawnPatternTypes.SP_RANDOM_SPECIAL, 4.0f, 1.4f, 0.0f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 21: six patterns with offsets spread from 1 to 6 and speed 1.3, including two hulk
        /// patterns and a tank pattern.
        /// </summary>
        public void SetupWave26()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 1, SpawnPatternTypes.SP_CORNER1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 2, 2, SpawnPatternTypes.SP_TOP_BOTTOM1, 5.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_CORNER2, 4.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_WANDERER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 6.0f, 1.3f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 22: six patterns at speed 1.3, all starting between offsets 1.0 and 3.0.
        /// </summary>
        public void SetupWave27()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_RANDOM1, 1.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 3.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_RANDOM2, 2.0f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 1.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_RANDOM1, 1.5f, 1.3f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 1, 1, SpawnPatternTypes.SP_CORNER1, 2.5f, 1.3f, 0.5f);

            num_spawns = current;
        }


        public void SetupWave28()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_CREEPER, 1, 1, SpawnPatternTypes.SP_CORNER1, 2.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_SPIDER, 2, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 3.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER2, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 4.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_TOP_BOTTOM3, 5.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK2, 0, 1, SpawnPatternTypes.SP_LEFT_RIGHT1, 1.5f, 1.4f, 0.5f);

            num_spawns = current;
        }


        /// <summary>
        /// Wave 23: seven patterns at speed 1.4. Five of them use SP_RANDOM1 or SP_RANDOM2 and two
        /// enter through SP_TOP_BOTTOM1 and SP_TOP_BOTTOM2.
        /// </summary>
        public void SetupWave29()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_COWARD2, 1, 1, SpawnPatternTypes.SP_RANDOM1, 2.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_FLOATER2, 1, 1, SpawnPatternTypes.SP_RANDOM1, 1.5f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HORDE, 1, 1, SpawnPatternTypes.SP_RANDOM2, 2.5f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_STREAKER, 0, 1, SpawnPatternTypes.SP_RANDOM2, 3.5f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_TANK, 0, 1, SpawnPatternTypes.SP_RANDOM1, 4.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_HULK2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM1, 1.0f, 1.4f, 0.5f);
            current = AddSpawnPattern (current, EnemyType.ET_BLASTER2, 0, 1, SpawnPatternTypes.SP_TOP_BOTTOM2, 3.0f, 1.4f, 0.5f);

            num_spawns = current;
        }

        /// <summary>
        /// Wave 24: a single ET_BOSS3 pattern at SP_CENTER from offset 3.0. As on waves 8 and 16,
        /// CornerCamp is off because 24 is a multiple of 8.
        /// </summary>
        public void SetupWave30()
        {
            int current = 0;
            if (global.item_manager.FindLowestUpgrade() < 2)
            {
                current = AddSpawnPattern (current, EnemyType.ET_BOULDER, 0, 1, SpawnPatternTypes.SP_RANDOM_ONCE, 0.0f, 1.0f, 0.0f);
                    
            }
            current = AddSpawnPattern (current, EnemyType.ET_BOSS3, 0, 1, SpawnPatternTypes.SP_CENTER, 3.0f, 1.0f, 0.5f);
            
            // The result is 1 or 2 slots, depending on whether the boulder was added.
            num_spawns = current;
        }
    }
}
