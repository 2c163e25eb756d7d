/*
 * A single menu line that draws its text with a selection pulse and, while selected, a flower on
 * each side, and that raises Selected when chosen. The menu calls Update each frame to move
 * selectionFade toward 1 or 0, and Draw scales the pulse by that value. LoadContent must run
 * before any selected entry is drawn, because the flower texture is static and shared by all
 * entries.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    internal class MenuEntry
    {
        private string text;
        private float selectionFade;
        private static Texture2D flowerTexture;
        /// <summary>
        /// Draw treats an entry with no subscriber as inactive and caps its alpha at 100.
        /// </summary>
        private EventHandler<PlayerIndexEventArgs> selected;

        public event EventHandler<PlayerIndexEventArgs> Selected
        {
            add
            {
                this.selected += value;
            }
            remove
            {
                this.selected -= value;
            }
        }

        public MenuEntry(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The pulse runs at 6 radians per second, so pulsate cycles from 0 to 2 about once a
        /// second. With selectionFade at 1 and zoom at 1, the scale swings between 1.0 and 1.1,
        /// while a fully faded entry stays at 1.0.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? new Color(0xc0, 0x56, 210) : Color.White;
            if (this.selected == null)
            {
                color.A = Math.Min((byte) 100, screen.TransitionAlpha);
            }
            else
            {
                color.A = screen.TransitionAlpha;
            }
            double totalSeconds = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = ((float) Math.Sin(totalSeconds * 6.0)) + 1f;
            float scale = (1f + ((pulsate * 0.05f) * this.selectionFade)) * SaveLoadComponent.zoomLevel;
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
            // The origin sits at half the text width and half the line height, which centres the
            // text on position so that scaling grows it around that point.
            Vector2 origin = new Vector2(font.MeasureString(this.text).X * 0.5f, font.LineSpacing / 2);
            spriteBatch.DrawString(font, this.text, position, color, 0f, origin, scale, SpriteEffects.None, 0f);
            if (isSelected)
            {
                // The flowers go 300 units to the right and then 300 to the left of the text
                // centre, both scaled by zoom.
                position.X += 300f * SaveLoadComponent.zoomLevel;
                // The text's scale is passed as the rotation argument, so each flower turns
                // slightly with the pulse; its size is zoom times 0.3.
                spriteBatch.Draw(flowerTexture, position, null, Color.White, scale, new Vector2(flowerTexture.Width, flowerTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel * 0.3f, SpriteEffects.None, 0f);
                position.X -= 600f * SaveLoadComponent.zoomLevel;
                spriteBatch.Draw(flowerTexture, position, null, Color.White, scale, new Vector2(flowerTexture.Width, flowerTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel * 0.3f, SpriteEffects.None, 0f);
                position.X += 300f * SaveLoadComponent.zoomLevel;
            }
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            // Each entry takes two line heights scaled by zoom, and the cast truncates toward
            // zero.
            return (int) (screen.ScreenManager.Font.LineSpacing * 2f * SaveLoadComponent.zoomLevel);
        }

        public static void LoadContent(ContentManager content)
        {
            flowerTexture = content.Load<Texture2D>("Eff_flower");
        }

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (this.selected != null)
            {
                this.selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        /// <summary>
        /// A speed of 4 per second makes a full fade in or out take a quarter second; at 60 frames
        /// per second each step is about 0.067.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = ((float) gameTime.ElapsedGameTime.TotalSeconds) * 4f;
            if (isSelected)
            {
                this.selectionFade = Math.Min(this.selectionFade + fadeSpeed, 1f);
            }
            else
            {
                this.selectionFade = Math.Max(this.selectionFade - fadeSpeed, 0f);
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }
}
