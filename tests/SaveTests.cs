/*
 * Tests SaveLoadComponent through a freshly created console in each test. They cover settings and
 * scores written by Update and read back by a new component, per-mode ranking, the transfer of an
 * older Highscores.sav driven through the intro screen, and scores arriving over a network
 * session. GetHighscores(true, ...) gives only this console's scores, as the session test shows,
 * while false also includes shared ones.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Xunit;
using static Dancing.Tests.GameRun;

namespace Dancing.Tests
{
    /// <summary>
    /// SaveLoadComponent: the save, the ranking, the transfer and the shared scores.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Builds a component on a new StorageDevice for player one; a second call in the same test
        /// reads back what an earlier instance saved.
        /// </summary>
        static SaveLoadComponent Loaded()
        {
            SaveLoadComponent saving = new SaveLoadComponent(null);
            saving.InitializeComponent(new StorageDevice(), PlayerIndex.One);
            return saving;
        }

        /// <summary>
        /// Encodes one score with a fixed date and empty message, as a line of the older save file
        /// or as input to Decode.
        /// </summary>
        static string Line(string gamer, long score, GameMode mode)
        {
            return new Highscore { When = new DateTime(2009, 1, 1), Gamer = gamer, Score = score, Message = "", GameMode = (int)mode }.Encode();
        }

        [Fact]
        public void ScoresAndVolumesAreSavedAndLoadedBack()
        {
            NewConsole();
            SaveLoadComponent saving = Loaded();
            // A first load with nothing saved reports a new user; the reload checks that this flag
            // turns false.
            Assert.True(SaveLoadComponent.newUser);
            SaveLoadComponent.musicVolume = 0.25f;
            // The message holds a semicolon, which appears in the encoded save between fields (see
            // ";Old;12;"), so it must survive the round trip unchanged.
            saving.SetNewScore(PlayerIndex.Two, 7, GameMode.NoLives, "50% of;it");
            saving.Update(new GameTime());
            // Reset after saving, so the later 0.25 can only have come from the reload.
            SaveLoadComponent.musicVolume = 1;

            // The gamer name is derived from the player index, so PlayerIndex.Two reads back as
            // "Player 2".
            Highscore score = Loaded().GetHighscores(true, 10, GameMode.NoLives).Single();
            Assert.False(SaveLoadComponent.newUser);
            Assert.Equal(0.25f, SaveLoadComponent.musicVolume);
            Assert.Equal("Player 2", score.Gamer);
            Assert.Equal(7, score.Score);
            Assert.Equal("50% of;it", score.Message);
        }

        [Fact]
        public void ListsHoldTheBestScoresOfTheModeBestFirstWithTheirPlaces()
        {
            NewConsole();
            SaveLoadComponent saving = Loaded();
            foreach (int score in new[] { 3, 9, 5 })
                saving.SetNewScore(PlayerIndex.One, score, GameMode.Lives, "");
            // The 20 is in another mode, so it must not appear in the Lives lists below.
            saving.SetNewScore(PlayerIndex.One, 20, GameMode.NoLives, "");
            saving.Update(new GameTime());

            // With a limit of 2, the 3 is left out: the result is 9 then 5, ranked 1 and 2 in both
            // local and global places.
            HighScoreList best = saving.GetHighscores(true, 2, GameMode.Lives);
            Assert.Equal(new long[] { 9, 5 }, best.Select(score => score.Score));
            Assert.Equal(new[] { "1", "2" }, best.Select(score => score.ListPositionString));
            Assert.Equal(new[] { "1", "2" }, best.Select(score => score.GlobalListPositionString));
            Assert.Equal(3, saving.GetHighscores(false, 10, GameMode.Lives).Count);
        }

        [Fact]
        public void TheTransferMergesThePreviousVersionsScoresOnceAndSavesThem()
        {
            NewConsole(trial: false);
            Play(game => Transfer(game));
            // The merged copy is already in Settings.sav, so loading the same old score again must
            // still leave a single entry.
            File.WriteAllLines(Path.Combine(Storage, "Dancing", "Highscores.sav"), new[] { Line("Old", 12, GameMode.Lives) });
            SaveLoadComponent saving = Loaded();
            using (StorageContainer container = new StorageDevice().OpenContainer(SaveLoadComponent.gameTitle))
                saving.LoadSettings(true, container);
            Assert.Equal("Old", saving.GetHighscores(true, 10, GameMode.Lives).Single().Gamer);
        }

        static IEnumerable Transfer(Game game)
        {
            yield return 5;
            yield return Press(Buttons.A);
            yield return Until(() => Top<IntroScreen>(game) != null);
            yield return Press(Buttons.A);
            yield return Press(Buttons.Y);
            yield return Until(() => Guide.IsVisible);
            yield return Press(Buttons.A);
            // With no old file yet, the first transfer attempt ends with the intro back at no
            // selected player and the guide closed.
            yield return Until(() => Field<int>(Top<IntroScreen>(game), "selectedPlayerIndex") == -1);
            Assert.False(Guide.IsVisible);
            // The second attempt finds one valid line and one that is not a score; the valid one
            // must still be merged.
            File.WriteAllLines(Path.Combine(Storage, "Dancing", "Highscores.sav"), new[] { Line("Old", 12, GameMode.Lives), "not a score" });
            yield return Press(Buttons.Y);
            yield return Until(() => Guide.IsVisible);
            yield return Press(Buttons.A);
            yield return Shown<MainMenuScreen>(game);
            // Reaching the main menu means the transfer finished, and the old score is already in
            // the settings file.
            Assert.Contains(";Old;12;", File.ReadAllText(Path.Combine(Storage, "Dancing", "Settings.sav")));
            Assert.True(Guide.IsVisible);
            // The guide is still open over the menu, so this press closes it instead of opening
            // the game mode screen.
            yield return Press(Buttons.A);
            Assert.False(Guide.IsVisible);
            Assert.Null(Top<GameModeScreen>(game));
        }

        [Fact]
        public void AScoreThatArrivesThroughTheSessionJoinsTheGlobalListOnce()
        {
            NewConsole();
            Play(game => Share(game));
        }

        static IEnumerable Share(Game game)
        {
            yield return ToMainMenu(game);
            Guide.ShowSignIn(2, false);
            yield return 2;
            NetworkSession session = Field<NetworkSession>(SaveLoadComponent.Global, "networkSession");
            Assert.Equal(2, session.LocalGamers.Count);
            PacketWriter writer = new PacketWriter();
            Highscore arriving = new Highscore();
            arriving.Decode(Line("Faraway", 40, GameMode.Lives));
            // The same score is sent twice from the second local gamer; the global list must hold
            // it once.
            for (int i = 0; i < 2; i++)
            {
                arriving.Write(writer);
                session.LocalGamers[1].SendData(writer, SendDataOptions.ReliableInOrder);
            }
            yield return 2;
            Highscore shared = SaveLoadComponent.Global.GetHighscores(false, 10, GameMode.Lives).Single();
            Assert.Equal("Faraway", shared.Gamer);
            Assert.False(shared.IsLocal);
            Assert.Equal("1", shared.GlobalListPositionString);
            // A score from the session is not local, so the local list stays empty.
            Assert.Empty(SaveLoadComponent.Global.GetHighscores(true, 10, GameMode.Lives));
        }
    }
}
