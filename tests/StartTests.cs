/*
 * Checks that the game starts on the logo screen, shows explosion smoke while it plays, then opens
 * the intro at a width of 1280.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Xunit;

namespace Dancing.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheLogoPlaysWithItsSmokeAndThenTheIntroOpens()
        {
            GameRun.NewConsole();
            bool smoke = false;
            // Or-assigned on every check, because the smoke expires and may be gone by the time
            // the intro appears.
            GameRun.Play(game => Script(game, () => smoke |= DancingGame.explosionSmokeParticles.particles.Count > 0));
            Assert.True(smoke);
        }

        static IEnumerable Script(Game game, System.Func<bool> seeSmoke)
        {
            Assert.IsType<LogoScreen>(GameRun.Screens(game)[0]);
            yield return GameRun.Until(() => { seeSmoke(); return GameRun.Top<IntroScreen>(game) != null; });
            Assert.Equal(1280, SaveLoadComponent.screenResolution.X);
        }
    }
}
