/*
 * Owns the fixed set of player ships and applies group actions to them: spawning, per-frame
 * updates, shakes, healing, and loading weapon presets. The constructor builds every Player object
 * once, and the other methods reuse them. num_players decides how many of them most methods touch,
 * while the constructor, DestroyAll, UpdateVibration and ResetPlayers cover every slot. Update
 * runs each living active player, then pushes overlapping ships apart, then sends controller
 * vibration. Preset loaders write weapon_upgrade levels and other upgrades, then call
 * UpdatePlayerColor so each ship's color matches its new loadout.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Vectorius
{
    public class PlayerManager
    {
        /// <summary>
        /// Sets the array size when the constructor runs. Several methods index player[1] directly,
        /// so the array must hold at least two entries.
        /// </summary>
        public static int MAX_PLAYERS = 2;

        public Player[] player;
        public Global global;

        /// <summary>
        /// Count of active slots, counted from index 0. Methods that loop to num_players leave
        /// higher slots alone even if they hold a living ship.
        /// </summary>
        public int num_players = 1;

        public PlayerManager(Global g)
        {
            global = g;
            // Every slot gets a Player up front, so other methods never need a null check on
            // player[i].
            player = new Player[MAX_PLAYERS];
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                player[i] = new Player(global);
            }

        }


        public void DestroyAll()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                // Only marks each ship dead. Upgrades stay on the Player objects until
                // ResetPlayers clears them.
                player[i].alive = false;
            }
            num_players = 1;

        }

        public void CreatePlayers(Vector2 p)
        {
            // Two ships sit 45 units either side of p on the X axis. For p = (400, 300), player 0
            // goes to (355, 300) and player 1 to (445, 300). A single player is placed at p
            // itself.
            Vector2 adj = Vector2.Zero;
            adj.X = 45;

            if (num_players == 1)
            {
                player[0].Create(p, 0);
            }
            else
            {
                player[0].Create(p - adj, 0);
                player[1].Create(p + adj, 1);
            }

            global.ResetStarBonus();
            global.audio.PlayCue("player_spawn");
        }
        
        public void SpawnPlayerTwo()
        {
            Vector2 adj = Vector2.Zero;
            adj.X = 45;
            // Player two joins at the screen center shifted right by 45, where a two-player spawn
            // would have put it. Its upgrades are set after Create runs, so the values copied from
            // player 0 are the ones it keeps.
            player[1].Create(global.GetCenter()+adj, 1);
            SetPlayerTwoUpgrades();
            global.audio.PlayCue("player_spawn");
        }

        public void SetPlayerTwoUpgrades()
        {
            CopyPlayerUpgrades();
            // Starting armor is the armor upgrade level plus 3. An armor_upgrade of 2 gives armor
            // 5.
            player[1].armor = player[1].armor_upgrade + 3;
            player[1].SelectFirstWeapon();
            player[1].UpdatePlayerColor();
        }

        public void CopyPlayerUpgrades()
        {
            // Copies the six weapon levels plus the armor, charge and speed upgrades and
            // charge_full from player 0. The current weapon and the armor value are not copied;
            // SetPlayerTwoUpgrades sets those afterwards.
            player[1].weapon_upgrade[(int)WeaponType.WT_VULCAN] = player[0].weapon_upgrade[(int)WeaponType.WT_VULCAN];
            player[1].weapon_upgrade[(int)WeaponType.WT_LANCER] = player[0].weapon_upgrade[(int)WeaponType.WT_LANCER];
            player[1].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = player[0].weapon_upgrade[(int)WeaponType.WT_IMPULSE];

            player[1].weapon_upgrade[(int)WeaponType.WT_SPREAD] = player[0].weapon_upgrade[(int)WeaponType.WT_SPREAD];
            player[1].weapon_upgrade[(int)WeaponType.WT_REFLEX] = player[0].weapon_upgrade[(int)WeaponType.WT_REFLEX];

            player[1].weapon_upgrade[(int)WeaponType.WT_HUNTER] = player[0].weapon_upgrade[(int)WeaponType.WT_HUNTER];

            player[1].armor_upgrade = player[0].armor_upgrade;
            player[1].charge_upgrade = player[0].charge_upgrade;
            player[1].charge_full = player[0].charge_full;
            player[1].speed_upgrade = player[0].speed_upgrade;
            

        }

        public void RespawnPlayers(Vector2 p)
        {
            Vector2 adj = Vector2.Zero;
            adj.X = 45;

            // Same placement as CreatePlayers, but calls Respawn on each ship.
            if (num_players == 1)
            {
                player[0].Respawn(p, 0);
            }
            else
            {
                player[0].Respawn(p - adj, 0);
                player[1].Respawn(p + adj, 1);
            }

            global.ResetStarBonus();
            global.audio.PlayCue("player_spawn");
        }

        public void Update()
        {
            for (int i = 0; i < num_players; i++)
            {
                // Dead active ships are skipped. They still get vibration updates in
                // UpdateVibration.
                if (player[i].alive == true)
                {
                    player[i].Update();
                }
            }
            // Runs after every ship has moved this frame, so the push-apart check uses this
            // frame's positions.
            PlayersCollide();
            UpdateVibration();

        }

        /// <summary>
        /// Looks only at player 0. It returns true when no weapon index other than 0 has a level
        /// above -1. ResetPlayers uses -1 for a weapon the player does not have.
        /// </summary>
        public bool NoUpgrades()
        {
            bool upg = false;
            for (int i = 0; i < (int)WeaponType.WT_NUM_WEAPON_TYPES; i++)
            {
                // Index 0 is skipped because it is always held after ResetPlayers (level 0), so
                // counting it would make the result false every time.
                if (player[0].weapon_upgrade[i] > -1 && i != 0)
                {
                    upg = true;
                }
            }
            return !upg;
        }

        public void UpdateVibration()
        {
            // Loops over every slot rather than num_players, and passes i as the controller index,
            // so slot 1's controller gets updated even in a one-player game.
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                player[i].UpdateShakes(false);
                player[i].input.SetControllerVibration(i, player[i].vibr_left, player[i].vibr_right);
            }
        }
        public void PauseVibrationOnly()
        {
            for (int i = 0; i < num_players; i++)
            {
                // Passing true to UpdateShakes, unlike the false in UpdateVibration, is what sets
                // the paused behaviour. Only active slots are updated here.
                player[i].UpdateShakes(true);
                player[i].input.SetControllerVibration(i, player[i].vibr_left, player[i].vibr_right);
            }
        }

        /// <summary>
        /// True only when every active ship is dead. With two players and one still alive, kills is
        /// 1 and the result is false.
        /// </summary>
        public bool Killed()
        {
            int kills = 0;
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == false)
                {
                    kills++;
                }
            }
            if (kills == num_players)
            {
                return true;
            }
            return false;
        }

        public void Destroy()
        {
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    player[i].Destroy();
                }
            }

            // Each looping sound is stopped only if it exists and is playing, so a missing or idle
            // loop is skipped. AsAuthored lets the sound end the way it was authored instead of
            // cutting off at once.
            if (global.vortex_loop != null && global.vortex_loop.IsPlaying == true)
            {
                global.vortex_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }

            if (global.burst_loop != null && global.burst_loop.IsPlaying == true)
            {
                global.burst_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }

            // Both filters are set back to 0, even if their loops were not playing.
            global.audio.SetVortexFilter(0.0f);
            global.audio.SetBurstFilter(0.0f);

        }

        public void SpewStars()
        {
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    player[i].SpewStars();
                }
            }

        }

        /// <summary>
        /// reduction is a fraction taken off movement speed. For 0.25, speed_reduction becomes
        /// 0.75. Dead ships are not changed, and the same value is also written to
        /// global.audio_done.
        /// </summary>
        public void ReduceControls(float reduction)
        {
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    player[i].refire_delay = 10;
                    player[i].speed_reduction = 1.0f - reduction;
                }
            }
            global.audio_done = reduction;
        }

        public bool Unpause()
        {
            for (int i = 0; i < num_players; i++)
            {
                // Returns at the first active player whose Unpause reports true. Players after
                // that one are not asked this call.
                if (player[i].Unpause() == true)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// c picks one of six presets, 0 to 5. Any other value sets nothing, but colors are still
        /// refreshed at the end of the loop.
        /// </summary>
        public void LoadChallengeWeapons(int c)
        {

            for (int i = 0; i < num_players; i++)
            {

                switch (c)
                {
                    case 0:
                        // Setting a level to -1 takes that weapon away, the same marker
                        // ResetPlayers uses. Cases 0, 2 and 3 do this to the vulcan.
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = -1;
                        player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 2;
                        // This is the weapon the ship holds at the start. Case 4 sets no weapon,
                        // so the ship keeps the one it had before.
                        player[i].weapon = WeaponType.WT_HUNTER;

                        // Each Upgrade call is made once per step, so two calls give two steps of
                        // that upgrade.
                        player[i].UpgradeSpeed();
                        player[i].UpgradeSpeed();

                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();
                        break;

                    case 1:
                        player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 2;

                        player[i].weapon = WeaponType.WT_VULCAN;

                        player[i].UpgradeArmor();
                        player[i].UpgradeArmor();

                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();

                        break;

                    case 2:
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = -1;
                        player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 2;
                        player[i].weapon = WeaponType.WT_IMPULSE;

                        player[i].UpgradeSpeed();

                        player[i].UpgradeArmor();

                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();
                        break;

                    case 3:
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = -1;
                        player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 2;
                        player[i].weapon = WeaponType.WT_LANCER;

                        player[i].UpgradeArmor();
                        player[i].UpgradeArmor();

                        player[i].UpgradeSpeed();
                        player[i].UpgradeSpeed();

                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();
                        break;

                    case 4:
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 2;

                        player[i].UpgradeSpeed();
                        player[i].UpgradeSpeed();

                        player[i].UpgradeArmor();
                        player[i].UpgradeArmor();

                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();
                        break;

                    case 5:
                        player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 2;
                        player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 2;

                        player[i].UpgradeSpeed();
                        player[i].UpgradeSpeed();
                        player[i].UpgradeArmor();
                        player[i].UpgradeArmor();
                        player[i].UpgradeCharge();
                        player[i].UpgradeCharge();
                        break;
                }
                // Runs for every active player after the switch, whichever case ran.
                player[i].UpdatePlayerColor();
            }

        }

        public void LoadTurboWeapons()
        {

            for (int i = 0; i < num_players; i++)
            {

                // Every weapon is set to level 2, with two steps each of speed, armor and charge.
                // This is the same set as challenge case 5.
                player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 2;
                player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 2;
                player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 2;
                player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 2;
                player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 2;
                player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 2;

                player[i].UpgradeSpeed();
                player[i].UpgradeSpeed();
                player[i].UpgradeArmor();
                player[i].UpgradeArmor();
                player[i].UpgradeCharge();
                player[i].UpgradeCharge();
                player[i].UpdatePlayerColor();
            }
        }

        public void LoadWave11Weapons()
        {

            for (int i = 0; i < num_players; i++)
            {

                // Every weapon is set to level 0, and the speed, armor and charge upgrades are
                // left as they were.
                player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 0;

                player[i].UpdatePlayerColor();
            }
        }


        public void LoadWave21Weapons()
        {

            for (int i = 0; i < num_players; i++)
            {

                // Every weapon is set to level 1, with one step each of speed, armor and charge.
                player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 1;
                player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = 1;
                player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = 1;
                player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = 1;
                player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = 1;
                player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = 1;

                player[i].UpgradeSpeed();
                player[i].UpgradeArmor();
                player[i].UpgradeCharge();

                player[i].UpdatePlayerColor();
            }
        }

        public void PlayersCollide()
        {
            if (num_players > 1)
            {
                // The difference points from player 1 toward player 0. Its length is clamped to
                // 0.001 so the division below never divides by zero.
                Vector2 p = player[0].position - player[1].position;
                float l = Math.Max(0.001f, p.Length());
                // Uses twice player 0's size as the contact distance. Example: positions (100,0)
                // and (90,0) with size 8 give l = 10, which is under 16. p becomes (1,0), so
                // player 0 gets +0.5 on X and player 1 gets -0.5. If the two positions are
                // identical, p is the zero vector and neither ship is pushed.
                if (l < player[0].size * 2)
                {
                    p /= l;

                    player[0].AddMotion(p * 0.5f);
                    player[1].AddMotion(p * -0.5f);
                }
            }
        }


        public void ExplosionShake(Vector2 pos, float s)
        {
            float l;
            // The shake reaches s × 1500 units, and its strength falls off in a straight line with
            // distance, capped at 1. Example: s = 0.4 gives a reach of 600. At l = 150, the
            // strength is 0.4 × 450 / 600 = 0.3. If s is 0 or less, l < e can never hold, so no
            // one shakes.
            float e = s * 1500;
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    l = (pos-player[i].position).Length();
                    if (l < e)
                    {
                        player[i].PlayShake(VibrationType.VT_ENEMY_EXPLODE, Math.Min(s * (e - l) / e, 1.0f), false);
                    }
                }
            }
        }

        public void AllShake(VibrationType vt, float s)
        {
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    // The strength is capped at 1. Dead and inactive ships get no shake.
                    player[i].PlayShake(vt, Math.Min(s, 1.0f), false);
                }
            }
        }

        public void HealAllPlayers()
        {
            for (int i = 0; i < num_players; i++)
            {
                // A dead active ship respawns at the screen center, 45 units to the left for slot
                // 0 or to the right for slot 1. The spawn cue plays once for each ship revived.
                // Living ships are healed instead.
                if (player[i].alive == false)
                {
                    Vector2 p = global.GetCenter();
                    Vector2 adj = Vector2.Zero;
                    adj.X = 45;

                    if (i == 0)
                    {
                        player[i].Respawn(p-adj, 0);
                    }
                    else
                    {
                        player[i].Respawn(p+adj, 1);
                    }
                    global.audio.PlayCue("player_spawn");
                }
                else
                {
                    player[i].HealPlayer();
                }
            }
        }
        public void ResetPlayers()
        {
            // Clears every slot, not just active ones. Each ship is back to a level-0 vulcan with
            // all other weapons removed (-1) and the armor, speed and charge upgrades at 0.
            // charge_full and armor are not touched here.
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                player[i].weapon = WeaponType.WT_VULCAN;

                player[i].weapon_upgrade[(int)WeaponType.WT_VULCAN] = 0;
                player[i].weapon_upgrade[(int)WeaponType.WT_HUNTER] = -1;
                player[i].weapon_upgrade[(int)WeaponType.WT_LANCER] = -1;
                player[i].weapon_upgrade[(int)WeaponType.WT_SPREAD] = -1;
                player[i].weapon_upgrade[(int)WeaponType.WT_IMPULSE] = -1;
                player[i].weapon_upgrade[(int)WeaponType.WT_REFLEX] = -1;

                player[i].armor_upgrade = 0;
                player[i].speed_upgrade = 0;
                player[i].charge_upgrade = 0;

            }
        }
        public void UpdateColors()
        {
            for (int i = 0; i < num_players; i++)
            {
                if (player[i].alive == true)
                {
                    // Dead ships are skipped, so their color stays as it was until something else
                    // refreshes it.
                    player[i].UpdatePlayerColor();
                }
            }
        }

    }
}
