using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dancing
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to exit the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        /// <summary>
        /// Backing store for MenuEntries. Derived classes edit this same list through the IList
        /// view.
        /// </summary>
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// Index into menuEntries. The wrapping in HandleInput keeps it between 0 and Count - 1
        /// while the list is non-empty. OnSelectEntry indexes the list, so a menu needs at least
        /// one entry.
        /// </summary>
        protected int selectedEntry = 0;
        private string menuTitle;

        /// <summary>
        /// When true, Draw dims whatever is behind this screen by up to 150 of 255.
        /// </summary>
        protected bool Darken;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            Darken = true;
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                // Wrap from the first entry to the last: with 4 entries, moving up from 0 gives 3.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                // Wrap from the last entry back to the first.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }


        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// This overload has an event-handler signature, so it can be hooked to an entry's event to
        /// close the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the active screen highlights an entry, so a covered menu draws every entry
                // unselected.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            
            // Entries start at the horizontal centre and at 450 scaled by zoomLevel, then stack
            // downward.
            Vector2 position = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f, 450 * SaveLoadComponent.zoomLevel);

            // TransitionPosition 0 (fully on) gives 150 and 1 gives 0, so the dimming fades with
            // the transition.
            if (Darken)
                ScreenManager.FadeBackBufferToBlack((int)((1 - TransitionPosition) * 150));
            
            
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float p = (float)Math.Pow(TransitionPosition, 2);
            // Slides in from up to 256 px left and out up to 512 px right. At TransitionPosition
            // 0.5, p is 0.25, so an entering menu sits 64 px left.
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= p * 256;
            }
            else
            {
                position.X += p * 512;
            }
            
            // Draw each menu entry in turn.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Each entry advances the pen by its own height, so entries of different sizes do
                // not overlap.
                position.Y += menuEntry.GetHeight(this);
            }

            // Make the menu title pop in and out during transitions.
            Vector2 titlePosition = new Vector2(426 * SaveLoadComponent.zoomLevel, 80 * SaveLoadComponent.zoomLevel);
            Vector2 titleOrigin = Vector2.Zero;
            Color titleColor = new Color((byte)192, (byte)192, (byte)192, TransitionAlpha);
            float titleScale = 1.25f * SaveLoadComponent.zoomLevel;

            // The title rises by up to 100 px as p approaches 1.
            titlePosition.Y -= 100 * p;


            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion
    }
}
