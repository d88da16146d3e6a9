namespace Vectorius
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (VectoriusGame game = new VectoriusGame())
            {
                game.Run();
            }
        }
    }
}
