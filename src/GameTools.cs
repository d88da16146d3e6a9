namespace Vectorius
{
    /// <summary>
    /// Constants shared by the game loop.
    /// </summary>
    public static class GameTools
    {
        /// <summary>
        /// Seconds of game logic per update. Logic steps by this fixed amount, one update at a
        /// time at 60 updates a second, whatever time really passed.
        /// </summary>
        public const float FRAME_TIME = 1.0f / 60.0f;
    }
}
