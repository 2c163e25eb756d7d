/*
 * Shows a popup menu with two play modes, "With Lives" and "Without Lives", drawn as two images at
 * the bottom left and bottom right of the screen. A thumbstick hint sits in the centre, and a
 * marker covers the chosen image. Left and right input move the choice between index 0 and 1, and
 * select passes that index to the base menu's selection logic. Each entry's handler closes this
 * screen and pushes a GamePlayScreen in the matching GameMode. Cancel returns to a new main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Dancing
{
    class GameModeScreen : MenuScreen
    {
        Texture2D normModeTexture;
        Texture2D extremeModeTexture;
        Texture2D leftThumbHorTexture;
        Texture2D selectionTexture;

        Vector2 extremePos;
        Vector2 normalPos;
        Vector2 thumbPos;
        Vector2 thumbOrigin;
        Vector2 modeOrigin;

        public GameModeScreen(string title)
            : base(title)
        {
            this.IsPopup = true;

            // Entry order matters: index 0 is drawn over the normal-mode image and index 1 over
            // the extreme-mode image in Draw.
            MenuEntry withLivesMenuEntry = new MenuEntry("With Lives");
            withLivesMenuEntry.Selected += WithLives;
            MenuEntries.Add(withLivesMenuEntry);

            MenuEntry withoutLivesMenuEntry = new MenuEntry("Without Lives");
            withoutLivesMenuEntry.Selected += WithoutLives;
            MenuEntries.Add(withoutLivesMenuEntry);
        }

        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;

            normModeTexture = content.Load<Texture2D>("Textures/Menu/normalMode");
            extremeModeTexture = content.Load<Texture2D>("Textures/Menu/extremeMode");
            leftThumbHorTexture = content.Load<Texture2D>("Textures/Menu/leftThumbHor");
            selectionTexture = content.Load<Texture2D>("Textures/Menu/markingMode");

            // The mode images are placed 500 scaled pixels either side of centre, with their tops
            // at the screen height minus the scaled texture height so they rest on the bottom
            // edge. For example, at 1280x720, zoom 1 and a 200-pixel-high texture, this gives
            // (140, 520).
            normalPos = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f - 500f * SaveLoadComponent.zoomLevel, SaveLoadComponent.screenResolution.Y - (normModeTexture.Height * SaveLoadComponent.zoomLevel));
            extremePos = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f +  500f * SaveLoadComponent.zoomLevel, normalPos.Y);
            thumbPos = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f, SaveLoadComponent.screenResolution.Y * 0.5f);
            thumbOrigin = new Vector2(leftThumbHorTexture.Width * 0.5f, leftThumbHorTexture.Height * 0.5f);
            // This top-centre origin is shared by the mode images and the marker, so the marker
            // lines up over whichever image is chosen.
            modeOrigin = new Vector2(selectionTexture.Width * 0.5f, 0);

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Only the references are dropped here; the textures came from the game's shared
            // ContentManager.
            normModeTexture = null;
            extremeModeTexture = null;
            leftThumbHorTexture = null;
            selectionTexture = null;

            base.UnloadContent();
        }

        protected void WithoutLives(object sender, PlayerIndexEventArgs e)
        {
            // The screen exits before gameplay is added, and the player who confirmed becomes
            // gameplay's controlling player.
            ExitScreen();
            ScreenManager.AddScreen(new GamePlayScreen(GameMode.NoLives), e.PlayerIndex);
        }

        protected void WithLives(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GamePlayScreen(GameMode.Lives), e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
            // The new main menu is added with a null controlling player.
            ScreenManager.AddScreen(new MainMenuScreen(""), null);
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuRight(ControllingPlayer))
            {
                // The choice is clamped to 0 and 1 rather than wrapping, so pressing right on
                // entry 1 keeps it at 1.
                selectedEntry = Math.Min(1, selectedEntry + 1);
            }
            else if (input.IsMenuLeft(ControllingPlayer))
            {
                selectedEntry = Math.Max(0, selectedEntry - 1);
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Non-premultiplied blending lets the alpha in the tint fade straight-alpha textures
            // during transitions.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);

            // Everything slides right in proportion to TransitionPosition. At 0 nothing moves; at
            // 0.5 with zoom 1, the images shift 1000 pixels.
            Vector2 drawOffset = new Vector2(2000f * SaveLoadComponent.zoomLevel * TransitionPosition, 0);

            ScreenManager.SpriteBatch.Draw(normModeTexture, normalPos + drawOffset, null, color, 0f, modeOrigin, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);
            ScreenManager.SpriteBatch.Draw(extremeModeTexture, extremePos + drawOffset, null, color, 0f, modeOrigin, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);

            ScreenManager.SpriteBatch.Draw(leftThumbHorTexture, thumbPos + drawOffset, null, color, 0f, thumbOrigin, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);

            Vector2 selectionPos;

            // Any value other than 0 places the marker over the extreme-mode image.
            if (selectedEntry == 0)
            {
                selectionPos = normalPos;
            }
            else
            {
                selectionPos = extremePos;
            }

            ScreenManager.SpriteBatch.Draw(selectionTexture, selectionPos + drawOffset, null, color, 0f, modeOrigin, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);

            ScreenManager.SpriteBatch.End();
        }
    }
}
