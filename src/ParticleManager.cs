/*
 * Runs a fixed-size pool of sprite particles for one particle type. ParticleManager allocates an
 * array of ParticleStruct values once, and the Create methods write each new particle into the
 * slot at next_particle. That cursor moves around the array as a ring, so once the pool is full
 * the oldest slot is overwritten whether or not it is still alive. The Push, Swirl and
 * HorizontalLinePush methods change the velocity of alive particles in place, Update advances each
 * alive particle one step, and BackgroundWrap keeps a background pool on screen and thins it when
 * crowded. Velocity is stored as a direction and a scalar speed; the force methods combine them,
 * add the force, then split the result back into a unit direction and its length.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
    /// <summary>
    /// A single particle held by value in the pool array; alive marks whether the slot is in use,
    /// and the other fields keep their old values after death until Create overwrites them.
    /// </summary>
    public struct ParticleStruct
    {
        public Vector2 position;
        /// <summary>
        /// Multiplied by speed each Update to move the particle; the force methods reset it to unit
        /// length, but Create stores whatever it is given.
        /// </summary>
        public Vector2 direction;
        public float speed;
        /// <summary>
        /// Per-step slowdown; Update removes more of it at higher speeds.
        /// </summary>
        public float friction;
        /// <summary>
        /// Alpha lost per unit of GameTools.FRAME_TIME, since Update multiplies the two.
        /// </summary>
        public float decay;
        /// <summary>
        /// Added to scale once per Update and not multiplied by frame time; a negative growth
        /// shrinks the particle until it is destroyed.
        /// </summary>
        public Vector2 growth;
        /// <summary>
        /// May exceed 1; Update clamps only the copy written into color.A.
        /// </summary>
        public float alpha;
        public Color color;
        public Vector2 scale;
        public float rotation;
        public float rot_speed;
        public ParticleType type;
        public bool alive;

        public Global global;

        /// <summary>
        /// Called once per slot by the manager constructor and leaves the slot dead, so a later
        /// Create claims it.
        /// </summary>
        public void Initialize(ParticleType pt, Global g)
        {
            global = g;
            alive = false;
            type = pt;
        }

        /// <summary>
        /// Overwrites every motion and look field and marks the slot alive, so any live particle
        /// already in the slot is replaced outright.
        /// </summary>
        public void Create(Vector2 pos, Vector2 dir, float spd, float dcy, float frc, float rot, float rot_spd, Vector2 scl, Vector2 grw, Color clr, float a)
        {
            position = pos;
            alpha = a;
            color = clr;
            decay = dcy;
            speed = spd;
            friction = frc;
            direction = dir;
            rotation = rot;
            rot_speed = rot_spd;
            scale.X = scl.X;
            scale.Y = scl.Y;
            growth = grw;
            alive = true;
        }


        public void Destroy()
        {
            alive = false;
        }

        public void Update()
        {
            alpha -= GameTools.FRAME_TIME * decay;
            // Alpha above 1 still shows as fully opaque: an alpha of 1.5 gives Min(1, 1.5) * 255 =
            // 255.
            color.A = (byte)(Math.Min(1.0f, alpha) * 255);
            // Friction removes friction * (1 + speed) per step, so faster particles brake harder:
            // speed 2 with friction 0.01 falls to 2 - 0.01 * 3 = 1.97, and speed never drops below
            // zero.
            speed = Math.Max(speed - (friction + (friction * speed)), 0.0f);
            position.X += direction.X * speed;
            position.Y += direction.Y * speed;
            scale.X += growth.X;
            scale.Y += growth.Y;
            if (rot_speed != 0)
            {
                // Wrapped into one turn so the angle stays bounded over long lives; skipped when
                // there is no spin.
                rotation = (rotation + rot_speed) % MathHelper.TwoPi;
            }

            // A particle that has faded out, or has shrunk below zero on either axis, frees its
            // slot.
            if (alpha < 0 || scale.X < 0 || scale.Y < 0)
            {
                Destroy();
            }
        }
    }

    public class ParticleManager
    {
        /// <summary>
        /// Ring cursor for the slot the next created particle writes; the modulo after each write
        /// keeps it within 0 to MAX_PARTICLES - 1.
        /// </summary>
        public int next_particle;
        public ParticleStruct[] particle;
        public ParticleType type;
        /// <summary>
        /// Chosen from type in the constructor; a type the switch does not list keeps 0.
        /// </summary>
        public int texture_index;
        public Global global;

        public static int[] max_pt = { 2800, 400, 1800, 500, 400, 2000, 400, 500 };
        /// <summary>
        /// Replaced by max_p in the constructor, which also sizes the array with it; every loop
        /// here runs up to this value.
        /// </summary>
        public int MAX_PARTICLES = 3000;

        public ParticleManager(ParticleType pt, Global g, int max_p)
        {
            type = pt;
            MAX_PARTICLES = max_p;
            particle = new ParticleStruct[MAX_PARTICLES];
            global = g;

            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                particle[i].Initialize(type, global);
            }

            switch (type)
            {
                case ParticleType.PT_GLOW_FG: texture_index = (int)TextureList.UI_CIRCLE; break;
                case ParticleType.PT_RING_BG: texture_index = (int)TextureList.ARC1; break;
                case ParticleType.PT_RING_FG: texture_index = (int)TextureList.UI_GRADIENT_RING; break;
                case ParticleType.PT_FLASH: texture_index = (int)TextureList.WEAPON_FIRE1; break;
                case ParticleType.PT_SPIN1: texture_index = (int)TextureList.STAR3; break;
                case ParticleType.PT_GLOW_BG: texture_index = (int)TextureList.WEAPON_FIRE2; break;
                case ParticleType.PT_SPINNER: texture_index = (int)TextureList.CROSSBEAM; break;
                case ParticleType.PT_SPIN1_BG: texture_index = (int)TextureList.FLOWER_1; break;
            }
        }

        /// <summary>
        /// Spawns cnt particles at random points in the box between pos1 and pos2, each moving
        /// straight left or right at a random speed with a fixed friction of 0.008. Size is
        /// (spd_max - spd) * sz_max + sz_min, so slower particles are bigger: with speeds 1 to 3,
        /// sz_max 0.5 and sz_min 0.2, speed 2 gives 1 * 0.5 + 0.2 = 0.7, and speed 3 gives only
        /// 0.2.
        /// </summary>
        public void CreateParticlesHorizontalLine(Vector2 pos1, Vector2 pos2, int cnt, float spd_min, float spd_max, float sz_min, float sz_max, float dcy, float grw, Color clr, float a)
        {
            Vector2 pos = Vector2.Zero;
            Vector2 dir = Vector2.Zero;
            float spd;

            for (int i = 0; i < cnt; i++)
            {
                pos.X = global.RandomRange(pos1.X, pos2.X);
                pos.Y = global.RandomRange(pos1.Y, pos2.Y);
                dir = (global.RandomBool()) ? Vector2.UnitX : Vector2.UnitX * -1;
                spd = global.RandomRange(spd_min, spd_max);
                // Rotation is the angle global.VectorToAngle returns for dir plus half a turn.
                particle[next_particle].Create(pos, dir, spd, dcy, 0.008f, global.VectorToAngle(dir) + MathHelper.Pi, 0, Vector2.One * ((spd_max - spd) * sz_max + sz_min), Vector2.One * grw, clr, a);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Radial burst from one point with decay 0 and alpha 1, so alpha never falls; these
        /// particles end only when growth drives scale below zero or the ring overwrites them.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, float spd_min, float spd_max, float sz_min, float sz_max, float grw, Color clr)
        {
            Vector2 dir;
            float spd;
            for (int i = 0; i < cnt; i++)
            {
                dir = global.RandomUnitVector();
                spd = global.RandomRange(spd_min, spd_max);
                particle[next_particle].Create(pos, dir, spd, 0, 0.005f, global.VectorToAngle(dir) + MathHelper.Pi, 0, Vector2.One * ((spd_max - spd) * sz_max + sz_min), Vector2.One * grw, clr, 1.0f);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Radial burst with decay, friction and per-axis growth set by the caller; stretch scales
        /// the speed-derived size on each axis, and each colour is a random blend between clr_1 and
        /// clr_2.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, float spd_min, float spd_max, float sz_min, float sz_max, Vector2 stretch, Vector2 grw, float dcy, float frc, Color clr_1, Color clr_2)
        {
            Vector2 dir;
            float spd;
            for (int i = 0; i < cnt; i++)
            {
                dir = global.RandomUnitVector();
                spd = global.RandomRange(spd_min, spd_max);
                particle[next_particle].Create(pos, dir, spd, dcy, frc, global.VectorToAngle(dir) + MathHelper.Pi, 0, stretch * ((spd_max - spd) * sz_max + sz_min), grw, Color.Lerp(clr_1, clr_2, global.RandomRange(0, 1.0f)), 1.0f);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Radial burst with uniform growth, a fixed friction of 0.018 and a random colour blend
        /// between clr_1 and clr_2.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, float spd_min, float spd_max, float sz_min, float sz_max, float dcy, float grw, Color clr_1, Color clr_2)
        {
            Vector2 dir;
            float spd;
            for (int i = 0; i < cnt; i++)
            {
                dir = global.RandomUnitVector();
                spd = global.RandomRange(spd_min, spd_max);
                particle[next_particle].Create(pos, dir, spd, dcy, 0.018f, global.VectorToAngle(dir) + MathHelper.Pi, 0, Vector2.One * ((spd_max - spd) * sz_max + sz_min), Vector2.One * grw, Color.Lerp(clr_1, clr_2, global.RandomRange(0, 1.0f)), 1.0f);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// White background burst with a fixed friction of 0.011 and a random starting alpha
        /// between a_min and a_max.
        /// </summary>
        public void CreateBGParticles(Vector2 pos, int cnt, float spd_min, float spd_max, float sz_min, float sz_max, float grw, float dcy, float a_min, float a_max)
        {
            Vector2 dir;
            float spd;
            for (int i = 0; i < cnt; i++)
            {
                dir = global.RandomUnitVector();
                spd = global.RandomRange(spd_min, spd_max);
                particle[next_particle].Create(pos, dir, spd, dcy, 0.011f, global.VectorToAngle(dir) + MathHelper.Pi, 0, Vector2.One * ((spd_max - spd) * sz_max + sz_min), Vector2.One * grw, global.C_white, global.RandomRange(a_min, a_max));
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Places cnt motionless particles at pos, each with its own random decay, size, growth,
        /// colour blend and alpha drawn from the given ranges.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, float sz_min, float sz_max, float gw_min, float gw_max, float dcy_min, float dcy_max, Color clr_1, Color clr_2, float a_min, float a_max)
        {
            for (int i = 0; i < cnt; i++)
            {
                particle[next_particle].Create(pos, Vector2.Zero, 0, global.RandomRange(dcy_min, dcy_max), 0, 0, 0, Vector2.One * global.RandomRange(sz_min, sz_max), Vector2.One * global.RandomRange(gw_min, gw_max), Color.Lerp(clr_1, clr_2, global.RandomRange(0, 1.0f)), global.RandomRange(a_min, a_max));
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Adds an outward kick to every alive particle within size of pos, strongest near pos and
        /// zero at the edge.
        /// </summary>
        public void PushParticles(Vector2 pos, float size, float strength)
        {
            Vector2 dir = Vector2.Zero;
            float dist;
            Vector2 newvel = Vector2.Zero;

            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                if (particle[i].alive == true)
                {
                    dir = particle[i].position - pos;
                    dist = dir.Length();
                    // A particle exactly at pos has no direction to be pushed in and is left.
                    if (dist < size && dist > 0.0f)
                    {
                        newvel = particle[i].direction * particle[i].speed;
                        // The push grows toward the centre: it scales with (size - dist)/dist on a
                        // unit-length offset.
                        newvel += dir * (strength * (size - dist) / (dist * size));
                        // With size 100, dist 25 and strength 4, the kick has length 4 * 75 / 100
                        // = 3; the summed velocity is then split back into speed and a unit
                        // direction.
                        particle[i].speed = newvel.Length();
                        particle[i].direction = newvel / particle[i].speed;
                    }
                }
            }
        }

        /// <summary>
        /// Adds both an outward kick of length strength and the push vector, scaled together by
        /// (size - dist) / size, so at dist = size / 2 each counts half.
        /// </summary>
        public void PushParticles(Vector2 pos, Vector2 push, float size, float strength)
        {
            Vector2 dir = Vector2.Zero;
            float dist;
            Vector2 newvel = Vector2.Zero;

            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                if (particle[i].alive == true)
                {
                    dir = particle[i].position - pos;
                    dist = dir.Length();
                    if (dist < size && dist > 0.0f)
                    {
                        newvel = particle[i].direction * particle[i].speed;
                        newvel += (dir * (strength / dist) + push) * ((size - dist) / size);
                        particle[i].speed = newvel.Length();
                        particle[i].direction = newvel / particle[i].speed;
                    }
                }
            }
        }

        /// <summary>
        /// Bends alive particles within size of pos into a spiral: spin drives motion along the
        /// tangent, and a positive pull draws them toward pos.
        /// </summary>
        public void SwirlParticles(Vector2 pos, float size, float spin, float pull)
        {
            Vector2 dir = Vector2.Zero;
            Vector2 swirl = Vector2.Zero;
            float dist;
            float mod;
            Vector2 newvel = Vector2.Zero;

            // Starts at global.frame_counter_2 and steps by two, so one call touches only every
            // other slot.
            for (int i = global.frame_counter_2; i < MAX_PARTICLES; i += 2)
            {
                if (particle[i].alive == true)
                {
                    dir = particle[i].position - pos;
                    dist = dir.Length();
                    if (dist < size)
                    {
                        // The 0.001 floor keeps a particle sitting exactly on pos from dividing by
                        // zero.
                        dir = dir / Math.Max(0.001f, dist);
                        // swirl is dir turned a quarter turn, which makes it tangent to the circle
                        // around pos.
                        swirl.X = dir.Y;
                        swirl.Y = -dir.X;
                        // Falloff runs from 2 at the centre to 0 at the edge; halfway out it is 1.
                        mod = ((size - dist) / size) * 2.0f;

                        newvel = particle[i].direction * particle[i].speed;
                        // dir points outward, so -pull moves the particle inward when pull is
                        // positive; the sign of spin sets the turning sense.
                        newvel = newvel + dir * (-pull * mod) + swirl * (-spin * mod);
                        particle[i].speed = newvel.Length();
                        particle[i].direction = newvel / particle[i].speed;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes alive particles within h of the horizontal line at y toward +X by str, falling
        /// linearly to zero at distance h; a negative str pushes left.
        /// </summary>
        public void HorizontalLinePushParticles(float y, float h, float str)
        {
            Vector2 push = Vector2.UnitX * str;

            Vector2 newvel = Vector2.Zero;
            float dist;

            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                if (particle[i].alive == true)
                {
                    dist = Math.Abs(particle[i].position.Y - y);
                    if (dist < h)
                    {
                        newvel = particle[i].direction * particle[i].speed;
                        newvel = newvel + (push * ((h - dist) / h));
                        particle[i].speed = newvel.Length();
                        // The 0.001 floor keeps the division finite when the push cancels the old
                        // velocity.
                        particle[i].direction = newvel / Math.Max(0.001f, particle[i].speed);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns cnt identical particles in consecutive ring slots, with every motion and look
        /// value given by the caller.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, Vector2 dir, float spd, float dcy, float frc, float rot, float rot_spd, Vector2 scl, Vector2 grw, Color clr, float a)
        {
            for (int i = 0; i < cnt; i++)
            {
                particle[next_particle].Create(pos, dir, spd, dcy, frc, rot, rot_spd, scl, grw, clr, a);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Like the overload above, but each particle gets its own random colour blend between
        /// clr_1 and clr_2.
        /// </summary>
        public void CreateParticles(Vector2 pos, int cnt, Vector2 dir, float spd, float dcy, float frc, float rot, float rot_spd, Vector2 scl, Vector2 grw, Color clr_1, Color clr_2, float a)
        {
            for (int i = 0; i < cnt; i++)
            {
                particle[next_particle].Create(pos, dir, spd, dcy, frc, rot, rot_spd, scl, grw, Color.Lerp(clr_1, clr_2, global.RandomRange(0, 1.0f)), a);
                next_particle = (next_particle + 1) % MAX_PARTICLES;
            }
        }

        /// <summary>
        /// Steps each alive particle once and skips dead slots.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                if (particle[i].alive == true)
                {
                    particle[i].Update();
                }
            }
        }

        //checks the amount of background particles, if too many, fades them out, gradually.
        //also bounces them off the screen edges
        public void BackgroundWrap()
        {
            // Alive particles are counted during the bounce pass, and the fade below uses this
            // count.
            int bg_particles = 0;

            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                if (particle[i].alive == true)
                {
                    bg_particles++;

                    // Direction is turned back inward, not position, so a particle already outside
                    // drifts back in. The bounds allow for a 1280x720 screen.
                    if (particle[i].position.X < -40)
                    {
                        particle[i].direction.X = Math.Abs(particle[i].direction.X);
                    }
                    else if (particle[i].position.X > 1280 + 20)
                    {
                        particle[i].direction.X = -Math.Abs(particle[i].direction.X);
                    }

                    if (particle[i].position.Y < -40)
                    {
                        particle[i].direction.Y = Math.Abs(particle[i].direction.Y);
                    }
                    else if (particle[i].position.Y > 720 + 40)
                    {
                        particle[i].direction.Y = -Math.Abs(particle[i].direction.Y);
                    }
                }
            }

            if (bg_particles > 220)
            {
                // The fade per call grows with the excess: 320 alive particles give (320 - 220) *
                // 0.0001 = 0.01 alpha off each alive particle.
                float alp = (bg_particles - 220) * 0.0001f;
                for (int i = 0; i < MAX_PARTICLES; i++)
                {
                    if (particle[i].alive == true)
                    {
                        particle[i].alpha -= alp;

                        if (particle[i].alpha < 0)
                        {
                            // Cleared here instead of waiting for Update, so the slot is free at
                            // once.
                            particle[i].alive = false;
                        }
                    }
                }
            }
        }
    }
}
