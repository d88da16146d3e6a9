/*
 * Drives the game through GameRun, which steps frames, presses pad buttons, holds analog axes and
 * reads or writes private fields by name such as "sub_state", "state_timer" and "ui_manager". Menu
 * tests press a button and then wait on sub_state: 2 where a menu takes input, 6 once a wave
 * spawns, 7 at a wave's end. To reach late states quickly, the tests write to Global directly or
 * call game methods such as ApplyDamage, SpawnNextWave and CollideWithThings without stepping.
 * Sub, Ui and Shows read the screen state, and Hurry skips timed waits.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Vectorius.Testing;
using Xunit;

namespace Vectorius.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Main menu, CAMPAIGN, WAVE 1, NORMAL, until the wave is spawning.
        /// </summary>
        private static void ToWave(GameRun run)
        {
            // Every A is followed by a wait for the next screen, so the following press lands on
            // that screen's menu and not on the one fading out.
            run.ToMainMenu();
            run.Press(PadButton.A);
            run.StepUntil(() => Sub(run) == 2);
            run.Press(PadButton.A);
            run.StepUntil(() => Sub(run) == 2);
            run.Press(PadButton.A);
            // Sub-state 6 is reached only after the wave intro, so callers start with enemies
            // about to appear.
            run.StepUntil(() => Sub(run) == 6);
        }

        /// <summary>
        /// The field is read again on each call, so the StepUntil lambdas see the value from the
        /// current frame.
        /// </summary>
        private static int Sub(GameRun run) => run.Get<int>("sub_state");

        /// <summary>
        /// The layer enum indexes the manager array, and only alive elements are kept, so dead
        /// slots in the pool never match.
        /// </summary>
        private static UIElement[] Ui(GameRun run, UILayer layer) => run.Get<UIManager[]>("ui_manager")[(int)layer].ui_element.Where(e => e.alive).ToArray();

        /// <summary>
        /// A match on either string counts, because titles and their subtitles sit in different
        /// fields of the same element.
        /// </summary>
        private static bool Shows(GameRun run, UILayer layer, string text) => Ui(run, layer).Any(e => e.display_string == text || e.display_string2 == text);

        /// <summary>
        /// Steps with the given timer pushed past its wait, until the condition holds.
        /// </summary>
        private static void Hurry(GameRun run, System.Func<bool> condition, float timer = 7.1f)
        {
            // The timer is written again before every check, so a timer that a state change reset
            // is pushed past its wait on the next step. The 20-step limit bounds the whole skip.
            run.StepUntil(() => { run.Set("state_timer", timer); return condition(); }, 20);
        }

        [Fact]
        public void CampaignPicksAnUnlockedWaveAndDifficultyPlaysItAndTheLastWaveEndsInTheFinishedScreen()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                run.ToMainMenu();
                run.Press(PadButton.A);
                // The first entry of the main menu opens campaign select at once; the screen
                // becomes usable when sub_state reaches 2.
                Assert.Equal(GameState.GS_CAMPAIGN_SELECT, run.State);
                run.StepUntil(() => Sub(run) == 2);
                run.Press(PadButton.Down);
                // Down moves onto the second wave entry, which is still locked. The A that follows
                // leaves the state unchanged.
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "Defeat Wave 4 to Unlock"));
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_CAMPAIGN_SELECT, run.State);
                run.Press(PadButton.Up);
                run.Press(PadButton.A);
                // Wave 1 of the campaign sets the run length to 24 waves.
                Assert.Equal((GameState.GS_DIFFICULTY, 1, 24), (run.State, g.wave_num, g.max_waves));

                run.StepUntil(() => Sub(run) == 2);
                UIElement[] front = run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_FRONT].ui_element;
                // difficulty_selections maps menu rows to indices in the front layer. On a fresh
                // profile the first five rows are unlocked and rows six and seven are locked.
                Assert.Equal(new[] { true, true, true, true, true, false, false }, run.Get<int[]>("difficulty_selections").Take(7).Select(i => front[i].unlock));
                for (int i = 0; i < 3; i++) run.Press(PadButton.Down);
                // Three Downs reach a locked row. A on it, then Down and A on the next row, both
                // leave the difficulty screen open.
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "Defeat Wave 24 in Campaign to Unlock"));
                run.Press(PadButton.A);
                run.Press(PadButton.Down);
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_DIFFICULTY, run.State);
                for (int i = 0; i < 4; i++) run.Press(PadButton.Up);
                // Four Ups bring the cursor back to the row where it started, and that row starts
                // the game at difficulty 2.
                run.Press(PadButton.A);
                Assert.Equal((GameState.GS_GAMEPLAY, 2), (run.State, g.difficulty));
                // This allows up to 400 steps, enough for the intro and the first spawn.
                run.StepUntil(() => Sub(run) == 6 && g.enemy_manager.enemy_count > 0, 400);
                Assert.Equal(1, g.wave_num);

                // The last wave: the spawner runs out and every enemy dies, and so do enemy shots.
                g.wave_num = 24;
                // An enemy shot is created before the wave ends so that the end-of-wave clear can
                // be checked against it.
                g.projectile_manager.CreateProjectile(new Vector2(200.0f, 600.0f), 0.0f, ProjectileType.PT_ENEMY_TANK);
                // Each frame pushes the spawner's group clock far past its group time and kills
                // every enemy, until the game reaches the end-of-wave sub_state 7.
                run.StepUntil(() => { g.spawn_manager.group_time_elapsed = 1000.0f; g.enemy_manager.KillAll(); return Sub(run) == 7; }, 60);
                Assert.DoesNotContain(g.projectile_manager.projectile, s => s.alive && s.team == TeamType.TT_ENEMY);
                // Clearing wave 24 unlocks both bonus difficulties.
                Assert.True(g.unlock_lightning && g.unlock_armored);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "TRIUMPHANT!"));
                run.Set("state_timer", 0.6f);
                // Setting the timer to 0.6 and stepping three frames moves past the TRIUMPHANT!
                // title before Hurry skips to sub_state 11.
                run.Step(3);
                Hurry(run, () => Sub(run) == 11, 5.1f);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "CAMPAIGN COMPLETED!"));
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "You Scored " + g.score_total + "!"));
                int score = g.score_total;
                // The total includes at least the difficulty bonus for difficulty 2.
                Assert.True(score >= g.d_score_bonus[2]);
                Hurry(run, () => run.State == GameState.GS_MAIN_MENU);
                // The first row of table 0 (the campaign table) records the score, the start wave
                // 1 and the end wave 24.
                Assert.Equal((score, 1, 24), (g.stats[0].scores[0], g.stats[0].wave_start[0], g.stats[0].wave_end[0]));
            });
        }

        [Fact]
        public void ChallengePlaysAgainstItsTimerWithItsOwnLoadoutAndEndsInTheChallengeDoneMenu()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                run.ToMainMenu();
                // Challenge 1 is set unlocked so that the first row of challenge select can be
                // picked.
                g.unlock_challenge_1 = true;
                run.Press(PadButton.Down);
                // Down then A picks the second main-menu entry, which opens challenge select.
                run.Press(PadButton.A);
                run.StepUntil(() => Sub(run) == 2);
                run.Press(PadButton.Down);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "Defeat Wave 8 in Campaign or Challenge 1 to Unlock"));
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_CHALLENGE_SELECT, run.State);
                run.Press(PadButton.Up);
                run.Press(PadButton.A);
                // Challenge index 0 is a single wave, so max_waves is 1.
                Assert.Equal((GameState.GS_DIFFICULTY, 0, 1), (run.State, g.challenge, g.max_waves));
                run.StepUntil(() => Sub(run) == 2);
                run.Press(PadButton.A);
                run.StepUntil(() => Sub(run) == 6 && g.enemy_manager.enemy_count > 0, 400);

                Player p = g.player_manager.player[0];
                // A challenge gives a fixed loadout: the hunter weapon, an upgrade value of -1 in
                // slot 0, and a speed upgrade of 2.
                Assert.Equal((WeaponType.WT_HUNTER, -1, 2), (p.weapon, p.weapon_upgrade[0], p.speed_upgrade));
                // challenge_timer holds an index into the back layer, not the element itself.
                UIElement timer = run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_BACK].ui_element[run.Get<int>("challenge_timer")];
                Assert.Equal(UIElementType.UI_CHALLENGE_TIMER, timer.type);
                float left = timer.anim_state;
                run.Step(10);
                // Ten frames at 60 per second take 10/60 ≈ 0.1667 from anim_state, so the timer
                // counts down real seconds.
                Assert.InRange(left - timer.anim_state, 0.16f, 0.17f);

                // At 0.02 the timer runs out within two frames, well inside the 5-step limit.
                timer.anim_state = 0.02f;
                run.StepUntil(() => Sub(run) == 7, 5);
                run.Step();
                Assert.Equal(0, g.enemy_manager.enemy_count);
                // The challenge-done menu pauses the game; Hurry skips the wait before it appears.
                Hurry(run, () => g.paused, 5.1f);
                Assert.True(g.unlock_challenge_2);
                // The results of challenge index 0 go to stats[1], which is the challenge index
                // plus one.
                Assert.Equal(1, g.stats[1].total_plays);
                run.Step(5);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "PLAY AGAIN?"));
                run.Press(PadButton.Down);
                // Down then A picks the second entry under PLAY AGAIN?, and that leads back to the
                // main menu.
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
            });
        }

        [Fact]
        public void ShipMovesFiresSwitchesWeaponsChargesDiesAndRespawns()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                ToWave(run);
                Player p = g.player_manager.player[0];
                // The ship fades in first; the tests act only once alpha reaches 1.
                run.StepUntil(() => p.alpha >= 1.0f);
                // A long recovery period keeps stray contacts from costing armor during the
                // movement and firing checks.
                p.damage_recovery = 100.0f;

                float x = p.position.X;
                run.Pad(0).SetAxis(PadAxis.LX, 1.0f);
                run.Step(10);
                run.Pad(0).SetAxis(PadAxis.LX, 0.0f);
                // Ten frames with the left stick held right move the ship more than 20 pixels.
                Assert.True(p.position.X > x + 20.0f);

                int shots = g.projectile_manager.projectile.Count(s => s.alive && s.team == TeamType.TT_PLAYER);
                // Holding the right stick fires player shots.
                run.Pad(0).SetAxis(PadAxis.RY, 1.0f);
                run.Step(10);
                run.Pad(0).SetAxis(PadAxis.RY, 0.0f);
                Assert.True(g.projectile_manager.projectile.Count(s => s.alive && s.team == TeamType.TT_PLAYER) > shots);

                // A full pool of shots hands out slots again once it is cleared.
                while (g.projectile_manager.CreateProjectile(p.position, 0.0f, ProjectileType.PT_PLAYER_VULCAN) >= 0) { }
                g.projectile_manager.DestroyAll();
                // After the pool is filled and cleared, the first free slot returned is index 0.
                Assert.Equal(0, g.projectile_manager.CreateProjectile(p.position, 0.0f, ProjectileType.PT_PLAYER_VULCAN));

                // Upgrade value 0 on spread lets RB switch to it; LB then switches back to vulcan.
                p.weapon_upgrade[(int)WeaponType.WT_SPREAD] = 0;
                run.Press(PadButton.RB);
                Assert.Equal(WeaponType.WT_SPREAD, p.weapon);
                run.Press(PadButton.LB);
                Assert.Equal(WeaponType.WT_VULCAN, p.weapon);

                run.Pad(0).SetAxis(PadAxis.RT, 1.0f);
                run.Step(60);
                // Holding the trigger for 60 frames charges the shot past 0.9.
                Assert.True(p.charge_time > 0.9f);
                run.Pad(0).SetAxis(PadAxis.RT, 0.0f);
                run.Step(2);
                Assert.Equal(0.0f, p.charge_time);
                // Releasing the trigger fires the charge as a vulcan burst, resets the charge and
                // marks the charge tutorial as done.
                Assert.True(g.tutorial_used_charge_shot && p.vulcan_burst > 0);

                // Enemies touching the ship take its armor, the last one destroys it; the charge
                // upgrade outlives the ship.
                p.UpgradeCharge();
                for (int armor = 2; armor >= 0; armor--)
                {
                    // Recovery is cleared before each touch so that every touch costs one armor,
                    // taking it from 3 to 2, 1 and 0.
                    p.damage_recovery = 0.0f;
                    // A floater is placed 10 pixels to the right with full alpha so that it
                    // touches the ship on the next step.
                    g.enemy_manager.enemy[g.enemy_manager.CreateEnemy(p.position + Vector2.UnitX * 10.0f, EnemyType.ET_FLOATER)].alpha = 1.0f;
                    run.Step();
                    Assert.Equal(armor, p.armor);
                }
                Assert.False(p.alive);
                // Sub-state 8 is game over.
                run.StepUntil(() => Sub(run) == 8, 5);
                Assert.Contains(Ui(run, UILayer.UIL_BACK), e => e.type == UIElementType.UI_FINISHED_TITLE && e.display_string == "GAME OVER" && e.display_string2 == "You Scored " + g.score_total);
                Hurry(run, () => g.paused, 5.1f);
                Assert.Equal(1, g.stats[0].total_plays);
                run.Step(5);
                // After the wait, A on the game-over menu unpauses and starts the ship again.
                run.Press(PadButton.A);
                Assert.False(g.paused);
                run.StepUntil(() => p.alive, 10);
                // The ship returns with 3 armor, and the earlier UpgradeCharge still holds:
                // upgrade 1 and a full-charge time of 2.1.
                Assert.Equal((3, 1, 2.1f), (p.armor, p.charge_upgrade, p.charge_full));
            });
        }

        [Fact]
        public void DamageAndStarPowerRules()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                // Two steps let the game set itself up; players are created directly, without
                // going through the menus.
                run.Step(2);
                g.player_manager.CreatePlayers(g.GetCenter());
                Player p = g.player_manager.player[0];

                // A hit costs one armor and starts a recovery period scaled by difficulty, during
                // which, as with the invulnerable modifier, hits cost nothing.
                p.damage_recovery = 0.0f;
                p.ApplyDamage();
                p.ApplyDamage();
                // The second hit lands during recovery and costs nothing. Recovery is 3.0 at the
                // default difficulty.
                Assert.Equal((2, 3.0f), (p.armor, p.damage_recovery));
                g.difficulty = (int)Difficulty.D_RELAXED;
                p.damage_recovery = 0.0f;
                g.cheat_invulnerable = true;
                p.ApplyDamage();
                Assert.Equal(2, p.armor);
                g.cheat_invulnerable = false;
                p.ApplyDamage();
                // On relaxed, recovery is 4.5, one and a half times the default 3.0. The ship is
                // still alive at 1 armor.
                Assert.Equal((1, 4.5f, true), (p.armor, p.damage_recovery, p.alive));

                // Kills fill the star meter, 2.5 times as fast with super star power; a full meter
                // places one star bomb.
                Enemy Spawn() => g.enemy_manager.enemy[g.enemy_manager.CreateEnemy(new Vector2(200.0f, 200.0f), EnemyType.ET_FLOATER)];
                // Each kill comes from a fresh floater taking 1000 damage.
                Spawn().ApplyDamage(1000.0f, Vector2.UnitX, 0.0f, 0.0f, Color.White);
                float gain = g.star_bonus;
                Assert.True(gain > 0.0f && !g.star_powered);
                g.cheat_star_power = true;
                Spawn().ApplyDamage(1000.0f, Vector2.UnitX, 0.0f, 0.0f, Color.White);
                // The first kill added gain; a kill with star power adds 2.5 × gain more, so the
                // meter reads 3.5 × gain.
                Assert.Equal(3.5f * gain, g.star_bonus, 5);
                g.star_bonus = 0.9999f;
                Spawn().ApplyDamage(1000.0f, Vector2.UnitX, 0.0f, 0.0f, Color.White);
                // The first of these kills fills the meter from 0.9999. Single checks that the
                // second kill, made while already powered, places no further bomb.
                Spawn().ApplyDamage(1000.0f, Vector2.UnitX, 0.0f, 0.0f, Color.White);
                Assert.True(g.star_powered);
                Assert.Single(g.item_manager.item, i => i.alive && (i.type == ItemType.IT_BOMB_SWARM || i.type == ItemType.IT_BOMB_VORTEX));
            });
        }

        [Fact]
        public void SecondPadPressingStartJoinsAsPlayerTwoAndCoopDamageApplies()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                ToWave(run);
                // Start on the second pad joins that pad as player two and does not pause the
                // game.
                run.Press(PadButton.Start, 1);
                Assert.Equal(2, g.player_manager.num_players);
                Assert.False(g.paused);
                Player two = g.player_manager.player[1];
                Assert.True(two.alive);
                // The second controller slot is bound to pad index 1.
                Assert.Equal(1, run.Get<InputHandler>("input").Controllers[1].ControllerIndex);
                // Full alpha lets player two move at once instead of after its fade-in.
                two.alpha = 1.0f;
                float x = two.position.X;
                run.Pad(1).SetAxis(PadAxis.LX, 1.0f);
                run.Step(10);
                run.Pad(1).SetAxis(PadAxis.LX, 0.0f);
                Assert.True(two.position.X > x + 20.0f);

                // A player shot does d_coop_dmg of its damage while two play.
                g.difficulty = (int)Difficulty.D_EXPERT;
                float Hit()
                {
                    g.enemy_manager.KillAll();
                    // A hulk with 1000 hp is placed where the shot will be created, so the
                    // collision is certain. It is the only enemy because KillAll runs first.
                    Enemy e = g.enemy_manager.enemy[g.enemy_manager.CreateEnemy(new Vector2(1100.0f, 120.0f), EnemyType.ET_HULK)];
                    e.hp = 1000.0f;
                    // Enemies are sorted before the shot tests collisions against them.
                    g.enemy_manager.SortEnemies();
                    Projectile shot = g.projectile_manager.projectile[g.projectile_manager.CreateProjectile(e.position, 0.0f, ProjectileType.PT_PLAYER_VULCAN)];
                    shot.CollideWithThings();
                    // Dividing the hp lost by the shot's own damage gives the multiplier applied.
                    return (1000.0f - e.hp) / shot.damage;
                }
                // On expert with two players a shot deals 0.8 of its damage; with one player it
                // deals the full amount.
                Assert.Equal(0.8f, Hit(), 4);
                g.player_manager.num_players = 1;
                Assert.Equal(1.0f, Hit(), 4);
            });
        }

        [Fact]
        public void StartPausesResumesChangesDifficultyAndQuitRecordsTheScore()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                ToWave(run);
                run.Press(PadButton.Start);
                Assert.True(g.paused);
                float clock = g.spawn_manager.group_time_elapsed;
                run.Step(5);
                // While paused the spawn clock does not move.
                Assert.Equal(clock, g.spawn_manager.group_time_elapsed);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "PAUSED"));
                // Sorting makes the check independent of the order the entries appear in.
                Assert.Equal(new[] { "DIFFICULTY", "MODIFIERS", "QUIT TO MENU", "RESUME" }, Ui(run, UILayer.UIL_FRONT).Where(e => e.type == UIElementType.UI_MENU_GAME).Select(e => e.display_string).Order());
                // A on the entry selected by default resumes.
                run.Press(PadButton.A);
                Assert.False(g.paused);

                run.Press(PadButton.Start);
                run.Step(5);
                run.Press(PadButton.Down);
                run.Press(PadButton.Down);
                // From the default entry, two Downs reach DIFFICULTY.
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_DIFFICULTY, run.State);
                run.StepUntil(() => Sub(run) == 2);
                run.Press(PadButton.Down);
                run.Press(PadButton.A);
                // Picking the row below the current one returns straight to the running wave on
                // hard, and the run is marked as modified.
                Assert.Equal((GameState.GS_GAMEPLAY, 6, (int)Difficulty.D_HARD, true), (run.State, Sub(run), g.difficulty, g.cheat_modified));

                g.score_total = 1234;
                run.Step(5);
                // Three Downs from the default entry reach QUIT TO MENU.
                for (int i = 0; i < 3; i++) run.Press(PadButton.Down);
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
                Assert.False(g.paused);
                // Quitting still records the score and counts one play.
                Assert.Equal((1234, 1), (g.stats[0].scores[0], g.stats[0].total_plays));
            });
        }

        [Fact]
        public void DifficultyShortensCampaignWavesAddsLightningEnemiesAndSetsTheSpawnClock()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                SpawnManager sm = g.spawn_manager;
                run.Step(2);
                int[] Wave(int difficulty, int challenge)
                {
                    (g.difficulty, g.challenge, g.wave_num) = (difficulty, challenge, 1);
                    sm.SpawnNextWave(true);
                    // Only non-random patterns are compared, and their distinct last_spawn values
                    // show how long the wave lasts.
                    return sm.spawn_pattern.Take(sm.num_spawns).Where(s => s.type < SpawnPatternTypes.SP_RANDOM3).Select(s => s.last_spawn).Distinct().ToArray();
                }
                // Relaxed campaign and armored campaign both end at 6; a relaxed challenge ends at
                // 8.
                Assert.Equal(new[] { 6 }, Wave((int)Difficulty.D_RELAXED, -1));
                Assert.Equal(new[] { 8 }, Wave((int)Difficulty.D_RELAXED, 0));
                Assert.Equal(new[] { 6 }, Wave((int)Difficulty.D_ARMORED, -1));

                // Each floater group of a Lightning wave has one enemy more than on Normal.
                Wave((int)Difficulty.D_NORMAL, -1);
                // The enemy counts of each floater pattern are gathered from both spawn lists.
                int[] normal = sm.spawn_pattern.Take(sm.num_spawns).Where(s => s.enemy_type == EnemyType.ET_FLOATER).SelectMany(s => s.spawn_type1.Concat(s.spawn_type2)).ToArray();
                Wave((int)Difficulty.D_LIGHTNING, -1);
                int[] lightning = sm.spawn_pattern.Take(sm.num_spawns).Where(s => s.enemy_type == EnemyType.ET_FLOATER).SelectMany(s => s.spawn_type1.Concat(s.spawn_type2)).ToArray();
                // A nonzero count on Normal becomes one more on Lightning; zero stays zero.
                Assert.Equal(normal.Select(n => n > 0 ? n + 1 : 0), lightning);
                // This makes sure the comparison above covered at least one real group.
                Assert.Contains(normal, n => n > 0);

                // The clock runs at d_spawn_speed while enemies live, and races while none do.
                Wave((int)Difficulty.D_RELAXED, -1);
                sm.Update();
                // With no enemies the clock moves twice as fast: 2 × 0.8 / 60 ≈ 0.0267 after one
                // frame on relaxed.
                Assert.Equal(2.0f * 0.8f / 60.0f, sm.group_time_elapsed, 5);
                g.enemy_manager.enemy_count = 1;
                sm.Update();
                // With one enemy alive the next frame adds only 0.8 / 60, which gives 3 × 0.8 / 60
                // = 0.04 in total.
                Assert.Equal(3.0f * 0.8f / 60.0f, sm.group_time_elapsed, 5);
            });
        }
    }
}
