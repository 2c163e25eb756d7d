/*
 * Plays a timed splash sequence. A dark overlay fades in, then two copies of a logo (one flipped)
 * slide together from above and below. Smoke and impact sounds fire where they meet, and the
 * picture shakes briefly. The logo and overlay then fade out and the screen swaps itself for
 * IntroScreen. Update advances float timers from elapsed time and Draw turns those same fields
 * into positions and opacities, while a skip press in HandleInput sets wantOut and jumps straight
 * to the faster exit fade.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dancing
{
    class LogoScreen : GameScreen
    {
        #region Fields

        enum IntroState
        {
            Empty,
            Minetix,
            Melrirex
        }

        IntroState State
        {
            get { return state; }
            set
            {
                if (state == value) return;
                state = value;
            }
        }
        /// <summary>
        /// Starts in the Minetix phase, and Update moves it to Melrirex once the shake countdown
        /// runs out; Draw reads it only to decide whether to force the back buffer black.
        /// </summary>
        IntroState state = IntroState.Minetix;

        Texture2D minetixLogoTexture;

        Texture2D whiteFadeTexture;
        Texture2D blackFadeTexture;

        /// <summary>
        /// Slide progress of the two logo copies from 0 to 1, advanced at 0.25 per second so the
        /// slide takes four seconds.
        /// </summary>
        float minetixLogoTime = 0f;
        /// <summary>
        /// Opacity of both logo copies; it starts fully visible and is only ever lowered.
        /// </summary>
        float minetixLogoAlphaTime = 1f;

        /// <summary>
        /// Opacity of the overlay textures and the back-buffer darkening: it rises to 1 over one
        /// second at the start and falls at one per second on the way out.
        /// </summary>
        float minetixAlphaTime = 0f;

        /// <summary>
        /// Countdown in seconds that starts once the slide is complete; Draw shakes the picture
        /// from it and Update leaves the Minetix phase when it reaches zero.
        /// </summary>
        float shakeTime = 0.4f;

        /// <summary>
        /// One-shot flags so the smoke burst and the impact sounds happen on a single frame rather
        /// than on every frame after the logos meet.
        /// </summary>
        bool logoBooom = false;
        bool logoSFXBooom = false;

        Color color = Color.White;
        
        /// <summary>
        /// Set by a skip press or by the end of the Melrirex phase. It switches Update to the exit
        /// path and stops input handling.
        /// </summary>
        bool wantOut = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LogoScreen()
        {
            // The base screen derives TransitionAlpha from these, and the 0.4 seconds also sets
            // how long the screen lingers after ExitScreen.
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(0.4);
        }

        /// <summary>
        /// Load graphics content.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            minetixLogoTexture = content.Load<Texture2D>("Textures/Menu/Minetix_Logo");

            whiteFadeTexture = content.Load<Texture2D>("Textures/Menu/White_fade");
            blackFadeTexture = content.Load<Texture2D>("Textures/Menu/Black_fade");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // The textures came from the game's shared ContentManager, which owns them, so only
            // this screen's references are dropped and nothing is disposed here.
            minetixLogoTexture = null;

            blackFadeTexture = null;
            whiteFadeTexture = null;
                
            base.UnloadContent();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the logo animation and moves on once it has finished.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Exit path: the logo fades at three per second, about a third of a second from full,
            // then the overlay drops at one per second, and only when both are zero does the
            // hand-over happen. A skip while the overlay is at 0.3 leaves just 0.3 seconds of
            // overlay fade.
            if (wantOut)
            {
                if (minetixLogoAlphaTime > 0)
                {
                    minetixLogoAlphaTime = Math.Max(minetixLogoAlphaTime - (float)gameTime.ElapsedGameTime.TotalSeconds * 3f, 0f);
                }
                if (minetixLogoAlphaTime <= 0)
                {
                    minetixLogoAlphaTime = 0;

                    if (minetixAlphaTime > 0)
                    {
                        minetixAlphaTime = Math.Max(minetixAlphaTime - (float)gameTime.ElapsedGameTime.TotalSeconds, 0f);
                    }
                    else
                    {
                        minetixAlphaTime = 0;
                        
                        // The IsExiting check lets the hand-over run once; later frames that still
                        // reach this branch while the screen leaves do nothing.
                        if (!IsExiting)
                            LoadIntroScreen();
                    }
                }
            }
            else
            {
                if (state == IntroState.Minetix)
                {
                    // The overlay must reach full strength before the slide begins.
                    if (minetixAlphaTime < 1f)
                    {
                        minetixAlphaTime = Math.Min(minetixAlphaTime + (float)gameTime.ElapsedGameTime.TotalSeconds, 1);
                    }
                    else
                    {
                        minetixAlphaTime = 1;
                        if (minetixLogoTime < 1f)
                        {
                            // At 60 frames per second each frame adds about 0.0042 here.
                            minetixLogoTime = Math.Min(minetixLogoTime + (float)gameTime.ElapsedGameTime.TotalSeconds * 0.25f, 1);
                        }
                        else 
                        {
                            // Reached only on frames after the slide has been clamped to 1; the
                            // countdown runs for 0.4 seconds and the state switch follows on the
                            // frame after it reaches zero or below.
                            if (shakeTime > 0)
                            {
                                shakeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                            else if (shakeTime < 2)
                            {
                                state = IntroState.Melrirex;
                                shakeTime = 0;
                            }

                            // Runs on the first frame after the slide completes, because the frame
                            // that clamps minetixLogoTime to 1 takes the branch above instead.
                            if (minetixLogoTime >= 1f && !logoSFXBooom)
                            {
                                minetixLogoTime = 1;

                                logoSFXBooom = true;
                                AudioManager.PlayCue(SoundType.SFX, "bass_drum");
                                AudioManager.PlayCue(SoundType.SFX, "rocket_explode");
                            }

                        }
                        // Fires just before the slide ends so the smoke appears as the copies
                        // close the last gap. The 50 particles are spread along the seam 40 scaled
                        // units below screen centre; for a 400-pixel-wide logo at zoom 1 they sit
                        // 8 pixels apart, from the left edge to 392 pixels along.
                        if (minetixLogoTime > 0.98f && !logoBooom)
                        {
                            Vector2 logoLeftPosition = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width - minetixLogoTexture.Width * SaveLoadComponent.zoomLevel) * 0.5f, ScreenManager.GraphicsDevice.Viewport.Height * 0.5f + 40 * SaveLoadComponent.zoomLevel);
                            Vector2 logoRightPosition = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width + minetixLogoTexture.Width * SaveLoadComponent.zoomLevel) * 0.5f, ScreenManager.GraphicsDevice.Viewport.Height * 0.5f + 40 * SaveLoadComponent.zoomLevel);
                            int boomCount = 50;

                            float vectSeparator = (logoRightPosition.X - logoLeftPosition.X) / boomCount;

                            for (int i = 0; i < boomCount; i++)
                            {
                                DancingGame.explosionSmokeParticles.AddParticle(new Vector3(logoLeftPosition.X + vectSeparator * i, logoLeftPosition.Y, 0f), Vector3.Zero);
                            }

                            logoBooom = true;
                        }
                    }
                }
                else if (state == IntroState.Melrirex)
                {
                    if (minetixLogoAlphaTime > 0)
                    {
                        // At 0.3 per second the logo needs about 3.3 seconds to vanish while the
                        // overlay stays up.
                        minetixLogoAlphaTime = Math.Max(minetixLogoAlphaTime - (float)gameTime.ElapsedGameTime.TotalSeconds * 0.3f, 0f);
                    }
                    if (minetixLogoAlphaTime <= 0)
                    {
                        minetixLogoAlphaTime = 0;
                        if (minetixAlphaTime > 0)
                        {
                            minetixAlphaTime = Math.Max(minetixAlphaTime - (float)gameTime.ElapsedGameTime.TotalSeconds, 0f);
                        }
                        else
                        {
                            minetixAlphaTime = 0;
                        }
                        // Set on the first frame the logo is invisible, so the exit path above
                        // finishes the overlay fade and loads the intro.
                        wantOut = true;
                    }
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Input is ignored once the sequence is leaving, so a second press cannot replay the
            // sound; the null player index accepts any controller or the keyboard.
            if (!wantOut)
            {
                PlayerIndex player;
                
                if (input.IsNewButtonPress(Buttons.A, null, out player) ||
                    input.IsNewButtonPress(Buttons.Start, null, out player) ||
                    input.IsNewKeyPress(Keys.A, null, out player) ||
                    input.IsNewKeyPress(Keys.Enter, null, out player))
                {
                    wantOut = true;
                    AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
                }
                base.HandleInput(input);
            }
        }


        /// <summary>
        /// Draws the logo screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            color.A = TransitionAlpha;

            // Back-buffer darkening follows the overlay opacity, for example 0.5 gives 127.
            int alpha = Math.Max(0, (int)(minetixAlphaTime * 255));

            // During the Minetix phase the back buffer stays fully black, whatever the overlay
            // value.
            if (state == IntroState.Minetix && !wantOut)
            {
                alpha = 255;
            }

            ScreenManager.FadeBackBufferToBlack(alpha);

            // The fourth power eases the slide: at half progress logoZoom is 0.0625, so the copies
            // are still 0.9375 of their 800-unit offset apart.
            float logoZoom = (float)Math.Pow(minetixLogoTime, 4);

            // Returns a random vertical jolt scaled by zoom: a strong downward one while shakeTime
            // is above waitTime, a smaller two-sided one between secondTime and waitTime,
            // otherwise the position passed in.
            float shake(float position, float waitTime, float secondTime, float multiplier)
            {
                if (shakeTime > waitTime)
                {
                    position = RandomMath.RandomBetween(multiplier * SaveLoadComponent.zoomLevel, 1.6f * multiplier * SaveLoadComponent.zoomLevel);
                }
                else if (shakeTime > secondTime)
                {
                    position = RandomMath.RandomBetween(-2 * SaveLoadComponent.zoomLevel, 0.4f * multiplier * SaveLoadComponent.zoomLevel);
                }
                return position;
            }

            float shakePos = 0;

            // With the 0.4-second countdown, the first 0.1 seconds jolt between 10 and 16 units
            // and the remaining 0.3 seconds between -2 and 4, both times zoom.
            if (minetixLogoTime >= 1f)
            {
                shakePos = shake(shakePos, 0.3f, 0f, 10f);
            }

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Vector2 position = Vector2.Zero;

            // The upper copy's bottom edge lands 40 scaled units below centre, which is where the
            // flipped copy's top edge starts, so at logoZoom 1 the two meet on the smoke seam.
            position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width - minetixLogoTexture.Width * SaveLoadComponent.zoomLevel) / 2, (int)shakePos + ScreenManager.GraphicsDevice.Viewport.Height / 2 - (minetixLogoTexture.Height - 40) * SaveLoadComponent.zoomLevel - (1f - logoZoom) * 800);
            ScreenManager.SpriteBatch.Draw(minetixLogoTexture, position, null, new Color((byte)255, (byte)255, (byte)255, (byte)(minetixLogoAlphaTime * 255)), 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);

            // The flipped copy starts at the same seam and is pushed down by the remaining slide
            // offset, mirroring the upper one.
            position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width - minetixLogoTexture.Width * SaveLoadComponent.zoomLevel) / 2, (int)shakePos + ScreenManager.GraphicsDevice.Viewport.Height / 2 + 40 * SaveLoadComponent.zoomLevel + (1f - logoZoom) * 800);
            ScreenManager.SpriteBatch.Draw(minetixLogoTexture, position, null, new Color((byte)255, (byte)255, (byte)255, (byte)(minetixLogoAlphaTime * 255)), 0, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.FlipVertically, 0f);

            // Full-screen overlays drawn after the logos, so in Deferred order they lie over them
            // and shake with them. The white one is at most 51 of 255 when the overlay is full.
            ScreenManager.SpriteBatch.Draw(blackFadeTexture, new Rectangle(0, (int)shakePos, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height), new Color((byte)255, (byte)255, (byte)255, (byte)(Math.Max(Math.Min(minetixAlphaTime, 1f), 0f) * 255)));
            ScreenManager.SpriteBatch.Draw(whiteFadeTexture, new Rectangle(0, (int)shakePos, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height), new Color((byte)255, (byte)255, (byte)255, Math.Max((byte)(minetixAlphaTime * (0.2f) * 255), (byte)0)));
            
            ScreenManager.SpriteBatch.End();
        }


        /// <summary>
        /// Moves on to the intro screen.
        /// </summary>
        private void LoadIntroScreen()
        {
            // IntroScreen is added before this screen starts its 0.4-second transition off.
            ScreenManager.AddScreen(new IntroScreen(), null);
            ExitScreen();
                
        }
        #endregion
    }
}
