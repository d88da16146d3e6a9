/*
 * Models one enemy from spawn to death. Create sets its stats, colours and behaviour seeds from
 * its EnemyType and the difficulty tables on Global, and adds its weight to the enemy manager's
 * count. Update runs once per frame: it fades the enemy in, recovers awareness, runs the
 * type-specific MaybeMove and MaybeFire, handles borders and then integrates motion. Every
 * movement helper works by adding impulses through AddMotion, mostly scaled by aware, so the stun
 * in ApplyDamage weakens every behaviour at once. Destroy awards score, effects and drops; for a
 * boss it first runs a timed death sequence that MaybeMove drives by calling Destroy again each
 * frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
	/// <summary>
	/// The constructor leaves an Enemy dead, and Create brings it to life. Destroy only clears
	/// alive, so the same object can be created again, and any field that Create does not assign
	/// keeps the value it already held.
	/// </summary>
	public class Enemy : EntityBase
	{
		/// <summary>
		/// Slot index passed to Create. PushEnemies compares it with sorter entries, so an
		/// overlapping pair is pushed only from the side of the higher-numbered enemy.
		/// </summary>
		public int enemy_num;
		/// <summary>
		/// Fade level from 0 to 1. Update raises it, boss 2 lowers it while warping, and contact
		/// damage, boss movement and boss firing all wait until it is close to 1.
		/// </summary>
		public float alpha;
		public Color color;
		public Color color2;
		public Color color_glow;
		public Color color_bright;
		public Vector2 scale;
		/// <summary>
		/// Cached size * size for the overlap tests. Create and AdjustSize recompute it, so any
		/// other code that changes size must refresh it too.
		/// </summary>
		public float size_sq;
		/// <summary>
		/// Hit flash. ApplyDamage raises it by dmg / 20, capped at 0.85, and Update lowers it by
		/// 0.2 per frame, so a full flash fades in five frames.
		/// </summary>
		public float flash;
		public float bright;
		public EnemyType type;
		public TeamType team;
		public int texture_index;
		public float hp;
		public float max_hp;
		public float mass;
		/// <summary>
		/// Multiplier from 0 to 1 applied to most movement strengths. Update adds aware_recover to
		/// it each frame and ApplyDamage subtracts the stun from it. A floater recovering 0.02 per
		/// frame goes from 0 to full in 50 frames.
		/// </summary>
		public float aware;
		public float aware_recover;
		/// <summary>
		/// This enemy's weight in global.enemy_manager.enemy_count: added in Create and subtracted
		/// in Destroy. Zero for boulders and boss 2 projectiles.
		/// </summary>
		public int enemy_count;
		public int score_value;
		/// <summary>
		/// Destroy passes 0.005 times this to AddStarBonus, so a value of 10 adds 0.05.
		/// </summary>
		public float star_bonus;
		/// <summary>
		/// Scales the particle counts, the screen shake and, for bosses, the size of the final
		/// explosion.
		/// </summary>
		public int explosion_dots;
		/// <summary>
		/// Frames until the next shot. MaybeFire lowers it by one each frame and fires when it
		/// reaches 0.
		/// </summary>
		public int refire_delay;
		/// <summary>
		/// Shots left in the current blaster burst; 0 means the enemy is not bursting.
		/// </summary>
		public int burst_size;
		/// <summary>
		/// Phase counter for the boss 2 and boss 3 state machines.
		/// </summary>
		public int stage;
		/// <summary>
		/// Enemy slot that an ET_B3_SAT keeps away from, found by FindBossNum.
		/// </summary>
		public int target;
		public bool spawn_effects;
		public bool boss;
		public bool dying;
		public bool warping;
		/// <summary>
		/// Seconds left in a boss death sequence. Destroy sets it to 10, and both Destroy and hits
		/// on a dying boss count it down.
		/// </summary>
		public float death_timer;
		/// <summary>
		/// Per-type flag: the sideways direction for cowards, or for spiders whether the next timer
		/// expiry spawns a child.
		/// </summary>
		public bool random_move;
		public float avoidance;
		/// <summary>
		/// General per-type timer. Depending on the type it counts down to a direction change, a
		/// charge, a firing phase or a split, or counts up to strengthen a pull.
		/// </summary>
		public float behavior_timer;
		public float behavior_timer2;
		/// <summary>
		/// Per-type value: the angle for MoveCircular, the sideways or pursuit strength for cowards
		/// and spiders, and the fast-fire timer for boss 1.
		/// </summary>
		public float randomizer;
		/// <summary>
		/// Destination for the random wandering helpers.
		/// </summary>
		public Vector2 move_target;
		/// <summary>
		/// Looping sound started when a boss begins dying; kept here so the final explosion can
		/// stop it.
		/// </summary>
		public Cue dying_cue;
		
		public Enemy ( Global g )
		{
			global = g;
			alive = false;
		}
		
		/// <summary>
		/// Call this with the slot index and a type. It resets the shared state, applies the type's
		/// overrides, then registers the enemy, turns it towards the nearest player and spawns the
		/// appear effects. Boss types also add a boss meter to the back UI layer.
		/// </summary>
		public void Create ( Vector2 p, int e_num, EnemyType t )
		{
			enemy_num = e_num;
			position = p;
			alpha = 0.0f;
			aware = 0.0f;
			type = t;
			team = TeamType.TT_ENEMY;
			direction = Vector2.Zero;
			movement = Vector2.Zero;
			speed = 0.0f;
			rotation = 0.0f;
			flash = 0.0f;
			dying = false;
			warping = false;
			death_timer = 0.0f;
			// These defaults stand for every type that does not override them. For example,
			// ET_FLOATER2 keeps star_bonus 2, ET_COWARD keeps aware_recover 0.02 and ET_B3_HORDE
			// keeps enemy_count 1. Fields that are not reset here, such as behavior_timer,
			// randomizer, refire_delay and stage, are set only by the cases that use them.
			scale.X = 0.5f;
			scale.Y = 0.5f;
			friction.X = 0.02f;
			friction.Y = 0.005f;
			friction.Z = 0.002f;
			max_speed = 13.0f;
			size = 20.0f;
			avoidance = 0.3f;
			enemy_count = 1;
			score_value = 50;
			hp = 25.0f;
			mass = 10.0f;
			aware_recover = 0.02f;
			spawn_effects = true;
			boss = false;
			star_bonus = 2.0f;
			
			switch ( type )
			{
			case EnemyType.ET_FLOATER:
				texture_index = (int) TextureList.ENEMY_FLOATER;
				scale.X = 0.32f;
				scale.Y = 0.32f;
				// Speed is scaled by d_move_speed, and hp by d_mild_hp, d_tough_hp or d_boss_hp,
				// each indexed by global.difficulty. This way one difficulty setting retunes every
				// type.
				max_speed = 13.0f * global.d_move_speed[global.difficulty];
				size = 22.0f;
				avoidance = 0.3f;
				enemy_count = 1;
				hp = 25.0f * global.d_mild_hp[global.difficulty];
				mass = 10.0f;
				aware_recover = 0.02f;
				friction.X = 0.02f;
				friction.Y = 0.005f;
				friction.Z = 0.002f;
				score_value = 150;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				explosion_dots = 10;
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_FLOATER2:
				texture_index = (int) TextureList.ENEMY_FLOATER2;
				scale.X = 0.4f;
				scale.Y = 0.4f;
				max_speed = 15.0f * global.d_move_speed[global.difficulty];
				size = 26.0f;
				avoidance = 0.3f;
				enemy_count = 1;
				hp = 40.0f * global.d_mild_hp[global.difficulty];
				mass = 20.0f;
				aware_recover = 0.04f;
				friction.X = 0.02f;
				friction.Y = 0.005f;
				friction.Z = 0.001f;
				score_value = 250;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				explosion_dots = 15;
				break;
				
			case EnemyType.ET_COWARD:
				texture_index = (int) TextureList.ENEMY_COWARD;
				scale.X = 0.36f;
				scale.Y = 0.36f;
				size = 25.0f;
				max_speed = 10.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.6f;
				friction.X = 0.05f;
				friction.Y = 0.015f;
				mass = 8.0f;
				// random_move chooses which side MoveSideways pushes towards, and
				// MaybeChangeDirection flips it later.
				random_move = global.AlternatingBool ( 0 );
				// Countdown used by MaybeChangeDirection. It only runs while the coward moves
				// slower than the speed threshold.
				behavior_timer = global.RandomRange ( 0.3f, 0.5f );
				// Sideways push strength for MoveSideways, rerolled into the same 0.3 to 0.4 range
				// on each direction change.
				randomizer = global.RandomRange ( 0.3f, 0.4f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				score_value = 100;
				hp = 5.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 10;
				// Initial frames before the first shot. Later delays come from MaybeFire and are
				// scaled by d_refire_rate.
				refire_delay = global.RandomByteRange ( 65, 120 );
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_COWARD2:
				texture_index = (int) TextureList.ENEMY_COWARD2;
				scale.X = 0.35f;
				scale.Y = 0.35f;
				size = 20.0f;
				max_speed = 12.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.6f;
				friction.X = 0.05f;
				friction.Y = 0.01f;
				mass = 6.0f;
				random_move = global.AlternatingBool ( 1 );
				behavior_timer = global.RandomRange ( 0.4f, 1.0f );
				randomizer = global.RandomRange ( 0.3f, 0.4f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				score_value = 200;
				hp = 10.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 10;
				refire_delay = global.RandomByteRange ( 45, 100 );
				break;
				
			case EnemyType.ET_TANK:
				texture_index = (int) TextureList.ENEMY_TANK;
				scale.X = 0.4f;
				scale.Y = 0.4f;
				size = 30.0f;
				max_speed = 7.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.08f;
				friction.Y = 0.03f;
				mass = 40.0f;
				aware_recover = 0.05f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 2;
				score_value = 300;
				hp = 55.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 20;
				refire_delay = global.RandomByteRange ( 45, 65 );
				break;
				
			case EnemyType.ET_TANK2:
				texture_index = (int) TextureList.ENEMY_TANK2;
				scale.X = 0.45f;
				scale.Y = 0.45f;
				size = 34.0f;
				max_speed = 6.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.25f;
				friction.X = 0.08f;
				friction.Y = 0.02f;
				mass = 60.0f;
				aware_recover = 0.05f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 2;
				score_value = 450;
				hp = 85.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 35;
				refire_delay = global.RandomByteRange ( 40, 55 );
				star_bonus = 3.0f;
				break;
				
			case EnemyType.ET_BOULDER:
				texture_index = (int) TextureList.ENEMY_BOULDER;
				scale.X = 1.0f;
				scale.Y = 1.0f;
				// This size and scale last only until the first MaybeMove, where AdjustSize sets
				// scale 0.6667 and size 66 * 0.6667, about 44.
				size = 33.0f;
				// Unlike the other types, this speed is not scaled by difficulty.
				max_speed = 3.0f;
				avoidance = 0.2f;
				mass = 140.0f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				// A neutral boulder has weight 0, so destroying it never feeds the star bonus or
				// kill streak.
				enemy_count = 0;
				hp = 200.0f * global.d_mild_hp[global.difficulty];
				team = TeamType.TT_NEUTRAL;
				explosion_dots = 50;
				score_value = 500;
				break;
				
			case EnemyType.ET_WANDERER:
				texture_index = (int) TextureList.ENEMY_WANDERER;
				scale.X = 0.5f;
				scale.Y = 0.5f;
				size = 37.0f;
				max_speed = 6.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.4f;
				friction.X = 0.07f;
				friction.Y = 0.04f;
				mass = 30.0f;
				aware_recover = 0.05f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 2;
				score_value = 100;
				hp = 45.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 20;
				behavior_timer = 0.0f;
				// Starting angle in radians for MoveCircular. It is random so that several
				// wanderers do not circle in step.
				randomizer = global.RandomRange ( 0.0f, (float) Math.PI * 2.0f );
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_RANDOMIZER:
				texture_index = (int) TextureList.ENEMY_RANDOMIZER;
				// Starting at 0.3 instead of 0 shortens the fade-in: at 0.02 per frame it takes 35
				// frames instead of 50.
				alpha = 0.3f;
				scale.X = 0.25f;
				scale.Y = 0.25f;
				size = 18.0f;
				max_speed = 8.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				mass = 5.0f;
				aware_recover = 0.05f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 1;
				score_value = 50;
				hp = 5.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 5;
				behavior_timer = 0.0f;
				randomizer = global.RandomRange ( 0.0f, (float) Math.PI * 2.0f );
				// No appear effects, since these enemies spawn from a dying wanderer.
				spawn_effects = false;
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_SPIDER:
				texture_index = (int) TextureList.ENEMY_SPIDER;
				scale.X = 0.4f;
				scale.Y = 0.4f;
				max_speed = 8.0f * global.d_move_speed[global.difficulty];
				size = 25.0f;
				avoidance = 0.4f;
				enemy_count = 1;
				score_value = 150;
				hp = 15.0f * global.d_mild_hp[global.difficulty];
				mass = 5.0f;
				aware_recover = 0.05f;
				friction.X = 0.05f;
				friction.Y = 0.025f;
				friction.Z = 0.002f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				explosion_dots = 10;
				random_move = false;
				// randomizer is the spider's pull towards the player in MaybeMove. It starts at 0
				// and MoveDirectionRandomSplit raises it over time.
				randomizer = 0.0f;
				// A random initial shove, so a freshly split spider moves apart from its parent.
				AddMotion ( global.RandomUnitVector () );
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_STREAKER:
				texture_index = (int) TextureList.ENEMY_STREAKER;
				scale.X = 0.32f;
				scale.Y = 0.4f;
				size = 25.0f;
				max_speed = 16.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.4f;
				friction.X = 0.07f;
				friction.Y = 0.03f;
				mass = 15.0f;
				// Countdown to a charge in MoveTowardsPlayerRearMaybeCharge. Being close to the
				// player, a slow player, or taking damage makes it run out sooner.
				behavior_timer = global.RandomRange ( 5.0f, 10.0f );
				randomizer = global.RandomRange ( 1.5f, 2.5f );
				random_move = global.RandomBool ();
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 1;
				score_value = 200;
				hp = 40.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 20;
				break;
				
			case EnemyType.ET_STREAKER2:
				texture_index = (int) TextureList.ENEMY_STREAKER2;
				scale.X = 0.35f;
				scale.Y = 0.45f;
				size = 30.0f;
				max_speed = 22.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.07f;
				friction.Y = 0.02f;
				mass = 25.0f;
				behavior_timer = global.RandomRange ( 4.0f, 9.0f );
				randomizer = global.RandomRange ( 1.5f, 2.5f );
				random_move = global.RandomBool ();
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 2;
				score_value = 300;
				hp = 70.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 30;
				star_bonus = 3.0f;
				break;
				
			case EnemyType.ET_HULK:
				texture_index = (int) TextureList.ENEMY_HULK;
				scale.X = 0.5f;
				scale.Y = 0.5f;
				size = 30.0f;
				max_speed = 7.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.4f;
				friction.X = 0.07f;
				friction.Y = 0.02f;
				mass = 45.0f;
				aware_recover = 0.05f;
				behavior_timer = global.RandomRange ( 1.5f, 2.0f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 3;
				score_value = 500;
				// Hulks, creepers, blasters and boss 3 satellites use the tougher hp table.
				hp = 75.0f * global.d_tough_hp[global.difficulty];
				explosion_dots = 30;
				refire_delay = global.RandomByteRange ( 45, 60 );
				star_bonus = 3.0f;
				break;
				
			case EnemyType.ET_HULK2:
				texture_index = (int) TextureList.ENEMY_HULK2;
				scale.X = 0.6f;
				scale.Y = 0.6f;
				size = 36.0f;
				max_speed = 6.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.4f;
				friction.X = 0.07f;
				friction.Y = 0.01f;
				mass = 65.0f;
				aware_recover = 0.05f;
				behavior_timer = global.RandomRange ( 1.2f, 1.5f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 3;
				score_value = 800;
				hp = 120.0f * global.d_tough_hp[global.difficulty];
				explosion_dots = 60;
				refire_delay = global.RandomByteRange ( 40, 50 );
				star_bonus = 4.0f;
				break;
				
			case EnemyType.ET_HORDE:
				texture_index = (int) TextureList.ENEMY_HORDE;
				scale.X = 0.3f;
				scale.Y = 0.3f;
				size = 20.0f;
				max_speed = 8.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.5f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				mass = 10.0f;
				aware_recover = 0.1f;
				random_move = global.AlternatingBool ( 2 );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				score_value = 100;
				hp = 15.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 10;
				behavior_timer = 0.0f;
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_CREEPER:
				texture_index = (int) TextureList.ENEMY_CREEPER;
				scale.X = 0.55f;
				scale.Y = 0.55f;
				size = 35.0f;
				// Each creeper gets its own speed between 7 and 8 before difficulty scaling.
				max_speed = 
					global.RandomRange ( 7.0f, 8.0f ) * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				mass = 90.0f;
				aware_recover = 0.05f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 3;
				score_value = 500;
				hp = 180.0f * global.d_tough_hp[global.difficulty];
				explosion_dots = 35;
				// In MaybeMove this grows each frame and scales the creeper's pull towards the
				// player, so a random start staggers when creepers close in.
				behavior_timer = global.RandomRange ( 0.0f, 3.0f );
				AddMotion ( global.RandomUnitVector () );
				randomizer = global.RandomBool () ? 
					global.RandomRange ( 0.015f, 0.035f ) : global.RandomRange ( -0.035f, -0.015f );
				star_bonus = 3.0f;
				break;
				
			case EnemyType.ET_BLASTER:
				texture_index = (int) TextureList.ENEMY_BLASTER;
				scale.X = 0.55f;
				scale.Y = 0.55f;
				size = 35.0f;
				max_speed = 5.5f * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				mass = 55.0f;
				aware_recover = 0.05f;
				behavior_timer = global.RandomRange ( 1.0f, 2.5f );
				// With no burst running and no reload, the first burst starts as soon as
				// behavior_timer runs out.
				burst_size = 0;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 3;
				score_value = 750;
				hp = 150.0f * global.d_tough_hp[global.difficulty];
				explosion_dots = 40;
				refire_delay = 0;
				star_bonus = 3.0f;
				break;
				
			case EnemyType.ET_BLASTER2:
				texture_index = (int) TextureList.ENEMY_BLASTER2;
				scale.X = 0.625f;
				scale.Y = 0.625f;
				size = 40.0f;
				max_speed = 4.5f * global.d_move_speed[global.difficulty];
				avoidance = 0.3f;
				friction.X = 0.05f;
				friction.Y = 0.01f;
				mass = 90.0f;
				aware_recover = 0.05f;
				behavior_timer = global.RandomRange ( 1.5f, 2.5f );
				burst_size = 0;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 4;
				score_value = 1000;
				hp = 250.0f * global.d_tough_hp[global.difficulty];
				explosion_dots = 70;
				refire_delay = 0;
				star_bonus = 4.0f;
				break;
				
			case EnemyType.ET_BOSS1:
				texture_index = (int) TextureList.ENEMY_BOSS1;
				scale.X = 0.6f;
				scale.Y = 0.6f;
				size = 70.0f;
				max_speed = 6.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.1f;
				friction.X = 0.04f;
				friction.Y = 0.02f;
				mass = 400.0f;
				aware_recover = 0.15f;
				behavior_timer = global.RandomRange ( 4.0f, 5.5f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 10;
				score_value = 15000;
				
				hp = 5500.0f * global.d_boss_hp[global.difficulty];
				// max_hp is taken after the switch, so it includes this doubling; with a
				// multiplier of 1, 5500 becomes 11000.
				if ( global.turbo ) hp *= 2;
				
				explosion_dots = 200;
				refire_delay = global.RandomByteRange ( 85, 100 );
				boss = true;
				star_bonus = 10.0f;
				break;
				
			case EnemyType.ET_BOSS2:
				texture_index = (int) TextureList.ENEMY_BOSS2;
				scale.X = 0.666667f;
				scale.Y = 0.666667f;
				size = 80.0f;
				max_speed = 2.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.1f;
				friction.X = 0.1f;
				friction.Y = 0.03f;
				mass = 500.0f;
				aware_recover = 0.15f;
				behavior_timer = global.RandomRange ( 1.0f, 2.5f );
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 10;
				score_value = 25000;
				stage = 0;
				
				hp = 7500.0f * global.d_boss_hp[global.difficulty];
				if ( global.turbo ) hp *= 2;
				
				explosion_dots = 225;
				// A short delay so that firing can start almost at once when stage 1 begins.
				refire_delay = global.RandomByteRange ( 5, 10 );
				boss = true;
				star_bonus = 10.0f;
				break;
				
			case EnemyType.ET_BOSS3:
				texture_index = (int) TextureList.ENEMY_BOSS3;
				scale.X = 0.75f;
				scale.Y = 0.75f;
				size = 90.0f;
				max_speed = 12.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.1f;
				friction.X = 0.1f;
				friction.Y = 0.03f;
				mass = 500.0f;
				aware_recover = 0.2f;
				behavior_timer = 0.0f;
				// Speed for boss 3's circling and spinning. MaybeMove raises it slowly towards
				// 0.7.
				behavior_timer2 = 0.1f;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				enemy_count = 15;
				score_value = 50000;
				stage = 0;
				
				hp = 10000.0f * global.d_boss_hp[global.difficulty];
				if ( global.turbo ) hp *= 2;
				
				explosion_dots = 250;
				refire_delay = global.RandomByteRange ( 5, 10 );
				boss = true;
				star_bonus = 10.0f;
				break;
				
			case EnemyType.ET_B1_FLOATER:
				texture_index = (int) TextureList.ENEMY_FLOATER;
				// Boss 1 lackeys give no score and no kill popup, and their colours are swapped to
				// mark them apart.
				alpha = 0.3f;
				scale.X = 0.25f;
				scale.Y = 0.25f;
				max_speed = 10.0f * global.d_move_speed[global.difficulty];
				size = 20.0f;
				avoidance = 0.3f;
				enemy_count = 1;
				hp = 25.0f * global.d_mild_hp[global.difficulty];
				mass = 10.0f;
				aware_recover = 0.02f;
				friction.X = 0.03f;
				friction.Y = 0.005f;
				friction.Z = 0.002f;
				score_value = 0;
				color = global.C_red2;
				color2 = global.C_red1;
				color_glow = global.C_white;
				explosion_dots = 5;
				spawn_effects = false;
				star_bonus = 1.0f;
				break;
				
			case EnemyType.ET_B3_SAT:
				texture_index = (int) TextureList.ENEMY_B3_SAT;
				scale.X = 0.5f;
				scale.Y = 0.5f;
				size = 30.0f;
				max_speed = 7.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.4f;
				friction.X = 0.05f;
				friction.Y = 0.01f;
				mass = 400.0f;
				aware_recover = 0.2f;
				random_move = true;
				color = global.C_red1;
				color2 = global.C_red2;
				color_glow = global.C_white;
				score_value = 0;
				stage = 0;
				
				hp = 300.0f * global.d_tough_hp[global.difficulty];
				
				explosion_dots = 100;
				// Done at creation, so the satellite remembers the first slot whose type is
				// ET_BOSS3, or slot 0 if there is none.
				target = FindBossNum ();
				refire_delay = 40;
				star_bonus = 4.0f;
				break;
				
			case EnemyType.ET_B3_HORDE:
				texture_index = (int) TextureList.ENEMY_HORDE;
				scale.X = 0.35f;
				scale.Y = 0.35f;
				size = 23.0f;
				alpha = 0.3f;
				max_speed = 10.0f * global.d_move_speed[global.difficulty];
				avoidance = 0.5f;
				friction.X = 0.05f;
				friction.Y = 0.02f;
				mass = 5.0f;
				aware_recover = 0.05f;
				random_move = true;
				color = global.C_red2;
				color2 = global.C_red1;
				color_glow = global.C_white;
				score_value = 0;
				hp = 10.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 5;
				behavior_timer = 0.0f;
				spawn_effects = false;
				break;
				
			case EnemyType.ET_B2_PROJ:
				texture_index = (int) TextureList.ENEMY_B2_PROJ;
				alpha = 1.0f;
				scale.X = 0.25f;
				scale.Y = 0.35f;
				size = 22.0f;
				max_speed = 25.0f * global.d_move_speed[global.difficulty];
				// Zero avoidance means PushEnemy never deflects this projectile, whatever the mass
				// ratio.
				avoidance = 0.0f;
				friction.X = 0.05f;
				friction.Y = 0.001f;
				friction.Z = 0.0005f;
				mass = 200.0f;
				aware_recover = 1.0f;
				color = global.C_red2;
				color2 = global.C_red1;
				color_glow = global.C_white;
				enemy_count = 0;
				score_value = 0;
				hp = 140.0f * global.d_mild_hp[global.difficulty];
				explosion_dots = 5;
				spawn_effects = false;
				star_bonus = 0.0f;
				break;
			}
			
			// Taken after all type and turbo scaling, so it is the full-health value for this
			// spawn.
			max_hp = hp;
			color_bright = global.C_white;
			bright = 0.0f;
			size_sq = size * size;
			alive = true;
			// The manager keeps a running total of weights, and Destroy subtracts the same
			// enemy_count.
			global.enemy_manager.enemy_count += enemy_count;
			
			// Turning to face the player before the spawn effects lets the spinners use the new
			// facing.
			FaceClosestPlayer ();
			
			// Mass is scaled after the switch, so difficulty changes both knockback in ApplyDamage
			// and the mass ratios in PushEnemy.
			mass *= global.d_enemy_mass[global.difficulty];
			
			if ( boss )
			{
				Vector2 meter_pos = global.GetCenter ();
				// The meter is centred horizontally at a fixed height of 88.
				meter_pos.Y = 88.0f;
				global.ui_manager[(int)UILayer.UIL_BACK].CreateUIElement ( meter_pos, UIElementType.UI_BOSS_METER );
			}
			
			if ( spawn_effects )
			{
				if ( !boss )
				{
					// Ring count grows with explosion_dots and is lower when running slowly. With
					// 20 dots it is 2 normally and 1 when slow.
					global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, 
						global.running_slowly ? 1 + explosion_dots / 50 : 2 + explosion_dots / 30, 
						0.4f + size * 0.01f, 0.8f + size * 0.01f, -0.04f, -0.025f, -3.0f, -1.5f, clr_1:color, clr_2:color2, a_min:0.0f, a_max:0.0f );
					
					// Two spinners with opposite spin and swapped colours, offset by half a turn,
					// give the spawn a counter-rotating look.
					global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
						-3.0f, 0.0f, 0.0f, 0.05f, Vector2.One * (0.3f + size * 0.01f), 
						Vector2.One * -0.01f, color, 0.1f );
					
					global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
						-3.0f, 0.0f, (float) Math.PI, -0.05f, Vector2.One * (0.35f + size * 0.01f), 
						Vector2.One * -0.01f, color2, 0.1f );
				}
				else
				{
					// Bosses get one large pair of spinners and a sound instead of the ring burst.
					global.audio.PlayCue ( "boss_spawn" );
					
					global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
						-2.0f, 0.0f, 0.0f, 0.05f, Vector2.One * 1.50f, Vector2.One * -0.01f, 
						color, 0.1f );
					
					global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
						-2.0f, 0.0f, (float) Math.PI, -0.05f, Vector2.One * 1.6f, 
						Vector2.One * -0.01f, color2, 0.1f );
				}
			}
		}
		
		/// <summary>
		/// Linear scan of every slot, including dead ones. Returns the first ET_BOSS3 index, or 0
		/// when there is none.
		/// </summary>
		public int FindBossNum ()
		{
			for ( int i = 0; i < EnemyManager.MAX_ENEMIES; i++ )
			{
				if ( global.enemy_manager.enemy[i].type == EnemyType.ET_BOSS3 )
					return i;
			}
			
			return 0;
		}
		
		/// <summary>
		/// quick removes the enemy at once, without score, stats, star bonus, drops or the boss
		/// death sequence. A non-quick boss needs repeated calls: the first starts a 10-second
		/// dying phase, and the later calls (made from MaybeMove) play it out until death_timer
		/// reaches 0.
		/// </summary>
		public void Destroy ( bool quick )
		{
			if ( boss && !quick )
			{
				// Runs only on the first call: it starts the death sequence and sets death_timer
				// to 10, so the removal block below is skipped on this call.
				if ( !dying )
				{
					dying = true;
					
					if ( global.challenge < 0 )
						global.audio_boss_dying = true;
					
					alpha = 1.0f;
					death_timer = 10.0f;
					
					global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, 3, 0.08f, 0.12f, 0.06f, 
						0.09f, 5.0f, 6.0f, color, color2, 2.0f, 2.5f );
					
					global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles ( position, explosion_dots / 2, 
						7.5f, 9.5f, 0.1f, 0.03f, 1.0f, -0.002f, color, color2 );

					global.player_manager.ExplosionShake ( position, 3.0f );
					
					global.audio.PlayCue ( "enemy_destroy6" );
					// The cue is kept so the final explosion can stop it.
					dying_cue = global.audio.GetCue ( "boss_dying" );
					dying_cue.Play ();
					
					// The meter goes as soon as dying starts, and again at removal for a boss
					// removed quickly.
					global.ui_manager[(int)UILayer.UIL_BACK].DestroyType ( UIElementType.UI_BOSS_METER );
				}
				else if ( death_timer > 0.0f )
				{
					// Each call drains one frame time. Hits in ApplyDamage can drain it faster.
					death_timer -= GameTools.FRAME_TIME;
					
					// The glow count rises as the timer falls: (int)(11 - death_timer) is 1 at the
					// start and 10 with one second left.
					global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles ( 
						position + global.RandomUnitVector () * global.RandomRange ( 0.0f, size * 0.5f ), 
						(int) (1 * (11.0f - death_timer)), 6.0f, 7.5f, 0.1f, 0.02f, 1.0f, -0.002f, color, color2 );
					
					global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( 
						position + global.RandomUnitVector () * 
						global.RandomRange ( 0.0f, size * 0.5f ), 1, 0.1f, 0.2f, 
						0.01f, 0.02f, 5.0f, 6.0f, color, color2, 1.5f, 1.9f );
					
					global.particle_manager[(int)ParticleType.PT_SPIN1_BG].CreateBGParticles ( position, 
						global.AlternatingBool ( 10 ) ? 1 : 0, 2.0f, 4.5f, 
						0.17f, 0.05f, 0.0f, 0.1f, 1.9f, 2.0f );
					
					// Spin, random jitter and shake all grow as death_timer falls, so the boss
					// shakes harder the closer it is to exploding.
					rotation += 0.02f * (10.0f - death_timer);
					AddMotion ( global.RandomUnitVector () * (0.05f * (10.0f - death_timer)) );
					global.player_manager.ExplosionShake ( position, 0.1f * (11.0f - death_timer) );
					
					// Maps the timer onto 0 to 100: 0 with 10 seconds left, 100 when the timer is
					// used up.
					global.audio.SetBossDying ( 100.0f - death_timer * 10.0f );
				}
			}
			
			// A non-boss is removed only while alive, so repeated calls cannot decrement the
			// counters twice. A boss is removed once its timer is used up or when removed quickly.
			if ( !boss && alive || boss && ( death_timer <= 0.0f || quick ) )
			{
				if ( boss )
					global.ui_manager[(int)UILayer.UIL_BACK].DestroyType ( UIElementType.UI_BOSS_METER );
				
				alive = false;
				// The manager counters are updated even for quick removal, so the live totals stay
				// correct.
				global.enemy_manager.num_enemies--;
				global.enemy_manager.enemy_count -= enemy_count;
				int this_value;
				
				// Difficulty adjusts the score using integer arithmetic: a 150-point enemy gives
				// 75 on D_LIGHTNING and 300 on D_ARMORED.
				if ( global.difficulty == (int)Difficulty.D_LIGHTNING )
					this_value = score_value / 2;
				
				else if ( global.difficulty == (int)Difficulty.D_ARMORED )
					this_value = score_value * 2;
				
				else
					this_value = score_value;
				
				// Scaled again by the modifier for the current cheat count and truncated. With a
				// hypothetical modifier of 0.5, 300 becomes 150.
				this_value = (int) (this_value * global.score_modifier[global.num_cheats]);
				
				if ( !quick )
					global.score_total += this_value;
				
				if ( !quick )
					global.stats_enemies_destroyed++;
				
				// Only enemies that count towards enemy_count feed the star bonus and kill streak,
				// so boulders and boss-2 projectiles (count 0) never do, and quick removal neither.
				if ( enemy_count > 0 && !quick )
				{
					global.AddStarBonus ( 0.005f * star_bonus );
					global.kill_streak++;
				}
				
				if ( !boss )
				{
					// Grows with explosion_dots: 50 dots give 1.1, which enlarges and speeds the
					// ring particles.
					float prt_mod = 1.0f + 0.002f * explosion_dots;
					
					// Particle counts are roughly halved when running slowly. With 20 dots the
					// flash count is 30 normally and 15 when slow.
					global.particle_manager[(int)ParticleType.PT_FLASH].CreateParticles ( position, global.running_slowly ? 5 + explosion_dots / 2 : 10 + explosion_dots, 
						7.0f, 12.0f, 0.05f, 0.01f, new Vector2 ( 0.6f, 2.0f ), new Vector2 ( -0.0012f, -0.001f ), 1.0f, 0.01f, 
						color, color2 );
					
					global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, global.running_slowly ? 1 + explosion_dots / 30 : 2 + explosion_dots / 15, 
						0.05f * prt_mod, 0.1f * prt_mod, 0.03f * prt_mod, 0.04f * prt_mod, 5.0f, 6.0f, 
						color, color2, 2.0f, 2.5f );
					
					global.particle_manager[(int)ParticleType.PT_RING_BG].CreateParticles ( position, global.running_slowly ? 2 + explosion_dots / 5 : 3 + explosion_dots / 3, 
						1.5f * prt_mod, 3.5f * prt_mod, 0.2f * prt_mod, 0.2f * prt_mod, 
						Vector2.One * prt_mod, new Vector2 ( 0.003f * prt_mod, 0.002f * prt_mod ), 1.0f, 0.015f, 
						color, color2 );
									
					if ( !quick )
					{
						global.particle_manager[(int)ParticleType.PT_SPIN1_BG].CreateBGParticles ( position, 
							global.running_slowly ? 1 + explosion_dots / 20 : 2 + explosion_dots / 10, 
							1.0f * prt_mod, 3.5f, 0.15f, 0.08f, 0.0f, 0.1f, 1.9f, 2.0f );
						
						// The score popup is skipped for zero-value enemies and when the back
						// layer already holds 70 elements.
						if ( score_value > 0 && global.ui_manager[(int)UILayer.UIL_BACK].num_elements < 70 )
							global.ui_manager[(int)UILayer.UIL_BACK].CreateUIElement ( position, UIElementType.UI_ENEMY_SCORE, 
							                              this_value.ToString () );
						
						// Shake strength is explosion_dots / 50 with a floor of 0.2: 10 dots give
						// 0.2 and 60 dots give 1.2.
						global.player_manager.ExplosionShake ( position, Math.Max ( 0.2f, explosion_dots / 50.0f ) );
						
						// At most two destroy sounds play while the manager's counter is below 2,
						// which keeps mass kills from stacking sounds.
						if ( global.enemy_manager.destroy_sounds < 2 )
						{
							// The sound is chosen by score_value bands. A 300-point tank plays
							// destroy3. Creepers and satellites are forced to destroy4, which
							// matters for the satellite because its value of 0 would otherwise
							// give destroy1.
							if ( type == EnemyType.ET_CREEPER || type == EnemyType.ET_B3_SAT )
								global.audio.PlayCue ( "enemy_destroy4" );
							
							else if ( score_value < 100 )
								global.audio.PlayCue ( "enemy_destroy1" );
							
							else if ( score_value < 250 )
								global.audio.PlayCue ( "enemy_destroy2" );
							
							else if ( score_value < 500 )
								global.audio.PlayCue ( "enemy_destroy3" );
							
							else if ( score_value < 1000 )
								global.audio.PlayCue ( "enemy_destroy4" );
							
							else
								global.audio.PlayCue ( "enemy_destroy5" );
							
							global.enemy_manager.destroy_sounds++;
						}
					}
				}
				else
				{
					// The final boss blast uses bigger particle bursts, a full explosion,
					// vibration and a background flash instead of the ordinary effects.
					global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, 3, 0.08f, 0.12f, 0.06f, 
						0.09f, 5.0f, 6.0f, color, color2, 2.0f, 2.5f );
					
					global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles ( position, explosion_dots, 8.5f, 10.5f, 0.1f, 
						0.03f, 0.9f, -0.002f, color, color2 );
					
					global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles ( position, explosion_dots, 0.5f, 7.5f, 0.1f, 
						0.02f, 0.75f, -0.002f, color, color2 );
					
					global.particle_manager[(int)ParticleType.PT_FLASH].CreateParticles ( position, explosion_dots * 2, 10.0f, 20.0f,
						0.06f, 0.013f, new Vector2 ( 0.6f, 3.0f ), new Vector2 ( -0.001f, -0.001f ), 1.0f, 0.01f,
						color, color2 );
					
					// Both the size and count arguments grow with explosion_dots. Boss 1 with 200
					// dots passes 810 for each.
					global.CreateExplosion ( position, 10.0f + explosion_dots * 4, 200.0f,  10 + explosion_dots * 4, 0.0f, color );
					
					global.player_manager.AllShake ( VibrationType.VT_BOSS_EXPLODE, 1.0f );
					global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles ( position, Vector2.Zero, 600.0f, 3.0f );
					
					// dying_cue is still null if the boss was removed quickly without ever dying,
					// hence the check.
					if ( dying_cue != null ) dying_cue.Stop ( AudioStopOptions.AsAuthored );
					
					if ( !quick ) global.audio.PlayCue ( "boss_explode" );
					global.bg_fill_flash = 1.0f;
				}
				
				// Boulders drop an upgrade, and wanderers split into four randomizers scattered
				// within 15 units.
				if ( type == EnemyType.ET_BOULDER && !quick ) 
					global.item_manager.SpawnUpgrade ( position );
				
				else if ( type == EnemyType.ET_WANDERER && !quick )
				{
					for ( int i = 0; i < 4; i++ )
					{
						Vector2 pos = position + global.RandomUnitVector () * 15.0f;
						
						global.enemy_manager.CreateEnemy ( pos, EnemyType.ET_RANDOMIZER );
					}
				}
			}	
		}
		
		/// <summary>
		/// Per-frame step. Fade-in and awareness come first, then behaviour, then border handling,
		/// then motion integration, so the impulses added this frame are applied in the same frame.
		/// </summary>
		public void Update ()
		{
			// Fading is paused while warping, so boss 2's own stage machine controls alpha then.
			if ( alpha < 1.0f && !warping )
			{
				if ( boss )
				{
					// Bosses fade in at half the normal rate, taking 100 frames from 0, and emit
					// rings and alternating spinners as they appear.
					alpha = Math.Min ( alpha + 0.01f, 1.0f );
					
					global.particle_manager[(int)ParticleType.PT_RING_BG].CreateParticles ( position, 1, Vector2.Zero, 0.0f, 3.0f, 
						0.0f, global.RandomRange ( 0.0f, (float) Math.PI * 2.0f ), 0.0f, 
						Vector2.One * ( 0.2f + alpha ), 
						Vector2.One * global.RandomRange ( 0.04f, 0.06f ), 
						Color.Lerp ( color2, color, global.RandomRange ( 0.0f, 1.0f ) ), 1.0f + alpha );
					
					if ( global.AlternatingBool ( 11 ) )
					{
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-5.0f, 0.0f, global.RandomRange ( 0.0f, (float) Math.PI * 2.0f ), 
							0.04f * alpha, Vector2.One * 1.0f, 
							Vector2.One * -0.01f, color, 0.1f );
					}
					else
					{
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-5.0f, 0.0f, global.RandomRange ( 0.0f, (float) Math.PI * 2.0f ), 
							-0.04f * alpha, Vector2.One * 1.20f, 
							Vector2.One * -0.01f, color2, 0.1f );
					}
				}
				else
					alpha = Math.Min ( alpha + 0.02f, 1.0f );
			}
			
			// A boss gains awareness only once fully visible and is capped at half, so it moves
			// and turns at reduced strength.
			if ( alpha > 0.995f || !boss )
			{
				aware = Math.Min ( 1.0f, aware + aware_recover );
				
				if ( boss )
					aware = Math.Min ( 0.5f, aware );
			}
			
			MaybeMove ();
			MaybeFire ();
			
			if ( CollideWithBorders () )
			{
				// Spiders hitting a border are redirected toward the arena centre (640, 360).
				if ( type == EnemyType.ET_SPIDER )
				{
					// move_target is only read by the wandering helpers, which reset it when their
					// timers expire.
					move_target = global.GetCenter ();
				}
				else if ( type == EnemyType.ET_B2_PROJ )
				{
					// A boss 2 projectile is destroyed normally when it reaches a border. It
					// scores 0 and, with weight 0, gives no star bonus.
					Destroy ( false );
				}
			}
			
			UpdateMotionComplex ();
			
			// Flash decays after motion, so a hit in this frame still shows in the draw.
			flash = Math.Max ( flash - 0.2f, 0.0f );
		}
		
		/// <summary>
		/// Chooses this frame's movement by type. Most helpers add impulses scaled by aware and by
		/// the difficulty speed, so several helpers in one case combine into one motion.
		/// </summary>
		public void MaybeMove ()
		{
			switch ( type )
			{
			case EnemyType.ET_FLOATER:
				// Plain pursuit. The spin below is proportional to current speed, so a stopped
				// floater stops spinning.
				MoveTowardsPlayer ( 0.15f * aware * global.d_move_speed[global.difficulty] );
				
				AddRotation ( speed / 30.0f );
				break;
				
			case EnemyType.ET_FLOATER2:
				MoveTowardsPlayer ( 0.19f * aware * global.d_move_speed[global.difficulty] );
				AddRotation ( speed / 30.0f );
				break;
				
			case EnemyType.ET_COWARD:
				// Strafes sideways, keeps a band from 150 to 300 units from the player while
				// facing them, and flips sides after spending time slow.
				MoveSideways ( random_move, randomizer * aware * global.d_move_speed[global.difficulty], 1.6f );
				MoveRangePlayer ( 0.3f * aware, 150.0f, 0.25f * aware, 300.0f, true );
			
				MaybeChangeDirection ( 3.0f, 0.4f, 1.0f );
				break;
				
			case EnemyType.ET_COWARD2:
				MoveSideways ( random_move, randomizer * aware * global.d_move_speed[global.difficulty], 0.8f );
				MoveRangePlayer ( 0.4f * aware, 250.0f, 0.25f * aware, 450.0f, true );
				MaybeChangeDirection ( 4.0f, 0.3f, 0.5f );
				break;
				
			case EnemyType.ET_TANK:
				// Turns towards the player, then thrusts forward only while farther than 350, so
				// the tank closes in and stops at firing range.
				SmoothTurnTowardsPlayer ( 0.25f * aware * global.d_move_speed[global.difficulty], 0.07f * aware );
				MoveForwardRange ( 0.3f * aware * global.d_move_speed[global.difficulty], 350.0f );
				break;
				
			case EnemyType.ET_TANK2:
				SmoothTurnTowardsPlayer ( 0.3f * aware * global.d_move_speed[global.difficulty], 0.06f * aware );
				MoveForwardRange ( 0.2f * aware * global.d_move_speed[global.difficulty], 450.0f );
				break;
				
			case EnemyType.ET_BOULDER:
				// Drifts in a slow circle with a weak pull towards the player. Its movement
				// ignores aware, so stuns do not slow it.
				MoveCircular ( 0.08f * global.d_move_speed[global.difficulty], 0.01f );
				MoveTowardsPlayer ( 0.03f * global.d_move_speed[global.difficulty] );
				AddRotation ( 0.02f );
				// Reapplied every frame, so the boulder's effective size is always 44, whatever
				// Create set.
				AdjustSize ( 0.6667f, 66.0f );
				break;
				
			case EnemyType.ET_WANDERER:
				// Combines a random destination, a pull when farther than 600, a push when closer
				// than 200, and circling.
				MoveDirectionRandom ( 0.1f * aware, 3.0f, 7.0f );
				MoveRangePlayer ( 0.2f * aware, 200.0f, 0.2f * aware * global.d_move_speed[global.difficulty], 600.0f, false );
				MoveCircular ( 0.3f * aware * global.d_move_speed[global.difficulty], 0.05f );
				AddRotation ( -0.06f );
				break;
				
			case EnemyType.ET_RANDOMIZER:
				MoveDirectionRandom ( 0.05f * aware, 3.0f, 7.0f );
				MoveRangePlayer ( 0.05f * aware, 100.0f, 0.25f * aware * global.d_move_speed[global.difficulty], 300.0f, false );
				MoveCircular ( 0.25f * aware * global.d_move_speed[global.difficulty], 0.03f );
				AddRotation ( -0.09f );
				break;
				
			case EnemyType.ET_SPIDER:
				// Wanders sideways to its heading, sometimes splitting, while the pull towards the
				// player grows as randomizer increases.
				MoveDirectionRandomSplit ( 0.2f * aware, 1.8f, 2.0f );
				MoveTowardsPlayer ( randomizer * aware * global.d_move_speed[global.difficulty] );
				AddRotation ( -speed / 40.0f );
				break;
				
			case EnemyType.ET_STREAKER:
				MoveRangePlayer ( 0.15f * aware, 350.0f, 0.1f * aware, 550.0f, false );
				// The turn cap shrinks as speed nears max_speed. At rest it is 0.55 * aware and at
				// full speed it is 0, so a charging streaker cannot steer.
				SmoothTurnTowardsPlayer ( (max_speed - speed) / max_speed * 0.55f * aware, 0.1f * aware );
				// Aims for the point 350 units behind the player and charges along its facing once
				// the countdown expires.
				MoveTowardsPlayerRearMaybeCharge ( 0.2f * aware, 350.0f, 250.0f, 10.0f, 0.8f * aware * global.d_move_speed[global.difficulty] );
				break;
				
			case EnemyType.ET_STREAKER2:
				MoveRangePlayer ( 0.1f * aware, 450.0f, 0.1f * aware, 650.0f, false );
				SmoothTurnTowardsPlayer ( (max_speed - speed) / max_speed * 0.45f * aware, 0.1f * aware );
				MoveTowardsPlayerRearMaybeCharge ( 0.3f * aware, 350.0f, 350.0f, 10.0f, 0.9f * aware * global.d_move_speed[global.difficulty] );
				break;
				
			case EnemyType.ET_HULK:
				MoveRangePlayer ( 0.12f * aware, 300.0f, 0.18f * aware, 500.0f, true );
				// Keeps a 300 to 500 band and heads for whichever side of the player is closer,
				// 400 units out.
				MoveTowardsPlayerSide ( 0.15f * aware * global.d_move_speed[global.difficulty], 400.0f );
				break;
				
			case EnemyType.ET_HULK2:
				MoveRangePlayer ( 0.1f * aware, 300.0f, 0.15f * aware, 550.0f, true );
				MoveTowardsPlayerSide ( 0.12f * aware * global.d_move_speed[global.difficulty], 500.0f );
				break;
				
			case EnemyType.ET_HORDE:
				// The pull towards the player grows with time alive, so a horde that lingers
				// closes in harder.
				behavior_timer += GameTools.FRAME_TIME;
				
				MoveCircular ( 0.3f * aware * global.d_move_speed[global.difficulty], 0.08f );
				AddRotation ( 0.16f );
				MoveRangePlayer ( 0.0f, 0.0f, behavior_timer * 0.05f * aware * 
					global.d_move_speed[global.difficulty], 50.0f, false );
				// A second, fixed pull applies only when farther than 500.
				MoveRangePlayer ( 0.0f, 0.0f, 0.15f * aware, 500.0f, false );
				break;
				
			case EnemyType.ET_CREEPER:
				// Here behavior_timer only grows: once per frame, plus MoveTowardsSlowPlayerRear
				// adds more while the player is slow. This makes the creeper's pull stronger.
				behavior_timer += GameTools.FRAME_TIME;
				
				MoveRangePlayer ( 0.0f, 0.0f, behavior_timer * 0.03f * aware * global.d_move_speed[global.difficulty], 20.0f, true );
				MoveTowardsSlowPlayerRear ( 0.05f * aware * global.d_move_speed[global.difficulty], 400.0f );
				break;
				
			case EnemyType.ET_BLASTER:
				// Three avoidance points at 150, 350 and 550 units ahead of the player, each with
				// a 200 tolerance, keep the blaster out of the player's line of fire.
				AvoidPlayerFront ( 0.15f * aware * global.d_move_speed[global.difficulty], 150.0f, 200.0f ); 
				AvoidPlayerFront ( 0.125f * aware * global.d_move_speed[global.difficulty], 350.0f, 200.0f ); 
				AvoidPlayerFront ( 0.1f * aware * global.d_move_speed[global.difficulty], 550.0f, 200.0f ); 
				MoveRangePlayer ( 0.0f, 0.0f, 0.1f * aware, 550.0f, true );
				
				SmoothTurnTowardsPlayer ( 0.2f * aware * global.d_move_speed[global.difficulty], 0.07f * aware );
				break;
				
			case EnemyType.ET_BLASTER2:
				AvoidPlayerFront ( 0.125f * aware * global.d_move_speed[global.difficulty], 150.0f, 220.0f ); 
				AvoidPlayerFront ( 0.11f * aware * global.d_move_speed[global.difficulty], 350.0f, 220.0f ); 
				AvoidPlayerFront ( 0.1f * aware * global.d_move_speed[global.difficulty], 550.0f, 220.0f ); 
				MoveRangePlayer ( 0.0f, 0.0f, 0.1f * aware, 600.0f, true );
				
				SmoothTurnTowardsPlayer ( 0.18f * aware * global.d_move_speed[global.difficulty], 0.06f * aware );
				break;
			
			case EnemyType.ET_BOSS1:
				// Once dying, every frame goes to Destroy to advance the death sequence, and
				// normal movement stops.
				if ( dying )
				{
					Destroy ( false );
					return;
				}
				
				// Until fully faded in, boss 1 only turns.
				if ( alpha > 0.995f )
				{
					MoveRangePlayer ( 0.12f * aware, 300.0f, 
						0.1f * aware, 500.0f, false );

					// behavior_timer > 0 is the pursuit phase. When it runs out, randomizer times
					// the spinning rapid-fire phase, and MaybeFire tests the same timer to choose
					// its firing mode.
					if ( behavior_timer > 0.0f )
					{
						SmoothTurnTowardsPlayer ( 0.02f + 0.05f * aware, 
							0.02f + 0.03f * aware );

						MoveForwardRange ( 0.12f * aware * 
							global.d_move_speed[global.difficulty], 400.0f );
						
						// main firing cycle down time
						behavior_timer -= GameTools.FRAME_TIME;
						
						if ( behavior_timer < 0.0f )
						{
							// main firing cycle up time
							randomizer = global.RandomRange ( 3.0f, 3.5f );
							// 30 frames of pause before the first rapid shot.
							refire_delay = 30;
						}
					}
					else
					{
						// Spinning at 0.15 radians per frame sprays the rapid shots in a circle.
						AddRotation ( 0.15f );
						
						randomizer -= GameTools.FRAME_TIME;
						
						if ( randomizer < 0.0f )
						{
							// main firing cycle down time
							behavior_timer = global.RandomRange ( 5.0f, 6.0f );
							// A longer 60-frame pause before slow firing resumes.
							refire_delay = 60;
						}
					}
				}
				else
				{
					SmoothTurnTowardsPlayer ( 0.02f + 0.05f * aware, 
						0.02f + 0.03f * aware );
				}
				break;
				
			case EnemyType.ET_B1_FLOATER:
				MoveTowardsPlayer ( 0.2f * aware * global.d_move_speed[global.difficulty] );
				AddRotation ( speed / 45.0f );
				break;
				
			case EnemyType.ET_BOSS2:
				if ( dying )
				{
					Destroy ( false );
					return;
				}
				
				// Boss 2 turns towards the player in every stage, including while warping.
				SmoothTurnTowardsPlayer ( ( 0.1f + 0.1f * aware ) 
					* global.d_move_speed[global.difficulty], 
					0.3f + 0.04f * aware );
				
				behavior_timer -= GameTools.FRAME_TIME;
				
				// Stage 0 waits on a timer. Stage 1 fires projectiles until the timer expires and
				// the player is within 350. Stage 2 fades out, and MaybeFire fires rings. When
				// faded out, the boss jumps to a random spot at least 500 from the player
				// (WarpLocation's distance rule). Stage 3 fades back in.
				switch ( stage )
				{
				case 0:
					if ( behavior_timer < 0.0f )
					{
						stage = 1;
						
						behavior_timer = global.RandomRange ( 1.3f, 1.7f );
					}
					break;
					
				case 1:
					// MaybeWarp is true when the player is close, so boss 2 holds stage 1 until
					// the player approaches.
					if ( behavior_timer < 0.0f && MaybeWarp ( 350.0f ) )
					{
						stage = 2;
						
						refire_delay = 5;
						// warping stops Update's fade-in from fighting the fade-out below.
						warping = true;
					}
					break;
					
				case 2:
					alpha -= 0.1f;
					
					if ( alpha < 0.1f )
					{
						stage = 3;
						
						global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, 10, 0.2f, 0.3f, 0.03f, 
							0.06f, 2.5f, 3.0f, color, color2, 0.9f, 1.4f );
						
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-3.0f, 0.0f, 0.0f, 0.05f, Vector2.One * 1.0f, 
							Vector2.One * 0.01f, color, 0.1f );
						
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-3.0f, 0.0f, (float) Math.PI, -0.05f, Vector2.One * 1.2f, 
							Vector2.One * 0.01f, color2, 0.1f );
						
						// Effects are spawned at the old spot, then the boss moves, then matching
						// inward effects are spawned at the new spot.
						position = WarpLocation ( 500.0f );
						
						global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles ( position, 10, 1.5f, 1.8f, -0.06f, 
							-0.04f, -2.2f, -1.5f, color, color2, 0.0f, 0.0f );
						
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-3.0f, 0.0f, 0.0f, 0.05f, Vector2.One * 1.0f, 
							Vector2.One * -0.01f, color, 0.1f );
						
						global.particle_manager[(int)ParticleType.PT_SPINNER].CreateParticles ( position, 1, direction, 0.0f, 
							-3.0f, 0.0f, (float) Math.PI, -0.05f, Vector2.One * 1.2f, 
							Vector2.One * -0.01f, color2, 0.1f );
					}
					break;
					
				case 3:
					alpha += 0.1f;
					
					if ( alpha >= 1.0f )
					{
						warping = false;
						alpha = 1.0f;
						stage = 0;
						// A short wait before the next firing stage.
						behavior_timer = global.RandomRange ( 1.0f, 1.25f );
					}
					break;
				}
				break;
				
			case EnemyType.ET_B2_PROJ:
				// Thrusts along its direction every frame, while its speed is capped by max_speed
				// and friction.
				AddMotion ( direction * 1.0f * global.d_move_speed[global.difficulty] );
				Vector2 prt_scale = Vector2.Zero;
				Vector2 prt_scale_spd = Vector2.Zero;
				prt_scale.X = 0.15f;
				prt_scale.Y = 0.4f;
				prt_scale_spd.X = -0.005f;

				// The trail particle sits 30 units behind, rotated half a turn from the direction
				// of travel.
				global.particle_manager[(int)ParticleType.PT_GLOW_BG].CreateParticles ( 
					position - direction * 30.0f, 
					1, direction, 0.0f, 3.5f, 0.0f, 
					global.VectorToAngle ( direction ) + (float) Math.PI, 0.0f, 
					prt_scale, prt_scale_spd, color, 1.0f );
				break;
				
			case EnemyType.ET_B3_HORDE:
				// Boss 3 horde: like the ordinary horde, with slightly different circling and
				// pull.
				behavior_timer += GameTools.FRAME_TIME;
				
				MoveCircular ( 0.25f * aware * global.d_move_speed[global.difficulty], 0.09f );
				AddRotation ( 0.18f );
				MoveRangePlayer ( 0.0f, 0.0f, behavior_timer * 0.04f * aware * 
					global.d_move_speed[global.difficulty], 50.0f, false );
				MoveRangePlayer ( 0.0f, 0.0f, 0.15f * aware, 450.0f, false );
				break;
			
			case EnemyType.ET_B3_SAT:
				SmoothTurnTowardsPlayer ( 0.25f * aware * global.d_move_speed[global.difficulty], 
					0.07f * aware );
				
				// Full-strength push away from the boss when within 350, fading linearly to
				// nothing at that distance.
				AvoidPosition ( global.enemy_manager.enemy[target].position, 1.0f, 350.0f );
				
				// With fewer than 5 enemies left, satellites back off from the player instead of
				// pursuing.
				if ( global.enemy_manager.num_enemies < 5 )
					AvoidPosition ( global.ClosestPlayerPosition ( position ), 0.15f, 250.0f );
				
				else
					MoveTowardsPlayer ( 0.1f * aware * global.d_move_speed[global.difficulty] );
				
				MoveCircular ( 0.09f * aware * global.d_move_speed[global.difficulty], 0.05f );
				break;
			
			case EnemyType.ET_BOSS3:
				if ( dying )
				{
					Destroy ( false );
					return;
				}
				
				// Boss 3 stays still and silent until fully faded in.
				if ( alpha > 0.995f )
				{
					behavior_timer += GameTools.FRAME_TIME;
					
					// The spin speed ramps from 0.1 to at least 0.7. At a speed multiplier of 1
					// this takes 3000 frames.
					if ( behavior_timer2 < 0.7f )
						behavior_timer2 += 0.0002f * global.d_move_speed[global.difficulty];
					
					// Stage 0 fires rings for 4 seconds. Stage 1 lasts a single frame and may
					// spawn two satellites. Stage 2 is a 4-second pause, then back to stage 0.
					if ( stage == 0 )
					{
						if ( behavior_timer > 4.0f )
						{
							stage = 1;
							refire_delay = 60;
							behavior_timer = 0.0f;
						}
					}
					else if ( stage == 1 )
					{
						stage = 2;
						
						// Satellites spawn 500 units left and right of centre, and only when fewer
						// than 5 enemies remain.
						if ( global.enemy_manager.num_enemies < 5 )
						{
							global.enemy_manager.CreateEnemy ( 
								global.GetCenter () + Vector2.UnitX * 500.0f, EnemyType.ET_B3_SAT );
							
							global.enemy_manager.CreateEnemy ( 
								global.GetCenter () - Vector2.UnitX * 500.0f, EnemyType.ET_B3_SAT );
							
							global.audio.PlayCue ( "enemy_micro_spawn" );
						}
					}
					else
					{
						if ( behavior_timer > 4.0f )
						{
							stage = 0;
							 behavior_timer = 0.0f;
						}
					}
					
					// A constant pull to the screen centre plus growing circular motion keeps boss
					// 3 orbiting the middle.
					MoveTowardsPos ( 0.3f, global.GetCenter () );
					MoveCircular ( behavior_timer2, 0.05f );
					AddRotation ( -0.1f * behavior_timer2 );
				}			
				break;
			}
		}
		
		/// <summary>
		/// Sets stage on every slot of the given type, whether alive or not.
		/// </summary>
		public void ChangeStages ( EnemyType et, int s )
		{
			for ( int i = 0; i < EnemyManager.MAX_ENEMIES; i++ )
			{
				if ( global.enemy_manager.enemy[i].type == et )
					global.enemy_manager.enemy[i].stage = s;
			}
		}
		
		public void FaceClosestPlayer ()
		{
			FacePosition ( global.ClosestPlayerPosition ( position ) );
		}
		
		/// <summary>
		/// Uses the vector from the target to this enemy, the same orientation as
		/// SmoothTurnTowardsPlayer, so both agree on the facing angle.
		/// </summary>
		public void FacePosition ( Vector2 pos )
		{
			Vector2 v = position - pos;
			rotation = global.VectorToAngle ( v );
		}
		
		/// <summary>
		/// Push away that is full at the target and zero at dist. With dist 350, strength 1 and d
		/// 175, the push is 0.5. Distances under 0.01 are ignored to avoid dividing by zero.
		/// </summary>
		public void AvoidPosition ( Vector2 pos, float strength, float dist )
		{
			Vector2 v = pos - position;
			float d = v.Length ();
			
			if ( d > 0.01f && d < dist )
			{
				v /= d;
				AddMotion ( v * -strength * ((dist - d) / dist ) );
			}
		}
		
		/// <summary>
		/// A constant-strength pull with no falloff, skipped when already at the point.
		/// </summary>
		public void MoveTowardsPos ( float strength, Vector2 pos )
		{
			Vector2 v = pos - position;
			float d = v.Length ();
			
			if ( d > 0.01f )
			{
				v /= d;
				AddMotion ( v * strength );
			}
		}
		
		/// <summary>
		/// Pulls towards the target enemy only when farther than far_dist. Facing uses -v, which is
		/// normalised only when d &gt; 0.01.
		/// </summary>
		public void StayCloseEnemy ( float far_strength, float far_dist, bool face )
		{
			Vector2 v = global.enemy_manager.enemy[target].position - position;
			float d = v.Length ();
			
			if ( d > 0.01f )
			{
				v /= d;
				
				if ( d > far_dist )
				{
					AddMotion ( v * far_strength );
				}
			}
			
			if ( face ) 
				rotation = global.VectorToAngle ( -v );
		}
		
		/// <summary>
		/// Picks a random point in the inner play area. If it is within dist of a player it retries
		/// with dist cut by 2.5%, so 500, then 487.5, then about 475.3, which makes success ever
		/// easier.
		/// </summary>
		public Vector2 WarpLocation ( float dist )
		{
			Vector2 v = Vector2.Zero;
			
			v.Y = global.RandomRange ( 136.0f, 584.0f );
			v.X = global.RandomRange ( 214.0f, 1066.0f );
			
			Vector2 v2 = v - global.ClosestPlayerPosition ( v );
			float d = v2.Length ();
			
			if ( d < dist )
				return WarpLocation ( dist * 0.975f );
			else
				return v;
		}
			
		/// <summary>
		/// True when the nearest player is closer than dist.
		/// </summary>
		public bool MaybeWarp ( float dist )
		{
			Vector2 v = position - global.ClosestPlayerPosition ( position );
			float d = v.Length ();
			
			if ( d < dist ) return true;
			
			return false;
		}
		
		/// <summary>
		/// Pushes away from the point dist ahead of the nearest player's facing when within
		/// tolerance of it. Returns whether a push happened.
		/// </summary>
		public bool AvoidPlayerFront ( float strength, float dist, float tolerance )
		{
			Player p = global.ClosestPlayer ( position );
			
			Vector2 v = p.position + global.AngleToVector ( p.rotation ) * dist - position;
			float d = v.Length ();
			
			if ( d > 0.01f && d < tolerance )
			{
				v /= d;
				AddMotion ( v * -strength );
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Heads for the point dist behind the player while counting behavior_timer down. The
		/// countdown runs close_mod times faster within close_dist. A player slower than 5 adds (5
		/// - speed) * 2 more frame times per frame, so a speed of 2 adds 6. Once the timer is
		/// negative every call charges forward, and this method only ever lowers it.
		/// </summary>
		public void MoveTowardsPlayerRearMaybeCharge ( float strength, float dist, float close_dist, 
		                                              float close_mod, float charge_strength )
		{
			Player p = global.ClosestPlayer ( position );
			
			Vector2 v = p.position + global.AngleToVector ( p.rotation ) * -dist - position;
			float d = v.Length ();
			
			if ( d < close_dist ) behavior_timer -= GameTools.FRAME_TIME * close_mod;
			else behavior_timer -= GameTools.FRAME_TIME;
			
			if ( p.speed < 5.0f ) behavior_timer -= GameTools.FRAME_TIME * (5.0f - p.speed) * 2.0f;
			
			if ( behavior_timer < 0.0f )
			{
				AddMotion ( charge_strength * global.AngleToVector ( rotation ) );
			}
			else if ( d > 0.01f )
			{
				v /= d;
				AddMotion ( v * strength );
			}
		}
		
		/// <summary>
		/// Always pulls towards the point dist behind the player. When the player moves slower than
		/// 4, it also raises behavior_timer, which the creeper uses to strengthen its pull.
		/// </summary>
		public void MoveTowardsSlowPlayerRear ( float strength, float dist )
		{
			Player p = global.ClosestPlayer ( position );
			
			Vector2 v = p.position + global.AngleToVector ( p.rotation ) * -dist - position;
			if ( p.speed < 4.0f ) behavior_timer += GameTools.FRAME_TIME * 
				(4.0f - p.speed) * global.d_move_speed[global.difficulty] * 0.5f;
			
			v.Normalize ();
			AddMotion ( v * strength );
		}
		
		/// <summary>
		/// Compares the two points dist out on either side of the player's heading and heads for
		/// the nearer one, judged by squared length.
		/// </summary>
		public void MoveTowardsPlayerSide ( float strength, float dist )
		{
			Player p = global.ClosestPlayer ( position );
			
			Vector2 v = p.position + global.AngleToVector ( p.rotation + (float) Math.PI / 2.0f )
				* dist - position;
			Vector2 v2 = p.position + global.AngleToVector ( p.rotation - (float) Math.PI / 2.0f )
				* dist - position;
			
			if ( v.LengthSquared () > v2.LengthSquared () )
			{
				v2.Normalize ();
				AddMotion ( v2 * strength );
			}
			else
			{
				v.Normalize ();
				AddMotion ( v * strength );
			}
		}
		
		/// <summary>
		/// A constant pull towards the point dist behind the player's facing.
		/// </summary>
		public void MoveTowardsPlayerRear ( float strength, float dist )
		{
			Player p = global.ClosestPlayer ( position );
			
			Vector2 v = p.position + global.AngleToVector ( p.rotation ) * -dist - position;
			v.Normalize ();
			AddMotion ( v * strength );
		}
		
		/// <summary>
		/// randomizer serves as a heading that advances by rot each call and wraps at one full
		/// turn. With rot 0.05 a circle takes about 126 calls.
		/// </summary>
		public void MoveCircular ( float speed, float rot )
		{
			randomizer += rot;
			randomizer %= (float) Math.PI * 2.0f;
			
			Vector2 v = global.AngleToVector ( randomizer );
			AddMotion ( v * speed );
		}
		
		/// <summary>
		/// Picks a new random destination inside the arena margins whenever the timer expires.
		/// Being within 50 units drains the timer by an extra (50 - d) frame times, so a spider 10
		/// units away burns 40 more per frame and soon picks a new one.
		/// </summary>
		public void MoveDirectionRandom ( float speed, float min_time, float max_time )
		{
			behavior_timer -= GameTools.FRAME_TIME;
			
			if ( behavior_timer < 0.0f )
			{
				move_target.X = global.RandomRange ( 64.0f, 1216.0f );
				move_target.Y = global.RandomRange ( 36.0f, 684.0f );
				behavior_timer = global.RandomRange ( min_time, max_time );
			}
			
			Vector2 v = move_target - position;
			float d = v.Length ();
			
			if ( d > 0.01f )
			{
				v /= d;
				AddMotion ( v * speed );
			}
			
			if ( d < 50.0f ) behavior_timer -= ( 50.0f - d ) * GameTools.FRAME_TIME;
		}
		
		/// <summary>
		/// Each expiry toggles random_move. A true flag at expiry spawns a child spider, if the
		/// manager is under half capacity, before the flag is cleared. Either way a new target is
		/// set 300 units perpendicular to the current direction.
		/// </summary>
		public void MoveDirectionRandomSplit ( float speed, float min_time, float max_time )
		{
			behavior_timer -= GameTools.FRAME_TIME;
			
			if ( behavior_timer < 0.0f )
			{
				if ( random_move )
				{
					if ( global.enemy_manager.num_enemies < EnemyManager.MAX_ENEMIES / 2 )
					{
						// CreateEnemy returns -1 when no enemy was made, so the child is only
						// adjusted on success.
						int e = global.enemy_manager.CreateEnemy ( position, EnemyType.ET_SPIDER );
						
						if ( e > -1 )
						{
							global.enemy_manager.enemy[e].score_value = 0;
							global.enemy_manager.enemy[e].color = global.C_red2;
							global.enemy_manager.enemy[e].color2 = global.C_red1;
							global.enemy_manager.enemy[e].explosion_dots = 5;
							// A flat 8 hp, set after Create and not scaled by difficulty, while
							// the child's max_hp keeps the value Create computed.
							global.enemy_manager.enemy[e].hp = 8.0f;
							global.audio.PlayCue ( "enemy_micro_spawn" );
						}
					}
					
					random_move = false;
				}
				else
				{
					random_move = true;
				}
				
				// move direction
				float a = global.VectorToAngle ( direction );
				move_target = global.AngleToVector ( a + (float) Math.PI / 2.0f ) * 300.0f + position;
				
				behavior_timer = global.RandomRange ( min_time, max_time );
			}
			
			if ( !random_move )
			{
				// While not splitting, the pursuit strength grows by 0.001 per frame: 1000 frames
				// add 1.0.
				randomizer += 0.001f;
			}
			
			Vector2 v = move_target - position;
			float d = v.Length ();
			
			if ( d > 0.01f )
			{
				v /= d;
				AddMotion ( v * speed );
			}
		}
		
		/// <summary>
		/// Sets the uniform scale and the collision size together, keeping size_sq in step.
		/// </summary>
		public void AdjustSize ( float r, float s )
		{
			scale.Y = scale.X = r;
			size = s * r;
			size_sq = size * size;
		}
		
		/// <summary>
		/// The flip timer only runs while speed is below s, so a coward flips sides and rerolls its
		/// sideways strength only after slowing down.
		/// </summary>
		public void MaybeChangeDirection ( float s, float min_t, float max_t )
		{
			if ( speed < s )
			{
				behavior_timer -= GameTools.FRAME_TIME;
			
				if ( behavior_timer < 0.0f )
				{
					random_move = !random_move;
					behavior_timer = global.RandomRange ( min_t, max_t );
					randomizer = global.RandomRange ( 0.3f, 0.4f );
				}
			}
		}
		
		/// <summary>
		/// Turns by accel times the angle difference, clamped to ±cap. A 1.0 radian difference with
		/// accel 0.07 and cap 0.25 turns 0.07 this frame. Rotation is wrapped to one full turn.
		/// </summary>
		public void SmoothTurnTowardsPlayer ( float cap, float accel )
		{
			Vector2 v = position - global.ClosestPlayerPosition ( position );
			float target_angle = global.VectorToAngle ( v );
			float b = global.AngleDiff ( target_angle, rotation );
			b = accel * b;
			
			if ( b < -cap ) b = -cap;
			else if ( b > cap ) b = cap;
			
			rotation -= b;
			rotation %= (float) Math.PI * 2.0f;
		}
		
		/// <summary>
		/// Thrusts along the current facing, not straight at the player, and only while the player
		/// is farther than dist.
		/// </summary>
		public void MoveForwardRange ( float strength, float dist )
		{
			Vector2 v = global.ClosestPlayerPosition ( position ) - position;
			float d = v.Length ();
			
			if ( d > dist )
			{
				v = global.AngleToVector ( rotation );
				AddMotion ( v * strength );
			}
		}
		
		/// <summary>
		/// Pushes roughly perpendicular to the facing, to the left or right, with a random jitter
		/// bounded by randomness.
		/// </summary>
		public void MoveSideways ( bool left, float strength, float randomness )
		{
			float a = rotation;
			
			if ( left )
				a += (float) Math.PI / 2.0f + global.RandomRange ( randomness, -randomness );
			else
				a -= (float) Math.PI / 2.0f + global.RandomRange ( randomness, -randomness );
			
			Vector2 v = global.AngleToVector ( a );
			AddMotion ( v * strength );
		}
		
		public void AddRotation ( float rot )
		{
			rotation += rot;
			rotation %= (float) Math.PI * 2.0f;
		}
		
		/// <summary>
		/// Keeps a distance band. It pushes away when closer than dist, pulls in when farther than
		/// far_dist, and does nothing in between. A dist of 0 leaves only the pull. face_player
		/// also turns the enemy towards the player.
		/// </summary>
		public void MoveRangePlayer ( float strength, float dist, 
		                              float far_strength, float far_dist, bool face_player )
		{
			Vector2 v = global.ClosestPlayerPosition ( position ) - position;
			float d = v.Length ();
			
			if ( d > 0.01f )
			{
				v /= d;
				
				if ( d < dist )
					AddMotion ( v * -strength );
				else if ( d > far_dist )
					AddMotion ( v * far_strength );
			}
			
			if ( face_player )
			{
				float m = Math.Min ( 0.75f, Math.Max ( 1.5f, max_speed / 10.0f ) );
				SmoothTurnTowardsPlayer ( 0.35f * m, 0.15f * m );
			}
		}
		
		/// <summary>
		/// A constant-strength pull straight at the nearest player.
		/// </summary>
		public void MoveTowardsPlayer ( float strength )
		{
			Vector2 v = global.ClosestPlayerPosition ( position ) - position;
			v.Normalize ();
			AddMotion ( v * strength );
		}
		
		/// <summary>
		/// Counts refire_delay down and fires by type when it reaches 0. New delays are in frames
		/// and mostly scaled by d_refire_rate.
		/// </summary>
		public void MaybeFire ()
		{
			if ( refire_delay > 0 )
				refire_delay--;
			
			Vector2 v = Vector2.Zero;
			Vector2 v2 = Vector2.Zero;
			float d;
			
			switch ( type )
			{
			case EnemyType.ET_COWARD:
				if ( refire_delay == 0 )
				{
					// A single shot with ±0.2 radians of random spread.
					global.projectile_manager.CreateProjectile ( position, rotation + 
						global.RandomRange ( -0.2f, 0.2f ), ProjectileType.PT_ENEMY_COWARD );
					global.audio.PlayCue ( "enemy_coward" );
						
					refire_delay = (int) (global.RandomRange ( 55.0f, 90.0f ) * 
						global.d_refire_rate[global.difficulty]);
				}
				break;
				
			case EnemyType.ET_COWARD2:
				if ( refire_delay == 0 )
				{
					global.projectile_manager.CreateProjectile ( position, rotation + 
						global.RandomRange ( -0.1f, 0.1f ), ProjectileType.PT_ENEMY_COWARD2 );
					
					global.audio.PlayCue ( "enemy_coward2" );
					
					refire_delay = (int) (global.RandomRange ( 40.0f, 70.0f ) * 
						global.d_refire_rate[global.difficulty]);
				}
				break;
			
			case EnemyType.ET_TANK:
				if ( refire_delay == 0 )
				{
					v = global.ClosestPlayerPosition ( position ) - position;
					d = v.Length ();
					
					// Tanks fire only within 350 units. Out of range the delay stays at 0, so they
					// fire the moment the player comes close.
					if ( d < 350.0f )
					{
						global.projectile_manager.CreateProjectile ( position, rotation, ProjectileType.PT_ENEMY_TANK );
						
						global.audio.PlayCue ( "enemy_tank" );
						
						refire_delay = (int) (global.RandomRange ( 25.0f, 30.0f ) * 
							global.d_refire_rate[global.difficulty]);
					}
				}
				break;
				
			case EnemyType.ET_TANK2:
				if ( refire_delay == 0 )
				{
					v = global.ClosestPlayerPosition ( position ) - position;
					d = v.Length ();
					
					if ( d < 450.0f )
					{
						// Two shots spread 0.3 radians to either side of the facing.
						global.projectile_manager.CreateProjectile ( position, rotation + 0.3f, ProjectileType.PT_ENEMY_TANK2 );
						
						global.projectile_manager.CreateProjectile ( position, rotation - 0.3f, ProjectileType.PT_ENEMY_TANK2 );
						
						global.audio.PlayCue ( "enemy_tank2" );
				
						refire_delay = (int) (global.RandomRange ( 24.0f, 28.0f ) * 
							global.d_refire_rate[global.difficulty]);
					}
				}
				break;
				
			case EnemyType.ET_HULK:
				// v2 is the facing rotated a quarter turn, used to offset the paired muzzles
				// sideways.
				v = global.AngleToVector ( rotation );
				v2.X = v.Y;
				v2.Y = -v.X;
				
				if ( refire_delay == 0 )
				{
					global.projectile_manager.CreateProjectile ( position + v2 * 10.0f, rotation - 0.02f, ProjectileType.PT_ENEMY_HULK );
					
					global.projectile_manager.CreateProjectile ( position - v2 * 10.0f, rotation + 0.02f, ProjectileType.PT_ENEMY_HULK );
					
					global.audio.PlayCue ( "enemy_hulk" );
						
					refire_delay = (int) (global.RandomRange ( 25.0f, 35.0f ) * 
						global.d_refire_rate[global.difficulty]);
				}
				
				// Each time this timer expires, a longer 45 to 65 frame pause overrides the
				// current delay, which splits the hulk's fire into volleys.
				behavior_timer -= GameTools.FRAME_TIME;
				if ( behavior_timer < 0.0f )
				{
					behavior_timer = global.RandomRange ( 1.6f, 2.0f );
					refire_delay = (int) (global.RandomRange ( 45.0f, 65.0f ) * 
						global.d_refire_rate[global.difficulty]);
				}
				break;
				
			case EnemyType.ET_HULK2:
				v = global.AngleToVector ( rotation );
				v2.X = v.Y;
				v2.Y = -v.X;
				
				if ( refire_delay == 0 )
				{
					global.projectile_manager.CreateProjectile ( position + v2 * 15.0f, rotation - 0.1f, ProjectileType.PT_ENEMY_HULK2 );
					
					global.projectile_manager.CreateProjectile ( position, 
					                                       rotation, ProjectileType.PT_ENEMY_HULK2 );
					
					global.projectile_manager.CreateProjectile ( position - v2 * 15.0f, rotation + 0.1f, ProjectileType.PT_ENEMY_HULK2 );
					
					global.audio.PlayCue ( "enemy_hulk2" );
						
					refire_delay = (int) (global.RandomRange ( 25.0f, 30.0f ) * 
						global.d_refire_rate[global.difficulty]);
				}
				
				behavior_timer -= GameTools.FRAME_TIME;
				if ( behavior_timer < 0.0f )
				{
						behavior_timer = global.RandomRange ( 1.7f, 2.2f );
						refire_delay = (int) (global.RandomRange ( 45.0f, 60.0f ) * 
							global.d_refire_rate[global.difficulty]);
				}
				break;
				
			// While the timer runs, the burst is held at 0. When it expires, a 10-shot burst
			// starts at once and the timer is reset after the last shot.
			case EnemyType.ET_BLASTER:
				behavior_timer -= GameTools.FRAME_TIME;
				
				if ( behavior_timer > 0.0f )
				{
					burst_size = 0;
				}
				else
				{
					if ( burst_size == 0 )
					{
						burst_size = 10;
						refire_delay = 0;
					}
				}
				
				if ( burst_size > 0 && refire_delay == 0 ) 
				{
					// Sweeps 6 degrees per shot: burst 10 gives (−5 * 6 + 3) = −27 degrees and
					// burst 1 gives +27, converted to radians.
					float spr = ((5 - burst_size) * 6 + 3) * (float) Math.PI * 2.0f / 360.0f;
					global.projectile_manager.CreateProjectile ( position, rotation + spr, 
						ProjectileType.PT_ENEMY_BLASTER );
					
					global.audio.PlayCue ( "enemy_blaster" );
					
					refire_delay = (int) (8 * global.d_refire_rate[global.difficulty]);
					
					burst_size--;
					if ( burst_size == 0 ) behavior_timer = global.RandomRange ( 1.5f, 2.5f );
				}
				break;
				
			// Same burst cycle with 8 mirrored pairs.
			case EnemyType.ET_BLASTER2:
				behavior_timer -= GameTools.FRAME_TIME;
				
				if ( behavior_timer > 0.0f )
				{
					burst_size = 0;
				}
				else
				{
					if ( burst_size == 0 )
					{
						burst_size = 8;
						refire_delay = 0;
					}
				}
				
				if ( burst_size > 0 && refire_delay == 0 )
				{
					// The pair closes inward, from ±42.5 degrees at burst 8 to ±7.5 at burst 1.
					float spr = (burst_size * 5 + 2.5f) * (float) Math.PI * 2.0f / 360.0f;
					global.projectile_manager.CreateProjectile ( position, rotation + spr, 
						ProjectileType.PT_ENEMY_BLASTER2 );
					
					global.projectile_manager.CreateProjectile ( position, rotation - spr, 
						ProjectileType.PT_ENEMY_BLASTER2 );
					
					global.audio.PlayCue ( "enemy_blaster2" );
					
					refire_delay = (int) (10 * global.d_refire_rate[global.difficulty]);
					
					burst_size--;
					if ( burst_size == 0 ) behavior_timer = global.RandomRange ( 2.0f, 2.75f );
				}
				break;
				
			// behavior_timer > 0 is the slow phase: paired shots plus two lackeys per volley. The
			// other phase is the spinning rapid fire.
			case EnemyType.ET_BOSS1:
				if ( !dying && alpha > 0.995f )
				{
					if ( behavior_timer > 0.0f )
					{	
						if ( refire_delay == 0 )
						{	
							v = global.AngleToVector ( rotation );
							v2.X = v.Y;
							v2.Y = -v.X;
							
							// time to call lackeys
							if ( global.enemy_manager.num_enemies < EnemyManager.MAX_ENEMIES / 2 )
							{
								// Lackeys appear beside the boss, offset by its current movement,
								// only while the manager is under half capacity.
								global.enemy_manager.CreateEnemy ( position + 
									movement + v2 * 15.0f, EnemyType.ET_B1_FLOATER );
								
								global.enemy_manager.CreateEnemy ( position + 
									movement - v2 * 15.0f, EnemyType.ET_B1_FLOATER );
							}
								
							global.projectile_manager.CreateProjectile ( position + v2 * 15.0f, 
								                            rotation, ProjectileType.PT_ENEMY_BOSS1 );
							
							global.projectile_manager.CreateProjectile ( position - v2 * 15.0f, 
							                            rotation, ProjectileType.PT_ENEMY_BOSS1 );
		
							global.audio.PlayCue ( "enemy_boss1_slow" );
								
							refire_delay = (int) (global.RandomRange ( 25.0f, 30.0f ) * 
								global.d_refire_rate[global.difficulty]);
						}
					}
					else
					{
						if ( refire_delay == 0 )
						{
							v = global.AngleToVector ( rotation );
							v2.X = v.Y;
							v2.Y = -v.X;
							
							global.projectile_manager.CreateProjectile ( position + v2 * 15.0f, 
							                            rotation, ProjectileType.PT_ENEMY_BOSS1 );
							
							global.projectile_manager.CreateProjectile ( position - v2 * 15.0f, 
							                            rotation, ProjectileType.PT_ENEMY_BOSS1 );
	
							global.audio.PlayCue ( "enemy_boss1_fast" );
								
							// Set to 2, so the rapid phase fires every second frame.
							refire_delay = 2;
						}
					}
				}
				break;
				
			case EnemyType.ET_BOSS2:
				// In stage 1, boss 2 launches an ET_B2_PROJ enemy rather than a projectile, so its
				// shots can be shot down and push other enemies.
				if ( !dying && alpha > 0.995f && refire_delay == 0 && stage == 1 )
				{
					v = global.AngleToVector ( rotation );
					
					int p = global.enemy_manager.CreateEnemy ( position + v * 10.0f, EnemyType.ET_B2_PROJ );
					
					if ( p > -1 )
					{
						global.enemy_manager.enemy[p].rotation = rotation;
						// The new projectile gets the boss's rotation and a push of 6 along it.
						global.enemy_manager.enemy[p].AddMotion ( global.AngleToVector ( rotation ) * 6.0f );
	
						global.audio.PlayCue ( "enemy_boss2_fire" );
					}
					
					refire_delay = (int) (12 * global.d_refire_rate[global.difficulty]);
				}
				
				// In stage 2 a ring of 30 shots 12 degrees apart fires every 10 frames until the
				// fade-out ends the stage.
				if ( refire_delay == 0 && stage == 2 && !dying )
				{
					for ( int i = 0; i < 30; i++ )
					{
						global.projectile_manager.CreateProjectile ( position, 
							i * (float) Math.PI * 2.0f / 30.0f, ProjectileType.PT_ENEMY_BOSS2 );
					}
					
					global.audio.PlayCue ( "enemy_boss2_warp" );
					refire_delay = 10;
				}
				break;
				
			case EnemyType.ET_BOSS3:
				// In stage 0 a ring of 60 shots fires, 6 degrees (π / 30) apart.
				if ( !dying && alpha > 0.995f && refire_delay == 0 && stage == 0 )
				{
					for ( int i = 0; i < 60; i++ )
					{
						global.projectile_manager.CreateProjectile ( position, 
							i * ((float) Math.PI / 30.0f), ProjectileType.PT_ENEMY_BOSS3 );
					}
					
					global.audio.PlayCue ( "enemy_boss3_burst" );
					
					refire_delay = (int) (40 * global.d_refire_rate[global.difficulty]);
				}
				break;
			
			case EnemyType.ET_B3_SAT:
				// Two shots 0.15 radians either side of the facing.
				if ( refire_delay == 0 )
				{
					global.projectile_manager.CreateProjectile ( position, rotation + 0.15f, 
					                                       ProjectileType.PT_ENEMY_B3_SAT );
					
					global.projectile_manager.CreateProjectile ( position, rotation - 0.15f, 
					                                       ProjectileType.PT_ENEMY_B3_SAT );
					
					global.audio.PlayCue ( "enemy_b3sat" );
						
					refire_delay = (int) (40 * global.d_refire_rate[global.difficulty]);
				}
				break;
				
			// These types never fire, and their refire_delay only counts down.
			case EnemyType.ET_BOULDER:
			case EnemyType.ET_WANDERER:
			case EnemyType.ET_RANDOMIZER:
			case EnemyType.ET_SPIDER:
			case EnemyType.ET_STREAKER:
			case EnemyType.ET_STREAKER2:
			case EnemyType.ET_HORDE:
			case EnemyType.ET_CREEPER:
			case EnemyType.ET_FLOATER:
			case EnemyType.ET_FLOATER2:
			case EnemyType.ET_B1_FLOATER:
			case EnemyType.ET_B2_PROJ:
			case EnemyType.ET_B3_HORDE:
			default:
				break;
			}
		}
		
		/// <summary>
		/// Knockback is divided by mass: 100 strength on mass 40 moves 2.5. The stun lowers aware,
		/// floored at 0. Damage adds dmg / 20 to flash, up to 0.85. A zero or negative dmg still
		/// pushes and stuns.
		/// </summary>
		public void ApplyDamage ( float dmg, Vector2 push_dir, float push_strength, float stun, Color c )
		{
			if ( dmg > 0.0f ) hp -= dmg;
			
			AddMotion ( push_dir * (push_strength / mass) );
			
			aware = Math.Max ( 0.0f, aware - stun );
			
			flash = Math.Min ( flash + dmg / 20.0f, 0.85f );
			
			// Strictly below 0, so hp of exactly 0 survives.
			if ( hp < 0.0f )
			{
				// A live boss or non-boss starts its destruction. Further hits on a dying boss
				// instead cut its timer by dmg * 0.00025 seconds, so 1000 damage removes 0.25.
				if ( !boss || !dying )
				{
					Destroy ( false );
				}
				else
				{
					death_timer -= dmg * 0.00025f;
				}
			}
			else
			{
				// Hits bring a streaker's charge closer by dmg seconds.
				if ( type == EnemyType.ET_STREAKER || type == EnemyType.ET_STREAKER2 )
					behavior_timer -= dmg * 1.0f;
			}
		}
		
		/// <summary>
		/// Checks the live enemies in sorter order against this one. Each pair is handled only from
		/// the side with the larger enemy_num.
		/// </summary>
		public void PushEnemies ()
		{
			for ( int i = 0; i < global.enemy_manager.num_enemies; i++ )
			{
				if ( enemy_num > global.enemy_manager.sorter[i] )
				{
					Vector2 v = global.enemy_manager.enemy[global.enemy_manager.sorter[i]].position - 
						position;
					
					// Overlap compares squared distance with the sum of the squared sizes. For
					// sizes 20 and 30 they overlap when closer than about 36.1.
					if ( v.LengthSquared () <
						size_sq + global.enemy_manager.enemy[global.enemy_manager.sorter[i]].size_sq )
						PushEnemy ( global.enemy_manager.sorter[i], v );
				}
			}
		}
		
		/// <summary>
		/// Splits the push by mass ratio, capped at 5. If this enemy has mass 10 and the other 40,
		/// this one moves 4 * avoidance away and the other 0.25 * its avoidance.
		/// </summary>
		public void PushEnemy ( int i, Vector2 v )
		{
			v.Normalize ();			
			float e = global.enemy_manager.enemy[i].mass / mass;
			float d = 1.0f / e;
			
			e = Math.Min ( e, 5.0f );
			d = Math.Min ( d, 5.0f );
			
			AddMotion ( v * ( -avoidance * e ) );
			global.enemy_manager.enemy[i].AddMotion ( v * ( global.enemy_manager.enemy[i].avoidance * d ) );
		}
		
		/// <summary>
		/// Uses the same sum of squared sizes test against each live player.
		/// </summary>
		public void CollideWithPlayers ()
		{
			for ( int i = 0; i < PlayerManager.MAX_PLAYERS; i++ )
			{
				if ( global.player_manager.player[i].alive )
				{
					Vector2 v = global.player_manager.player[i].position - position;
					
					if ( v.LengthSquared () < 
						size_sq + global.player_manager.player[i].size * global.player_manager.player[i].size )
					{
						// A dying boss and a mostly transparent enemy touch the player without
						// hurting them.
						if ( !boss || ( boss && !dying ) )
						{
							if ( alpha > 0.95f )
								global.player_manager.player[i].ApplyDamage ();
						}
						
						// A non-boss is destroyed on any contact, even while still faded and
						// unable to deal damage. Bosses survive contact.
						if ( !boss )
						{
							Destroy ( false );
						}
					}
				}
			}
		}
	}
}
