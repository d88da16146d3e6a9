using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Provides a set of extension methods for the PlayerIndex class.
/// </summary>
public static class PlayerIndexExtensions
{
    /// <summary>
    /// This extension method will allow you to see if the gamer can buy the current game.
    /// This extension provides support for trial versions.
    /// </summary>
    /// <param name="player">PlayerIndex is the extended class.</param>
    /// <returns>True if the gamer may buy the game, false otherwise.</returns>
    public static bool CanBuyGame(this PlayerIndex player)
    {
        // Returns null when nobody is signed in on that pad, handled just below.
        SignedInGamer gamer = Gamer.SignedInGamers[player];

        if (gamer == null)
        {
            // In the absense of a signed in gamer, this extension
            // method is useless. Return false as the safest value.
            return (false);
        }

        // SignedInGamers do not have a trial version yet but they do have 
        // a restriction to prevent purchases.
        return (gamer.Privileges.AllowPurchaseContent == true);
    }
}
