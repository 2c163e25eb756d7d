/*
 * Builds the title menu, whose entries start a game, open the score screen, offer a purchase path
 * in trial mode only, and quit through a confirmation screen. Backing out resets the save
 * component and returns to the intro screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Dancing
{
    class MainMenuScreen : MenuScreen
    {
        public MainMenuScreen(String title) : base(title)
        {
            Darken = false;
            IsPopup = true;
            MenuEntry startGameMenuEntry = new MenuEntry("Start Game");
            startGameMenuEntry.Selected += StartGame;
            MenuEntries.Add(startGameMenuEntry);
            MenuEntry highscoresMenuEntry = new MenuEntry("Highscore");
            highscoresMenuEntry.Selected += Highscores;
            MenuEntries.Add(highscoresMenuEntry);
            // Buy Game is added only in trial mode, between Highscore and Quit, so the entry order
            // differs by mode.
            if (Guide.IsTrialMode)
            {
                MenuEntry buyGameMenuEntry = new MenuEntry("Buy Game");
                buyGameMenuEntry.Selected += BuyGame;
                MenuEntries.Add(buyGameMenuEntry);
            }
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit to Xbox Dashboard");
            quitGameMenuEntry.Selected += ExitGame;
            MenuEntries.Add(quitGameMenuEntry);
        }

        protected void StartGame(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GameModeScreen("GameMode"), e.PlayerIndex);
        }

        protected void Highscores(object sender, PlayerIndexEventArgs e)
        {
            // The score screen is pushed on top without exiting the menu, so the menu is still
            // there underneath once it closes.
            ScreenManager.AddScreen(new HighScoreScreen(), e.PlayerIndex);
        }

        protected void BuyGame(object sender, PlayerIndexEventArgs e)
        {
            // TrialScreen is added after IntroScreen, so it sits at the top of the list and is the
            // first to receive input.
            if(Guide.IsTrialMode) {
                ExitScreen();
                ScreenManager.AddScreen(new IntroScreen(), e.PlayerIndex);
                ScreenManager.AddScreen(new TrialScreen(), e.PlayerIndex);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Reset is skipped when the global save component was never created.
            if (SaveLoadComponent.Global != null)
            {
                SaveLoadComponent.Global.Reset();
            }
            ExitScreen();
            ScreenManager.AddScreen(new IntroScreen(), null);
        }

        protected void ExitGame(object sender, PlayerIndexEventArgs e)
        {
            ExitMessageScreen eMessageScreen = new ExitMessageScreen();
            eMessageScreen.ExitGameEH += ExitMessageBoxAccepted;
            ScreenManager.AddScreen(eMessageScreen, e.PlayerIndex);
        }

        protected void ExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The IsExiting check keeps a second acceptance from calling Exit again once this menu
            // is already leaving.
            if (!IsExiting)
            {
                ScreenManager.Game.Exit();
                ExitScreen();
            }
        }
    }
}
