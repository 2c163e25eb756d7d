/*
 * Runs the game and, if it throws, starts a second XNA game that shows the exception's message and
 * stack trace on a black 1280x720 screen. That screen stays until Back is pressed on the first
 * gamepad. Program.Main catches the exception; ExceptionManager only loads a font, polls Back and
 * draws four lines of text.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Dancing
{
    public class ExceptionManager : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        readonly Exception exception;
        /// <summary>
        /// Used as the preferred back buffer size, which is applied when the graphics device is
        /// created.
        /// </summary>
        int screenHeight = 720, screenWidth = 1280;

        public ExceptionManager(Exception exception)
        {
            graphics = new GraphicsDeviceManager(this);
            this.exception = exception;
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = screenWidth;
            graphics.PreferredBackBufferHeight = screenHeight;
        }

        protected override void LoadContent()
        {
            // Needs a SpriteFont asset at Fonts/diagnosticFont under Content; Main doesn't catch a
            // failure here, because the crash log runs inside its catch block.
            font = Content.Load<SpriteFont>("Fonts/diagnosticFont");

            spriteBatch = new SpriteBatch(GraphicsDevice);

        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                this.Exit();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.Black);

            var textScaling = 1f;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White, 0, Vector2.Zero, textScaling, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(100, 120), Color.White, 0, Vector2.Zero, textScaling, SpriteEffects.None, 0);
            // Only ö, ä and å are mapped to o and a; the rest of the message is drawn as it is.
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message.Replace("ö", "o").Replace("ä", "a").Replace("å", "a")), new Vector2(100, 140), Color.White, 0, Vector2.Zero, textScaling, SpriteEffects.None, 0);
            // Rows sit 20 pixels apart from y 100; the multi-line stack trace starts at y 160 and
            // grows downward.
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White, 0, Vector2.Zero, textScaling, SpriteEffects.None, 0);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}

namespace Dancing
{
    static class Program
    {
        /// <summary>
        /// Runs the game; if it throws, shows the crash log until Back is pressed. The game that
        /// threw is not disposed: that would quit SDL under the crash log's window.
        /// </summary>
        static void Main(string[] args)
        {
            DancingGame game;
            try
            {
                game = new DancingGame();
                game.Run();
            }
            catch (Exception e)
            {
                // Disposed once Run returns, after Back has been pressed.
                using (ExceptionManager crashLog = new ExceptionManager(e))
                {
                    crashLog.Components.Add(new GamerServicesComponent(crashLog));
                    crashLog.Run();
                }
                return;
            }
            // Only a game whose Run returned without throwing is disposed here.
            game.Dispose();
        }
    }
}
