/*
 * Plays the real game through GameRun to check the options and modifier screens, music and sound
 * effects, pad rumble and tutorial hints, reading the game's and AudioManager's non-public members
 * by reflection. Most tests reach the main menu with ToMainMenu and then act in one of two ways:
 * through Press on the virtual pads, or by writing Global and game fields directly. They then step
 * frames and assert on Global, AudioManager's old_value_* effect values, live UI boxes, the XACT
 * engine's active cues or the pad's last rumble. One test calls Global.CalculateNumCheats with no
 * game at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Vectorius.Testing;
using Xunit;

namespace Vectorius.Tests
{
    public class OptionsAudioTests
    {
        /// <summary>
        /// Lets reflection reach members whether or not they are public, such as AudioManager's cue
        /// and engine and the platform's IsActive.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Waits for sub_state 2, the same point ToMainMenu waits for on each screen; StepUntil
        /// fails the test after 1200 frames if it never comes.
        /// </summary>
        private static void Ready(GameRun run) => run.StepUntil(() => run.Get<int>("sub_state") == 2);

        /// <summary>
        /// From the main menu with CAMPAIGN selected: wave 1, NORMAL, until the wave has spawned.
        /// </summary>
        private static void StartCampaign(GameRun run)
        {
            run.Press(PadButton.A);
            Ready(run);
            run.Press(PadButton.A);
            Ready(run);
            run.Press(PadButton.A);
            // The last A has no Ready: the wait is for GS_GAMEPLAY with sub_state 6 instead, so
            // passing through sub_state 2 on the way does not end it early.
            run.StepUntil(() => run.State == GameState.GS_GAMEPLAY && run.Get<int>("sub_state") == 6);
        }

        private static AudioManager Audio(GameRun run) => run.Get<AudioManager>("audio");

        /// <summary>
        /// The cue object AudioManager keeps as its music, so tests can compare it by reference or
        /// by Name.
        /// </summary>
        private static Cue Music(GameRun run) => (Cue)typeof(AudioManager).GetField("musicCue", Any).GetValue(Audio(run));

        /// <summary>
        /// The cues the XACT engine is playing; a cue stays listed until the engine's next update.
        /// </summary>
        private static List<Cue> ActiveCues(GameRun run)
        {
            object engine = typeof(AudioManager).GetField("engine", Any).GetValue(Audio(run));
            MemberInfo member = typeof(AudioEngine).GetMember("ActiveCues", Any)[0];
            // ActiveCues may be a field or a property of AudioEngine, so the first member of that
            // name is read either way.
            object cues = member is FieldInfo f ? f.GetValue(engine) : ((PropertyInfo)member).GetValue(engine);
            // Copied to a list so that a list taken before an action can be compared with one
            // taken after.
            return ((IEnumerable<Cue>)cues).ToList();
        }

        /// <summary>
        /// Live boxes of a UI layer titled title (display_string), not counting ones fading out.
        /// </summary>
        private static int Boxes(GameRun run, UILayer layer, string title) =>
            run.Get<UIManager[]>("ui_manager")[(int)layer].ui_element.Count(e => e.alive && !e.fade_die && e.display_string == title);

        /// <summary>
        /// The virtual pad stores the last motor speeds SDL passed to its rumble callback, so
        /// either above 0 means the game's last vibration request still asks for shaking.
        /// </summary>
        private static bool Rumbling(GameRun run) => run.Pad(0).RumbleLow > 0 || run.Pad(0).RumbleHigh > 0;

        [Fact]
        public void OptionsScreenTogglesVibrationSoundAndMusicAndTheGameObeysThem()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                // Jumps straight to the options screen by writing game_state and sub_state 0,
                // rather than navigating the main menu.
                run.Set("game_state", GameState.GS_OPTIONS);
                run.Set("sub_state", 0);
                Ready(run);
                // A on the first entry, then Down and A on the next two, waiting for the screen
                // after each press; all three flags are expected off afterwards.
                for (int i = 0; i < 3; i++)
                {
                    if (i > 0)
                        run.Press(PadButton.Down);
                    run.Press(PadButton.A);
                    Ready(run);
                }
                Global g = run.Global;
                Assert.False(g.option_vibration || g.option_sfx || g.option_music);
                Assert.Equal(GameState.GS_OPTIONS, run.State);
                // option_selections[2] indexes the front-layer element of the third entry, whose
                // second string shows its state.
                Assert.Equal("Off", run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_FRONT].ui_element[run.Get<int[]>("option_selections")[2]].display_string2);

                // Music: the menu track is asked for again but no new cue replaces the playing one.
                Cue music = Music(run);
                // -1 makes the game pick a track on the next step; it should settle back on 0, and
                // Assert.Same checks the cue by reference, not by name.
                g.music_track = -1;
                run.Step();
                Assert.Equal(0, g.music_track);
                Assert.Same(music, Music(run));

                // A menu move: it happens, but plays no ui_move cue and sends no rumble.
                List<Cue> before = ActiveCues(run);
                // Up is held rather than pressed, so the wait ends on the step the selection
                // changes, within 4 frames. The two Downs had left the selection at 2, so Up lands
                // on 1.
                run.Pad(0).Press(PadButton.Up, true);
                run.StepUntil(() => run.Get<int>("menu_selection") == 1, 4);
                // Cues already playing before the move are excluded, so only a newly started
                // ui_move counts.
                Assert.DoesNotContain(ActiveCues(run), c => c.Name == "ui_move" && !before.Contains(c));
                Assert.False(Rumbling(run));
                run.Pad(0).Press(PadButton.Up, false);
            });
        }

        [Fact]
        public void ModifiersToggleOnlyWhenUnlockedAndSetTheScoreModifier()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                Global g = run.Global;
                // Unlocks the first and sixth modifiers straight in Global; the modifier screen is
                // the third main menu entry, two Downs from the top.
                g.unlock_cheat_1 = g.unlock_cheat_6 = true;
                run.Press(PadButton.Down);
                run.Press(PadButton.Down);
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_CHEATS, run.State);
                Ready(run);

                run.Press(PadButton.A);                 // QUICK CHARGE, unlocked
                Ready(run);
                Assert.True(g.cheat_rapid_charge);
                // cheat_selections[0] indexes the front-layer element of the first modifier, whose
                // second string shows ON! once it is on.
                Assert.Equal("ON!", run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_FRONT].ui_element[run.Get<int[]>("cheat_selections")[0]].display_string2);

                run.Press(PadButton.Down);              // RAPID FIRE, locked: says how to unlock it
                // unlock_cheat_strings[1, 0] is the title of the hint box for the second modifier;
                // exactly one live one is expected on the middle layer.
                Assert.Equal(1, Boxes(run, UILayer.UIL_MIDDLE, run.Get<string[,]>("unlock_cheat_strings")[1, 0]));
                run.Press(PadButton.A);
                Assert.False(g.cheat_rapid_fire);

                run.Press(PadButton.Up);
                run.Press(PadButton.Up);                // wraps to INVULNERABLE, counted twice
                run.Press(PadButton.A);
                Ready(run);
                Assert.True(g.cheat_invulnerable);

                run.Press(PadButton.B);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
                // Two modifiers are on, but invulnerable counts twice: pure_cheats is 2,
                // num_cheats is 3, and score_modifier[3] is 0.4.
                Assert.Equal(2, g.pure_cheats);
                Assert.Equal(3, g.num_cheats);
                Assert.Equal(0.4f, g.score_modifier[g.num_cheats]);

                // The game shows the modifier count beside the wave.
                Ready(run);
                StartCampaign(run);
                run.Step();
                UIElement wave = run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_BACK].ui_element.First(e => e.alive && e.type == UIElementType.UI_WAVE_DISPLAY);
                // The wave display shows pure_cheats, so it ends in (2), not the weighted 3.
                Assert.EndsWith("(2)", wave.display_string);
            });
        }

        [Fact]
        public void ModifierCountCountsInvulnerableTwiceAndCapsAtFour()
        {
            // Needs no GameRun: Global is constructed alone and its counts computed on demand.
            Global g = new Global { cheat_invulnerable = true };
            g.CalculateNumCheats();
            // Invulnerable alone: one modifier, weighted as 2.
            Assert.Equal((1, 2), (g.pure_cheats, g.num_cheats));
            g.cheat_rapid_charge = g.cheat_rapid_fire = g.cheat_super_speed = g.cheat_damage = g.cheat_star_power = true;
            g.CalculateNumCheats();
            // All six on: pure count 6, weighted 5 + 2 = 7, held at 4.
            Assert.Equal((6, 4), (g.pure_cheats, g.num_cheats));
            g.cheat_invulnerable = g.cheat_rapid_charge = g.cheat_rapid_fire = g.cheat_super_speed = g.cheat_damage = g.cheat_star_power = false;
            g.CalculateNumCheats();
            // Clearing all of them gives 0 for both, so each call recomputes the counts rather
            // than adding to the old ones.
            Assert.Equal((0, 0), (g.pure_cheats, g.num_cheats));
        }

        [Fact]
        public void PauseMufflesTheWavesMusicTrack()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                StartCampaign(run);
                Global g = run.Global;
                AudioManager audio = Audio(run);
                Assert.Equal(1, g.music_track);
                Assert.Equal("music_game1", Music(run).Name);
                // The resting (pitch, volume, filter) during play is (0, 100, 100).
                Assert.Equal((0f, 100f, 100f), (audio.old_value_pitch, audio.old_value_volume, audio.old_value_filter));

                run.Press(PadButton.Start);
                Assert.True(g.paused);
                run.Step(20);                            // the pause filter is full after 20 updates
                // The full pause muffle drops volume to 80 and filter to 20.
                Assert.Equal((0f, 80f, 20f), (audio.old_value_pitch, audio.old_value_volume, audio.old_value_filter));

                // The paused game keeps the track of its wave: wave 9 switches to the second one.
                g.wave_num = 9;
                run.Step();
                // Wave 9 is expected to select track 2 even while paused, and the held music cue
                // becomes music_game2.
                Assert.Equal(2, g.music_track);
                Assert.Equal("music_game2", Music(run).Name);

                run.Press(PadButton.A);                  // RESUME: the muffle fades out
                Assert.False(g.paused);
                // Press's four steps are too few for the fade to finish, so the volume should sit
                // strictly between the paused 80 and the resting 100.
                Assert.InRange(audio.old_value_volume, 80.5f, 99.5f);
            });
        }

        [Fact]
        public void MusicEffectsFollowBossDeathDamageAndDeathAndTheTrackFollowsWaveOrChallenge()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                StartCampaign(run);
                Global g = run.Global;
                AudioManager audio = Audio(run);
                Player player = g.player_manager.player[0];

                g.audio_boss_dying = true;               // no boss left dying: full boss muffle
                run.Step();
                // The full boss muffle is (0, 20, 70).
                Assert.Equal((0f, 20f, 70f), (audio.old_value_pitch, audio.old_value_volume, audio.old_value_filter));
                g.audio_boss_dying = false;

                // damage_recovery is zeroed before ApplyDamage. One step later the damage effect
                // (2, 100, 0) is expected with audio_damaged already cleared.
                player.damage_recovery = 0.0f;
                player.ApplyDamage();
                run.Step();
                Assert.Equal((2f, 100f, 0f), (audio.old_value_pitch, audio.old_value_volume, audio.old_value_filter));
                Assert.False(g.audio_damaged);

                player.Destroy();
                run.Step();
                // One step after Destroy the pitch is expected at -6 sin(0.8) + 2 × 0.994², about
                // -4.304 + 1.976 = -2.328, to 3 decimal places.
                Assert.Equal(-6.0f * MathF.Sin(0.8f) + 2.0f * 0.994f * 0.994f, audio.old_value_pitch, 3);

                // StopCue stops the sound that PlayCue started under that name.
                List<Cue> before = ActiveCues(run);
                audio.PlayCue("ui_select");
                audio.StopCue("ui_select");
                // Cues active before PlayCue are excluded, so only the new ui_select could fail
                // the check.
                Assert.DoesNotContain(ActiveCues(run), c => c.Name == "ui_select" && !before.Contains(c));

                // With challenge -1 the wave decides: waves 8, 16 and 17 give tracks 1, 2 and 3.
                // DesiredMusicTrack is called directly, with no step between cases.
                g.challenge = -1;
                foreach ((int wave, int track) in new[] { (8, 1), (16, 2), (17, 3) })
                {
                    g.wave_num = wave;
                    Assert.Equal(track, run.Game.DesiredMusicTrack());
                }
                // With a challenge set, the challenge decides instead: challenges 3, 4 and 5 give
                // tracks 1, 2 and 3.
                foreach ((int challenge, int track) in new[] { (3, 1), (4, 2), (5, 3) })
                {
                    g.challenge = challenge;
                    Assert.Equal(track, run.Game.DesiredMusicTrack());
                }
            });
        }

        [Fact]
        public void MenusRumbleThePadAndLosingFocusStopsItAndPausesTheGame()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                run.StepUntil(() => !Rumbling(run), 60);  // the Start press's shake ends
                run.Press(PadButton.Down);
                // A menu move sets a nonzero rumble.
                Assert.True(Rumbling(run));
                // Up returns the selection to CAMPAIGN, the entry StartCampaign expects.
                run.Press(PadButton.Up);
                StartCampaign(run);

                run.Press(PadButton.RB);                 // a weapon switch rumbles
                Assert.True(Rumbling(run));
                object platform = typeof(Game).GetField("Platform", Any).GetValue(run.Game);
                PropertyInfo active = platform.GetType().GetProperty("IsActive", Any);
                // Turning off IsActive on MonoGame's platform object by reflection stands for
                // losing window focus; one step must then clear the rumble and pause the game.
                active.SetValue(platform, false);
                run.Step();
                Assert.False(Rumbling(run));
                Assert.True(run.Global.paused);
                // Restored so the game, which GameRun keeps alive, is left active.
                active.SetValue(platform, true);
            });
        }

        [Fact]
        public void TutorialHintsShowUntilThePlayerHasSwitchedWeaponsAndChargedAShot()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                StartCampaign(run);
                Global g = run.Global;
                Player player = g.player_manager.player[0];
                const string charge = "CHARGE SHOT", weapons = "SWITCH WEAPONS";

                // wave_seconds is written past the 10 s mark so the charge hint appears on the
                // next step.
                run.Set("wave_seconds", 10.0f);          // wave 1 shows the charge hint after 10 s
                run.Step();
                Assert.Equal(1, Boxes(run, UILayer.UIL_BACK, charge));

                g.item_manager.CreateItem(player.position, ItemType.IT_SPREAD);
                // A weapon_upgrade of 0 or more is taken as the spread weapon being picked up,
                // which should bring up one switch-weapons box.
                run.StepUntil(() => player.weapon_upgrade[(int)WeaponType.WT_SPREAD] >= 0, 5);
                Assert.Equal(1, Boxes(run, UILayer.UIL_BACK, weapons));
                run.Press(PadButton.RB);
                Assert.True(g.tutorial_switched_weapons);
                g.item_manager.CreateItem(player.position, ItemType.IT_LANCER);
                run.StepUntil(() => player.weapon_upgrade[(int)WeaponType.WT_LANCER] >= 0, 5);
                // After a switch, picking up a second weapon adds no new switch box, so the count
                // stays 1.
                Assert.Equal(1, Boxes(run, UILayer.UIL_BACK, weapons));

                // Waves 2 to 5 repeat the charge hint until a charge shot is fired.
                g.wave_num = 2;
                run.Step();
                // The new wave adds a second charge box, making 2 with the one from wave 1.
                Assert.Equal(2, Boxes(run, UILayer.UIL_BACK, charge));
                run.Pad(0).SetAxis(PadAxis.LT, 1.0f);
                // LT held fully is expected to charge; the wait ends once charge_time passes 30%
                // of charge_full, at most 300 steps.
                run.StepUntil(() => player.charge_time > 0.3f * player.charge_full, 300);
                run.Pad(0).SetAxis(PadAxis.LT, 0.0f);
                // Releasing LT fires the shot, which should bring charge_time back to 0 within 5
                // steps and set tutorial_used_charge_shot.
                run.StepUntil(() => player.charge_time == 0.0f, 5);
                Assert.True(g.tutorial_used_charge_shot);
                run.Set("charge_tutorial", 0);           // as the next wave's bonus tally does
                run.Step();
                // Once the charge shot has been used, resetting charge_tutorial adds no box, so
                // the count stays at 2.
                Assert.Equal(2, Boxes(run, UILayer.UIL_BACK, charge));
            });
        }
    }
}
