/*
 * Runs the title screen: a logo slides in, a credits line cycles along the bottom, and button
 * prompts fade in once the slide ends. HandleInput takes a signed-in player who pressed A, Start,
 * Enter or, outside trial mode, Y, and sets loading. Draw then shows LOADING and sets
 * loadingDrawn, and only after that does Update open the storage device selector. Its async
 * callbacks set up saving on the chosen device, may ask to transfer older highscores through a
 * second selector, and then either reset to the prompt or set wantOut. Once wantOut is set, Update
 * fades everything out and swaps this screen for the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Threading;
namespace Dancing
{
    class IntroScreen : GameScreen
    {
        #region Properties

        /// <summary>
        /// Fade factor from 0 to 1 for the background, logo and credits. Update holds it at 1 until
        /// wantOut is set, then lowers it by 1 per second. At 0 the main menu is loaded.
        /// </summary>
        float melrirexAlphaTime = 0;
        /// <summary>
        /// Slide-in progress of the logo, from 0 to 1, rising at 0.55 per second. It takes about
        /// 1.8 seconds to reach 1, and it must reach 1 before the button help is drawn.
        /// </summary>
        float melrirexIntroTime = 0;
        /// <summary>
        /// Second stage after the slide-in, rising at 2 per second (about half a second). Only once
        /// it hits 1 does helperAlpha start to rise.
        /// </summary>
        float stampTime = 0;
        /// <summary>
        /// Seconds the current credit line stays still before the next one scrolls in. It is
        /// counted down in Draw and reset to 1.5 each time the line changes.
        /// </summary>
        double developerDisplayTime = 1.5;

        #endregion
        #region Enumerators

        enum IntroState
        {
            Empty,
            Minetix,
            Melrirex,
        }
        #endregion

        #region Fields

        IntroState State
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;
            }
        }
        /// <summary>
        /// Its setter returns early when given the same value, so assigning the current state does
        /// nothing.
        /// </summary>
        IntroState state = IntroState.Minetix;
        Color color = Color.White;
        Color nextDevColor = Color.White;
        Color prevDevColor = Color.White;

        Texture2D bobbyLogoTexture;
        Texture2D creditsBackTexture;
        Texture2D aButtonTexture;
        Texture2D yButtonTexture;
        Texture2D backArrowTexture;
        SpriteFont font;
        /// <summary>
        /// Credit lines shown one at a time. nextDeveloperID and prevDeveloperID index into this
        /// array and wrap around by its length.
        /// </summary>
        string[] developers = new string[] { "Programmer - Alex Morgan", "Art - Jamie Lindqvist", "Music - Sam Porter", "Sound - Chris Baker & Alex Morgan", "Testing - Robin Hale", "studio.example" };
        int nextDeveloperID = (int)RandomMath.RandomBetween(0, 6);
        int prevDeveloperID;
        /// <summary>
        /// Both positions start at the zero vector, which is above the credit line, so the first
        /// Draw snaps the next line straight into place.
        /// </summary>
        Vector2 nextDevPosition;
        Vector2 prevDevPosition;
        #endregion
        #region Initialization
        /// <summary>
        /// The screen fades in over one second and fades out over 0.4 seconds.
        /// </summary>
        public IntroScreen()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.4);
        }
        public override void LoadContent()
        {
            // These assets come from the game's shared ContentManager, which keeps ownership of
            // them, so UnloadContent only drops the references.
            ContentManager content = ScreenManager.Game.Content;
            aButtonTexture = content.Load<Texture2D>("Textures/Menu/A");
            yButtonTexture = content.Load<Texture2D>("Textures/Buttons/Btn_Y");
            bobbyLogoTexture = content.Load<Texture2D>("Textures/bobbyLogo");
            creditsBackTexture = content.Load<Texture2D>("Textures/creditsBack");
            font = content.Load<SpriteFont>("Fonts/calibri_bold");
            backArrowTexture = content.Load<Texture2D>("Textures/Menu/S_BackArrow");
            base.LoadContent();
        }
        public override void UnloadContent()
        {
            bobbyLogoTexture = null;
            creditsBackTexture = null;
            aButtonTexture = null;
            yButtonTexture = null;
            backArrowTexture = null;
            base.UnloadContent();
        }
        #endregion
        /// <summary>
        /// Advances the intro timers in stages, each starting only when the one before reaches 1.
        /// The stages run from waitTime to melrirexIntroTime to stampTime to helperAlpha. When
        /// wantOut is set it runs the fade-out instead, and it starts the storage selector once a
        /// player has been picked.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            if (wantOut)
            {
                // The help prompts fade at 3 per second, so they disappear in about a third of a
                // second, well before the one-second main fade ends.
                helperAlpha = Math.Max(0f, helperAlpha - (float)gameTime.ElapsedGameTime.TotalSeconds * 3f);
                if (melrirexAlphaTime > 0)
                {
                    melrirexAlphaTime = Math.Max(melrirexAlphaTime - (float)gameTime.ElapsedGameTime.TotalSeconds * 1f, 0);
                }
                else
                {
                    melrirexAlphaTime = 0;
                    // The IsExiting check makes sure LoadMainMenuScreen runs only once, even
                    // though melrirexAlphaTime stays at 0 on later frames.
                    if (!IsExiting)
                    {
                        LoadMainMenuScreen();
                    }
                }
            }
            else
            {
                melrirexAlphaTime = 1f;
                // waitTime starts at 0, so the first update pushes it below zero and the slide-in
                // begins at once.
                waitTime -= (float)gameTime.ElapsedGameTime.TotalSeconds * 0.75f;
                if (waitTime < 0)
                {
                    waitTime = 0;
                    melrirexIntroTime += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.55f;
                    if (melrirexIntroTime >= 1f)
                    {
                        melrirexIntroTime = 1f;
                        stampTime += (float)gameTime.ElapsedGameTime.TotalSeconds * 2f;
                        if (stampTime >= 1f)
                        {
                            stampTime = 1f;
                            if (wantOut)
                            {
                                State = IntroState.Empty;
                            }
                            // helperAlpha rises 1 per second and is capped at 1. Draw uses it as
                            // the alpha for the A and Y prompts.
                            helperAlpha = Math.Min(helperAlpha + (float)gameTime.ElapsedGameTime.TotalSeconds * 1f, 1.0f);
                        }
                    }
                }
            }
            if (!wantOut)
            {
                if (aPressed || yPressed)
                {
                    // The selector waits until Draw has shown LOADING at least once, until no
                    // Guide is open, and until no selector is already in flight. Until then
                    // aPressed and yPressed stay set, so the attempt is retried on each later
                    // frame.
                    if (loadingDrawn && !Guide.IsVisible && !beganStorageDeviceSelector)
                    {
                        try
                        {
                            // Y leads to StartWithTransfer, which always offers the highscore
                            // transfer. A and Start lead to LoadMainMenu, which offers it only to
                            // a new user.
                            if (yPressed)
                                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(StartWithTransfer), null);
                            else
                                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(LoadMainMenu), null);
                            aPressed = false;
                            yPressed = false;
                            loading = true;
                            beganStorageDeviceSelector = true;
                        }
                        catch
                        {
                            // If the Guide refuses to open, loading is cleared, which shows the
                            // button help again. aPressed, yPressed and selectedPlayerIndex stay
                            // as they were.
                            loading = false;
                        }
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #region Input
        public override void HandleInput(InputState input)
        {
            // Input is ignored while fading out and after a player has been chosen. That keeps a
            // second press from starting another selector, until a callback resets
            // selectedPlayerIndex to -1.
            if (!wantOut && selectedPlayerIndex < 0)
            {

                int newPlayerIndex = -1;
                PlayerIndex player;
                // By C# precedence the Y key and button are joined to !Guide.IsTrialMode alone, so
                // in trial mode only A, Start and Enter start the game.
                if (input.IsNewButtonPress(Buttons.A, null, out player) ||
            input.IsNewKeyPress(Keys.A, null, out player) ||
            ((input.IsNewButtonPress(Buttons.Y, null, out player)) ||
            input.IsNewKeyPress(Keys.Y, null, out player)) && !Guide.IsTrialMode ||
            input.IsNewButtonPress(Buttons.Start, null, out player) ||
                input.IsNewKeyPress(Keys.Enter, null, out player))
                {
                    if (selectedPlayerIndex < 0)
                    {
                        AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
                        newPlayerIndex = (int)player;
                        //Activate the Signin Tray if no profile is loaded for this player
                        if (SaveLoadComponent.IsPlayerSignedIn(player) && GamePad.GetCapabilities((PlayerIndex)newPlayerIndex).IsConnected)
                        {
                            //Do nothing if Dashboard is up
                            if (!Guide.IsVisible)
                            {
                                selectedPlayerIndex = newPlayerIndex;

                                // The press is tested again here to tell Y from the other buttons,
                                // because the check above merged them into one branch.
                                if (input.IsNewButtonPress(Buttons.Y, null, out player) ||
                                    input.IsNewKeyPress(Keys.Y, null, out player))
                                    yPressed = true;
                                else
                                    aPressed = true;

                                loading = true;
                            }
                        }
                        else if (!Guide.IsVisible) //Don't show signinchanger if dashboard is up
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                }
                //Ask to quit game on back
                else if ((input.IsNewButtonPress(Buttons.B, null, out player) ||
                    input.IsNewButtonPress(Buttons.Back, null, out player) ||
                input.IsNewKeyPress(Keys.B, null, out player)))
                {
                    // B, Back or the B key opens a quit dialog. If the player accepts,
                    // ExitMessageBoxAccepted is called through its ExitGameEH event.
                    if (selectedPlayerIndex < 0)
                    {
                        ExitMessageScreen screen = new ExitMessageScreen();
                        screen.ExitGameEH += this.ExitMessageBoxAccepted;
                        ScreenManager.AddScreen(screen, player);
                    }
                }

                base.HandleInput(input);
            }
        }
        #endregion
        #region Draw
        /// <summary>
        /// Handler for the quit dialog. The IsExiting check keeps Game.Exit and ExitScreen from
        /// running twice.
        /// </summary>
        protected void ExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (!IsExiting)
            {
                ScreenManager.Game.Exit();
                ExitScreen();
            }
        }
        public override void Draw(GameTime gameTime)
        {
            #region Draw Background
            // The static credit line uses the lower of the screen transition alpha and the fade
            // factor scaled to 0–255.
            this.color.A = (byte)Math.Min(base.TransitionAlpha, melrirexAlphaTime * 255f);
            // The logo moves in from 2000 pixels to the right of centre by 2000*(1-pos). For
            // example, at melrirexIntroTime 0.5, pos = 0.5^0.9 ≈ 0.536, so the logo sits about 928
            // pixels right of centre. At 1 it is centred.
            float pos = (float)Math.Pow(melrirexIntroTime, 0.9f);
            // The vertical centring counts 50 extra pixels below the logo's height, so the logo
            // sits slightly above the true centre.
            Vector2 bobbyLogoPosition = new Vector2((SaveLoadComponent.screenResolution.X - bobbyLogoTexture.Width * SaveLoadComponent.zoomLevel) * 0.5f + 2000f * (1 - pos), (SaveLoadComponent.screenResolution.Y - (bobbyLogoTexture.Height + 50) * SaveLoadComponent.zoomLevel) * 0.5f);
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            ScreenManager.SpriteBatch.Draw(creditsBackTexture, new Vector2((200) * SaveLoadComponent.zoomLevel, 841 * SaveLoadComponent.zoomLevel), null, new Color((byte)255, (byte)255, (byte)255, (byte)(melrirexAlphaTime * 255f)), 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);
            ScreenManager.SpriteBatch.Draw(bobbyLogoTexture, bobbyLogoPosition, null, new Color((byte)255, (byte)255, (byte)255, (byte)(melrirexAlphaTime * 255f)), 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);
            // Fixed spot where a credit line rests: 255 pixels in and 199.5 pixels above the
            // bottom of the viewport, scaled by zoom.
            Vector2 credPosition = new Vector2((255) * SaveLoadComponent.zoomLevel, ScreenManager.GraphicsDevice.Viewport.Height - 199.5f * SaveLoadComponent.zoomLevel);

            // While the next line is at or above the resting spot, it is held there and drawn
            // fully. Otherwise both lines scroll up in the else branch.
            if (nextDevPosition.Y <= credPosition.Y)
            {
                nextDevPosition.Y = credPosition.Y;
                ScreenManager.SpriteBatch.DrawString(font, developers[nextDeveloperID], credPosition, color, 0, Vector2.Zero, 1.05f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                developerDisplayTime -= gameTime.ElapsedGameTime.TotalSeconds;
                if (developerDisplayTime <= 0)
                {
                    developerDisplayTime = 1.5;
                    prevDevPosition.X = credPosition.X;
                    prevDevPosition.Y = credPosition.Y;
                    nextDevPosition.X = credPosition.X;
                    // When the time runs out, the old line takes the resting spot and the new line
                    // is placed 112.5 zoomed pixels below it, which starts the scroll.
                    nextDevPosition.Y = credPosition.Y + 112.5f * SaveLoadComponent.zoomLevel;

                    prevDeveloperID = nextDeveloperID;
                    // The index wraps by the array length. For example, with six lines, ID 5
                    // becomes 6 % 6 = 0.
                    nextDeveloperID = ++nextDeveloperID % developers.Length;
                }
            }
            else
            {
                // Both lines move up one pixel per drawn frame, so the scroll speed follows the
                // frame rate, not elapsed time.
                prevDevPosition.Y -= 1f;
                nextDevPosition.Y -= 1f;

                float nextAlpha = Math.Min(melrirexAlphaTime, 1f - MathHelper.Clamp(Math.Abs(credPosition.Y - nextDevPosition.Y) * 0.05f, 0f, 1f));
                float prevAlpha = Math.Min(melrirexAlphaTime, 1f - MathHelper.Clamp(Math.Abs(prevDevPosition.Y - credPosition.Y) * 0.05f, 0f, 1f));

                nextDevColor.A = (byte)(nextAlpha * 255);
                prevDevColor.A = (byte)(prevAlpha * 255);

                ScreenManager.SpriteBatch.DrawString(font, developers[prevDeveloperID], prevDevPosition, prevDevColor, 0, Vector2.Zero, 1.05f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(font, developers[nextDeveloperID], nextDevPosition, nextDevColor, 0, Vector2.Zero, 1.05f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0);
            }

            //DRAW BUTTON HELP
            if (melrirexIntroTime >= 1f && !loading)
            {
                Color helpColor = new Color((byte)255, (byte)255, (byte)255, (byte)(helperAlpha * 255f));
                ScreenManager.SpriteBatch.Draw(aButtonTexture, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width - 415f * SaveLoadComponent.zoomLevel, ScreenManager.GraphicsDevice.Viewport.Height - 180f * SaveLoadComponent.zoomLevel), null, helpColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                ScreenManager.SpriteBatch.Draw(backArrowTexture, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width - 355f * SaveLoadComponent.zoomLevel, ScreenManager.GraphicsDevice.Viewport.Height - 175f * SaveLoadComponent.zoomLevel), null, helpColor, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.FlipHorizontally, 0.0f);


                // The Y transfer prompt is drawn only outside trial mode, matching the Y check in
                // HandleInput.
                if (!Guide.IsTrialMode)
                {
                    //SHOW "HIGHSCORE TRANSFER"
                    Vector2 yTextPosition = new Vector2((150) * SaveLoadComponent.zoomLevel, 120 * SaveLoadComponent.zoomLevel);
                    ScreenManager.SpriteBatch.Draw(yButtonTexture, yTextPosition, null, helpColor, 0, Vector2.Zero, 0.75f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    yTextPosition.X += 63 * SaveLoadComponent.zoomLevel;
                    yTextPosition.Y += 33 * SaveLoadComponent.zoomLevel;
                    // The text is drawn twice: a dark copy first, then a lighter copy 1.5 zoomed
                    // pixels down and to the right on top of it.
                    Color darkColor = new Color((byte)16, (byte)28, (byte)40, helpColor.A);
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "   Transfer Highscores\nfrom previous version", yTextPosition, darkColor, 0.0f, Vector2.Zero, 0.675f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    yTextPosition.X += 1.5f * SaveLoadComponent.zoomLevel;
                    yTextPosition.Y += 1.5f * SaveLoadComponent.zoomLevel;
                    Color tintColor = new Color((byte)155, (byte)183, (byte)205, helpColor.A);
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "   Transfer Highscores\nfrom previous version", yTextPosition, tintColor, 0.0f, Vector2.Zero, 0.675f * SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                }
            }
            #endregion

            #region Loading Animation Screen
            if (loading)
            {
                // Setting this here is what lets Update go ahead and open the storage selector.
                loadingDrawn = true; //true after first time loading screen have been drawn at least

                String text = "LOADING";
                // The text's origin is half its measured size, so it is centred on the screen's
                // horizontal midpoint. Its alpha falls as TransitionPosition rises.
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, text,
                        new Vector2(SaveLoadComponent.screenResolution.X * 0.5f, SaveLoadComponent.screenResolution.Y - 300 * SaveLoadComponent.zoomLevel),
                        new Color(1, 1, 1, 1 - TransitionPosition), 0,
                        ScreenManager.Font.MeasureString(text) * 0.5f, SaveLoadComponent.zoomLevel * 0.6f,
                        SpriteEffects.None, 0);
            }
            #endregion
            ScreenManager.SpriteBatch.End();
        }
        #endregion

        #region Load Main Menu Screen
        /// <summary>
        /// Callback for the selector started by A or Start. After ending the selector it waits up
        /// to about 1.1 seconds, in 100 ms sleeps, for the Guide to close. With no device (for
        /// example when the player cancels), it clears loading and selectedPlayerIndex so the
        /// prompt takes input again.
        /// </summary>
        protected void LoadMainMenu(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                beganStorageDeviceSelector = false;
                StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                int counter = 0;
                while (Guide.IsVisible)
                {
                    if (counter > 10) break;
                    Thread.Sleep(100);
                    counter++;
                }
                if (device != null)
                {
                    // The device and player are stored before the volumes are set, since
                    // setVolumes comes after loading the settings.
                    SaveLoadComponent.Global.InitializeComponent(device, (PlayerIndex)selectedPlayerIndex);
                    AudioManager.setVolumes();
                    //Start transfer sequence if returning user but new user in Sqong 1.2
                    if (SaveLoadComponent.newUser && !Guide.IsTrialMode)
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.BeginShowMessageBox((PlayerIndex)selectedPlayerIndex, "Transfer Saved Data?", "If you've played an earlier version of Bobby Says and would like to keep your Highscores, press Tranfer. Otherwise, press Skip.", new String[2] { "Transfer", "Skip" }, 0, MessageBoxIcon.Alert, new AsyncCallback(TransferGuideBegin), null);
                        }
                        else
                        {
                            // If the Guide is still open after the wait, a message box can't be
                            // shown, so the player is sent back to the prompt.
                            loading = false;
                            selectedPlayerIndex = -1;
                        }
                    }
                    else
                    {
                        wantOut = true;
                        SaveLoadComponent.newUser = false;
                    }
                }
                else
                {
                    loading = false;
                    selectedPlayerIndex = -1;
                }
            }
        }
        /// <summary>
        /// Shows LOADING and hides the button help. The callbacks clear it whenever they send the
        /// player back to the prompt.
        /// </summary>
        bool loading = false;
        bool loadingDrawn = false;
        bool aPressed = false;
        bool yPressed = false;
        float helperAlpha = 0f; //Alpha of the A- and Y- help boxes
        /// <summary>
        /// Index of the chosen player, or -1 when none has been chosen. HandleInput only takes a
        /// new player while it is -1.
        /// </summary>
        int selectedPlayerIndex = -1;
        float waitTime = 0;
        /// <summary>
        /// Once set, Update stops the intro, fades the screen out and loads the main menu. It is
        /// only set after setup has finished or transfer has been skipped.
        /// </summary>
        bool wantOut = false;
        /// <summary>
        /// Callback for the selector started by Y. It sets up the device the same way as
        /// LoadMainMenu, but offers the transfer whether or not the user is new.
        /// </summary>
        protected void StartWithTransfer(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                beganStorageDeviceSelector = false;
                StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                int counter = 0;
                while (Guide.IsVisible)
                {
                    if (counter > 10) break;
                    Thread.Sleep(100);
                    counter++;
                }
                if (device != null)
                {
                    SaveLoadComponent.Global.InitializeComponent(device, (PlayerIndex)selectedPlayerIndex);
                    AudioManager.setVolumes();
                    //Start transfer sequence even if not returning user but new user in Sqong 1.2
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox((PlayerIndex)selectedPlayerIndex, "Transfer Saved Data?", "If you've played an earlier version of Sqong and would like to keep your Highscores, press Tranfer. Otherwise, press Skip.", new String[2] { "Transfer", "Skip" }, 0, MessageBoxIcon.Alert, new AsyncCallback(TransferGuideBegin), null);
                    }
                    else
                    {
                        loading = false;
                        selectedPlayerIndex = -1;
                    }
                }
                else
                {
                    loading = false;
                    selectedPlayerIndex = -1;
                }
            }
        }
        /// <summary>
        /// Handles the transfer question. Button 0 ("Transfer") opens a second storage selector for
        /// the same player. "Skip", or closing the box (a null result), sets wantOut and clears
        /// newUser.
        /// </summary>
        protected void TransferGuideBegin(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                int? choice = Guide.EndShowMessageBox(result);
                if (choice.HasValue && choice.Value == 0)
                {
                    // This waits longer than the other callbacks, up to about 3.1 seconds, for the
                    // message box to close before a new selector can open.
                    int counter = 0;
                    while (Guide.IsVisible)
                    {
                        if (counter > 30) break;
                        Thread.Sleep(100);
                        counter++;
                    }
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowStorageDeviceSelector((PlayerIndex)selectedPlayerIndex, new AsyncCallback(TransferGuideLoad), null);
                        // The flag is set here too, so Update won't open another selector while
                        // this one is pending.
                        beganStorageDeviceSelector = true; //Call storeage device
                    }
                    else
                    {
                        loading = false;
                        selectedPlayerIndex = -1;
                    }
                }
                else
                {
                    wantOut = true;
                    SaveLoadComponent.newUser = false;
                }
            }
        }
        /// <summary>
        /// True while a storage selector started here is open. Each selector callback clears it
        /// first.
        /// </summary>
        bool beganStorageDeviceSelector = false;
        /// <summary>
        /// Loads the old settings from the chosen device, saves them, and leaves. A load error
        /// sends the player back to the press-start prompt, with nothing saved.
        /// </summary>
        protected void TransferGuideLoad(IAsyncResult result) //Loads Sqong 1.2 save data
        {
            if (result.IsCompleted)
            {
                beganStorageDeviceSelector = false;
                StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                int counter = 0;
                while (Guide.IsVisible)
                {
                    if (counter > 30) break;
                    Thread.Sleep(100);
                    counter++;
                }
                // The load needs a device that is still connected and a closed Guide. Failing any
                // of these sends the player back to the prompt.
                if (device != null && device.IsConnected && !Guide.IsVisible)
                {
                    try
                    {
                        // The container is opened under the game's title, and the using block
                        // disposes it even if LoadSettings throws.
                        using (StorageContainer container = device.OpenContainer(SaveLoadComponent.gameTitle))
                        {
                            SaveLoadComponent.Global.LoadSettings(true, container);
                            container.Dispose();
                        }
                        device = null;
                    }
                    catch
                    {
                        loading = false;
                        selectedPlayerIndex = -1;
                        return;
                    }

                    SaveLoadComponent.Global.SaveRequest(false);
                    AudioManager.setVolumes();
                    // The message box has no callback, so wantOut below starts the fade-out while
                    // it is still on screen.
                    Guide.BeginShowMessageBox("Transfer Complete!", "The Transfer has been completed! Sorry for the inconvenience and thank you for playing Bobby Says", new String[1] { "Close" }, 0, MessageBoxIcon.None, null, null);

                    wantOut = true;
                    SaveLoadComponent.newUser = false;
                }
                else
                {
                    loading = false;
                    selectedPlayerIndex = -1;
                }
            }
        }
        
        /// <summary>
        /// Called once from Update after the fade-out. It ends this screen and adds the main menu,
        /// which ScreenManager gets with no controlling player.
        /// </summary>
        private void LoadMainMenuScreen()
        {
            ExitScreen();
            ScreenManager.AddScreen(new MainMenuScreen(""), null);
        }
        #endregion
    }
}
