/*
 * Drives the real game through GameRun to check two menu paths. One test sees the intro, then a
 * Start press from the second pad making that pad player one. The other moves the main menu's
 * selection and opens the challenge screen.
 */
using Microsoft.Xna.Framework;
using Vectorius.Testing;
using Xunit;

namespace Vectorius.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartPlaysTheIntroAndTheFirstPadToPressStartBecomesPlayerOne()
        {
            GameRun.Play(run =>
            {
                run.Step(60);
                Assert.Equal(GameState.GS_INTRO, run.State);
                // The back buffer is expected at 1280 by 720 once the intro is running.
                Assert.Equal(new Point(1280, 720), new Point(run.Game.GraphicsDevice.PresentationParameters.BackBufferWidth, run.Game.GraphicsDevice.PresentationParameters.BackBufferHeight));
                run.StepUntil(() => run.State == GameState.GS_CONTROL && run.Get<int>("sub_state") == 2);
                run.Press(PadButton.Start, 1);
                run.StepUntil(() => run.State == GameState.GS_MAIN_MENU);
                // Start came from pads[1], which MonoGame registers as PlayerIndex Two, so the
                // first controller slot should hold 1 and not 0.
                Assert.Equal(1, run.Get<InputHandler>("input").Controllers[0].ControllerIndex);
                Assert.Equal(0, run.Global.music_track);
            });
        }

        [Fact]
        public void MainMenuMovesTheSelectionAndOpensChallenges()
        {
            GameRun.Play(run =>
            {
                run.ToMainMenu();
                run.Press(PadButton.Down);
                Assert.Equal(1, run.Get<int>("menu_selection"));
                run.Press(PadButton.A);
                Assert.Equal(GameState.GS_CHALLENGE_SELECT, run.State);
            });
        }
    }
}
