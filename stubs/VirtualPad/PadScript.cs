// Script player for the gamepad stand-in (a device replacement): a game component that plays
// timed inputs into virtual pads and saves screenshots of the frames the script names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius.Testing
{
    /// <summary>
    /// Plays a script, one command a line, '#' starting a comment:
    ///   FRAME PAD BUTTON VALUE  PAD 1 or 2; A B X Y Start Back LB RB LStick RStick Up Down Left
    ///                           Right; VALUE 1 presses, 0 releases
    ///   FRAME PAD AXIS VALUE    LX LY RX RY from -1 to 1 in XNA's convention (LY 1 is stick up),
    ///                           LT RT from 0 to 1
    ///   FRAME shot FILE         saves the back buffer as PNG once frame FRAME is drawn
    ///   FRAME quit              exits the game once frame FRAME is drawn
    /// FRAME counts the game's active updates from 0. Inputs are set at the end of update FRAME,
    /// after the game's own code, so the game first sees them in update FRAME + 1.
    /// </summary>
    public class PadScript : DrawableGameComponent
    {
        private readonly List<string[]> commands;
        private readonly List<string> shots = new List<string>();
        private int next;
        private bool quit;

        /// <summary>
        /// The two virtual pads, player one first; MonoGame gives them PlayerIndex One and Two.
        /// </summary>
        public readonly VirtualPad[] Pads;

        /// <summary>
        /// Updates played so far; the next update is frame Frame.
        /// </summary>
        public int Frame { get; private set; }

        /// <summary>
        /// True once a quit command has run and the game was told to exit.
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>
        /// Attaches two pads and parses the script lines; call it after the Game's constructor.
        /// </summary>
        public PadScript(Game game, IEnumerable<string> script)
            : base(game)
        {
            UpdateOrder = DrawOrder = int.MaxValue;
            commands = script.Select(line => line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                             .Where(words => words.Length > 0)
                             .OrderBy(words => int.Parse(words[0]))
                             .ToList();
            Pads = new VirtualPad[] { VirtualPad.Attach(), VirtualPad.Attach() };
        }

        public override void Update(GameTime gameTime)
        {
            // The game skips its logic while inactive, so those updates are not counted.
            if (!Game.IsActive)
                return;
            for (; next < commands.Count && int.Parse(commands[next][0]) <= Frame; next++)
            {
                string[] words = commands[next];
                if (words[1] == "shot")
                    shots.Add(words[2]);
                else if (words[1] == "quit")
                    quit = true;
                else if (words.Length != 4)
                    throw new FormatException("Bad script line: " + string.Join(" ", words));
                else if (Enum.TryParse(words[2], true, out PadAxis axis))
                    Pads[int.Parse(words[1]) - 1].SetAxis(axis, float.Parse(words[3], CultureInfo.InvariantCulture));
                else
                    Pads[int.Parse(words[1]) - 1].Press(Enum.Parse<PadButton>(words[2], true), float.Parse(words[3], CultureInfo.InvariantCulture) != 0.0f);
            }
            Frame++;
        }

        /// <summary>
        /// Drawn last, so the back buffer holds the finished frame.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            int width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = GraphicsDevice.PresentationParameters.BackBufferHeight;
            foreach (string file in shots)
            {
                Color[] pixels = new Color[width * height];
                GraphicsDevice.GetBackBufferData(pixels);
                using (Texture2D texture = new Texture2D(GraphicsDevice, width, height))
                using (FileStream stream = File.Create(file))
                {
                    texture.SetData(pixels);
                    texture.SaveAsPng(stream, width, height);
                }
            }
            shots.Clear();
            if (quit && !Finished)
            {
                Finished = true;
                Game.Exit();
            }
        }

        /// <summary>
        /// Runs one frame as Game.Run's loop does: MonoGame's SDL event handling, then Update and
        /// Draw. Game.RunOneFrame alone handles no SDL events after the first frame, so pads would
        /// never register nor change; tests step the game with this instead.
        /// </summary>
        public static void Step(Game game)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            object platform = typeof(Game).GetField("Platform", flags).GetValue(game);
            platform.GetType().GetMethod("SdlRunLoop", flags).Invoke(platform, null);
            game.RunOneFrame();
        }
    }
}
