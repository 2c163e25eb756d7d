/*
 * Update must run once a frame before any query, because every IsNew check compares this frame's
 * snapshot with the previous one. That way a button held across frames reports true only on the
 * first frame. The menu helpers build on the two primitive checks. Each helper stops at the first
 * input that matches, and that input decides which player is reported.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Dancing
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once a frame and tells new presses from held
    /// buttons. A null player means any player; the out value says which one pressed. The
    /// keyboard counts as the asked player's, or as player One's when any player is asked.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// The gamepad arrays are indexed by PlayerIndex cast to int, so they hold slots 0 to 3.
        /// </summary>
        public const int MaxInputs = 4;

        public KeyboardState CurrentKeyboardState;
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public KeyboardState LastKeyboardState;
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        #endregion

        #region Public Methods

        public void Update()
        {
            // The old snapshot is moved aside before the new one is read. If Update ran twice in
            // one frame, a fresh press would already be in the last state, and IsNew checks would
            // miss it.
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The out value is set whether or not the key is down. The keyboard has no player of
            // its own, so a null player becomes One.
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                // If A is down this frame and up last frame, the result is true. If it was down in
                // both frames, the result is false.
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            // With no player given, the pads are tried in order from One to Four. If One and Three
            // press in the same frame, One is reported.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                    return true;
            }
            // The out value must be assigned even when nothing was pressed, so it defaults to One.
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// A or Start on the controller, Enter or Space on the keyboard.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The checks short-circuit, so the player comes from the first match. Gamepad buttons
            // are tested before keys.
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// B or Back on the controller, Escape on the keyboard.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        #endregion

        bool IsMenuMove(Keys key, Buttons dPad, Buttons thumbstick, PlayerIndex? controllingPlayer)
        {
            // The player found here is thrown away, because menu moves do not report who moved.
            PlayerIndex playerIndex;
            // The key is tried first, then the D-pad, then the thumbstick direction, which is read
            // as a button.
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(thumbstick, controllingPlayer, out playerIndex);
        }
    }
}
