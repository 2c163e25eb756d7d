/*
 * Runs one dance round for up to four gamepad players plus one extra character in slot 4. The
 * constructor builds the characters and a paused music cue. HandleInput moves play from the lobby
 * (sign-in, colour choice, Start) to a countdown. Update then runs the countdown and the rounds:
 * each round appends a random move to masterList, which every character receives. Game over picks
 * the winner, and Draw shows the result along with the countdown and buttons. Restarts and exits
 * arrive through pause, trial and high-score screens that this class creates and subscribes to.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;
namespace Dancing
{
    class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Starting countdown value. Update subtracts 1.5 units per real second, so 7 units last
        /// about 4.7 seconds.
        /// </summary>
        private const float countDownMax = 7;
        /// <summary>
        /// Slots 0 to 3 belong to gamepads One to Four. Slot 4 is built on PlayerIndex One with
        /// true as its second argument. Its finished flag is passed to every character's
        /// HandleInput and Draw.
        /// </summary>
        PlayerCharacter[] Players = new PlayerCharacter[5];
        bool gameStarted = false;
        /// <summary>
        /// The shared move sequence: one random Action is appended for each cleared level, and the
        /// same list is handed to every character in Reset and Update.
        /// </summary>
        List<Action> masterList;
        int currentLevel;
        Texture2D Btn_ExitTexture;
        Texture2D Btn_StartTexture;
        Texture2D messDanceTexture;
        Texture2D messEmptyTexture;
        bool gameOver =false;
        int nrofPlayers;
        /// <summary>
        /// Winner slot and tie flag are written only in the game-over branch of Update, and Draw
        /// reads them when gameOver is set.
        /// </summary>
        int winnerIndex;
        bool tie;
        float countDown;
        bool countingDown;
        Cue musicCue;
        public GamePlayScreen(GameMode gameMode)
        {
            // The game mode is stored in a static on SaveLoadComponent rather than on this screen.
            SaveLoadComponent.gameMode = gameMode;
            // One character for each of the four pad slots; none is active or coloured until its
            // own input changes that.
            for (int i = 0; i < 4; i++)
            {
                Players[i] = new PlayerCharacter((PlayerIndex)i,  false);
            }
            // Slot 4 is built with true as its second argument and is given the same shared move
            // list as the players.
            Players[4] = new PlayerCharacter(PlayerIndex.One, true);
            masterList = new List<Action>();
            gameStarted = false;
            currentLevel = 0;
            // Subscribed once per screen instance, until UnloadContent. Sign-outs during play are
            // handled by signedOutEvent below.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(signedOutEvent);
            musicCue = AudioManager.GetCue(SoundType.Music, "Sqong_2");
            // Play followed straight away by Pause creates the music paused at its start. The
            // countdown resumes it, and game over pauses it again. Without audio there is no cue.
            musicCue?.Play();
            musicCue?.Pause();
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
        }
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            Btn_ExitTexture = content.Load<Texture2D>("Textures/Buttons/Btn_Exit");
            Btn_StartTexture = content.Load<Texture2D>("Textures/Buttons/Btn_Start");
            messDanceTexture = content.Load<Texture2D>("Textures/messDance");
            messEmptyTexture = content.Load<Texture2D>("Textures/messCongrats");

            PlayerCharacter.LoadContent(content);
            PlayerCharacter.font = ScreenManager.Font;

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Stops the music immediately and removes the handler, so a closed screen no longer
            // reacts to sign-outs.
            PlayerCharacter.UnloadContent();
            musicCue?.Stop(AudioStopOptions.Immediate);
            SignedInGamer.SignedOut -= new EventHandler<SignedOutEventArgs>(signedOutEvent);
            messDanceTexture = null;
            messEmptyTexture = null;
            base.UnloadContent();
        }
        protected void signedOutEvent(object sender, SignedOutEventArgs e)
        {
            // During play a signed-out player just drops out and keeps its gamertag, which the
            // game-over text and name lookup later reuse. In the lobby it also loses its colour
            // choice, so it no longer counts as a ready player.
            if (gameStarted)
            {
                // The gamer's PlayerIndex is used directly as an index into slots 0 to 3.
                if (Players[(int)e.Gamer.PlayerIndex].active)
                {
                    Players[(int)e.Gamer.PlayerIndex].active = false;
                    Players[(int)e.Gamer.PlayerIndex].gamerTag = e.Gamer.Gamertag;
                }
            }
            else
            {
                Players[(int)e.Gamer.PlayerIndex].hasSelectedColor = false;
                Players[(int)e.Gamer.PlayerIndex].active = false;
            }
        }
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (!gameStarted)
            {
                // In the lobby, a new press of any face button on a connected pad that has no
                // signed-in profile opens the sign-in guide for up to four profiles.
                for (int i = 0; i < input.CurrentGamePadStates.Length; i++)
                {
                    if (input.CurrentGamePadStates[i].IsConnected)
                    {
                        PlayerIndex tempPlayerIndex = PlayerIndex.One;
                        // Maps the pad loop index 0 to 3 onto PlayerIndex One to Four. Each
                        // IsNewButtonPress call also writes the pad that pressed back into
                        // tempPlayerIndex through its out parameter.
                        switch (i)
                        {
                            case 0:
                                tempPlayerIndex = PlayerIndex.One;
                                break;
                            case 1:
                                tempPlayerIndex = PlayerIndex.Two;
                                break;
                            case 2:
                                tempPlayerIndex = PlayerIndex.Three;
                                break;
                            case 3:
                                tempPlayerIndex = PlayerIndex.Four;
                                break;
                        }
                        if (!SaveLoadComponent.IsPlayerSignedIn(tempPlayerIndex))
                        {
                            if (input.IsNewButtonPress(Buttons.A, tempPlayerIndex, out tempPlayerIndex) || input.IsNewButtonPress(Buttons.B, tempPlayerIndex, out tempPlayerIndex) || input.IsNewButtonPress(Buttons.X, tempPlayerIndex, out tempPlayerIndex) || input.IsNewButtonPress(Buttons.Y, tempPlayerIndex, out tempPlayerIndex))
                            {

                                Guide.ShowSignIn(4, false);
                                AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
                            }
                        }
                    }
                }
            }
            // Read once before the loop, so every gamer's character gets the same value during
            // this call.
            bool liveAfterCountDown = Players[4].finished;
            // Everything below runs once per signed-in gamer, so pads without a profile never
            // reach their character through this loop.
            foreach (SignedInGamer Player in SignedInGamer.SignedInGamers)
            {
                // An active player whose pad drops out opens a pause screen that names the gamer,
                // with the same restart and exit handlers as a manual pause.
                if (!GamePad.GetState(Player.PlayerIndex).IsConnected)
                {
                    if (Players[(int)Player.PlayerIndex].active)
                    {
                        // Accept stays enabled unless some other player controls this screen and
                        // is signed in. For example, if the controller is pad One and signed in, a
                        // pause raised from pad Two has Accept disabled.
                        bool AcceptButtonEnabled = true;
                        if (ControllingPlayer != null)
                        {
                            if (Player.PlayerIndex != ControllingPlayer)
                            {
                                if (SaveLoadComponent.IsPlayerSignedIn((PlayerIndex)ControllingPlayer))
                                {
                                    AcceptButtonEnabled = false;
                                }
                            }
                        }
                        PauseMenuScreen pauseScreen = new PauseMenuScreen(Player.Gamertag + "'s controller has been disconnected", AcceptButtonEnabled);
                        pauseScreen.RestartGameEH += new EventHandler<PlayerIndexEventArgs>(RestartMessageBoxAccepted);

                        pauseScreen.ExitGameEH += new EventHandler<PlayerIndexEventArgs>(ExitMessageBoxAccepted);
                        ScreenManager.AddScreen(pauseScreen, Player.PlayerIndex);
                    }
                }
                if (!gameStarted)
                {
                    // The second flag becomes true when an active player has no colour yet. Start
                    // is therefore accepted only if at least one player has a colour and no active
                    // player lacks one.
                    bool someoneHasSelectedColor = false;
                    bool allActivePlayersHasSelectedColor = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (Players[i].hasSelectedColor)
                        {
                            someoneHasSelectedColor = true;
                        }
                        if (Players[i].active)
                        {
                            if (!Players[i].hasSelectedColor)
                            {
                                allActivePlayersHasSelectedColor = true;
                            }
                        }
                    }
                    if (someoneHasSelectedColor && !allActivePlayersHasSelectedColor && !countingDown)
                    {
                        PlayerIndex playerIndex;
                        
                        // Only an active player's Start begins the countdown, and the countingDown
                        // check above stops a second press from restarting it.
                        if (input.IsNewButtonPress(Buttons.Start, Player.PlayerIndex, out playerIndex))
                        {
                            if (Players[(int)Player.PlayerIndex].active)
                            {
                                countDown = countDownMax;
                                countingDown = true;
                                AudioManager.PlayCue(SoundType.SFX, "letsdance2");
                            }
                        }
                    }
                }
                else
                {
                    if (gameOver)
                    {
                        PlayerIndex playerIndex;

                        // After game over, Start opens the high-score screen and resets with fresh
                        // characters. In trial mode it instead opens the trial screen and a
                        // message box, and both trial outcomes lead to the same high-score path.
                        if (input.IsNewButtonPress(Buttons.Start, Player.PlayerIndex, out playerIndex))
                        {
                            if (!Guide.IsTrialMode)
                            {
                                ScreenManager.AddScreen(new HighScoreScreen(Players), playerIndex);

                                RestartCurrentGame(true);
                            }
                            else
                            {
                                TrialScreen trialScreen = new TrialScreen();
                                trialScreen.AcceptedEH += new EventHandler<PlayerIndexEventArgs>(TrialScreenAccepted);
                                trialScreen.CancelledEH += new EventHandler<PlayerIndexEventArgs>(TrialScreenCancelled);
                                ScreenManager.AddScreen(trialScreen);
                                MessageBoxScreen messageBox = new MessageBoxScreen("Buy the game to make your \nmark in the highscorelist!");
                                ScreenManager.AddScreen(messageBox, Player.PlayerIndex);
                            }
                        }
                    }
                    else
                    {
                        PlayerIndex playerIndex;

                        // During play, Back pauses with the disconnect screen's accept rule and
                        // handlers.
                        if (input.IsNewButtonPress(Buttons.Back, Player.PlayerIndex, out playerIndex))
                        {
                            bool AcceptButtonEnabled = true;
                            if (ControllingPlayer != null)
                            {
                                if (Player.PlayerIndex != ControllingPlayer)
                                {
                                    if (SaveLoadComponent.IsPlayerSignedIn((PlayerIndex)ControllingPlayer))
                                    {
                                        AcceptButtonEnabled = false;
                                    }
                                }
                            }
                            PauseMenuScreen pauseScreen = new PauseMenuScreen(Player.Gamertag + " has paused the game", AcceptButtonEnabled);
                            pauseScreen.RestartGameEH += new EventHandler<PlayerIndexEventArgs>(RestartMessageBoxAccepted);
                            pauseScreen.ExitGameEH += new EventHandler<PlayerIndexEventArgs>(ExitMessageBoxAccepted);
                            ScreenManager.AddScreen(pauseScreen, Player.PlayerIndex);
                        }
                    }
                }
                // Lobby Back opens the same pause menu as during play.
                if(!gameStarted)
                {
                    if (input.IsNewButtonPress(Buttons.Back, Player.PlayerIndex, out PlayerIndex playerIndex))
                    {
                        bool AcceptButtonEnabled = true;
                        if (ControllingPlayer != null)
                        {
                            if (Player.PlayerIndex != ControllingPlayer)
                            {
                                if (SaveLoadComponent.IsPlayerSignedIn((PlayerIndex)ControllingPlayer))
                                {
                                    AcceptButtonEnabled = false;
                                }
                            }
                        }
                        PauseMenuScreen pauseScreen = new PauseMenuScreen(Player.Gamertag + " has paused the game", AcceptButtonEnabled);
                        pauseScreen.RestartGameEH += new EventHandler<PlayerIndexEventArgs>(RestartMessageBoxAccepted);
                        pauseScreen.ExitGameEH += new EventHandler<PlayerIndexEventArgs>(ExitMessageBoxAccepted);
                        ScreenManager.AddScreen(pauseScreen, Player.PlayerIndex);
                    }
                }
                // Characters get no input during the countdown.
                if (!countingDown)
                {
                    // In trial mode with more than one player, an inactive character's input is
                    // dropped. nrofPlayers is only recomputed while a game runs, so in the lobby
                    // it holds the last game's count, or 0 before the first.
                    if (!Guide.IsTrialMode || nrofPlayers <= 1 || Players[(int)Player.PlayerIndex].active)
                    {
                        // A character that missed gets no input until Update resets it.
                        if (!Players[(int)Player.PlayerIndex].missed)
                        {
                            Players[(int)Player.PlayerIndex].HandleInput(input, gameStarted, liveAfterCountDown);
                        }
                    }
                }
                if (Guide.IsTrialMode)
                {
                    if (!gameStarted)
                    {
                        // In trial mode, X in the lobby opens the purchase screen.
                        if (input.IsNewButtonPress(Buttons.X, Player.PlayerIndex, out PlayerIndex playerIndex))
                        {
                            ScreenManager.AddScreen(new TrialScreen(), Player.PlayerIndex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Accepting and cancelling the trial screen have the same effect.
        /// </summary>
        protected void TrialScreenAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(Players), e.PlayerIndex);
            RestartCurrentGame(true);
        }
        protected void TrialScreenCancelled(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(Players), e.PlayerIndex);
            RestartCurrentGame(true);
        }
        protected void RestartMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            RestartCurrentGame(false);
        }

        protected void ExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The IsExiting guard stops a second exit request from adding another main menu while
            // this screen is leaving.
            if (!IsExiting)
            {
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(""));
            }
        }
        /// <summary>
        /// Returns to the lobby. With newCharacters, slots 0 to 3 are rebuilt, which drops active
        /// flags and colour choices. Otherwise each player keeps its slot and is reset on the
        /// emptied list at level 0, marked finished, given 3 lifes and cleared of a miss. Slot 4 is
        /// rebuilt either way.
        /// </summary>
        void RestartCurrentGame(bool newCharacters)
        {
            // Cleared before the Reset calls below, so the players get an empty sequence.
            masterList.Clear();
            for (int i = 0; i < 4; i++)
            {
                if (newCharacters)
                {
                    Players[i] = new PlayerCharacter((PlayerIndex)i, false);
                }
                else
                {
                    Players[i].Reset(masterList, 0);
                    Players[i].finished = true;
                    Players[i].lifes = 3;
                    Players[i].missed = false;
                }
            }
            Players[4] = new PlayerCharacter(PlayerIndex.One, true);
            gameOver = false;
            gameStarted = false;
            currentLevel = 0;
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The game does not advance while another screen, such as a pause menu, has focus or
            // covers this one.
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                if (gameStarted)
                {
                    // gameOver starts true and is cleared by any active player, so the game ends
                    // only when no player in slots 0 to 3 is active.
                    bool allPlayersFinished = true;
                    gameOver = true;
                    bool someoneMissed = false;
                    nrofPlayers = 0;

                    for (int i = 0; i < 4; i++)
                    {
                        if ((Players[i].active && !Players[i].finished))
                        {
                            allPlayersFinished = false;
                        }
                        if (Players[i].active)
                        {
                            gameOver = false;
                        }
                        if (Players[i].active && Players[i].missed)
                        {
                            someoneMissed = true;
                        }
                        // Counts players with a colour, active or not, so players who dropped out
                        // still count toward the result text.
                        if (Players[i].hasSelectedColor)
                        {
                            nrofPlayers++;
                        }
                    }
                    // A round ends when every active player has finished.
                    if (allPlayersFinished && !gameOver)
                    {
                        // If nobody missed, the level goes up and one random move from 0 to 3 is
                        // appended. If someone missed, the sequence stays the same for a retry.
                        if (!someoneMissed)
                        {
                            currentLevel++;
                            masterList.Add((Action)RandomMath.Random.Next(4));
                        }
                        for (int i = 0; i < 5; i++)
                        {
                            if (Players[i].active)
                            {
                                // After a clean round every active character is reset to the new
                                // level. After a miss only the slot-4 character and the players
                                // who missed are reset, so the others keep their finished state.
                                if (!someoneMissed || (someoneMissed && (Players[i].isBobby || Players[i].missed)))
                                {
                                    Players[i].Reset(masterList, currentLevel);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (gameOver)
                        {
                            // The winner is the coloured player with the strictly highest level,
                            // and a later equal level sets tie. For example, levels 3, 5 and 5
                            // give winner slot 1 after the second player, then tie on the third.
                            int highestLevel = 0;
                            for (int i = 0; i < 4; i++)
                            {
                                if (Players[i].hasSelectedColor)
                                {
                                    // A player without a gamertag gets the name SaveLoadComponent
                                    // reports for its pad.
                                    if (Players[i].gamerTag == null || Players[i].gamerTag.Length < 1)
                                    {
                                        Players[i].gamerTag = SaveLoadComponent.NameFromPlayer(Players[i].playerIndex);
                                    }
                                }
                                if (Players[i].hasSelectedColor)
                                {
                                    if (Players[i].level > highestLevel)
                                    {
                                        highestLevel = Players[i].level;
                                        tie = false;
                                        winnerIndex = i;
                                    }
                                    else if (Players[i].level == highestLevel)
                                    {
                                        tie = true;
                                    }
                                }
                            }
                            // The end cue plays only while the music is still running. Pausing it
                            // right after makes this happen once per game over, and with no music
                            // cue no end sound plays.
                            if (musicCue != null && !musicCue.IsPaused)
                            {
                                // A single winner below level 5 gets the loss cue, and a tie or a
                                // level of 5 or more gets the capture cue.
                                if (!tie && Players[winnerIndex].level < 5)
                                {
                                    AudioManager.PlayCue(SoundType.SFX, "Flag_Loss3");
                                }
                                else
                                {
                                    AudioManager.PlayCue(SoundType.SFX, "Flag_Capture");
                                }
                                musicCue.Pause();
                            }
                        }
                    }
                }
                else
                {
                    //give the players time to move to the starting point
                    if (countingDown)
                    {
                        // At 1.5 units per second from 7, the game starts after about 4.7 seconds
                        // and the music resumes at that moment.
                        countDown -= (float)gameTime.ElapsedGameTime.TotalSeconds * 1.5f;
                        if (countDown <= 0)
                        {
                            countingDown = false;
                            gameStarted = true;
                            musicCue?.Resume();
                        }
                    }
                }
                // Characters update every focused frame, in the lobby and during the countdown
                // too, and all of them get the shared move list.
                foreach (PlayerCharacter character in Players)
                {
                    character.Update((float)gameTime.ElapsedGameTime.TotalSeconds, masterList);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // White and black tinted by TransitionAlpha, so the overlay fades with the screen
            // transition.
            Color menuColor = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            Color textColor = new Color((byte)0, (byte)0, (byte)0, TransitionAlpha);
            base.Draw(gameTime);
            // Characters are drawn before this method's own SpriteBatch.Begin, so their drawing is
            // not part of the batch below.
            foreach (PlayerCharacter character in Players)
            {
                character.Draw(ScreenManager.SpriteBatch, (float)gameTime.ElapsedGameTime.TotalSeconds, gameStarted, Players[4].finished, TransitionPosition);
            }
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            if (gameOver)
            {
                // Adds one smoke particle per frame at a random screen point for as long as the
                // game-over state lasts.
                Vector2 vec2 = new Vector2(RandomMath.RandomBetween(0, SaveLoadComponent.screenResolution.X), RandomMath.RandomBetween(0, SaveLoadComponent.screenResolution.Y));
                for (int i = 0; i < 1; i++)
                {
                    DancingGame.smokePlumeParticles.AddParticle(new Vector3(vec2, 0), new Vector3(120, 50, 0));
                }
                string text;
                // The multiplayer text needs more than one coloured player. The shown count is
                // level minus one, so a winner at level 6 has "5 straight combos".
                if (nrofPlayers > 1)
                {
                    if (tie)
                    {
                        text = "Tie!";
                    }
                    else
                    {
                        text = Players[winnerIndex].gamerTag + " Won\n " + Players[winnerIndex].gamerTag + " was the best \ndancer with " + (Players[winnerIndex].level - 1).ToString() + " straight combos!";
                    }
                }
                else
                {
                    // For a single player, level 5 or more congratulates. Level 3 or 4 uses the
                    // plural "dancemoves", and lower levels the singular, so level 2 shows "1
                    // dancemove".
                    if (Players[winnerIndex].level > 4)
                    {
                        text = "Congratulations\n You completed " + (Players[winnerIndex].level - 1).ToString() + " straight\n combos!";
                    }
                    else if (Players[winnerIndex].level > 2)
                    {
                        text = "GameOver\n You missstepped after\n " + (Players[winnerIndex].level - 1).ToString() + " dancemoves!\n Better luck next time\n";
                    }
                    else
                    {
                        text = "GameOver\n You missstepped after\n " + (Players[winnerIndex].level - 1).ToString() + " dancemove!\n Better luck next time\n";
                    }
                }
                
                // All overlay positions are design-space offsets multiplied by zoomLevel, so the
                // panel scales with the resolution.
                Vector2 vec = new Vector2(900 * SaveLoadComponent.zoomLevel, 150 * SaveLoadComponent.zoomLevel);
                ScreenManager.SpriteBatch.Draw(messEmptyTexture, vec, null, menuColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);


                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, text, vec + new Vector2(40 * SaveLoadComponent.zoomLevel, 40 * SaveLoadComponent.zoomLevel), textColor, 0,
                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.Draw(Btn_StartTexture, vec + new Vector2(150 * SaveLoadComponent.zoomLevel, 290 * SaveLoadComponent.zoomLevel), null, menuColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Press", vec + new Vector2(40 * SaveLoadComponent.zoomLevel, 280 * SaveLoadComponent.zoomLevel), textColor, 0,
                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "continue", vec + new Vector2(220 * SaveLoadComponent.zoomLevel, 280 * SaveLoadComponent.zoomLevel), textColor, 0,
                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            }
            if (countingDown)
            {
                Vector2 vec = new Vector2(1012* SaveLoadComponent.zoomLevel, 230 * SaveLoadComponent.zoomLevel);
                // Draw uses the same countdown. Above 4, the first 2 seconds, the dance image
                // shows. Between 4 and 1 the truncated digits 3, 2 and 1 show. Below 1, the last
                // two-thirds of a second, nothing is drawn.
                if (countDown > 4)
                {
                    ScreenManager.SpriteBatch.Draw(messDanceTexture, vec, null, Color.White, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                }
                else if(countDown >1)
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, ((int)countDown).ToString(), vec + new Vector2(100 * SaveLoadComponent.zoomLevel, 100 * SaveLoadComponent.zoomLevel), Color.White, 0,
                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                }
            }
            // The Menu and Start buttons sit at 45 and 55 percent of the screen width and are
            // drawn around their texture centres.
            Vector2 exitPos = new Vector2(SaveLoadComponent.screenResolution.X * 0.45f, SaveLoadComponent.screenResolution.Y - (150 * SaveLoadComponent.zoomLevel));
            ScreenManager.SpriteBatch.Draw(Btn_ExitTexture, exitPos,
                null, Color.White, 0, new Vector2(Btn_ExitTexture.Width, Btn_ExitTexture.Height) * 0.5f,
               SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Menu", exitPos + new Vector2(-(150 * SaveLoadComponent.zoomLevel), -(33 * SaveLoadComponent.zoomLevel)), menuColor, 0,
                                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            // Start is dimmed to at most alpha 150 and fades with the transition. In the lobby it
            // turns fully white under the same ready rule HandleInput uses for Start.
            Color startTextColor = new Color((byte)255, (byte)255, (byte)255, (byte)(150 * (1 - TransitionPosition)));

            if (!gameStarted)
            {
                bool someoneHasSelectedColor = false;
                bool allActivePlayersHasSelectedColor = false;
                for (int i = 0; i < 4; i++)
                {
                    if (Players[i].hasSelectedColor)
                    {
                        someoneHasSelectedColor = true;
                    }
                    if (Players[i].active)
                    {
                        if (!Players[i].hasSelectedColor)
                        {
                            allActivePlayersHasSelectedColor = true;
                        }
                    }
                }
                if (someoneHasSelectedColor && !allActivePlayersHasSelectedColor)
                {
                    startTextColor = Color.White;
                }
            }

            Vector2 startPos = new Vector2(SaveLoadComponent.screenResolution.X * 0.55f, SaveLoadComponent.screenResolution.Y - (150 * SaveLoadComponent.zoomLevel));
            ScreenManager.SpriteBatch.Draw(Btn_StartTexture, startPos,
                null, startTextColor, 0, new Vector2(Btn_StartTexture.Width, Btn_StartTexture.Height) * 0.5f,
                SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Start", startPos + new Vector2(40 * SaveLoadComponent.zoomLevel, -(33 * SaveLoadComponent.zoomLevel)), startTextColor, 0,
                                    Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            Vector2 stringPos = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f, SaveLoadComponent.screenResolution.Y - 183 * SaveLoadComponent.zoomLevel);

            // The current level is centred between the two buttons by using half its measured size
            // as the origin.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, currentLevel.ToString(),
                                                stringPos, startTextColor, 0, ScreenManager.Font.MeasureString(currentLevel.ToString()) * 0.5f,  SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);

            // In trial mode the lobby shows the player limit and the buy prompt, and a running
            // game shows only the trial label.
            if (Guide.IsTrialMode)
            {
                if (!gameStarted)
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Trial Mode, Max 2 players. Press (X) to Buy", new Vector2(150 * SaveLoadComponent.zoomLevel, SaveLoadComponent.screenResolution.Y - (120 * SaveLoadComponent.zoomLevel)), 
                        menuColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                }
                else
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Trial Mode", new Vector2(150 * SaveLoadComponent.zoomLevel, SaveLoadComponent.screenResolution.Y - 120 * SaveLoadComponent.zoomLevel), 
                        menuColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                }
            }
            ScreenManager.SpriteBatch.End();
        }
    }
}
