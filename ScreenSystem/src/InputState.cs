using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScreenSystem
{
    /// <summary>
    /// The current and previous keyboard and gamepad states of four players, read once a frame by
    /// the ScreenManager. The keyboard belongs to player One. Where a method takes a controlling
    /// player, null means any player, and the player found is handed back.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Whether each pad was connected on the previous frame, so a pad that is disconnected now
        /// and was connected then has just been unplugged.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Update

        /// <summary>
        /// Moves the current states to the last ones and reads the devices again.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Only player One has a keyboard; the other players' keyboard states stay empty.
                if (i == (int)PlayerIndex.One)
                    CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                GamePadWasConnected[i] = LastGamePadStates[i].IsConnected;
            }
        }

        #endregion

        #region Keys and Buttons

        /// <summary>
        /// True when the key is down now and was up on the previous frame.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsTrueForPlayer(controllingPlayer, out playerIndex,
                i => CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key));
        }

        /// <summary>
        /// True when the button is down now and was up on the previous frame.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsTrueForPlayer(controllingPlayer, out playerIndex,
                i => CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button));
        }

        /// <summary>
        /// True while the key is down, whether or not it was down before.
        /// </summary>
        public bool IsKeyHeld(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsTrueForPlayer(controllingPlayer, out playerIndex, i => CurrentKeyboardStates[i].IsKeyDown(key));
        }

        /// <summary>
        /// True while the button is down, whether or not it was down before.
        /// </summary>
        public bool IsButtonHeld(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsTrueForPlayer(controllingPlayer, out playerIndex, i => CurrentGamePadStates[i].IsButtonDown(button));
        }

        /// <summary>
        /// Tests the controlling player, or with none each player in turn, handing back the player
        /// tested last: the first for whom the test holds.
        /// </summary>
        private static bool IsTrueForPlayer(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex,
            Func<int, bool> test)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return test((int)playerIndex);
            }
            playerIndex = PlayerIndex.One;
            for (int i = 0; i < MaxInputs; i++)
            {
                playerIndex = (PlayerIndex)i;
                if (test(i))
                    return true;
            }
            return false;
        }

        #endregion

        #region Menu Actions

        /// <summary>
        /// Enter or Space, or A or Start.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape, or B or Back.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsMenuDirection(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsMenuDirection(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsMenuDirection(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsMenuDirection(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        /// <summary>
        /// A new press of the arrow key, the d-pad direction or the left stick direction.
        /// </summary>
        private bool IsMenuDirection(Keys key, Buttons dPad, Buttons stick, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(stick, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
