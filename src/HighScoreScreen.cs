/*
 * Shows a popup with two score tables side by side for the current game mode: a local list read
 * from the save component, and a global list that is fetched only when a signed-in gamer may use
 * online sessions and is otherwise a single message row. When built with the players after a game,
 * it first records each player who picked a color, using a score of level minus one, and Draw then
 * highlights the rows that match a player's tag and score. When opened from the menu, left and
 * right on the menu controls switch between the two game modes and reload both lists. Both
 * constructors end in Initialize, so the lists exist before the first Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Dancing
{
    class HighScoreScreen : GameScreen
    {
        /// <summary>
        /// Copy of the four players from the finished game; it stays null when the screen is opened
        /// from the menu, which turns off row highlighting in Draw.
        /// </summary>
        PlayerCharacter[] players;

        Texture2D HS_backPlate;

        /// <summary>
        /// Highlight bars drawn behind matching rows, one for the local table and one for the
        /// global table.
        /// </summary>
        Texture2D HS_markPos;
        Texture2D HS_markPosGlobal;

		  /// <summary>
		  /// Thumbstick hint drawn between the two mode labels, only when the screen was opened
		  /// from the menu.
		  /// </summary>
		  Texture2D LeftThumbHorTexture;

		//List of highscores
        HighScoreList localHighscoreList;
        /// <summary>
        /// Filled by LoadScores; without online access it holds one placeholder entry that carries
        /// a message instead of scores.
        /// </summary>
        HighScoreList globalHighscoreList;
		  
		//Variable used to check from where the screen was accessed
		private bool fromGame;
		
		//Constructor if accessed from game
        public HighScoreScreen(PlayerCharacter[] players)
        {
            fromGame = true;

            // Scores are written only outside trial mode; in trial mode the players array is never
            // kept, so Draw highlights nothing.
            if(!Guide.IsTrialMode)
            {
                //Save scores
                this.players = new PlayerCharacter[4];
                // Expects at least four players; the index doubles as the PlayerIndex value, so
                // the player at index 2 is saved under PlayerIndex.Three.
                for(int i=0; i<4; i++)
                {
                    this.players[i] = players[i];
                    if(players[i].hasSelectedColor)
                    {
                        // The saved score is level minus one, so a player who ends on level 5 is
                        // stored as 4; Draw applies the same subtraction to find that row again.
                        SaveLoadComponent.Global.SetNewScore((PlayerIndex)i, players[i].level-1, SaveLoadComponent.gameMode, "");
                    }
                }
                // Gives the save component one Update call right away, with a new GameTime, before
                // Initialize reads the lists back.
                SaveLoadComponent.Global.Update(new GameTime());
            }
            //Initialize
            Initialize();
        }
		  //Constructor if accessed from menu
        public HighScoreScreen()
        {
            fromGame = false;
            //Initialize
            Initialize();
        }
		  //Function containing stuff needed for both constructors, initialization(calls itself from constructors)
        private void Initialize()
        {
            // Half-second transition each way; Draw ties size, rotation and fade to the transition
            // values.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // As a popup, this screen does not make the screen manager mark the screens below it
            // as covered.
            IsPopup = true;

            LoadScores();
        }
		  //Load Scores - Local from file and Global from Xbox Live(if online)
        private void LoadScores()
        {
            // Online access counts as soon as any one signed-in gamer may join online sessions.
            bool onlineAccess = false;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.Privileges.AllowOnlineSessions)
                {
                    onlineAccess = true;
                }
            }

            //Get Score
            localHighscoreList = SaveLoadComponent.Global.GetHighscores(true, 10, SaveLoadComponent.gameMode);
            // The first GetHighscores argument is true for the local list and false for the global
            // list, and the global list is requested only with online access.
            if (onlineAccess)
            {
                globalHighscoreList = SaveLoadComponent.Global.GetHighscores(false, 10, SaveLoadComponent.gameMode);
            }
            else
            {
                // The placeholder's single entry has empty text fields apart from Gamer, so Draw
                // shows only the message, in the gamer column of the global table.
                globalHighscoreList = new HighScoreList();
                globalHighscoreList.Name = "Global";
                Highscore highscore = new Highscore();
                highscore.ScoreString = "";
                highscore.ListPositionString = "";
                highscore.GlobalListPositionString = "";

                // The trial check comes first, so a trial player without online access sees the
                // trial text rather than the Gold-only text.
                if (Guide.IsTrialMode)
                {
                    highscore.Gamer = "\n\nGlobal Highscores\nis not avaliable in\ntrial mode!\n\n\nGlobal Highscores\nrequires Xbox\nLive Gold.";
                }
                else
                {
                    highscore.Gamer = "\n\n Xbox Live Gold \n\n  is required for \n\nGlobal Highscores";
                }

                globalHighscoreList.Add(highscore);
            }
        }
		  //Load Content - HighScoreScreen
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            HS_backPlate = content.Load<Texture2D>("Textures/HS_backPlate");

            HS_markPos = content.Load<Texture2D>("Textures/HS_markPos");
            HS_markPosGlobal = content.Load<Texture2D>("Textures/HS_markPosGlobal");

            LeftThumbHorTexture = content.Load<Texture2D>("Textures/Menu/leftThumbHor");

            base.LoadContent();
        }
		  //Unload Content - HighScoreScreen
        public override void UnloadContent()
        {
            // Only the references are cleared here; the game's shared ContentManager still holds
            // the loaded assets.
            HS_backPlate = null;

            HS_markPos = null;
            HS_markPosGlobal = null;

            LeftThumbHorTexture = null;

            base.UnloadContent();
        }
		  //Exit screen
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // A or B from the controlling player closes the screen; the out index is not used
            // afterwards.
            if(input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
            else if(!fromGame)
            {
                // Right moves from Lives to NoLives and left moves back, and each mode change
                // reloads both lists for the new mode; pressing toward the mode already shown
                // changes nothing.
                if (input.IsMenuRight(ControllingPlayer) && SaveLoadComponent.gameMode == GameMode.Lives)
                {
                    SaveLoadComponent.gameMode = GameMode.NoLives;
                    LoadScores();
                }
                if (input.IsMenuLeft(ControllingPlayer) && SaveLoadComponent.gameMode == GameMode.NoLives)
                {
                    SaveLoadComponent.gameMode = GameMode.Lives;
                    LoadScores();
                }
                LoadScores();
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // Darkens the screens below by up to alpha 150 of 255, easing off as
            // TransitionPosition rises toward 1.
            ScreenManager.FadeBackBufferToBlack((int)((1.0f - TransitionPosition) * 150));

            // Both colors carry TransitionAlpha, so all text fades together with the screen.
            Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            Color colorShadow = new Color((byte)0, (byte)0, (byte)0, TransitionAlpha);

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            //Draw backplate
            Vector2 backplatePosition = new Vector2((SaveLoadComponent.screenResolution.X - HS_backPlate.Width * SaveLoadComponent.zoomLevel) / 2, (SaveLoadComponent.screenResolution.Y - HS_backPlate.Height * SaveLoadComponent.zoomLevel) / 2);
            // The backplate is centered by its scaled size; a 1000-pixel-wide plate at zoom 1 on a
            // 1920-pixel screen starts at x 460. Scale is zoom times one minus TransitionPosition,
            // so the plate shrinks to nothing while rotating by TransitionPosition radians as the
            // screen leaves.
            ScreenManager.SpriteBatch.Draw(HS_backPlate, backplatePosition, null, color, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);

            //Draw Scores
            Vector2 localPosition = new Vector2((SaveLoadComponent.screenResolution.X - HS_backPlate.Width*SaveLoadComponent.zoomLevel) * 0.5f, (SaveLoadComponent.screenResolution.Y - HS_backPlate.Height * SaveLoadComponent.zoomLevel) * 0.5f);
            // Rows start 20 scaled pixels right of and 85 below the backplate's top-left corner.
            localPosition.X += 20 * SaveLoadComponent.zoomLevel;
            localPosition.Y += 85 * SaveLoadComponent.zoomLevel;
            
            //Print scores local
            foreach (Highscore highscore in localHighscoreList)
            {
                // Highlighting runs only when the screen came from a finished game outside trial
                // mode.
                if (players != null)
                {
                    bool highLighted = false;
                    for (int i = 0; i < 4; i++)
                    {
                        // A row matches when a player's level minus one equals its score and the
                        // gamer tag is identical, so two identical rows are both marked.
                        if (players[i].level - 1 == highscore.Score && players[i].gamerTag == highscore.Gamer)
                        {
                            highLighted = true;
                            break;
                        }
                    }

                    if (highLighted)
                    {
                        // The bar sits 10 scaled pixels below the row's top and fades from alpha
                        // 200 as the screen transitions off.
                        ScreenManager.SpriteBatch.Draw(HS_markPos, localPosition + new Vector2(0, 10 * SaveLoadComponent.zoomLevel), null, new Color((byte)255, (byte)255, (byte)255, (byte)(200 * (1 - TransitionPosition))), 0f, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0f);
                    }
                }

                // Column offsets of 45, 130, 530 and 700 scaled pixels hold rank, gamer, score and
                // global rank.
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.ListPositionString, localPosition + new Vector2(45 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel*(1-TransitionPosition), SpriteEffects.None, 0);

                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.Gamer, localPosition + new Vector2(130 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.ScoreString, localPosition + new Vector2(530 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.GlobalListPositionString, localPosition + new Vector2(700 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);


                // Each row advances 61 scaled pixels, so at zoom 1 the tenth row starts 549 pixels
                // below the first.
                localPosition.Y += 61 * SaveLoadComponent.zoomLevel;
            }
            // The caption uses a fixed height of 850 scaled pixels rather than the row cursor, so
            // it stays in place however many rows were drawn.
            if (SaveLoadComponent.gameMode == GameMode.Lives)
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "NORMAL MODE", new Vector2(localPosition.X + 250 * SaveLoadComponent.zoomLevel, 850 * SaveLoadComponent.zoomLevel), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
            }
            else
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "EXTREME MODE", new Vector2(localPosition.X + 250 * SaveLoadComponent.zoomLevel, 850 * SaveLoadComponent.zoomLevel), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
            }
            //Draw global list!
            localPosition = new Vector2((SaveLoadComponent.screenResolution.X - HS_backPlate.Width * SaveLoadComponent.zoomLevel) * 0.5f, (SaveLoadComponent.screenResolution.Y - HS_backPlate.Height * SaveLoadComponent.zoomLevel) * 0.5f);
            // The global table starts 1000 scaled pixels right of the backplate's left edge, at
            // the same height as the local table.
            localPosition.X += 1000 * SaveLoadComponent.zoomLevel;
            localPosition.Y += 85 * SaveLoadComponent.zoomLevel;

            //Print scores global
            foreach (Highscore highscore in globalHighscoreList)
            {
                // Same matching rule as the local table, but drawn with the global highlight
                // texture.
                if (players != null)
                {
                    bool highLighted = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (players[i].level - 1 == highscore.Score && players[i].gamerTag == highscore.Gamer)
                        {
                            highLighted = true;
                            break;
                        }
                    }

                    if (highLighted)
                    {
                        ScreenManager.SpriteBatch.Draw(HS_markPosGlobal, localPosition + new Vector2(0, 10 * SaveLoadComponent.zoomLevel), null, new Color((byte)255, (byte)255, (byte)255, (byte)(200 * (1 - TransitionPosition))), 0f, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0f);
                    }
                }

                // The global table has three columns at offsets 0, 100 and 500: global rank, gamer
                // and score.
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.GlobalListPositionString, localPosition + new Vector2(0 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);

                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.Gamer, localPosition + new Vector2(100 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, highscore.ScoreString, localPosition + new Vector2(500 * SaveLoadComponent.zoomLevel, 0), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);


                localPosition.Y += 61 * SaveLoadComponent.zoomLevel;
            }

            // The row loop never changes localPosition.X, so this caption sits 165 scaled pixels
            // right of the global table's start.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "GLOBAL SCORE", new Vector2(localPosition.X + 165 * SaveLoadComponent.zoomLevel, 850 * SaveLoadComponent.zoomLevel), colorShadow, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
		  
			// Mode switch hint: the two mode names flank the thumbstick icon near the screen
			// center, 400 scaled pixels to the left and 300 to the right.
			if(!fromGame)
			{
		  		ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "NORMAL MODE", new Vector2((SaveLoadComponent.screenResolution.X) * 0.5f - 400 * SaveLoadComponent.zoomLevel, 950 * SaveLoadComponent.zoomLevel), color, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition),SpriteEffects.None, 0);
		  		ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "EXTREME MODE", new Vector2((SaveLoadComponent.screenResolution.X) * 0.5f + 300 * SaveLoadComponent.zoomLevel, 950 * SaveLoadComponent.zoomLevel), color, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition),SpriteEffects.None, 0);
		  		ScreenManager.SpriteBatch.Draw(LeftThumbHorTexture, new Vector2((SaveLoadComponent.screenResolution.X) * 0.5f - 5 * SaveLoadComponent.zoomLevel, 930 * SaveLoadComponent.zoomLevel), null, color, TransitionPosition * 1, Vector2.Zero, SaveLoadComponent.zoomLevel * (1 - TransitionPosition), SpriteEffects.None, 0);
			}
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
