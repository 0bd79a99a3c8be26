/*
 * Tracks the first gamepad's buttons and thumbsticks each frame and turns held buttons into
 * repeated clicks. Every button has a KeyState whose IsPressed and WasPressed roll forward on
 * Update, and a per-button timer counts how long it has been held.
 */
namespace MonoGame.FourEngine.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Extensions;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public class BasicGamePadControl
        : IGamePadControl
    {
        /// <summary>
        /// Hold time after which a held button reports a click again.
        /// </summary>
        protected static readonly TimeSpan RepeatTime = TimeSpan.FromMilliseconds(500);
        private IDictionary<Buttons, TimeSpan> _repeat;

        public IReadOnlyDictionary<Buttons, KeyState> State { get; }
        public Vector2 LeftStick { get; private set; }
        public Vector2 RightStick { get; private set; }

        public BasicGamePadControl()
        {
            State = Enum.GetValues(typeof(Buttons)).Cast<Buttons>().ToDictionary(x => x, x => new KeyState()).ToReadOnly();
            _repeat = State.Keys.ToDictionary(x => x, x => TimeSpan.Zero);
        }

        public void Update(TimeSpan deltaTime)
        {
            var gamePadState = GamePad.GetState(PlayerIndex.One);
            // While disconnected the sticks keep their last values.
            if (gamePadState.IsConnected)
            {
                LeftStick = gamePadState.ThumbSticks.Left;
                RightStick = gamePadState.ThumbSticks.Right;
            }

            // Shifts the frame: last frame's pressed buttons become WasPressed and are cleared, so
            // HasClicked is true only on the frame a button goes down.
            foreach (var keyState in State.Values.Where(x => x.WasPressed)) { keyState.WasPressed = false; }
            foreach (var keyState in State.Values.Where(x => x.IsPressed)) { keyState.WasPressed = true; keyState.IsPressed = false; keyState.ClickCancellable.Reset(); }
            var pressedButtons = this.RetrievePressedButtons(gamePadState);
            foreach (var pressedButton in pressedButtons)
            {
                if (State.ContainsKey(pressedButton))
                {
                    State[pressedButton].IsPressed = true;
                    _repeat[pressedButton] += deltaTime;
                    // Example: at 16 ms per frame the timer passes 500 ms on the 32nd held frame;
                    // clearing WasPressed makes HasClicked true for that frame, and the zeroed
                    // timer repeats this every further 500 ms.
                    if (_repeat[pressedButton] >= RepeatTime)
                    {
                        _repeat[pressedButton] = TimeSpan.Zero;
                        State[pressedButton].WasPressed = false;
                    }
                }
            }

            // Buttons just released get their timer zeroed so the next press starts a fresh delay.
            foreach (var releasedButton in State.Where(x => !x.Value.IsPressed && x.Value.WasPressed))
            {
                _repeat[releasedButton.Key] = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Overridable source of pressed buttons; any button not in State is skipped by Update.
        /// </summary>
        protected virtual IEnumerable<Buttons> RetrievePressedButtons(GamePadState gamePadState)
        {
            foreach (var button in State.Keys)
            {
                if (gamePadState.IsButtonDown(button))
                    yield return button;
            }
        }
    }
}
