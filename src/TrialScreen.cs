/*
 * A popup shown during trial mode that offers the marketplace so the player can buy the full game.
 * On select, a player signed in to Xbox LIVE with purchase rights gets the marketplace; otherwise
 * a message box explains why not. Cancelling raises CancelledEH and closes the screen. Update
 * watches for trial mode ending, such as after a purchase, and then raises AcceptedEH with the
 * controlling player and closes.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using System;

    internal class TrialScreen : GameScreen
    {
        private Texture2D trialTexture;
        private EventHandler<PlayerIndexEventArgs> cancelled;
        private EventHandler<PlayerIndexEventArgs> accepted;

        public event EventHandler<PlayerIndexEventArgs> CancelledEH
        {
            add
            {
                this.cancelled += value;
            }
            remove
            {
                this.cancelled -= value;
            }
        }

        public event EventHandler<PlayerIndexEventArgs> AcceptedEH
        {
            add
            {
                this.accepted += value;
            }
            remove
            {
                this.accepted -= value;
            }
        }

        public TrialScreen()
        {
            base.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            base.TransitionOffTime = TimeSpan.FromSeconds(0.3);
            base.IsPopup = true;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Darkens the screen behind by up to 150 of 255 as this screen transitions on:
            // TransitionPosition 0 gives the full 150 and 1 gives none.
            base.ScreenManager.FadeBackBufferToBlack((int) ((1f - base.TransitionPosition) * 150f));
            base.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The texture is centred on the screen. Its scale stays at zoom for the first half of
            // a transition and shrinks after that; at TransitionPosition 0.8 it is zoom times 0.7,
            // and at 1 it is half size.
            base.ScreenManager.SpriteBatch.Draw(this.trialTexture, new Vector2(SaveLoadComponent.screenResolution.X, SaveLoadComponent.screenResolution.Y) * 0.5f, null, Color.White, 0f, new Vector2(this.trialTexture.Width, this.trialTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel * (1f - Math.Max(base.TransitionPosition - 0.5f, 0f)), SpriteEffects.None, 0f);
            base.ScreenManager.SpriteBatch.End();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playingIndex;
            // Passing null accepts input from any controller, and playingIndex reports which one
            // pressed.
            if (input.IsMenuSelect(null, out playingIndex))
            {
                // The signed-in check comes first, so SignedInGamers is indexed only for a player
                // who has a profile.
                if ((Gamer.SignedInGamers.Count > 0) && SaveLoadComponent.IsPlayerSignedIn(playingIndex))
                {
                    // Any failure while reading the profile shows the same sign-in message as not
                    // being signed in.
                    try
                    {
                        if (Gamer.SignedInGamers[playingIndex].IsSignedInToLive && Gamer.SignedInGamers[playingIndex].Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(playingIndex);
                            // The buyer becomes the controlling player, which Update reads once
                            // trial mode ends.
                            base.ControllingPlayer = playingIndex;
                        }
                        else if (!Gamer.SignedInGamers[playingIndex].IsSignedInToLive)
                        {
                            MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                            base.ScreenManager.AddScreen(messageBox, playingIndex);
                        }
                        else
                        {
                            MessageBoxScreen messageBox = new MessageBoxScreen("Your profile does not\n allow online purchases");
                            base.ScreenManager.AddScreen(messageBox, playingIndex);
                        }
                    }
                    catch
                    {
                        MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                        base.ScreenManager.AddScreen(messageBox, playingIndex);
                    }
                }
                else
                {
                    MessageBoxScreen messageBox = new MessageBoxScreen("You need to be signed in\n to Xbox LIVE to continue.");
                    base.ScreenManager.AddScreen(messageBox, playingIndex);
                }
            }
            else if (input.IsMenuCancel(null, out playingIndex))
            {
                // Subscribers are told before the screen starts exiting.
                if (this.cancelled != null)
                {
                    this.cancelled(this, new PlayerIndexEventArgs(playingIndex));
                }
                base.ExitScreen();
            }
            base.HandleInput(input);
        }

        public override void LoadContent()
        {
            ContentManager content = base.ScreenManager.Game.Content;
            this.trialTexture = content.Load<Texture2D>("Textures/trialScreen");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The IsExiting check keeps the event from firing again on each frame of the off
            // transition. ControllingPlayer must have a value here; it is set when the marketplace
            // opens or by whoever added the screen.
            if (!base.IsExiting && !Guide.IsTrialMode)
            {
                PlayerIndex index = base.ControllingPlayer.Value;
                if (this.accepted != null)
                {
                    this.accepted(this, new PlayerIndexEventArgs(index));
                }
                base.ExitScreen();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void UnloadContent()
        {
            // Only the reference is dropped; the texture came from the game's shared content
            // manager, which keeps it loaded.
            this.trialTexture = null;
            base.UnloadContent();
        }
    }
}
