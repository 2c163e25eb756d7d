/*
 * The box is drawn centred on the real back buffer, scaled by the zoom level. Its fade follows the
 * screen's transition alpha. Subclasses hook acceptance through OnAccept.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dancing
{
    /// <summary>
    /// A popup that shows a message over the darkened screens below it. A or Enter accepts it,
    /// B or Escape cancels it; either closes it.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;

        #endregion

        #region Initialization

        public MessageBoxScreen(string message)
        {
            // The hint is added after a blank line. ExitMessageScreen puts its own cancel hint
            // into the message before this.
            this.message = message + "\n\nA = ok";
            // Because this is a popup, the screens below keep drawing and can be seen through the
            // darkened fade.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // OnAccept is virtual so a subclass can act first and then call the base to close
                // the box.
                OnAccept(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        protected virtual void OnAccept(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // The darkening reaches two thirds of the screen's alpha. When fully on, that is 255 *
            // 2 / 3 = 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteFont font = ScreenManager.Font;
            float scale = SaveLoadComponent.zoomLevel;
            Vector2 textSize = font.MeasureString(message) * scale;
            Vector2 textPosition = (new Vector2(SaveLoadComponent.screenResolution.X, SaveLoadComponent.screenResolution.Y) - textSize) / 2;
            // The border scales with the zoom. At 720 lines the zoom is 0.667, so the border is 40
            // * 0.667 = 26 pixels after truncation.
            int border = (int)(40 * scale);
            Rectangle box = new Rectangle((int)textPosition.X - border, (int)textPosition.Y - border,
                                          (int)textSize.X + border * 2, (int)textSize.Y + border * 2);

            // The box is drawn before the text, so the text lies on top of it.
            ScreenManager.DrawRectangle(box, new Color((byte)40, (byte)30, (byte)60, TransitionAlpha));
            // NonPremultiplied is used because the text colour carries a plain alpha taken from
            // TransitionAlpha.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            ScreenManager.SpriteBatch.DrawString(font, message, textPosition, new Color((byte)255, (byte)255, (byte)255, TransitionAlpha),
                                                 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
