using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dancing
{
    /// <summary>
    /// Keeps up to MaxParticles particles as ParticleVertex records and draws them with
    /// SpriteBatch at their x and y in screen pixels. A particle's place, size, turn and colour
    /// are worked out from its age each frame; it fades in and out and goes when its life ends.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Fields

        ParticleSettings settings = new ParticleSettings();
        ContentManager content;
        Texture2D texture;
        SpriteBatch spriteBatch;
        BlendState blendState;

        /// <summary>
        /// The live particles; a particle's Time is the currentTime at which it was added.
        /// </summary>
        internal readonly List<ParticleVertex> particles = new List<ParticleVertex>();
        float currentTime;

        #endregion

        #region Initialization

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        public override void Initialize()
        {
            InitializeSettings(settings);
            base.Initialize();
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            texture = content.Load<Texture2D>(settings.TextureName);
            spriteBatch = new SpriteBatch(GraphicsDevice);
            blendState = new BlendState
            {
                ColorSourceBlend = settings.SourceBlend,
                AlphaSourceBlend = settings.SourceBlend,
                ColorDestinationBlend = settings.DestinationBlend,
                AlphaDestinationBlend = settings.DestinationBlend
            };
            base.LoadContent();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Ages the particles and retires those whose life has ended.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            particles.RemoveAll(particle => NormalizedAge(particle) >= 1);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (particles.Count > 0)
            {
                Vector2 origin = new Vector2(texture.Width, texture.Height) / 2;
                spriteBatch.Begin(SpriteSortMode.Deferred, blendState);
                foreach (ParticleVertex particle in particles)
                {
                    Vector2 position;
                    float size, rotation;
                    Color color;
                    GetParticleState(particle, out position, out size, out rotation, out color);
                    spriteBatch.Draw(texture, position, null, color, rotation, origin, size / texture.Width, SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// How far through its life a particle is, from 0 to 1; a particle's Random.R shortens
        /// its life by up to DurationRandomness.
        /// </summary>
        float NormalizedAge(ParticleVertex particle)
        {
            float age = (currentTime - particle.Time) * (1 + particle.Random.R / 255f * settings.DurationRandomness);
            return MathHelper.Clamp(age / (float)settings.Duration.TotalSeconds, 0, 1);
        }

        /// <summary>
        /// Where and how a particle is drawn now. It moves with its velocity, slowing toward
        /// EndVelocity times its starting speed; grows from its start size to its end size; turns
        /// at its rotate speed; and fades in quickly and out slowly.
        /// </summary>
        internal void GetParticleState(ParticleVertex particle, out Vector2 position, out float size, out float rotation, out Color color)
        {
            float age = NormalizedAge(particle);
            float duration = (float)settings.Duration.TotalSeconds;
            float travel = (age + (settings.EndVelocity - 1) * age * age / 2) * duration;
            position = new Vector2(particle.Position.X + particle.Velocity.X * travel, particle.Position.Y + particle.Velocity.Y * travel);

            float g = particle.Random.G / 255f, b = particle.Random.B / 255f, a = particle.Random.A / 255f;
            size = MathHelper.Lerp(MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, g),
                                   MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, g), age) * SaveLoadComponent.zoomLevel;
            rotation = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, a) * age * duration;
            color = Color.Lerp(settings.MinColor, settings.MaxColor, b);
            color.A = (byte)(color.A * MathHelper.Clamp(age * (1 - age) * (1 - age) * 6.7f, 0, 1));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a particle at a screen position, moving with the velocity (in pixels per second)
        /// plus a random horizontal and vertical part. With MaxParticles alive it is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (particles.Count >= settings.MaxParticles)
                return;

            float horizontalVelocity = RandomMath.RandomBetween(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            velocity.X += horizontalVelocity * RandomMath.RandomDirection().X;
            velocity.Y += RandomMath.RandomBetween(settings.MinVerticalVelocity, settings.MaxVerticalVelocity);

            ParticleVertex particle;
            particle.Position = position;
            particle.Velocity = velocity;
            particle.Random = new Color((byte)RandomMath.Random.Next(255), (byte)RandomMath.Random.Next(255),
                                        (byte)RandomMath.Random.Next(255), (byte)RandomMath.Random.Next(255));
            particle.Time = currentTime;
            particles.Add(particle);
        }

        #endregion
    }
}
