using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement {
    /// <summary>
    /// Custom EventArgs type, which includes the PlayerIndex value
    /// of the player who triggered the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs {
        /// <summary>
        /// The index is set only here, so every handler sees the same triggering player.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex) {
            this.playerIndex = playerIndex;
        }

        PlayerIndex playerIndex;
        public PlayerIndex PlayerIndex {
            get { return playerIndex; }
        }
    }
}
