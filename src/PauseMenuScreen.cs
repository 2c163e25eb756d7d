/*
 * A popup pause menu that always offers Resume and adds Restart Game and Quit to Main Menu only
 * for the host player. Choosing any entry first exits this screen through OnSelectEntry. Restart
 * and quit then raise RestartGameEH or ExitGameEH for the owner to act on. The B or Back button
 * closes the menu the same way Resume does.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;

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

        /// <summary>
        /// hostPlayer decides whether the two game-changing entries exist; other players see only
        /// Resume.
        /// </summary>
        public PauseMenuScreen(string title, bool hostPlayer) : base(title)
        {
            base.IsPopup = true;
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            // Resume is wired to the menu's cancel handler, so choosing it just leaves the menu.
            resumeGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(this.OnCancel);
            base.MenuEntries.Add(resumeGameMenuEntry);
            if (hostPlayer)
            {
                MenuEntry restartGameMenuEntry = new MenuEntry("Restart Game");
                restartGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(this.RestartGame);
                base.MenuEntries.Add(restartGameMenuEntry);
                MenuEntry quitGameMenuEntry = new MenuEntry("Quit to Main Menu");
                quitGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(this.ExitGame);
                base.MenuEntries.Add(quitGameMenuEntry);
            }
        }

        /// <summary>
        /// Raises nothing when there are no subscribers. When there are, ExitScreen is called here
        /// as well as in OnSelectEntry before the event is raised.
        /// </summary>
        protected void RestartGame(object sender, PlayerIndexEventArgs e)
        {
            if (this.restartGame != null)
            {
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

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex index;
            // Either button pressed by the controlling player closes the popup, and the reported
            // index is not used.
            if (input.IsNewButtonPress(Buttons.B, base.ControllingPlayer, out index) || input.IsNewButtonPress(Buttons.Back, base.ControllingPlayer, out index))
            {
                base.ExitScreen();
            }
        }

        /// <summary>
        /// Any chosen entry closes the popup before the base menu runs that entry's handler.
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
