using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Vectorius.Testing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vectorius.Tests
{
    /// <summary>
    /// The real VectoriusGame, created as Program creates it, stepped frame by frame with the
    /// stand-in pads. Every game lives on one thread, since SDL and OpenGL belong to the thread
    /// that started them. Games are not disposed: MonoGame's OpenAL cannot start again after.
    /// </summary>
    public sealed class GameRun
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static VirtualPad[] pads;

        static GameRun()
        {
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs a test body on the game thread and hands back its failure, if any.
        /// </summary>
        public static void Play(Action<GameRun> body)
        {
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { body(new GameRun()); }
                    catch (Exception e) { failure = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public readonly VectoriusGame Game = new VectoriusGame();

        /// <summary>
        /// Every game made, kept reachable: a game left to the collector has its SDL window and
        /// platform finalized on the finalizer thread while the next game runs, which crashes.
        /// </summary>
        private static readonly List<VectoriusGame> games = new List<VectoriusGame>();

        private GameRun()
        {
            games.Add(Game);
            pads ??= new VirtualPad[] { VirtualPad.Attach(), VirtualPad.Attach() };
            foreach (VirtualPad pad in pads)
            {
                foreach (PadButton button in Enum.GetValues<PadButton>()) pad.Press(button, false);
                foreach (PadAxis axis in Enum.GetValues<PadAxis>()) pad.SetAxis(axis, 0.0f);
            }
        }

        public VirtualPad Pad(int player) => pads[player];

        public Global Global => Get<Global>("global");

        public GameState State => Get<GameState>("game_state");

        public T Get<T>(string field) => (T)Field(field).GetValue(Game);

        public void Set(string field, object value) => Field(field).SetValue(Game, value);

        public object Call(string method, params object[] args) => typeof(VectoriusGame).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, args);

        private static FieldInfo Field(string name) => typeof(VectoriusGame).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                PadScript.Step(Game);
        }

        /// <summary>
        /// Steps until the condition holds; fails after max frames.
        /// </summary>
        public void StepUntil(Func<bool> condition, int max = 1200)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < max, "condition not reached in " + max + " frames");
                Step();
            }
        }

        /// <summary>
        /// A press and release, long enough for the game's held-frame counts to see a new press.
        /// </summary>
        public void Press(PadButton button, int player = 0)
        {
            pads[player].Press(button, true);
            Step(2);
            pads[player].Press(button, false);
            Step(2);
        }

        /// <summary>
        /// To the main menu the quick way a player can take: Start skips the intro, Start again
        /// on the control screen, until the menu is ready for input.
        /// </summary>
        public void ToMainMenu()
        {
            Step(2);
            Press(PadButton.Start);
            StepUntil(() => State == GameState.GS_CONTROL && Get<int>("sub_state") == 2);
            Press(PadButton.Start);
            StepUntil(() => State == GameState.GS_MAIN_MENU && Get<int>("sub_state") == 2);
        }
    }
}
