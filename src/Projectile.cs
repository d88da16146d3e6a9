/*
 * Models one shot, player or enemy. Create fills in its speed, look, hit values and team from a
 * ProjectileType. Update moves it each step, adding homing, bouncing, spinning, trails or a
 * countdown depending on type. CollideWithThings tests it against the opposing side, and Destroy
 * emits death particles and lowers the shared projectile counters. Create must run before Update
 * or the collision pass, because it sets type, direction, movement, size_sq and alive. All outside
 * effects go through the Global object given to the constructor: particle managers, enemy, player
 * and projectile managers, randomness, difficulty tables and statistics.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace Vectorius
{
    /// <summary>
    /// Extends EntityBase, whose position, direction, movement, speed, size, rotation, friction,
    /// speed limits, bounce and alive flag this class writes but does not declare.
    /// </summary>
    public class Projectile : EntityBase
    {

        #region fields

        /// <summary>
        /// Per-shot number given to Create. Its parity decides on which updates SeekEnemyTarget and
        /// SeekPlayerTarget refresh target_dir, so shots with even and odd numbers refresh on
        /// different values of global.frame_counter_2.
        /// </summary>
        public int proj_num;
        public float alpha;

        /// <summary>
        /// Two tints passed to every particle burst and trail this shot spawns. Player shots
        /// randomize them in Create; enemy shots use fixed reds.
        /// </summary>
        public Color color;
        public Color color2;

        /// <summary>
        /// Draw scales set per type in Create; nothing in this class reads them back.
        /// </summary>
        public Vector2 scale;
        public Vector2 scale2;
        public float rotation2;   //tip rotation
        /// <summary>
        /// Cached size * size, computed at the end of Create and compared in CollideWithThings
        /// against the squared distance to a target.
        /// </summary>
        public float size_sq;

        /// <summary>
        /// Start and change vectors passed to the trail particles of hunter and swarm shots; only
        /// those two types set them.
        /// </summary>
        public Vector2 draw_vec1;
        public Vector2 draw_vec2;

        /// <summary>
        /// Flipped on each swarm update so its trail particle is spawned on every second update
        /// only.
        /// </summary>
        public bool alternating;
                
        /// <summary>
        /// Hit values. Damage is scaled for the cheat, co-op and lancer-on-boss before use. Push
        /// and stun are multiplied by 5 when passed to an enemy's ApplyDamage, so a vulcan shot's
        /// push 20 and stun 0.25 arrive as 100 and 1.25.
        /// </summary>
        public float damage;
        public float push;
        public float stun;

        /// <summary>
        /// Remaining life that MaybeExplode counts down by GameTools.FRAME_TIME. Only impulse,
        /// lancer, reflex and swarm set it, and only those four call MaybeExplode.
        /// </summary>
        public float timer;

        /// <summary>
        /// Explosion radius passed to global.CreateExplosion when an impulse shot dies; only
        /// impulse sets it, to 100.
        /// </summary>
        public float range;

        /// <summary>
        /// type selects every per-type branch below. team decides what CollideWithThings tests
        /// against and whether Destroy also lowers the enemy projectile count.
        /// </summary>
        public ProjectileType type;
        public TeamType team;

        /// <summary>
        /// Index into TextureList chosen per type in Create; not read elsewhere in this class.
        /// </summary>
        public int texture_index;

        /// <summary>
        /// Last homing direction. It is kept between updates because the seek methods only
        /// recompute it on updates matching the shot's number parity, and reuse it otherwise. It
        /// starts at zero, which SeekEnemyTarget reports as no target.
        /// </summary>
        Vector2 target_dir = Vector2.Zero;
        #endregion



        #region constructor

        /// <summary>
        /// Only stores the shared Global. The shot has no type, heading or alive flag until Create
        /// runs.
        /// </summary>
        public Projectile(Global g)
        {
            global = g;
        }

        /// <summary>
        /// The body runs only while alive, so a second call from a border check, the timer or a hit
        /// spawns no extra particles and does not lower the counters twice.
        /// </summary>
        public void Destroy()
        {
            //sets state to not alive and plays death particles
            if (alive == true)
            {
                // Picks one burst per type. When global.running_slowly is set, each burst uses the
                // smaller particle count, for example 5 instead of 15 for a lancer.
                // PT_PLAYER_BLAST has no case and dies with no particles.
                switch (type)
                {
                    case ProjectileType.PT_PLAYER_LANCER:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 5 : 15, 4.5f, 5, 0.1f, 0.04f, 1.4f, -0.0015f, color, color2);
                        break;
                    case ProjectileType.PT_PLAYER_REFLEX:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 6 : 16, 3.5f, 5, 0.1f, 0.02f, 1.2f, -0.0017f, color, color2);
                        break;
                    case ProjectileType.PT_PLAYER_IMPULSE:
                        // The impulse death carries its area effect: rings and a large glow burst,
                        // then CreateExplosion at the current position with radius range (100 from
                        // Create) and the further arguments 60, 400 and 3.
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles( position, global.running_slowly ? 3 : 4, 0.02f, 0.05f, 0.03f, 0.05f, 4.5f, 5.5f, color, color2, 1.7f, 2.3f);
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 30 : 40, 6.5f, 8, 0.11f, 0.08f, 0.1f, -0.006f, color, color2);
                        global.CreateExplosion(position, range, 60, 400, 3, color);
                        break;
                    case ProjectileType.PT_PLAYER_SPREAD:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 4 : 10, 1.5f, 4, 0.07f, 0.02f, 1, -0.001f, color, color2);
                        break;
                    case ProjectileType.PT_PLAYER_VULCAN:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 7 : 20, 5.5f, 6, 0.1f, 0.04f, 1.6f, -0.002f, color, color2);
                        break;
                    case ProjectileType.PT_PLAYER_HUNTER:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 4 : 12, 2.5f, 5, 0.07f, 0.02f, 1, -0.001f, color, color2);
                        break;
                    case ProjectileType.PT_PLAYER_SWARM:
                        global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles( position, global.running_slowly ? 4 : 12, 2.5f, 4, 0.07f, 0.02f, 1, -0.001f, color, color2);
                        break;
                    // Stacked case labels give these enemy types one shared ring burst; the boss,
                    // coward, hulk and tank groups differ only in ring count, speed and size
                    // values.
                    case ProjectileType.PT_ENEMY_BLASTER:
                    case ProjectileType.PT_ENEMY_BLASTER2:
                    case ProjectileType.PT_ENEMY_B3_SAT:
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, global.running_slowly ? 1 : 3, 0.02f, 0.05f, 0.01f, 0.02f, 4.5f, 5.5f, color, color2, 1.7f, 2f);
                        break;
                    case ProjectileType.PT_ENEMY_BOSS1:
                    case ProjectileType.PT_ENEMY_BOSS2:
                    case ProjectileType.PT_ENEMY_BOSS3:
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, global.running_slowly ? 2 : 3, 0.02f, 0.05f, 0.011f, 0.017f, 6.5f, 7.5f, color, color2, 2.7f, 3f);
                        break;
                    case ProjectileType.PT_ENEMY_COWARD:
                    case ProjectileType.PT_ENEMY_COWARD2:
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, global.running_slowly ? 1 : 2, 0.02f, 0.04f, 0.012f, 0.015f, 5.5f, 7.5f, color, color2, 2.7f, 3f);
                        break;
                    case ProjectileType.PT_ENEMY_HULK:
                    case ProjectileType.PT_ENEMY_HULK2:
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, global.running_slowly ? 1 : 2, 0.02f, 0.05f, 0.01f, 0.02f, 4.5f, 5.5f, color, color2, 1.7f, 2f);
                        break;
                    case ProjectileType.PT_ENEMY_TANK:
                    case ProjectileType.PT_ENEMY_TANK2:
                        global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, global.running_slowly ? 1 : 3, 0.03f, 0.06f, 0.01f, 0.02f, 4.5f, 5.5f, color, color2, 1.7f, 2f);
                        break;
                }
              
                alive = false;
                global.projectile_manager.num_projectiles--;
                // Enemy shots are also counted separately.
                if (team == TeamType.TT_ENEMY)
                    global.projectile_manager.num_enemy_projectiles--;
            }
        }

        /// <summary>
        /// Prepares the shot for a new firing: pos and rot give its start and heading, p_num
        /// becomes proj_num, and the switch fills speed, look, hit values and team for pt. Each
        /// case assigns only the fields it uses, so fields such as timer, bounce, friction, range
        /// or the speed limits keep any earlier value when a case leaves them out. Every listed
        /// type adds one to global.stats_shots_fired. PT_PLAYER_BLAST has no case, so only
        /// position, direction, type and alive are set for it.
        /// </summary>
        public void Create(Vector2 pos, float rot, int p_num, ProjectileType pt)
        {
            //sets all properties
            position = pos;
            // direction comes from rot here; movement is built from it only after the switch, once
            // speed is known.
            direction = global.AngleToVector(rot);
            proj_num = p_num;
            type = pt;
            alive = true;

            switch (type)
            {
                // Spread shots fly straight at speed 18 with no timer. They die at the borders or
                // on an enemy, but pass through enemy shots.
                case ProjectileType.PT_PLAYER_SPREAD:

                    texture_index = (int)TextureList.WEAPON_FIRE4;

                    global.stats_shots_fired++;
                    speed = 18;
                    // Body and tip angles both start at the firing angle.
                    rotation = rotation2 = rot;

                    size = 15;
                    scale = new Vector2(0.15f, 0.35f);
                    // A coin flip decides which tint lies anywhere between blue1 and white and
                    // which stays in the first half between blue1 and blue2, so consecutive player
                    // shots differ in look.
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.08f, 0.32f);

                    damage = 9.5f;
                    push = 3;
                    stun = 0.05f;
                    team = TeamType.TT_PLAYER;                   
                    break;

                case ProjectileType.PT_PLAYER_HUNTER:

                    texture_index = (int)TextureList.WEAPON_FIRE2;

                    global.stats_shots_fired++;
                    speed = 13;
                    // Starts at angle 0, but Update rebuilds rotation from movement on each hunter
                    // update.
                    rotation = rotation2 = 0;

                    size = 9;
                    scale = new Vector2(0.11f, 0.14f);
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.06f, 0.09f);

                    // Hunter uses the complex motion step, so it gets speed limits of 8 to 15, and
                    // its friction is zeroed.
                    friction = Vector3.Zero;
                    damage = 7.5f;
                    push = 9;
                    stun = 0.22f;
                    max_speed = 15;
                    min_speed = 8;
                    draw_vec1 = new Vector2(0.08f, 0.25f);
                    draw_vec2 = new Vector2(-0.005f, 0);
                    team = TeamType.TT_PLAYER;
                    break;

                case ProjectileType.PT_PLAYER_IMPULSE:

                    texture_index = (int)TextureList.WEAPON_FIRE5;

                    global.stats_shots_fired++;
                    // Starts at its top speed of 18.5 with friction set. The 0.55 timer ends it
                    // through MaybeExplode if no border or enemy hit does so first; either way the
                    // death triggers the explosion in Destroy.
                    speed = max_speed = 18.5f;
                    min_speed = 1;
                    rotation = rot;

                    size = 30;
                    scale = new Vector2(0.22f, 0.3f);
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.155f, 0.225f);
                    // The tip angle is half a turn from the body angle, facing back along the
                    // path.
                    rotation2 = rot + (float)Math.PI;

                    damage = 30;
                    push = 50;
                    stun = 1;
                    friction = new Vector3(0.04f, 0.02f, 0);
                    timer = 0.55f;
                    range = 100;
                    team = TeamType.TT_PLAYER;
                    break;

                case ProjectileType.PT_PLAYER_LANCER:

                    texture_index = (int)TextureList.WEAPON_FIRE3;

                    global.stats_shots_fired++;
                    speed = 20;
                    rotation = rotation2 = rot;

                    size = 23;
                    scale = new Vector2(0.22f, 0.33f);
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.15f, 0.28f);

                    damage = 5.5f;
                    push = 4;
                    stun = 0.05f;
                    // Lancer shots pierce enemies and survive enemy shots in CollideWithThings, so
                    // only this 0.5 timer or a border ends them.
                    timer= 0.5f;
                    team = TeamType.TT_PLAYER;
                    break;

                // Vulcan is the fastest player shot at speed 28. Its base damage of 23.5 is the
                // highest after the impulse's 30.
                case ProjectileType.PT_PLAYER_VULCAN:

                    texture_index = (int)TextureList.WEAPON_FIRE1;

                    global.stats_shots_fired++;
                    speed = 28;
                    rotation = rotation2 = rot;

                    size = 25;
                    scale = new Vector2(0.125f, 0.6f);
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.06f, 0.58f);

                    damage = 23.5f;
                    push = 20;
                    stun = 0.25f;
                    team = TeamType.TT_PLAYER;
                    break;

                case ProjectileType.PT_PLAYER_REFLEX:

                    texture_index = (int)TextureList.WEAPON_FIRE6;

                    global.stats_shots_fired++;
                    speed = 16;
                    rotation = rotation2 = rot;

                    size = 20;
                    scale = new Vector2(0.15f, 0.25f);
                    if (global.RandomBool())
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_blue2, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 1));
                    }
                    scale2 = new Vector2(0.1f, 0.15f);

                    damage = 9f;
                    push = 1.5f;
                    stun = 0.02f;
                    timer = 1.35f;
                    // Only reflex sets bounce, and only reflex calls CollideWithBorders instead of
                    // CollideWithBordersDie in Update. It keeps flying until its 1.35 timer or an
                    // enemy hit ends it.
                    bounce = 0.975f;
                    team = TeamType.TT_PLAYER;
                    break;

                case ProjectileType.PT_PLAYER_SWARM:

                    texture_index = (int)TextureList.WEAPON_FIRE3;

                    global.stats_shots_fired++;
                    // Only the drawn angle is random here. direction, and so the starting movement
                    // set after the switch, still follow rot; speed is random between 7 and 9.
                    speed = global.RandomRange(7, 9);
                    rotation = rotation2 = global.RandomRange(0, (float)Math.PI * 2);

                    size = 9;
                    scale = new Vector2(0.12f, 0.15f);
                    if (global.RandomBool())
                    {
                        // Swarm tints both blend blue1 toward white, one from the upper half of
                        // that range and one from the lower half, with the coin flip choosing
                        // which is which.
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0.5f, 1));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 0.5f));
                    }
                    else
                    {
                        color = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0, 0.5f));
                        color2 = Color.Lerp(global.C_blue1, global.C_white, global.RandomRange(0.5f, 1));
                    }
                    scale2 = new Vector2(0.11f, 0.09f);

                    damage = 11;
                    push = 15;
                    stun = 0.4f;
                    max_speed = 11;
                    min_speed = 7;
                    friction = new Vector3(0.05f, 0.01f, 0.001f);
                    draw_vec1 = new Vector2(0.1f, 0.3f);
                    draw_vec2 = new Vector2(-0.01f, 0);

                    // alternating starts false, so the first update spawns no trail. The timer of
                    // 8 caps the shot's life.
                    alternating = false;
                    timer = 8;
                    team = TeamType.TT_PLAYER;
                    break;

                case ProjectileType.PT_ENEMY_COWARD:

                    texture_index = (int)TextureList.WEAPON_FIRE8;

                    global.stats_shots_fired++;
                    // Enemy speeds are a base value times global.d_proj_speed for the current
                    // difficulty; with a factor of 1.5, a coward shot's 6 becomes 9.
                    speed = 6 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 7;
                    scale = new Vector2(0.3f, 0.4f);
                    // Enemy shots use fixed tints: the midpoint of red1 and red2, and red2.
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;

                    scale2 = new Vector2(0.2f, 0.35f);
                    damage = 20;
                    push = 5;
                    stun = 0.1f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_COWARD2:

                    texture_index = (int)TextureList.WEAPON_FIRE8;

                    global.stats_shots_fired++;
                    speed = 8.5f * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 6;
                    scale = new Vector2(0.28f, 0.42f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.18f, 0.4f);

                    damage = 20;
                    push = 5;
                    stun = 0.1f;                
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_TANK:

                    texture_index = (int)TextureList.WEAPON_FIRE9;

                    global.stats_shots_fired++;
                    speed = 8 * global.d_proj_speed[global.difficulty];
                    // Tank shots start at angle 0 and spin in Update. That changes rotation only,
                    // because direction was already set from rot above.
                    rotation = rotation2 = 0;

                    size = 15;
                    scale = new Vector2(0.25f, 0.25f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.2f, 0.4f);

                    damage = 20;
                    push = 30;
                    stun = 0.2f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_TANK2:

                    texture_index = (int)TextureList.WEAPON_FIRE9;

                    global.stats_shots_fired++;
                    speed = 9 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = 0;

                    size = 18;
                    scale = new Vector2(0.3f, 0.3f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.25f, 0.45f);

                    damage = 30;
                    push = 40;
                    stun = 0.2f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_HULK:

                    texture_index = (int)TextureList.WEAPON_FIRE3;

                    rotation = rotation2 = rot;
                    global.stats_shots_fired++;
                    speed = 9 * global.d_proj_speed[global.difficulty];

                    size = 8;
                    scale = new Vector2(0.1f, 0.3f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.13f, 0.3f);

                    damage = 25;
                    push = 15;
                    stun = 0.15f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_HULK2:

                    texture_index = (int)TextureList.WEAPON_FIRE3;

                    rotation = rotation2 = rot;
                    global.stats_shots_fired++;
                    speed = 11 * global.d_proj_speed[global.difficulty];

                    size = 9;
                    scale = new Vector2(0.12f, 0.3f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.16f, 0.3f);

                    damage = 30;
                    push = 25;
                    stun = 0.15f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_BLASTER:

                    texture_index = (int)TextureList.WEAPON_FIRE2;

                    global.stats_shots_fired++;
                    speed = 11 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 7;
                    scale = new Vector2(0.13f, 0.25f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.17f, 0.25f);

                    damage = 10;
                    push = 10;
                    stun = 0.2f;
                    // Blaster shots home on players through the complex motion step, so they get
                    // speed limits; only the maximum is scaled by difficulty.
                    max_speed = 11 * global.d_proj_speed[global.difficulty];
                    min_speed = 9;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_BLASTER2:

                    texture_index = (int)TextureList.WEAPON_FIRE2;

                    global.stats_shots_fired++;
                    speed = 12 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 7;
                    scale = new Vector2(0.16f, 0.27f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.2f, 0.27f);

                    damage = 15;
                    push = 10;
                    stun = 0.2f;
                    max_speed = 12 * global.d_proj_speed[global.difficulty];
                    min_speed = 10;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_BOSS1:

                    texture_index = (int)TextureList.WEAPON_FIRE3;

                    global.stats_shots_fired++;
                    speed = 12 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 7;
                    scale = new Vector2(0.15f, 0.25f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.11f, 0.2f);

                    damage = 20;
                    push = 10;
                    stun = 0.1f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_BOSS2:

                    texture_index = (int)TextureList.WEAPON_FIRE8;

                    global.stats_shots_fired++;
                    speed = 9.5f * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 8;
                    scale = new Vector2(0.32f, 0.44f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.22f, 0.42f);

                    damage = 20;
                    push = 5;
                    stun = 0.1f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_BOSS3:

                    texture_index = (int)TextureList.WEAPON_FIRE2;

                    global.stats_shots_fired++;
                    speed = 14 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 7;
                    scale = new Vector2(0.16f, 0.27f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.2f, 0.27f);

                    damage = 15;
                    push = 10;
                    stun = 0.2f;
                    team = TeamType.TT_ENEMY;
                    break;

                case ProjectileType.PT_ENEMY_B3_SAT:

                    texture_index = (int)TextureList.WEAPON_FIRE1;

                    global.stats_shots_fired++;
                    speed = 15 * global.d_proj_speed[global.difficulty];
                    rotation = rotation2 = rot;

                    size = 5;
                    scale = new Vector2(0.09f, 0.25f);
                    color = Color.Lerp(global.C_red1, global.C_red2, 0.5f);
                    color2 = global.C_red2;
                    scale2 = new Vector2(0.12f, 0.28f);

                    damage = 15;
                    push = 10;
                    stun = 0.2f;
                    team = TeamType.TT_ENEMY;
                    break;
            };

            // Starting velocity is speed times the vector from AngleToVector(rot); for example, a
            // vulcan shot starts with movement 28 times that vector.
            movement = speed * direction;
            // Cached here so collision tests can compare squared distances without recomputing it.
            size_sq = (size * size);
        }
        #endregion



        #region core

        /// <summary>
        /// Advances the shot one step by type: a motion step, then a border check, so the shot is
        /// judged at its new position, plus any homing, spin, trail or countdown.
        /// </summary>
        public void Update()
        {
            switch (type)
            {
                case ProjectileType.PT_PLAYER_SPREAD:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_PLAYER_HUNTER:

                    // Homes with strength 0.9 toward the enemy closest to a point 60 ahead. After
                    // moving, it faces its actual movement angle plus π, the same offset swarm and
                    // blaster shots use.
                    SeekEnemyTarget(0.9f, 60);
                    UpdateMotionComplex();
                    CollideWithBordersDie();

                    rotation = rotation2 = global.VectorToAngle(movement) + (float)Math.PI;
                    // One background glow per update forms the trail. It is spawned 15 units
                    // behind along direction, aimed backward, and uses draw_vec1 and draw_vec2
                    // from Create.
                    global.particle_manager[(int)ParticleType.PT_GLOW_BG].CreateParticles(position - direction * 15, 1, direction, 0f, 3, 0f, global.VectorToAngle(direction) + (float)Math.PI, 0f, draw_vec1, draw_vec2, color, 1f);
                    break;

                case ProjectileType.PT_PLAYER_IMPULSE:

                    UpdateMotionComplex();
                    CollideWithBordersDie();
                    // MaybeExplode runs after the border check. If the border already killed the
                    // shot, Destroy's alive guard stops the expiring timer from acting again.
                    MaybeExplode(); 
                    break;

                case ProjectileType.PT_PLAYER_LANCER:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    MaybeExplode();
                    break;

                case ProjectileType.PT_PLAYER_VULCAN:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_PLAYER_REFLEX:

                    UpdateMotionSimple();
                    // Uses the non-lethal border check. When it reports a hit, rotation is rebuilt
                    // from movement so the drawn shot faces its current path.
                    if (CollideWithBorders() == true)
                    {
                        rotation = rotation2 = global.VectorToAngle(movement) + (float)Math.PI;
                    }
                    MaybeExplode();
                    break;

                case ProjectileType.PT_PLAYER_SWARM:

                    // Homes weakly (0.4, no look-ahead). When no target is known, it adds a 0.2
                    // push at rotation plus 0.8 radians each update, so with no enemies it keeps
                    // curving instead of flying straight.
                    if (SeekEnemyTarget(0.4f, 0) == false)
                        AddMotion(global.AngleToVector(rotation + 0.8f) * 0.2f);
                    UpdateMotionComplex();
                    CollideWithBordersDie();
                    
                    rotation = rotation2 = global.VectorToAngle(movement) + (float)Math.PI;
                    MaybeExplode();

                    // The trail glow sits 25 units behind and is spawned only on updates where
                    // alternating is true, which is every second update.
                    if (alternating)
                        global.particle_manager[(int)ParticleType.PT_GLOW_BG].CreateParticles(position - direction * 25, 1, direction, 0f, 6, 0f, global.VectorToAngle(direction) + (float)Math.PI, 0f, draw_vec1, draw_vec2, color, 1f);

                    alternating = !alternating;
                    break;

                case ProjectileType.PT_ENEMY_COWARD:
                case ProjectileType.PT_ENEMY_COWARD2:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_HULK:
                case ProjectileType.PT_ENEMY_HULK2:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_TANK:

                    UpdateMotionSimple();
                    CollideWithBordersDie();

                    // Spins 0.3 radians per update. The % keeps the angle in [0, 2π), since it
                    // starts at 0 and only grows; TANK2 below spins 0.35.
                    rotation = rotation2 = (rotation + 0.3f) % ((float)Math.PI * 2f);
                    break;

                case ProjectileType.PT_ENEMY_TANK2:

                    UpdateMotionSimple();
                    CollideWithBordersDie();

                    rotation = rotation2 = (rotation + 0.35f) % ((float)Math.PI * 2f);
                    break;

                case ProjectileType.PT_ENEMY_BLASTER:

                    // Homing strength scales with difficulty; for example, 0.2 times a factor of
                    // 1.5 gives 0.3 per update. The facing is taken from movement before
                    // UpdateMotionComplex runs, whereas hunter and swarm set it after.
                    SeekPlayerTarget(0.2f * global.d_proj_speed[global.difficulty]);
                    rotation = rotation2 = global.VectorToAngle(movement) + (float)Math.PI;
                    UpdateMotionComplex();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_BLASTER2:

                    SeekPlayerTarget(0.25f * global.d_proj_speed[global.difficulty]);
                    rotation = rotation2 = global.VectorToAngle(movement) + (float)Math.PI;
                    UpdateMotionComplex();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_BOSS1:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_BOSS2:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_BOSS3:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                case ProjectileType.PT_ENEMY_B3_SAT:

                    UpdateMotionSimple();
                    CollideWithBordersDie();
                    break;

                // PT_PLAYER_BLAST takes no action here, and Create has no case for it.
                case ProjectileType.PT_PLAYER_BLAST:
                    break;
            }
        }

        public void MaybeExplode()
        {
            //counts the timer down and destroys the projectile once it runs out
            timer -= GameTools.FRAME_TIME;
            // Because the test is < 0, a timer that lands exactly on zero survives one more step.
            // A 0.5 timer ends on the first update where the FRAME_TIME steps taken add up to more
            // than 0.5.
            if (timer < 0)
                Destroy();
        }

        /// <summary>
        /// Adds strength times target_dir to the motion and returns whether that direction is
        /// non-zero; swarm uses the result to fall back to its curving drift. target_dir is
        /// refreshed only when proj_num's parity equals global.frame_counter_2, searching from a
        /// point offset units ahead along direction. Other updates reuse the cached value, so the
        /// pull continues between searches.
        /// </summary>
        public bool SeekEnemyTarget(float strength, float offset)
        {
            if (proj_num % 2 == global.frame_counter_2)
            {
                Vector2 projection = position + direction * offset;
                target_dir = global.enemy_manager.FindClosestEnemyVec(projection);
            }
            AddMotion(target_dir * strength);

            return target_dir != Vector2.Zero;
        }

        /// <summary>
        /// Uses the same refresh rule as SeekEnemyTarget with a fixed look-ahead of 60. The closest
        /// player is chosen from the projected point, but the aim vector runs from the shot's own
        /// position to that player and is normalized, so strength alone sets the pull. It returns
        /// nothing, and blasters steer on every update.
        /// </summary>
        public void SeekPlayerTarget(float strength)
        {
            if (proj_num % 2 == global.frame_counter_2)
            {
                Vector2 projection = position + direction * 60;
                target_dir = global.ClosestPlayerPosition(projection) - position;
                target_dir.Normalize();
            }
            AddMotion(target_dir * strength);
        }

        public void CollideWithThings()  //loops through all things it could collide with and checks for contact
        {
            Vector2 diff = Vector2.Zero;
            // team picks the opposing side: enemy shots test living players, while player shots
            // test enemies and then enemy shots.
            switch (team)
            {
                case TeamType.TT_ENEMY: //check against player

                    for (int a = 0; a < PlayerManager.MAX_PLAYERS; a++)
                    {
                        if (global.player_manager.player[a].alive == true)
                        {
                            diff = (global.player_manager.player[a].position - position);
                            // Contact means the squared distance is below the sum of the two
                            // squared sizes, so the distance is below sqrt(a² + b²); sizes 7 and
                            // 10 touch within about 12.2 units.
                            if (diff.LengthSquared() < (size * size) + (global.player_manager.player[a].size * global.player_manager.player[a].size))
                            {
                                // Zero-damage shots still die on contact but skip ApplyDamage. The
                                // loop goes on to the remaining players, and Destroy's guard keeps
                                // a further contact from lowering the counters again.
                                if (damage > 0)
                                    global.player_manager.player[a].ApplyDamage();
                                Destroy();
                            }
                        }
                    }
                        break;

                case TeamType.TT_PLAYER:

                    // Enemies are visited through sorter indices up to num_enemies. The first
                    // living enemy touched takes the hit and the method returns, so one call hits
                    // at most one enemy and then skips the projectile pass.
                    for (int b = 0; b < global.enemy_manager.num_enemies; b++)
                    {
                        if (global.enemy_manager.enemy[global.enemy_manager.sorter[b]].alive == true)
                        {
                            diff = (global.enemy_manager.enemy[global.enemy_manager.sorter[b]].position - position);
                            if (diff.LengthSquared() < size_sq + global.enemy_manager.enemy[global.enemy_manager.sorter[b]].size_sq)
                            {
                                // Damage is 2.5 times higher with global.cheat_damage set, and is
                                // scaled by global.d_coop_dmg for the difficulty when more than
                                // one player is in the game.
                                float dmg_calc = damage * (global.cheat_damage ? 2.5f : 1f);
                                float stn_calc = stun;
                                if (global.player_manager.num_players > 1)
                                    dmg_calc *= global.d_coop_dmg[global.difficulty];


                                // Lancer shots pierce: instead of dying they spawn a small glow
                                // burst. Against a boss, both damage and stun drop to 35%, so 5.5
                                // damage becomes 1.925 with no cheat and one player.
                                if (type != ProjectileType.PT_PLAYER_LANCER)
                                    Destroy();
                                else
                                {
                                    global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, global.running_slowly ? 2 : 7, 4.5f, 5, 0.09f, 0.04f, 1.4f, -0.0015f, color, color2);

                                    if (global.enemy_manager.enemy[global.enemy_manager.sorter[b]].boss == true)
                                    {
                                        dmg_calc *= 0.35f;
                                        stn_calc *= 0.35f;
                                    }
                                }

                                // The cue plays only while hit_sounds is below 1, and playing it
                                // raises the count. Later hits play no cue until hit_sounds is
                                // brought back below 1.
                                if (global.enemy_manager.hit_sounds < 1)
                                {
                                    global.audio.PlayCue("proj_hit");
                                    global.enemy_manager.hit_sounds++;
                                }

                                global.enemy_manager.enemy[global.enemy_manager.sorter[b]].ApplyDamage(dmg_calc, direction, push * 5, stn_calc * 5, color);
                                return;
                            }
                        }
                    }

                    //now handle enemy proj collisions

                    for (int c = 0; c < global.projectile_manager.num_sorted_enemy_projectiles; c++)
                    {
                        // Reached only when no enemy was hit. Living enemy shots are walked
                        // through enemy_sorter up to num_sorted_enemy_projectiles, and each one
                        // touched always dies. Spread, impulse and lancer shots survive such
                        // contacts and can clear several enemy shots in one pass.
                        if (global.projectile_manager.projectile[global.projectile_manager.enemy_sorter[c]].alive == true)
                        {
                            diff = (global.projectile_manager.projectile[global.projectile_manager.enemy_sorter[c]].position - position);
                            if (diff.LengthSquared() < size_sq + global.projectile_manager.projectile[global.projectile_manager.enemy_sorter[c]].size_sq)
                            {
                                if (type != ProjectileType.PT_PLAYER_SPREAD && type != ProjectileType.PT_PLAYER_IMPULSE && type != ProjectileType.PT_PLAYER_LANCER)
                                    Destroy();

                                global.projectile_manager.projectile[global.projectile_manager.enemy_sorter[c]].Destroy();
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Kills a shot only when it is past the margin and still heading outward. The playfield is
        /// taken as 1280 by 720, with margins of 64 plus size at the sides and 36 plus size at the
        /// top and bottom. For a size-15 shot the left limit is 79, so at X 70 it dies moving left
        /// but lives moving right.
        /// </summary>
        public void CollideWithBordersDie()
        {
            float x_diff = 64f + size;
            bool should_die = false;

            if (position.X < x_diff)
            {
                if (movement.X < 0)
                    should_die = true;
            }
            else if (position.X > 1280f - x_diff)
            {
                if (movement.X > 0)
                    should_die = true;
            }

            // The vertical test runs only if the horizontal one did not already kill the shot.
            if (should_die == true)
                Destroy();
            else
            {
                should_die = false;
                float y_diff = 36f + size;

                if (position.Y < y_diff)
                {
                    if (movement.Y < 0)
                        should_die = true;
                }
                else if (position.Y > 720f - y_diff)
                {
                    if (movement.Y > 0)
                        should_die = true;
                }

                if (should_die == true)
                    Destroy();
            }
        }

        #endregion core
    }
}
