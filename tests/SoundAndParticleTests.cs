/*
 * Checks that each named sound cue is found and plays, and that the music volume reaches the audio
 * engine. It also runs the explosion smoke particle system through its lifecycle: birth, drift,
 * fade in, expiry and the cap on live particles.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using static Dancing.Tests.GameRun;

namespace Dancing.Tests
{
    public class SoundAndParticleTests
    {
        [Fact]
        public void EveryCueTheCodeNamesIsFoundAndPlaysAndTheVolumesAreApplied()
        {
            NewConsole();
            Play(game => Sounds());
        }

        static IEnumerable Sounds()
        {
            // Every effect must already be playing straight after Play.
            string[] effects = { "freeze_plock2", "menu_change_selection", "bass_drum", "rocket_explode", "letsdance2", "aaa", "wii", "Flag_Loss3", "Flag_Capture" };
            foreach (string name in effects)
            {
                Cue cue = AudioManager.GetCue(SoundType.SFX, name);
                cue.Play();
                Assert.True(cue.IsPlaying, name);
            }
            Cue music = AudioManager.GetCue(SoundType.Music, "Sqong_2");
            music.Play();
            yield return 200;
            Assert.True(music.IsPlaying);

            // setVolumes pushes the static volume into the engine's MusicVolume variable; the
            // engine is reached by reflection through AudioManager's private static audioManager
            // field.
            SaveLoadComponent.musicVolume = 0.5f;
            AudioManager.setVolumes();
            AudioEngine engine = Field<AudioEngine>(typeof(AudioManager).GetField("audioManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null), "audioEngine");
            Assert.Equal(0.5f, engine.GetGlobalVariable("MusicVolume"));
            // Restored because the volume is static and shared by later tests.
            SaveLoadComponent.musicVolume = 1;
        }

        /// <summary>
        /// Only elapsed time is set, so each Update advances particles by exactly that many
        /// seconds.
        /// </summary>
        static GameTime After(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void ASmokeParticleDriftsFadesInAndOutAndExpiresAndNoneIsAddedPastTheMaximum()
        {
            NewConsole();
            Play(game => new object[] { 2 });
            ParticleSystem smoke = DancingGame.explosionSmokeParticles;
            // Ten seconds clears any smoke left from the logo screen, which StartTests shows makes
            // smoke.
            smoke.Update(After(10));
            Assert.Empty(smoke.particles);

            // Moving at 60 units per second in X, the particle should be near 130 after half a
            // second; the range allows for variation, and Y gets 20 either way.
            smoke.AddParticle(new Vector3(100, 200, 0), new Vector3(60, 0, 0));
            Vector2 position;
            float size, rotation;
            Color color;
            smoke.GetParticleState(smoke.particles[0], out position, out size, out rotation, out color);
            Assert.Equal(new Vector2(100, 200), position);
            // A new particle starts fully transparent and must be above alpha 100 half a second
            // later.
            Assert.Equal(0, color.A);

            smoke.Update(After(0.5));
            smoke.GetParticleState(smoke.particles[0], out position, out size, out rotation, out color);
            Assert.InRange(position.X, 110, 170);
            Assert.InRange(position.Y, 200 - 20, 200 + 20);
            Assert.True(color.A > 100);
            Assert.True(size > 10 * SaveLoadComponent.zoomLevel);

            // Two seconds in total is past the particle's life.
            smoke.Update(After(1.5));
            Assert.Empty(smoke.particles);

            // Adding 150 keeps only 100, so additions beyond the maximum are dropped.
            for (int i = 0; i < 150; i++)
                smoke.AddParticle(Vector3.Zero, Vector3.Zero);
            Assert.Equal(100, smoke.particles.Count);
        }
    }
}
