/*
 * Keeps a press state for every Keys value and refreshes it from the keyboard once per Update
 * call. Each update first moves the previous update's presses into WasPressed, then marks the keys
 * held now as pressed. A fresh press therefore shows IsPressed without WasPressed for one update.
 * A key held long enough repeats by appearing fresh again.
 */
namespace MonoGame.FourEngine.Services {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Extensions;
    using Microsoft.Xna.Framework.Input;

    public class BasicKeyboardControl : IKeyboardControl {
        protected static readonly TimeSpan RepeatTime = TimeSpan.FromMilliseconds(500);
        private IDictionary<Keys, TimeSpan> _repeat;

        public IReadOnlyDictionary<Keys, KeyState> State { get; }

        public BasicKeyboardControl() {
            this.State = Enum
                .GetValues(typeof(Keys))
                .Cast<Keys>()
                .ToDictionary(
                    x => x,
                    x => new KeyState()
                ).ToReadOnly();

            this._repeat = this.State
                .Keys
                .ToDictionary(
                    x => x,
                    x => TimeSpan.Zero
                );
        }

        public void Update(TimeSpan deltaTime) {
            // WasPressed is cleared first, so after the next loop only keys held in the previous
            // update keep it.
            foreach (var state in this.State.Values.Where(x => x.WasPressed)) {
                state.WasPressed = false;
            }

            foreach (var state in this.State.Values.Where(x => x.IsPressed)) {
                state.WasPressed = true;
                state.IsPressed = false;
                state.ClickCancellable.Reset();
            }

            var pressed = this.RetrievePressedKeys();
            foreach (var key in pressed) {
                if (!this.State.ContainsKey(key)) {
                    continue;
                }

                this.State[key].IsPressed = true;
                this._repeat[key] += deltaTime;
                // Held time builds up across updates. For example, with 100 ms updates the fifth
                // update reaches 500 ms; the counter then resets and WasPressed is cleared, so the
                // key reads as a new press.
                if (this._repeat[key] < RepeatTime) {
                    continue;
                }

                this._repeat[key] = TimeSpan.Zero;
                this.State[key].WasPressed = false;
            }

            // Keys held in the previous update but released now restart their repeat timer, so the
            // next press counts from zero.
            var released = this.State.Where(x => !x.Value.IsPressed && x.Value.WasPressed);
            foreach (var key in released) {
                this._repeat[key.Key] = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Method for getting pressed keys.
        /// </summary>
        /// <returns>Enumerable of pressed <see cref="Keys"/>.</returns>
        protected virtual IEnumerable<Keys> RetrievePressedKeys() {
            return Keyboard.GetState().GetPressedKeys();
        }
    }
}
