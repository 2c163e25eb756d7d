/*
 * Unit tests of InputState that set its current and last pad and keyboard states directly, without
 * running the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Dancing.Tests
{
    public class InputStateTests
    {
        static GamePadState Holding(params Buttons[] buttons)
        {
            // Only the first given button is held; with none, no button is.
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons.Length > 0 ? buttons[0] : 0), new GamePadDPad());
        }

        [Fact]
        public void AnyPlayerFindsWhoPressedAndOnePlayerHearsOnlyThatPlayer()
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[2] = Holding(Buttons.A);
            // Player Four held A in the last state as well, so that A is not a new press, while
            // player Three's is.
            input.LastGamePadStates[3] = input.CurrentGamePadStates[3] = Holding(Buttons.A);
            PlayerIndex player;

            // With no player given, every pad is searched and the one with a new press is
            // reported.
            Assert.True(input.IsMenuSelect(null, out player));
            Assert.Equal(PlayerIndex.Three, player);
            Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One, out player));
            // When a player is given, that player is reported even though the press is not found.
            Assert.Equal(PlayerIndex.One, player);
            Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.Four, out player));
            Assert.False(input.IsMenuCancel(null, out player));
        }

        [Fact]
        public void TheKeyboardCountsForTheAskedPlayerOrPlayerOne()
        {
            InputState input = new InputState();
            // The keyboard counts for the player asked for, or for player One when none is asked
            // for.
            input.CurrentKeyboardState = new KeyboardState(Keys.Escape, Keys.Up);
            PlayerIndex player;

            Assert.True(input.IsMenuCancel(null, out player));
            Assert.Equal(PlayerIndex.One, player);
            Assert.True(input.IsMenuCancel(PlayerIndex.Two, out player));
            Assert.Equal(PlayerIndex.Two, player);
            Assert.True(input.IsMenuUp(PlayerIndex.Four));
            // Once the last state equals the current one, the held Up key is no longer a new
            // press.
            input.LastKeyboardState = input.CurrentKeyboardState;
            Assert.False(input.IsMenuUp(null));
        }
    }
}
