using Microsoft.Xna.Framework;

namespace Vectorius
{
	/// <summary>
	/// Owns a fixed pool of MAX_PROJECTILES projectile objects that are reused by toggling alive,
	/// never reallocated after construction.
	/// </summary>
	public class ProjectileManager
	{
		public static int MAX_PROJECTILES = 500;

		public int num_projectiles;
		public int num_enemy_projectiles;
		// How many entries of enemy_sorter SortProjectiles filled; shots dying later in the frame
		// do not shorten the list.
		public int num_sorted_enemy_projectiles;

		public int next_projectile;

		public Projectile[] projectile;

		public int[] enemy_sorter;
		public int[] sorter;

		public Global global;

		public ProjectileManager (Global g)
		{
			global = g;


			// Every slot is filled up front, so later code can index any slot without null checks.
			projectile = new Projectile[MAX_PROJECTILES];

			for (int i = 0; i < MAX_PROJECTILES; i++) {
				projectile [i] = new Projectile (global);
			}

			enemy_sorter = new int[MAX_PROJECTILES];
			sorter = new int[MAX_PROJECTILES];
		}
	


		/// <summary>
		/// Fills sorter and enemy_sorter with indices of living projectiles in ascending slot
		/// order; only their leading entries are meaningful.
		/// </summary>
		public void SortProjectiles()
		{
			// sort them so we don't have to check for dead ones

			int num_living = 0;
			int num_enemies = 0;

			for (int i = 0; i < MAX_PROJECTILES; ++i) {
				if (projectile [i].alive) {
					sorter [num_living] = i;
					num_living++;

					if (projectile [i].team == TeamType.TT_ENEMY) {
						enemy_sorter [num_enemies] = i;
						num_enemies++;
					}
						
				}
			}
				
			// num_projectiles is left unchanged here; only the enemy count is recounted.
			num_enemy_projectiles = num_enemies;
			num_sorted_enemy_projectiles = num_enemies;
		}

		public void DestroyAll()
		{
			for (int i = 0; i < MAX_PROJECTILES; i++) {
				projectile [i].alive = false;
			}

			num_projectiles = 0;
		}

		public void DestroyAllEnemy()
		{
			for (int i = 0; i < MAX_PROJECTILES; i++) {
				if (projectile [i].team == TeamType.TT_ENEMY && projectile [i].alive) {
					projectile [i].Destroy ();
				}
			}
		}


		/// <summary>
		/// Returns the slot index used, or -1 when num_projectiles has reached MAX_PROJECTILES.
		/// </summary>
		public int CreateProjectile( Vector2 pos, float rot, ProjectileType pt )
		{		// Returns Key

			if (num_projectiles < MAX_PROJECTILES) {
				// A pool that was full left next_projectile at -1; a slot has been freed since.
				if (next_projectile < 0)
					FindNextProjectile ();

				projectile [next_projectile].Create (pos, rot, next_projectile, pt);
				num_projectiles++;
				if (projectile [next_projectile].team == TeamType.TT_ENEMY) {
					num_enemy_projectiles++;
				}



				// The index is saved before FindNextProjectile moves next_projectile to another
				// slot.
				int index_to_ret = next_projectile;
				FindNextProjectile ();
				return index_to_ret;
			}

			return -1;
		}


		public void FindNextProjectile()
		{
			// This will find the first free projectile slot

			// This function will set next_projectile to that slot.
			// It will set next_projectile to -1 if the pool is full.

			if (num_projectiles < MAX_PROJECTILES) {
				// Scans from slot 0, so the lowest free index is always preferred.
				for (int i = 0; i < MAX_PROJECTILES; i++) {
					if (!projectile[i].alive) {
						next_projectile = i;
						return;
					}
				}
				return;
			}
			next_projectile = -1;
		}


		public void Update()
		{
			// Update all living projectiles
			for( int i = 0; i < MAX_PROJECTILES; ++i ) {
				// Each projectile moves before it is collided, so collisions use this frame's
				// position.
				if( projectile[i].alive ) {
					projectile[i].Update();
					projectile[i].CollideWithThings();
				}
			}
		}




	}
}
