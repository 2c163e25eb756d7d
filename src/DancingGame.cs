using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Dancing
{
    /// <summary>
    /// The game: a 1280x720 window with the console services, sound, saving, the screens and the
    /// two smoke particle systems drawn over them. It opens with the logo.
    /// </summary>
    public class DancingGame : Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public static ParticleSystem explosionSmokeParticles;
        public static ParticleSystem smokePlumeParticles;

        #endregion

        #region Initialization

        public DancingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));

            AudioManager.Initialize(this, "Content/Audio/Dancing.xgs");
            AudioManager.RegisterAudioBank(SoundType.SFX);
            AudioManager.RegisterAudioBank(SoundType.Music);

            SaveLoadComponent.Global = new SaveLoadComponent(this);
            Components.Add(SaveLoadComponent.Global);

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            explosionSmokeParticles = new ExplosionParticleSystem(this, Content);
            Components.Add(explosionSmokeParticles);
            smokePlumeParticles = new ExplosionParticleSystem(this, Content);
            Components.Add(smokePlumeParticles);

            screenManager.AddScreen(new LogoScreen(), null);
        }

        /// <summary>
        /// The screens' coordinates are for 1080 lines, so they are zoomed to the back buffer.
        /// </summary>
        protected override void Initialize()
        {
            PresentationParameters presentation = GraphicsDevice.PresentationParameters;
            SaveLoadComponent.screenResolution = new Point(presentation.BackBufferWidth, presentation.BackBufferHeight);
            SaveLoadComponent.zoomLevel = presentation.BackBufferHeight / 1080f;
            base.Initialize();
        }

        #endregion

        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        #endregion
    }
}
