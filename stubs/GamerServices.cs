// Stand-in for Microsoft.Xna.Framework.GamerServices, which MonoGame does not have. The sign-in and
// marketplace services are not rebuilt: a local profile signs in when the sign-in pane is shown,
// nobody is signed in to Live, and there is no store, so the game stays in trial mode.
using System;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Drives the sign-in pane of the Guide: the update after ShowSignIn signs a local profile in
    /// on PlayerIndex.One, the update after that closes the pane.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (Guide.SigningIn)
            {
                Gamer.SignedInGamers.Gamers[(int)PlayerIndex.One] = new SignedInGamer(Environment.UserName);
                Guide.SigningIn = false;
            }
            else
            {
                Guide.IsVisible = false;
            }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The billing stand-in answers unpaid. Only a test's own call may set it otherwise.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get; internal set; }

        internal static bool SigningIn;

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            IsVisible = true;
            SigningIn = true;
        }

        /// <summary>
        /// There is no store here: nothing opens.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// A local profile: never signed in to Live, and with no right to buy content.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] Gamers = new SignedInGamer[4];

        public int Count
        {
            get { return Gamers.Count(g => g != null); }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return Gamers[(int)index]; }
        }
    }
}
