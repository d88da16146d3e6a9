/*
 * Checks progress that outlives a single run: the trial limit, XML saves through the EasyStorage
 * shared device, unlock chains and their announcements, top-score tables, and the bloom pass. The
 * tests use the GameRun harness and also call private game methods by name with run.Call. Two
 * pieces of process-wide state are shared: Guide.IsTrialMode, which the full-version test sets and
 * restores, and the EASYSTORAGE_ROOT variable, which SaveRoot points at a new temp folder. Menus
 * are driven with Pick, which waits for a screen that takes input before each press.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Vectorius.Testing;
using Xunit;

namespace Vectorius.Tests
{
    /// <summary>
    /// Trial, saves, unlocks, stats and bloom.
    /// </summary>
    public class ProgressTests
    {
        [Fact]
        public void TrialOffersTheGameFromTheMenuAndStopsPlayInWaveEight()
        {
            // The root is kept so that the end of the test can check that nothing was written
            // there.
            string root = SaveRoot();
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                Assert.True(run.Global.trial_mode);
                // In trial no shared save device is created.
                Assert.Null(run.Get<SharedSaveDevice>("sharedSaveDevice"));
                // BUY NOW, the extra last entry: nobody is signed in, so no purchase is offered.
                Pick(run, PadButton.Up, PadButton.A);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
                Assert.True(Shows(run, UILayer.UIL_FRONT, "GAMERTAG PRIVILEGES"));
                // QUIT leads to the buy screen, whose YES asks the same way.
                Pick(run, PadButton.Up, PadButton.Up, PadButton.A);
                Assert.Equal(GameState.GS_BUYME, run.State);
                // The buy screen's menu replaces the earlier privilege message.
                Assert.False(Shows(run, UILayer.UIL_FRONT, "GAMERTAG PRIVILEGES"));
                Pick(run, PadButton.A);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
                Assert.True(Shows(run, UILayer.UIL_FRONT, "GAMERTAG PRIVILEGES"));

                // CAMPAIGN, then the first wave, then the default difficulty.
                Pick(run, PadButton.A, PadButton.A, PadButton.A);
                run.Global.wave_num = 8;
                StartWave(run);
                // With wave_seconds at 3.0, two steps in wave 8 are enough to reach the trial
                // stop.
                run.Set("wave_seconds", 3.0f);
                run.Step(2);
                Assert.True(Shows(run, UILayer.UIL_MIDDLE, "Buy ralvelia JoyJoy and Continue Playing?"));
                Assert.True(run.Global.paused && run.Get<bool>("trial_done"));
                float seconds = run.Get<float>("wave_seconds");
                run.Step(10);
                // The prompt pauses the game, so the wave clock stays put.
                Assert.Equal(seconds, run.Get<float>("wave_seconds"));
                // NO THANKS! I'M DONE records the run and leaves, touching no storage in trial.
                run.Global.score_total = 1000;
                Pick(run, PadButton.Up, PadButton.A);
                Assert.Equal(GameState.GS_MAIN_MENU, run.State);
                Assert.Equal(1, run.Global.stats[0].total_plays);
                // The run is recorded as ending in wave 8.
                Assert.Equal(8, run.Global.stats[0].wave_end[0]);
                Assert.False(Directory.Exists(Path.Combine(root, "JoyJoy")));
            });
        }

        [Fact]
        public void FullVersionSavesOnQuitAndTheNextStartLoadsIt()
        {
            string file = Path.Combine(SaveRoot(), "JoyJoy", "JoyJoy.xml");
            // Play runs as the full version here; the finally block puts trial back for the other
            // tests.
            Guide.IsTrialMode = false;
            try
            {
                GameRun.Play(run =>
                {
                    run.ToMainMenu();
                    // One more step lets the save device become ready.
                    run.Step();
                    Assert.True(run.Get<SharedSaveDevice>("sharedSaveDevice").IsReady);
                    Assert.False(run.Global.trial_mode);
                    run.Global.unlock_wave_21 = run.Global.unlock_challenge_3 = true;
                    Pick(run, PadButton.A, PadButton.A, PadButton.A);
                    run.Global.score_total = 4321;
                    run.Global.stats_enemies_destroyed = 17;
                    QuitToMenu(run);
                    // The file counts as written only once it reads back as complete XML. The loop
                    // tries 250 times, 20 ms apart, so it waits about five seconds.
                    for (int i = 0; !Loads(file); i++)
                    {
                        Assert.True(i < 250, "no save file written");
                        Thread.Sleep(20);
                    }
                });
                // EASYSTORAGE_ROOT still points at the same folder, so this start reads the file
                // written above.
                GameRun.Play(run =>
                {
                    run.ToMainMenu();
                    run.Step();
                    Assert.True(run.Global.unlock_wave_21 && run.Global.unlock_challenge_3);
                    // Flags that were never set stay false after loading.
                    Assert.False(run.Global.unlock_wave_11 || run.Global.unlock_lightning);
                    Assert.Equal(4321, run.Global.stats[0].scores[0]);
                    Assert.Equal(17, run.Global.stats[0].enemies[0]);
                });
                // A cut-off file fails to load, and the next start falls back to empty progress.
                File.WriteAllText(file, "<GameSaveData><unlock_wave_21>true");
                GameRun.Play(run =>
                {
                    run.ToMainMenu();
                    run.Step();
                    Assert.False(run.Global.unlock_wave_21);
                    Assert.Equal(0, run.Global.stats[0].scores[0]);
                });
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void BeatingWaveFourUnlocksWaveFiveAndChallengeOneWithTheirMessages()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                Pick(run, PadButton.A, PadButton.A, PadButton.A);
                run.Global.wave_num = 4;
                StartWave(run);
                // Stopping the spawner and killing every enemy ends wave 4 without playing it.
                run.Global.spawn_manager.Stop();
                run.Global.enemy_manager.KillAll();
                run.StepUntil(() => run.Get<int>("sub_state") == 7, 300);
                Assert.True(run.Global.unlock_wave_11 && run.Global.unlock_challenge_1);
                Assert.False(run.Global.unlock_wave_21 || run.Global.unlock_challenge_2);
                // Beating wave 4 sets unlock_wave_11, which is announced as the wave 5 start.
                Assert.True(Shows(run, UILayer.UIL_BACK, "NEW UNLOCK", "Wave 5 Start Unlocked in Campaign"));
                Assert.True(Shows(run, UILayer.UIL_BACK, "NEW CHALLENGE", "Challenge 1 - Swarm Light Unlocked"));
            });
        }

        [Fact]
        public void QuittingAChallengeRecordsItsTableAndTheStatsDisplayShowsIt()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                run.ToMainMenu();
                g.unlock_challenge_1 = g.unlock_challenge_2 = true;
                // Challenge select, Down to the second challenge (index 1), then the default
                // difficulty.
                Pick(run, PadButton.Down, PadButton.A, PadButton.Down, PadButton.A, PadButton.A);
                Assert.Equal(1, g.challenge);
                g.score_total = 7777;
                g.stats_enemies_destroyed = 33;
                QuitToMenu(run);
                // Challenge index 1 writes to stats[2]; only the top row is filled.
                Assert.Equal(new[] { 7777, 0 }, g.stats[2].scores[..2]);
                Assert.Equal(33, g.stats[2].enemies[0]);
                // The seconds recorded are wave_seconds plus 2, truncated to an int.
                Assert.Equal((int)(run.Get<float>("wave_seconds") + 2.0f), g.stats[2].seconds[0]);
                // The campaign table and the table for challenge index 0 are untouched.
                Assert.Equal(0, g.stats[0].total_plays + g.stats[1].total_plays);

                // The challenge screen's stats display follows the cursor: challenge 2 shows stats[2].
                Pick(run, PadButton.Down, PadButton.A, PadButton.Down);
                run.Step(20);
                UIElement display = run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_FRONT].ui_element.Single(e => e.alive && !e.fade_die && e.type == UIElementType.UI_STATS_DISPLAY);
                Color[] shown = Render(run, display);
                g.stats[1].scores[0] = g.stats[3].scores[0] = g.stats[0].scores[0] = 999999;
                // Changing other tables leaves the pixels the same, so the display reads only
                // stats[2].
                Assert.True(shown.SequenceEqual(Render(run, display)));
                g.stats[2].enemies[2] = 5;
                // Changing a row of stats[2] changes the image.
                Assert.False(shown.SequenceEqual(Render(run, display)));
            });
        }

        [Fact]
        public void EveryFrameIsBloomedAfterTheGameDrawsIt()
        {
            GameRun.Play(run =>
            {
                run.Step(30);
                BloomComponent bloom = run.Global.bloom;
                Assert.Contains(bloom, run.Game.Components);
                // One grab draws just before the bloom and one just after, which captures the
                // frame before and after bloom.
                Grab drawn = new Grab(run.Game, bloom.DrawOrder - 1), shown = new Grab(run.Game, bloom.DrawOrder + 1);
                run.Game.Components.Add(drawn);
                run.Game.Components.Add(shown);
                run.Step();
                Color[] bloomed = (Color[])drawn.Frame.Clone();
                bloom.Apply(bloomed, 1280, 720);
                Assert.False(bloomed.SequenceEqual(drawn.Frame));
                // Applying the bloom on the CPU to the captured frame gives exactly the frame that
                // was shown.
                Assert.True(bloomed.SequenceEqual(shown.Frame));

                // Per BloomSettings: a pixel below the threshold gets no bloom, one above spreads.
                Color[] frame = new Color[64 * 64];
                // Pixels are stored row by row: index = y × 64 + x.
                frame[16 * 64 + 16] = Color.White;
                frame[48 * 64 + 48] = new Color(150, 150, 150);
                bloom.Apply(frame, 64, 64);
                // The white pixel spreads four pixels to the right and four down.
                Assert.True(frame[16 * 64 + 20].R > 0 && frame[20 * 64 + 16].B > 0);
                Assert.Equal(Color.Black, frame[48 * 64 + 50]);
                // The gray pixel and the empty space between the two pixels both stay black.
                Assert.Equal(Color.Black, frame[30 * 64 + 30]);
            });
        }

        [Fact]
        public void StatsKeepTheTopScoresInOrderWithTiesBelowAndTotalAllGames()
        {
            Stats s = new Stats();
            s.Initialize(false);
            // The arguments are score, start wave, end wave, enemies and seconds. True means the
            // run entered the table.
            Assert.True(s.AddNewStats(200, 1, 2, 20, 60));
            s.AddNewStats(300, 1, 3, 30, 70);
            s.AddNewStats(100, 1, 1, 10, 50);
            // A tie goes below the existing 200.
            Assert.True(s.AddNewStats(200, 4, 5, 21, 61));
            s.AddNewStats(50, 1, 1, 5, 10);
            Assert.True(s.AddNewStats(400, 1, 4, 40, 80));
            // When the table is full with five rows, 50 no longer ranks and false is returned. The
            // totals still count the run.
            Assert.False(s.AddNewStats(50, 1, 1, 6, 11));
            Assert.Equal(new[] { 400, 300, 200, 200, 100 }, s.scores);
            Assert.Equal(new[] { 40, 30, 20, 21, 10 }, s.enemies);
            Assert.Equal(new[] { 80, 70, 60, 61, 50 }, s.seconds);
            Assert.Equal(new[] { 1, 1, 1, 4, 1 }, s.wave_start);
            Assert.Equal(new[] { 4, 3, 2, 5, 1 }, s.wave_end);
            // The totals cover all seven runs: 20+30+10+21+5+40+6 = 132 enemies and
            // 60+70+50+61+10+80+11 = 342 seconds.
            Assert.Equal((7, 132, 342), (s.total_plays, s.total_enemies, s.total_seconds));
        }

        [Fact]
        public void SaveDataKeepsEveryTableRowAndUnlockThroughTheXmlFile()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                for (int t = 0; t < 7; t++)
                    for (int n = 0; n < 3; n++)
                    {
                        // Each cell gets its own value, for example t=2, n=1 gives 211/212/213, so
                        // a swapped row, column or field would fail.
                        g.stats[t].scores[n] = t * 100 + n * 10 + 1;
                        g.stats[t].enemies[n] = t * 100 + n * 10 + 2;
                        g.stats[t].seconds[n] = t * 100 + n * 10 + 3;
                    }
                g.unlock_wave_51 = g.unlock_challenge_6 = g.unlock_armored = true;
                // SaveGameData copies Global into the save data, and SerializeSaveData writes that
                // data to the stream as XML.
                run.Call("SaveGameData");
                MemoryStream stream = new MemoryStream();
                run.Call("SerializeSaveData", stream);
                for (int t = 0; t < 7; t++)
                    g.stats[t].Initialize(t > 0);
                g.unlock_wave_51 = g.unlock_challenge_6 = g.unlock_armored = false;
                stream.Position = 0;
                run.Call("DeserializeSaveData", stream);
                // DeserializeSaveData reads the stream, and LoadGameData copies the result back
                // into Global.
                run.Call("LoadGameData");
                for (int t = 0; t < 7; t++)
                    for (int n = 0; n < 3; n++)
                        Assert.Equal((t * 100 + n * 10 + 1, t * 100 + n * 10 + 2, t * 100 + n * 10 + 3), (g.stats[t].scores[n], g.stats[t].enemies[n], g.stats[t].seconds[n]));
                Assert.True(g.unlock_wave_51 && g.unlock_challenge_6 && g.unlock_armored);
                Assert.False(g.unlock_wave_11 || g.unlock_challenge_1 || g.unlock_lightning);
            });
        }

        [Fact]
        public void UnlocksFollowTheirWaveOrChallengeAndAnnounceOnlyOnce()
        {
            GameRun.Play(run =>
            {
                Global g = run.Global;
                UIElement[] back = run.Get<UIManager[]>("ui_manager")[(int)UILayer.UIL_BACK].ui_element;
                int Boxes() => back.Count(e => e.alive && e.type == UIElementType.UI_TUTORIAL_BOX);
                (int wave, string unlock, string message)[] waves = {
                    (8, "unlock_wave_21", "Wave 9 Start Unlocked in Campaign"), (12, "unlock_wave_31", "Wave 13 Start Unlocked in Campaign"),
                    (16, "unlock_wave_41", "Wave 17 Start Unlocked in Campaign"), (20, "unlock_wave_51", "Wave 21 Start Unlocked in Campaign"),
                    (24, "unlock_lightning", "Bonus Difficulties (Lightning and Armored) Unlocked") };
                for (int i = 0; i < waves.Length; i++)
                {
                    g.wave_num = waves[i].wave;
                    run.Call("MaybeUnlockWave");
                    // Each threshold wave sets its wave flag and also unlocks challenge i + 2.
                    Assert.True(Flag(g, waves[i].unlock) && Flag(g, "unlock_challenge_" + (i + 2)));
                    Assert.True(Shows(run, UILayer.UIL_BACK, "NEW UNLOCK", waves[i].message));
                    Assert.True(Shows(run, UILayer.UIL_BACK, "NEW CHALLENGE", "Challenge " + (i + 2) + " - " + new[] { "Shooter Light", "Swarm Heavy", "Shooter Heavy", "Variety Hour", "Boss Rush" }[i] + " Unlocked"));
                }
                // Wave 24 unlocks armored together with lightning.
                Assert.True(g.unlock_armored);
                Assert.False(g.unlock_wave_11 || g.unlock_challenge_1 || g.unlock_cheat_1);

                string[] modifiers = { "Quick Charge", "Rapid Fire", "Hyper Speed", "Awesome Damage", "Super Star Power", "Invulnerable" };
                for (g.challenge = 0; g.challenge < 6; g.challenge++)
                {
                    int boxes = Boxes();
                    run.Call("MaybeUnlockChallenge");
                    Assert.True(Flag(g, "unlock_cheat_" + (g.challenge + 1)));
                    Assert.True(Shows(run, UILayer.UIL_BACK, "NEW UNLOCK", modifiers[g.challenge] + " Modifier Unlocked"));
                    // Its challenge unlock was already earned from the waves, so it is not announced again.
                    Assert.Equal(boxes + 1, Boxes());
                }
                g.wave_num = 24;
                run.Call("MaybeUnlockWave");
                g.wave_num = 5;
                run.Call("MaybeUnlockWave");
                // Repeating wave 24 and the non-threshold wave 5 adds nothing: 5 waves × 2 boxes +
                // 6 modifiers = 16.
                Assert.Equal(5 * 2 + 6, Boxes());
                Assert.False(g.unlock_wave_11 || g.unlock_challenge_1);
            });
        }

        /// <summary>
        /// The field is looked up by name as a public field and cast to bool.
        /// </summary>
        private static bool Flag(Global g, string name) => (bool)typeof(Global).GetField(name).GetValue(g);

        /// <summary>
        /// A fresh folder for the EasyStorage stand-in's devices.
        /// </summary>
        private static string SaveRoot()
        {
            string root = Directory.CreateTempSubdirectory("vectorius-saves").FullName;
            // The variable is set for the whole process, so every later start uses this folder
            // until the next call.
            Environment.SetEnvironmentVariable("EASYSTORAGE_ROOT", root);
            return root;
        }

        /// <summary>
        /// Presses each button once the menu on screen takes input.
        /// </summary>
        private static void Pick(GameRun run, params PadButton[] buttons)
        {
            foreach (PadButton button in buttons)
            {
                // Each press waits until the current screen reaches sub_state 2.
                run.StepUntil(() => run.Get<int>("sub_state") == 2);
                run.Press(button);
            }
        }

        /// <summary>
        /// From the start of gameplay to the wave's spawning, without the two seconds' wait.
        /// </summary>
        private static void StartWave(GameRun run)
        {
            run.StepUntil(() => run.Get<int>("sub_state") == 4);
            // Sub-state 4 is the wave intro; a timer of 2.0 ends its wait at once.
            run.Set("state_timer", 2.0f);
            run.StepUntil(() => run.Get<int>("sub_state") == 6);
        }

        /// <summary>
        /// From the start of a wave, pauses and picks QUIT TO MENU.
        /// </summary>
        private static void QuitToMenu(GameRun run)
        {
            run.StepUntil(() => run.Get<int>("sub_state") == 4);
            // The ship is made fully visible first.
            run.Global.player_manager.player[0].alpha = 1.0f;
            run.Press(PadButton.Start);
            run.StepUntil(() => run.Get<int>("pause_state") == 2);
            // Up from the default entry reaches QUIT TO MENU, the same entry that three Downs
            // reach in PlayTests.
            run.Press(PadButton.Up);
            run.Press(PadButton.A);
            Assert.Equal(GameState.GS_MAIN_MENU, run.State);
        }

        private static bool Shows(GameRun run, UILayer layer, string text, string text2 = null)
        {
            // Unlike the helper in PlayTests, this one skips elements that are fading out, matches
            // display_string, and checks the second string only when one is given.
            return run.Get<UIManager[]>("ui_manager")[(int)layer].ui_element.Any(e => e.alive && !e.fade_die && e.display_string == text && (text2 == null || e.display_string2 == text2));
        }

        private static bool Loads(string file)
        {
            try
            {
                using (FileStream stream = File.OpenRead(file))
                    return new XmlSerializer(typeof(GameSaveData)).Deserialize(stream) is GameSaveData;
            }
            catch (Exception)
            {
                // Any failure, including a file that is missing, locked or only partly written,
                // reads as not loaded.
                return false;
            }
        }

        /// <summary>
        /// Draws one element alone, as the menus draw their elements, and reads the pixels back.
        /// </summary>
        private static Color[] Render(GameRun run, UIElement element)
        {
            GraphicsDevice device = run.Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                // A black clear and NonPremultiplied blending match how the menus draw.
                device.Clear(Color.Black);
                run.Global.sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                element.Draw();
                run.Global.sprite_batch.End();
                // The back buffer is restored before GetData, so the target is no longer bound
                // when it is read.
                device.SetRenderTarget(null);
                Color[] pixels = new Color[1280 * 720];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Keeps a copy of the back buffer at its place in the draw order.
        /// </summary>
        private sealed class Grab : DrawableGameComponent
        {
            /// <summary>
            /// The buffer is sized for the 1280×720 back buffer, because GetBackBufferData fills
            /// exactly this many pixels.
            /// </summary>
            public Color[] Frame = new Color[1280 * 720];

            public Grab(Game game, int order) : base(game)
            {
                DrawOrder = order;
            }

            public override void Draw(GameTime gameTime)
            {
                // Every draw overwrites Frame, so it holds the most recent frame at this draw
                // order.
                GraphicsDevice.GetBackBufferData(Frame);
            }
        }
    }
}
