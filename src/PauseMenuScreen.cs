namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;

    /// <summary>
    /// Pause overlay drawn over the game. Only the host gets Restart and Quit; other players see
    /// Resume alone.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        private EventHandler<PlayerIndexEventArgs> restartGame;
        private EventHandler<PlayerIndexEventArgs> exitGame;

        public event EventHandler<PlayerIndexEventArgs> RestartGameEH
        {
            add
            {
                this.restartGame += value;
            }
            remove
            {
                this.restartGame -= value;
            }
        }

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

        public PauseMenuScreen(string title, bool hostPlayer) : base(title)
        {
            base.IsPopup = true;
            MenuEntry item = new MenuEntry("Resume Game");
            // Resume goes through the cancel path, so it closes the menu the same way B or Back
            // does.
            item.Selected += new EventHandler<PlayerIndexEventArgs>(this.OnCancel);
            base.MenuEntries.Add(item);
            if (hostPlayer)
            {
                MenuEntry entry2 = new MenuEntry("Restart Game");
                if (hostPlayer)
                {
                    entry2.Selected += new EventHandler<PlayerIndexEventArgs>(this.RestartGame);
                }
                base.MenuEntries.Add(entry2);
                MenuEntry entry3 = new MenuEntry("Quit to Main Menu");
                if (hostPlayer)
                {
                    entry3.Selected += new EventHandler<PlayerIndexEventArgs>(this.ExitGame);
                }
                base.MenuEntries.Add(entry3);
            }
        }

        /// <summary>
        /// With no RestartGameEH subscriber this does nothing.
        /// </summary>
        protected void RestartGame(object sender, PlayerIndexEventArgs e)
        {
            if (this.restartGame != null)
            {
                // The menu starts exiting before subscribers run, so it is already transitioning
                // off when they respond.
                base.ExitScreen();
                this.restartGame(this, e);
            }
        }

        protected void ExitGame(object sender, PlayerIndexEventArgs e)
        {
            if (this.exitGame != null)
            {
                base.ExitScreen();
                this.exitGame(this, e);
            }
        }

        /// <summary>
        /// Base input handling runs first. Then B or Back from the controlling player also closes
        /// the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex index;
            if (input.IsNewButtonPress(Buttons.B, base.ControllingPlayer, out index) || input.IsNewButtonPress(Buttons.Back, base.ControllingPlayer, out index))
            {
                base.ExitScreen();
            }
        }

        /// <summary>
        /// Every selection starts closing the menu before the base selection handling runs.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            base.ExitScreen();
            base.OnSelectEntry(entryIndex, playerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }
    }
}
