using System;
using Microsoft.Xna.Framework;

namespace Dancing
{
    /// <summary>
    /// Asks whether to quit the game. Accepting raises ExitGameEH and closes the box; cancelling
    /// only closes it.
    /// </summary>
    class ExitMessageScreen : MessageBoxScreen
    {
        private EventHandler<PlayerIndexEventArgs> exitGame;

        public event EventHandler<PlayerIndexEventArgs> ExitGameEH
        {
            add
            {
                this.exitGame += value;
            }
            remove
            {
                this.exitGame -= value;
            }
        }

        public ExitMessageScreen()
            : base("Are you sure you want to quit?\nB = cancel")
        {
        }

        protected override void OnAccept(PlayerIndex playerIndex)
        {
            if (this.exitGame != null)
            {
                this.exitGame(this, new PlayerIndexEventArgs(playerIndex));
            }
            base.OnAccept(playerIndex);
        }
    }
}
