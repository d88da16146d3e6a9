/*
 * Manages a fixed pool of 150 Enemy objects, created once and reused by switching each one's alive
 * flag. CreateEnemy fills the slot at next_enemy, and FindNextEnemy then looks for the first dead
 * slot. SortEnemies packs the indices of living enemies into sorter. FindClosestEnemyVec and
 * SwirlEnemies read the first num_enemies entries of sorter, so they rely on it being rebuilt
 * after the pool changes. Boss queries and boss sound controls scan the whole pool.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
	public class EnemyManager
	{
		public static int MAX_ENEMIES = 150;
		public int num_enemies = 0;
		public int next_enemy = 0;
		public int enemy_count = 0;
		public int destroy_sounds = 0;
		public int hit_sounds = 0;
		public Enemy[] enemy;
		public int[] sorter;
		public Global global;

		public EnemyManager(Global g)
		{
			global = g;
			enemy = new Enemy[MAX_ENEMIES];
			for (int i = 0; i < MAX_ENEMIES; i++)
				enemy[i] = new Enemy(global);
			sorter = new int[MAX_ENEMIES];
		}

		public void SortEnemies()
		{
			int sorter_spot = 0;

			// Collects the indices of the living enemies

			for (int em = 0; em < MAX_ENEMIES; em++)
			{
				if (enemy[em].alive)
				{
					sorter[sorter_spot] = em;
					sorter_spot++;
				}
			}
		}

		public void DestroyAll()
		{
			for (int em = 0; em < MAX_ENEMIES; em++)
				enemy[em].alive = false;

			enemy_count = 0;
			num_enemies = 0;
		}

		public int CreateEnemy(Vector2 p, EnemyType et)
		{
			// Once num_enemies reaches 149, this returns -1 and leaves the pool untouched.
			if (num_enemies < MAX_ENEMIES - 1)
			{
				enemy[next_enemy].Create(p, next_enemy, et);
				num_enemies++;
				// The index is saved before FindNextEnemy moves next_enemy, and the caller gets it
				// back as the enemy's handle.
				int r = next_enemy;
				FindNextEnemy();
				return r;
			}
			else
				return -1;
		}

		public void FindNextEnemy()
		{
			// If every slot is counted as used, next_enemy becomes -1. If the scan finds no dead
			// slot, next_enemy keeps its old value.
			if (num_enemies < MAX_ENEMIES)
			{
				for (int em = 0; em < MAX_ENEMIES; em++)
					if (!enemy[em].alive)
					{
						next_enemy = em;
						break;
					}
			}
			else
				next_enemy = -1;
		}

		public void KillAll()
		{
			for (int em = 0; em < MAX_ENEMIES; em++)
				if (enemy[em].alive)
					enemy[em].Destroy(true);
		}

		public void Update()
		{
			for (int i = 0; i < MAX_ENEMIES; i++)
				if (enemy[i].alive)
				{
					enemy[i].Update();
					enemy[i].PushEnemies();
					enemy[i].CollideWithPlayers();
				}

			// These are cleared once per Update, after every living enemy has run.
			destroy_sounds = 0;
			hit_sounds = 0;
		}

		public Vector2 FindClosestEnemyVec(Vector2 pos)
		{
			// Find the closest enemy

			Vector2 closest = Vector2.Zero;
			Vector2 diff = Vector2.Zero;
			// This is a squared distance, so 1000000 means 1000 units. For example, an enemy
			// offset by (300, 400) gives 250000 and returns (0.6, 0.8). If no enemy is closer, the
			// zero vector is returned.
			float min_dist = 1000000;
			float test;

			for (int em = 0; em < num_enemies; em++)
			{
				diff = enemy[sorter[em]].position - pos;
				test = diff.LengthSquared();
				if (test < min_dist)
				{
					min_dist = test;
					closest = diff;
				}
			}

			// Normalizes whenever an enemy was found within the 1000 units.
			if (min_dist < 1000000)
				closest.Normalize();

			return closest;
		}

		public void SwirlEnemies(Vector2 pos, float size, float spin, float pull)
		{
			Vector2 diff = Vector2.Zero;
			Vector2 spin_temp = Vector2.Zero;
			float s, multiplier;


			for (int em = 0; em < num_enemies; em++)
			{
				diff = enemy[sorter[em]].position - pos;
				s = diff.Length();
				if (s < size)
				{
					// This makes a unit vector, and the 0.001 floor avoids dividing by zero.
					diff = diff / Math.Max(0.001f, s);
					// Rotates the unit vector 90 degrees to get the spin direction.
					spin_temp.X = diff.Y;
					spin_temp.Y = -diff.X;
					// Falls from 1 at the centre to 0 at the edge, and shrinks for masses above
					// 50. For example, s=50, size=100 and mass=100 give 0.5*0.5=0.25.
					multiplier = (size - s) / size * Math.Min(1f, 50f / enemy[sorter[em]].mass);
					enemy[sorter[em]].AddMotion(diff * (-pull * multiplier));
					enemy[sorter[em]].AddMotion(spin_temp * (-spin * multiplier));
				}
			}
		}

		public float GetBossHealth()
		{
			for (int em = 0; em < MAX_ENEMIES; em++)
				if (enemy[em].alive && enemy[em].boss)
					return enemy[em].hp / enemy[em].max_hp;

			// No boss left
			
			return 0f;
		}

		public float GetBossDeathTimer()
		{
			for (int em = 0; em < MAX_ENEMIES; em++)
				if (enemy[em].alive && enemy[em].boss && enemy[em].dying)
					return enemy[em].death_timer / 10f; // Death timer for boss is 10 seconds

			// No boss is dying

			return 0f;
		}




		public void StopBossDying()
		{
			// This only acts on every eighth wave or in challenge 5.
			if (global.wave_num % 8 == 0 || global.challenge == 5)
				for (int em = 0; em < MAX_ENEMIES; em++)
					if (enemy[em].dying && enemy[em].boss)
						if (enemy[em].dying_cue != null && enemy[em].dying_cue.IsPlaying)
							enemy[em].dying_cue.Stop(AudioStopOptions.Immediate);
		}

		public void PauseBossDying()
		{
			if (global.wave_num % 8 == 0 || global.challenge == 5)
				for (int em = 0; em < MAX_ENEMIES; em++)
					if (enemy[em].dying && enemy[em].boss)
						if (enemy[em].dying_cue != null && enemy[em].dying_cue.IsPlaying)
							enemy[em].dying_cue.Pause();
		}

		public void ResumeBossDying()
		{
			if (global.wave_num % 8 == 0 || global.challenge == 5)
				for (int em = 0; em < MAX_ENEMIES; em++)
					if (enemy[em].dying && enemy[em].boss)
						if (enemy[em].dying_cue != null && enemy[em].dying_cue.IsPaused)
							enemy[em].dying_cue.Resume();
		}

		
	}
}
