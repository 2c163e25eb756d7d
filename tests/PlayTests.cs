/*
 * Scripts for GameRun that play rounds from the lobby with player One's controller, checking the
 * private state of the game screen and its dancers. CopySequence waits until the lead dancer has
 * shown the sequence and answers it with the buttons from buttonFor, either all of them or one
 * wrong one. The tests cover joining and leaving the lobby, a clean round, and a miss with and
 * without lives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Dancing.Tests.GameRun;

namespace Dancing.Tests
{
    /// <summary>
    /// The lobby, the rounds and game over, played from the game's start with the controllers.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// Gives the button for each move; the same table both copies a sequence and picks a wrong
        /// button.
        /// </summary>
        static readonly Dictionary<Action, Buttons> buttonFor = new Dictionary<Action, Buttons>
        {
            { Action.spin, Buttons.A }, { Action.tiltRight, Buttons.B }, { Action.tiltLeft, Buttons.X }, { Action.jump, Buttons.Y }
        };

        static IEnumerable StartDancing(Game game)
        {
            yield return Press(Buttons.Start);
            // Right after Start the countdown runs and the music waits paused; it plays once the
            // dance has started.
            Assert.True(Field<bool>(Screen(game), "countingDown"));
            Assert.True(Field<Cue>(Screen(game), "musicCue").IsPaused);
            yield return Until(() => Field<bool>(Screen(game), "gameStarted"));
            Cue music = Field<Cue>(Screen(game), "musicCue");
            Assert.True(music.IsPlaying && !music.IsPaused);
        }

        /// <summary>
        /// Waits for the lead dancer to show the sequence, then copies it, or presses a wrong move
        /// first.
        /// </summary>
        static IEnumerable CopySequence(Game game, bool correct)
        {
            // Dancer 4 is the lead; player One may answer only once its sequence has been shown.
            yield return Until(() => Dancer(game, 4).finished && !Dancer(game, 0).finished);
            List<Action> sequence = Field<List<Action>>(Screen(game), "masterList");
            foreach (Action move in sequence)
            {
                Buttons button = buttonFor[move];
                if (!correct)
                    button = buttonFor.Values.First(other => other != button);
                yield return Press(button);
                if (!correct)
                    break;
            }
        }

        [Fact]
        public void InTheLobbyPlayersJoinPickColoursAndLeaveAndStartCountsDownOnceAllHaveColours()
        {
            NewConsole();
            Play(game => Lobby(game));
        }

        static IEnumerable Lobby(Game game)
        {
            yield return ToLobby(game, GameMode.Lives);
            // ToLobby has already joined player One with a colour.
            Assert.True(Dancer(game, 0).hasSelectedColor);
            yield return Press(Buttons.A, PlayerIndex.Two);
            // Player Two's A signs that player in and makes dancer 1 active.
            Assert.True(SaveLoadComponent.IsPlayerSignedIn(PlayerIndex.Two));
            Assert.True(Dancer(game, 1).active);
            yield return Press(Buttons.Start);
            // Start does not count down while player Two has no colour yet.
            Assert.False(Field<bool>(Screen(game), "countingDown"));
            yield return Press(Buttons.B, PlayerIndex.Two);
            Assert.False(Dancer(game, 1).active);
            yield return Press(Buttons.A, PlayerIndex.Two);
            // After leaving with B and joining again, right moves player Two to another colour and
            // A picks it.
            yield return Press(Buttons.DPadRight, PlayerIndex.Two);
            yield return Press(Buttons.A, PlayerIndex.Two);
            Assert.True(Dancer(game, 1).hasSelectedColor);
            // NewConsole starts a trial, and X in the lobby opens the trial screen; B returns to
            // the lobby.
            yield return Press(Buttons.X);
            yield return Shown<TrialScreen>(game);
            yield return Press(Buttons.B);
            yield return Shown<GamePlayScreen>(game);
            yield return StartDancing(game);
        }

        [Fact]
        public void ACleanRoundAddsAMove()
        {
            NewConsole();
            Play(game => CleanRound(game));
        }

        static IEnumerable CleanRound(Game game)
        {
            yield return ToLobby(game, GameMode.Lives);
            yield return StartDancing(game);
            yield return CopySequence(game, true);
            // The masterList grows from one move to two; player One reaches level 2 and keeps all
            // 3 lives.
            yield return Until(() => Field<List<Action>>(Screen(game), "masterList").Count == 2);
            Assert.Equal(2, Dancer(game, 0).level);
            Assert.Equal(3, Dancer(game, 0).lifes);
        }

        [Fact]
        public void WithLivesAMissCostsALifeAndReplaysTheSequence()
        {
            NewConsole();
            Play(game => MissWithLives(game));
        }

        static IEnumerable MissWithLives(Game game)
        {
            yield return ToLobby(game, GameMode.Lives);
            yield return StartDancing(game);
            yield return CopySequence(game, false);
            // The miss costs player One a life, from 3 to 2, but the player stays in the game.
            yield return Until(() => Dancer(game, 0).lifes == 2);
            Assert.True(Dancer(game, 0).active);
            // Waits for player One's controller to vibrate before the sequence is shown again and
            // copied.
            yield return Until(() => Controllers.GetVibration(PlayerIndex.One).X > 0);
            yield return CopySequence(game, true);
            yield return Until(() => Field<List<Action>>(Screen(game), "masterList").Count == 2);
        }

        [Fact]
        public void WithoutLivesAMissEndsThePlayerAndTheTrialOffersTheFullGame()
        {
            NewConsole();
            Play(game => MissWithoutLives(game));
        }

        static IEnumerable MissWithoutLives(Game game)
        {
            yield return ToLobby(game, GameMode.NoLives);
            yield return StartDancing(game);
            yield return CopySequence(game, false);
            // Without lives, one miss takes player One out, and as the only player that ends the
            // game with the music paused.
            yield return Until(() => !Dancer(game, 0).active);
            yield return Until(() => Field<bool>(Screen(game), "gameOver") && Field<Cue>(Screen(game), "musicCue").IsPaused);
            yield return Press(Buttons.Start);
            Assert.NotNull(Top<TrialScreen>(game));
            Assert.NotNull(Top<MessageBoxScreen>(game));
            // In the trial nothing is saved, so the storage folder is missing or holds no files.
            Assert.False(System.IO.Directory.Exists(Storage) && System.IO.Directory.GetFiles(Storage, "*", System.IO.SearchOption.AllDirectories).Any());
        }
    }
}
