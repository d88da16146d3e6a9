// Entry point of the gamepad stand-in (a device replacement): runs the real VectoriusGame as
// src/Program.cs does, with two virtual pads playing a script of timed inputs.
using System;
using System.IO;
using Vectorius.Testing;

namespace Vectorius
{
    static class VirtualPadProgram
    {
        /// <summary>
        /// Usage: dotnet run --project stubs/VirtualPad -- SCRIPT (format in PadScript).
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: VirtualPad SCRIPT");
                return 2;
            }
            using (VectoriusGame game = new VectoriusGame())
            {
                game.Components.Add(new PadScript(game, File.ReadAllLines(args[0])));
                game.Run();
            }
            return 0;
        }
    }
}
