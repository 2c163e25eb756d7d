/*
 * Configures the shared particle system to give grey bursts whose particles grow from small to
 * large and blend additively, with at most 100 particles set in its settings.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    internal class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content) : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";
            settings.MaxParticles = 100;
            settings.Duration = TimeSpan.FromSeconds(2.0);
            settings.DurationRandomness = 1f;
            // Horizontal speeds of 20 to 30 against vertical speeds of -20 to 20 spread the
            // particles sideways more than up or down, and EndVelocity is set to zero.
            settings.MinHorizontalVelocity = 20f;
            settings.MaxHorizontalVelocity = 30f;
            settings.MinVerticalVelocity = -20f;
            settings.MaxVerticalVelocity = 20f;
            settings.EndVelocity = 0f;
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;
            settings.MinRotateSpeed = -1f;
            settings.MaxRotateSpeed = 1f;
            settings.MinStartSize = 10f;
            settings.MaxStartSize = 10f;
            // Particles start at a fixed size of 10 and end between 100 and 200, so each one grows
            // ten to twenty times.
            settings.MinEndSize = 100f;
            settings.MaxEndSize = 200f;
            // Source alpha over a destination factor of one adds each particle to what is behind
            // it, so overlapping particles brighten instead of covering each other.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
