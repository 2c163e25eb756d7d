/*
 * Scripts for GameRun that drive the game from its start through the intro, the main menu, the
 * high scores, the mode choice and the trial screen. Each test resets the console with NewConsole
 * and plays its script, which presses buttons and then checks the game's private state or its
 * screens.
 */
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Dancing.Tests.GameRun;

namespace Dancing.Tests
{
    /// <summary>
    /// The intro, the menus, the highscores and the trial screen, from the game's start.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Reads the private selectedEntry index of a menu through reflection.
        /// </summary>
        static int Selected(MenuScreen menu)
        {
            return Field<int>(menu, "selectedEntry");
        }

        [Fact]
        public void QuittingAtTheIntroAsksFirstAndYesExits()
        {
            NewConsole();
            // Confirming the exit ends the game before the script runs out, so Finished stays
            // false.
            Assert.False(Play(game => Quit(game)).Finished);
        }

        static IEnumerable Quit(Game game)
        {
            yield return 5;
            yield return Press(Buttons.A);
            yield return Until(() => Top<IntroScreen>(game) != null);
            // After the logo and A, B at the intro asks before quitting.
            yield return Press(Buttons.B);
            ExitMessageScreen question = Top<ExitMessageScreen>(game);
            Assert.NotNull(question);
            // A second B declines; the question closes and is gone from the screens within 30
            // frames.
            yield return Press(Buttons.B);
            Assert.True(question.IsExiting);
            yield return 30;
            Assert.DoesNotContain(question, Screens(game));
            yield return Press(Buttons.Back);
            // Back asks again and A confirms; the game exits during the 60 frames that follow,
            // before the script can finish.
            yield return Press(Buttons.A);
            yield return 60;
        }

        [Fact]
        public void TheMainMenuWrapsOpensHighscoresAndCancelsBackToTheIntro()
        {
            NewConsole();
            Play(game => MainMenu(game));
        }

        static IEnumerable MainMenu(Game game)
        {
            yield return ToMainMenu(game);
            MainMenuScreen menu = Top<MainMenuScreen>(game);
            yield return Press(Buttons.DPadUp);
            // Up from the first of the four entries wraps to the last, index 3, and down wraps
            // back to 0.
            Assert.Equal(3, Selected(menu));
            yield return Press(Buttons.DPadDown);
            Assert.Equal(0, Selected(menu));
            yield return Press(Buttons.DPadDown);
            yield return Press(Buttons.A);
            yield return Shown<HighScoreScreen>(game);
            Assert.Equal(GameMode.Lives, SaveLoadComponent.gameMode);
            // Left and right on the high score screen set the shared SaveLoadComponent.gameMode,
            // which picks the list shown.
            yield return Press(Buttons.DPadRight);
            Assert.Equal(GameMode.NoLives, SaveLoadComponent.gameMode);
            yield return Press(Buttons.DPadLeft);
            Assert.Equal(GameMode.Lives, SaveLoadComponent.gameMode);
            yield return Press(Buttons.B);
            yield return Shown<MainMenuScreen>(game);
            yield return Press(Buttons.B);
            yield return Shown<IntroScreen>(game);
            // Leaving the main menu for the intro clears the host player.
            Assert.Null(SaveLoadComponent.hostPlayer);
        }

        [Fact]
        public void TheGameModeChoiceMovesLeftAndRightAndStartsTheChosenMode()
        {
            NewConsole();
            Play(game => ChooseMode(game));
        }

        static IEnumerable ChooseMode(Game game)
        {
            yield return ToMainMenu(game);
            yield return Press(Buttons.A);
            yield return Shown<GameModeScreen>(game);
            GameModeScreen modes = Top<GameModeScreen>(game);
            yield return Press(Buttons.DPadRight);
            yield return Press(Buttons.DPadRight);
            // One right reaches the second mode, index 1, and a second right leaves it there, so
            // the choice does not wrap.
            Assert.Equal(1, Selected(modes));
            yield return Press(Buttons.DPadLeft);
            yield return Press(Buttons.DPadRight);
            yield return Press(Buttons.A);
            yield return Shown<GamePlayScreen>(game);
            Assert.Equal(GameMode.NoLives, SaveLoadComponent.gameMode);
        }

        [Fact]
        public void BuyingInTheTrialReachesTheMarketplaceWhichLeavesItATrial()
        {
            NewConsole();
            Play(game => Buy(game));
        }

        static IEnumerable Buy(Game game)
        {
            yield return ToMainMenu(game);
            yield return Press(Buttons.DPadUp);
            yield return Press(Buttons.DPadUp);
            // Two presses up from the first entry wrap to index 3 and then stop at index 2, the
            // Buy Game entry of the trial.
            Assert.Equal("Buy Game", Field<System.Collections.Generic.List<MenuEntry>>(Top<MainMenuScreen>(game), "menuEntries")[2].Text);
            yield return Press(Buttons.A);
            yield return Shown<TrialScreen>(game);
            yield return Press(Buttons.A);
            // The console stays a trial after A on the trial screen, and player One controls that
            // screen.
            Assert.True(Guide.IsTrialMode);
            Assert.Equal(PlayerIndex.One, Top<TrialScreen>(game).ControllingPlayer);
            yield return Press(Buttons.B);
            yield return Until(() => Top<TrialScreen>(game) == null);
            // B leaves the trial screen and the game goes back to the intro.
            yield return Shown<IntroScreen>(game);
        }
    }
}
