using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Services;
using Xunit;
using KeyState = MonoGame.FourEngine.Services.KeyState;

namespace Tests
{
    /// <summary>
    /// The keyboard with the keys a test holds down in place of a real one; as this assembly is
    /// scanned before the engine, it is also the test game's keyboard service.
    /// </summary>
    class HeldKeys : BasicKeyboardControl
    {
        public HashSet<Keys> Held { get; } = new HashSet<Keys>();

        protected override IEnumerable<Keys> RetrievePressedKeys() => this.Held;
    }

    /// <summary>
    /// The game pad counterpart of HeldKeys.
    /// </summary>
    class HeldButtons : BasicGamePadControl
    {
        public HashSet<Buttons> Held { get; } = new HashSet<Buttons>();

        protected override IEnumerable<Buttons> RetrievePressedButtons(GamePadState gamePadState) => this.Held;
    }

    public class InputTests
    {
        /// <summary>
        /// Holds the key for the given number of 100 ms updates, then lets go for one, and tells on
        /// which of them the key clicked.
        /// </summary>
        static List<int> Clicks(Action<bool> hold, Action<TimeSpan> update, Func<KeyState> state, int updates)
        {
            var clicks = new List<int>();
            for (var i = 1; i <= updates + 1; i++)
            {
                hold(i <= updates);
                update(TimeSpan.FromMilliseconds(100));
                if (state().HasClicked)
                    clicks.Add(i);
            }

            return clicks;
        }

        [Fact]
        public void HeldKeyAndButton_ClickOnceThenEvery500Milliseconds()
        {
            // The hold time counts from the press, so the first repeat comes 500 ms into the hold.
            var keyboard = new HeldKeys();
            Assert.Equal(new[] { 1, 5, 10 }, Clicks(
                down => { if (down) keyboard.Held.Add(Keys.A); else keyboard.Held.Clear(); },
                keyboard.Update, () => keyboard.State[Keys.A], 11));

            var pad = GameHost.Run(() =>
            {
                var buttons = new HeldButtons();
                return Clicks(
                    down => { if (down) buttons.Held.Add(Buttons.A); else buttons.Held.Clear(); },
                    buttons.Update, () => buttons.State[Buttons.A], 11);
            });
            Assert.Equal(new[] { 1, 5, 10 }, pad);
        }

        [Fact]
        public void CancelledClick_IsNotSeenAndTheNextPressClicksAgain()
        {
            var keyboard = new HeldKeys();
            keyboard.Held.Add(Keys.Space);
            keyboard.Update(TimeSpan.FromMilliseconds(100));
            keyboard.State[Keys.Space].ClickCancellable.Cancel();
            Assert.False(keyboard.State[Keys.Space].HasClicked);
            Assert.True(keyboard.State[Keys.Space].IsPressed);

            keyboard.Held.Clear();
            keyboard.Update(TimeSpan.FromMilliseconds(100));
            keyboard.Held.Add(Keys.Space);
            keyboard.Update(TimeSpan.FromMilliseconds(100));
            Assert.True(keyboard.State[Keys.Space].HasClicked);

            GameHost.Run(() =>
            {
                var pointer = ServiceLocator.PointerControl;
                pointer.PrimaryClickCancellable.Cancel();
                Assert.Same(pointer.PrimaryClickCancellable, pointer.Clone().PrimaryClickCancellable);
                pointer.Update(TimeSpan.Zero);
                Assert.False(pointer.PrimaryClickCancellable.IsCanceled);
            });
        }
    }
}
