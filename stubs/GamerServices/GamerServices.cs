// Stand-in for Microsoft.Xna.Framework.GamerServices, the console's sign-in and marketplace
// service, which cannot be had here. Only the members the game calls: the game is unpaid
// (a trial), nobody is signed in and the marketplace sells nothing.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Vectorius.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Stands in for the component that pumps the console's gamer services each frame.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// Always a trial: no purchase can be made here. Only a test's own call sets it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Opens no marketplace and makes no purchase.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Nobody is signed in on any pad.
        /// </summary>
        public SignedInGamer this[PlayerIndex player] => null;
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
