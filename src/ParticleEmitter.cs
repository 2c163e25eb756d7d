using System;
using Microsoft.Xna.Framework;

namespace Dancing
{
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;

            // A rate of zero gives an infinite interval, so nothing is ever emitted.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }

        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame emits nothing, avoiding division by zero, but still updates
            // previousPosition.
            if (dt > 0)
            {
                Vector3 emitVelocity = (newPosition - previousPosition) / dt;

                // Work out how much time has passed since the previous update.
                float timeToSpend = timeLeftOver + dt;
                // Starting at minus the leftover time keeps particles evenly spaced across frames.
                // Example: interval 0.05, leftover 0.03 and dt 0.04 emit one particle at mu 0.5.
                float currentTime = -timeLeftOver;

                // Emit one particle for each full interval that has elapsed.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // Compute the position where the particle should be emitted.
                    float mu = currentTime / dt;

                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(position, emitVelocity);
                }

                // Save any leftover time amount.
                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }
    }
}
