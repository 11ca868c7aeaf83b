// Stand-in for XNA 3.1's gamer profiles (see Guide.cs): one local, non-guest profile that may
// purchase content, named after the operating-system user.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A gamer profile.
    /// </summary>
    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();
        private string gamertag;

        protected Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        /// <summary>
        /// The profiles signed in, by player.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// A profile signed in on this machine.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        private GamerPrivileges privileges = new GamerPrivileges();

        /// <summary>
        /// Raised when a profile signs out; the local profile never does.
        /// </summary>
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag)
            : base(gamertag)
        {
        }

        /// <summary>
        /// False: the local profile is a full profile.
        /// </summary>
        public bool IsGuest
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }
    }

    /// <summary>
    /// What a profile may do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The signed-in profiles by player; a player nobody signed in gives null.
    /// </summary>
    public class SignedInGamerCollection
    {
        private Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                gamers.TryGetValue(index, out gamer);
                return gamer;
            }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[index] = gamer;
        }
    }

    /// <summary>
    /// Names the profile that signed out.
    /// </summary>
    public class SignedOutEventArgs : EventArgs
    {
        private SignedInGamer gamer;

        public SignedOutEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer
        {
            get { return gamer; }
        }
    }
}
