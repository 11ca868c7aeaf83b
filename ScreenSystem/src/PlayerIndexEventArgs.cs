using System;
using Microsoft.Xna.Framework;

namespace ScreenSystem
{
    /// <summary>
    /// Event data naming the player who caused the event, such as a menu selection.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
