using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;

using Microsoft.Xna.Framework.GamerServices;

namespace Dancing
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Draw order follows this list: index 0 is the bottom, and the last entry is topmost and
        /// gets input first.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;
        Texture2D flowersTexture;
        Texture2D flowersTopTexture;

        bool isInitialized;

        bool traceEnabled;

        EventHandler<SignedOutEventArgs> gamerSignedOutHandler;

        #endregion

        #region Properties


        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }


        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }


        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            // Subscribed at construction, so a host sign-out is handled whichever screen is
            // showing.
            gamerSignedOutHandler = new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedOut += gamerSignedOutHandler;
        }



        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // After this, AddScreen and PreloadScreen load content immediately; screens added
            // before Initialize load it in LoadContent instead.
            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fonts/calibri_bold");
            blankTexture = content.Load<Texture2D>("blank");
            flowersTexture = content.Load<Texture2D>("Textures/flowers");
            flowersTopTexture = content.Load<Texture2D>("Textures/flowers_top");

            // MenuEntry content is static and shared, loaded once here for all menus.
            MenuEntry.LoadContent(content);

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }

            
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unload content belonging to the screen manager.
            font = null;
            flowersTexture = null;
            flowersTopTexture = null;
            blankTexture = null;

            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // When the game is inactive, otherScreenHasFocus starts true, so no screen gets input
            // that frame, though all still update.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens added during this loop are not in the copy and wait until the next
                // frame; screens removed here are also dropped from the copy by RemoveScreen.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Screens in TransitionOff or Hidden neither receive input nor cover the screens
                // below them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The flowers backdrop is drawn under every screen and the top strip over them, each
            // in its own Begin/End.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(flowersTexture, Vector2.Zero, null, Color.White, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);
            spriteBatch.End();
            foreach (GameScreen screen in screens)
            {
                // Hidden screens are skipped; screens in transition still draw.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }


            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The strip is anchored to the viewport bottom by its zoomed height. Example: height
            // 200 at zoom 1.5 in a 1080 viewport starts at y 780.
            spriteBatch.Draw(flowersTopTexture, new Vector2(0, GraphicsDevice.Viewport.Height - flowersTopTexture.Height * SaveLoadComponent.zoomLevel), null, Color.White, 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);
            spriteBatch.End();

        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// DO NOT CALL THIS METHOD IN THE SCREENS UPDATE METHOD.
        /// USE GAME SCREENS EXIT SCREEN AND ADD SCREEN INSTEAD.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer = null)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Clearing IsExiting lets a screen object that exited earlier be added again.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Content loads before the screen joins the list, so once initialized a screen is
                // loaded before its first Update.
                screen.LoadContent();
            }
            
            screens.Add(screen);
        }

        /// <summary>
        /// Loads content without adding the screen, so the loading cost is paid before
        /// AddPreloadedScreen shows it; until then it is neither drawn nor updated.
        /// </summary>
        public GameScreen PreloadScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            return screen;
        }

        public void AddPreloadedScreen(GameScreen screen)
        {
            // Neither loads content nor sets ScreenManager, so pass only screens returned by
            // PreloadScreen.
            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also removed from the update copy, so a screen removed mid-Update is not updated
            // later that frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Returns true if a screen of the given type name is in the manager.
        /// </summary>
        /// <param name="screenType"></param>
        public Boolean ContainsScreenType(String screenType)
        {
            foreach (GameScreen screen in screens)
            {
                // Compares the full type name including namespace, such as "Dancing.IntroScreen",
                // not the short name.
                if (screen.GetType().ToString() == screenType) { return true; }
            }
            return false;
        }
        
        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // alpha is cast to byte, so callers must keep it within 0 to 255.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();


            
        }
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(blankTexture,
                             rectangle,
                             color);

            spriteBatch.End();
        }

        #endregion

        /// <summary>
        /// Event handler which signals us when the host signs out --> BACK TO TITLE
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {

            
            // Only the host's sign-out sends the game back to the intro; other players signing out
            // are ignored here.
            if (SaveLoadComponent.hostPlayer == e.Gamer.PlayerIndex)
            {
                //Exit screens
                foreach (GameScreen screen in screens)
                {
                    screen.ExitScreen();
                }


                //Go to intro
                AddScreen(new IntroScreen(), null);

                //Show Message Box
                MessageBoxScreen messageBox = new MessageBoxScreen("Host Signed Out");
                // The message box is added after IntroScreen, so it sits on top and gets input
                // first.
                AddScreen(messageBox, null);

                if (SaveLoadComponent.Global != null)
                {
                    SaveLoadComponent.Global.Reset();
                }
            }
        }
    }
}
