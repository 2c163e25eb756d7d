/*
 * Scripted two-player games for GameRun to play inside the running game: each test resets the
 * console with NewConsole and passes a script to Play, whose yields are nested scripts, frame
 * counts or conditions. TwoDancing brings players One and Two into a dance, and the scripts then
 * pause it, sign players out, or play it to a tied game over. The game-over test calls Play twice
 * without resetting, so the second run reads the scores that the first one saved in the shared
 * Storage folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Dancing.Tests.GameRun;

namespace Dancing.Tests
{
    /// <summary>
    /// Two players in a game: pausing, signing out, and game over in the full version.
    /// </summary>
    public class GameOverTests
    {
        /// <summary>
        /// Counts the choices a menu offers by reading its private menuEntries list through
        /// reflection.
        /// </summary>
        static int Entries(MenuScreen menu)
        {
            return Field<List<MenuEntry>>(menu, "menuEntries").Count;
        }

        /// <summary>
        /// Player One and Two join with colours and the dance starts.
        /// </summary>
        static IEnumerable TwoDancing(Game game, GameMode mode)
        {
            // ToLobby leaves player One joined with a colour; player Two's first A joins the game
            // and the second picks a colour, so Start can begin the countdown.
            yield return ToLobby(game, mode);
            yield return Press(Buttons.A, PlayerIndex.Two);
            yield return Press(Buttons.A, PlayerIndex.Two);
            yield return Press(Buttons.Start);
            yield return Until(() => Field<bool>(Screen(game), "gameStarted"));
        }

        [Fact]
        public void BackPausesWithAllChoicesForTheControllingPlayerOnlyAndADisconnectedControllerPauses()
        {
            NewConsole();
            Play(game => Pause(game));
        }

        static IEnumerable Pause(Game game)
        {
            yield return TwoDancing(game, GameMode.Lives);
            yield return Press(Buttons.Back, PlayerIndex.Two);
            // Player Two does not control the game, so pausing offers that player a single choice.
            Assert.Equal(1, Entries(Top<PauseMenuScreen>(game)));
            yield return Press(Buttons.A, PlayerIndex.Two);
            yield return Shown<GamePlayScreen>(game);
            yield return Press(Buttons.Back);
            // Player One, the controlling player, gets all three choices on the same pause menu.
            Assert.Equal(3, Entries(Top<PauseMenuScreen>(game)));
            yield return Press(Buttons.DPadDown);
            // The second choice goes back to the lobby: the dance stops but the colours stay
            // picked, so Start alone restarts it.
            yield return Press(Buttons.A);
            yield return Shown<GamePlayScreen>(game);
            Assert.False(Field<bool>(Screen(game), "gameStarted"));
            Assert.True(Dancer(game, 1).hasSelectedColor);
            yield return Press(Buttons.Start);
            yield return Until(() => Field<bool>(Screen(game), "gameStarted"));
            Controllers.Disconnect(PlayerIndex.Two);
            // The pause comes from the lost controller, not from a button, so the script polls
            // until the menu appears.
            yield return Until(() => Top<PauseMenuScreen>(game) != null);
            Controllers.Connect(PlayerIndex.Two);
            yield return Press(Buttons.B, PlayerIndex.Two);
            yield return Shown<GamePlayScreen>(game);
            yield return Press(Buttons.Back);
            // From the first choice, up wraps to the last one, which leaves for the main menu.
            yield return Press(Buttons.DPadUp);
            yield return Press(Buttons.A);
            yield return Shown<MainMenuScreen>(game);
        }

        [Fact]
        public void APlayerSigningOutStopsPlayingAndTheHostSigningOutReturnsToTheIntro()
        {
            NewConsole();
            Play(game => SignOut(game));
        }

        static IEnumerable SignOut(Game game)
        {
            yield return TwoDancing(game, GameMode.Lives);
            SignedInGamer.SignOut(PlayerIndex.Two);
            // Nothing is yielded after SignOut, so these checks hold in the same frame the gamer
            // signs out.
            Assert.False(Dancer(game, 1).active);
            Assert.True(Dancer(game, 0).active);
            SignedInGamer.SignOut(PlayerIndex.One);
            yield return Shown<MessageBoxScreen>(game);
            // Only the first line of the message is compared.
            Assert.Equal("Host Signed Out", Field<string>(Top<MessageBoxScreen>(game), "message").Split('\n')[0]);
            Assert.Null(SaveLoadComponent.hostPlayer);
            // Screen gives null once no GamePlayScreen is left.
            yield return Until(() => Screen(game) == null);
            Assert.NotNull(Top<IntroScreen>(game));
        }

        [Fact]
        public void AtGameOverTheFullVersionSavesTheScoresShowsThemHighlightedAndKeepsThemForTheNextRun()
        {
            NewConsole(trial: false);
            Play(game => GameOver(game));
            // The game runs in the full version, so the scores are written to Settings.sav; with
            // the tie, player One's score is 0.
            Assert.Contains(";Player1;0;", File.ReadAllText(Path.Combine(Storage, "Dancing", "Settings.sav")));
            // NewConsole is not called again, so the second run sees the same Storage folder and
            // the scores saved there.
            Play(game => NextRun(game));
        }

        static IEnumerable GameOver(Game game)
        {
            yield return TwoDancing(game, GameMode.NoLives);
            // Dancer 4 is the lead: its sequence is shown and player One has not yet copied it.
            yield return Until(() => Dancer(game, 4).finished && !Dancer(game, 0).finished);
            Action move = Field<List<Action>>(Screen(game), "masterList")[0];
            // A is the button for spin, so Y is wrong when the first move is a spin and A is wrong
            // for any other move.
            Buttons wrong = move == Action.spin ? Buttons.Y : Buttons.A;
            // Both players hold the same wrong button over the same frames, so both miss together
            // and the game ends in a tie.
            Controllers.SetButton(PlayerIndex.One, wrong, true);
            Controllers.SetButton(PlayerIndex.Two, wrong, true);
            yield return 3;
            Controllers.SetButton(PlayerIndex.One, wrong, false);
            Controllers.SetButton(PlayerIndex.Two, wrong, false);
            yield return Until(() => Field<bool>(Screen(game), "gameOver"));
            yield return 2;
            Assert.True(Field<bool>(Screen(game), "tie"));
            yield return Press(Buttons.Start, PlayerIndex.Two);
            HighScoreScreen scores = Top<HighScoreScreen>(game);
            Assert.NotNull(Field<PlayerCharacter[]>(scores, "players"));
            HighScoreList local = Field<HighScoreList>(scores, "localHighscoreList");
            // The tied scores are listed with Player2 first and ranked first.
            Assert.Equal(new[] { "Player2", "Player1" }, local.Select(score => score.Gamer));
            Assert.Equal("1", local[0].ListPositionString);
            Assert.False(Field<bool>(Screen(game), "gameStarted"));
        }

        static IEnumerable NextRun(Game game)
        {
            yield return ToMainMenu(game);
            // The second main menu entry opens the high scores, as in MenuTests.
            yield return Press(Buttons.DPadDown);
            yield return Press(Buttons.A);
            yield return Shown<HighScoreScreen>(game);
            // Right switches to the list of the no-lives mode, which now holds the two scores from
            // the previous run.
            yield return Press(Buttons.DPadRight);
            Assert.Equal(2, Field<HighScoreList>(Top<HighScoreScreen>(game), "localHighscoreList").Count);
        }
    }
}
