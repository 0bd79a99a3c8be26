/*
 * Presents mouse or touch input as one pointer with a primary and a secondary button. Update
 * stores the previous and current mouse state; if a touch panel is connected and a finger is down,
 * both states are replaced by mouse states built from the first touch, so callers read the same
 * properties either way. IsTouchMode follows whichever input was last used, and clicks are rising
 * edges that consumers can cancel.
 */
namespace MonoGame.FourEngine.Services
{
    using System;
    using System.Linq;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;

    public class BasicPointerControl : IPointerControl
    {
        private MouseState _mouseState;
        private MouseState _mousePrev;
        private TouchLocation _touchState;
        private TouchLocation _touchPrev;
        private bool _touchAvailable;

        public Point Position => _mouseState.Position;
        public Point PreviousPosition => _mousePrev.Position;

        public bool IsPrimaryPressed => _mouseState.LeftButton == ButtonState.Pressed;
        public bool WasPrimaryPressed => _mousePrev.LeftButton == ButtonState.Pressed;
        public bool IsSecondaryPressed => _mouseState.RightButton == ButtonState.Pressed;
        public bool WasSecondaryPressed => _mousePrev.RightButton == ButtonState.Pressed;
        public CancelableEventArgs PrimaryClickCancellable { get; }
        public CancelableEventArgs SecondaryClickCancellable { get; }

        /// <summary>
        /// A click is true only on the frame the button goes from released to pressed, and only
        /// while not canceled.
        /// </summary>
        public bool HasPrimaryClicked => !PrimaryClickCancellable.IsCanceled && IsPrimaryPressed && !WasPrimaryPressed;
        public bool HasSecondaryClicked => !SecondaryClickCancellable.IsCanceled && IsSecondaryPressed && !WasSecondaryPressed;

        /// <summary>
        /// Starts true and stays so until a mouse button or keyboard key is pressed while no touch
        /// is active.
        /// </summary>
        public bool IsTouchMode { get; private set; } = true;

        public BasicPointerControl()
        {
            PrimaryClickCancellable = new CancelableEventArgs(this);
            SecondaryClickCancellable = new CancelableEventArgs(this);

            _touchAvailable = TouchPanel.GetCapabilities().IsConnected;
        }

        public void Update(TimeSpan deltaTime)
        {
            UpdateMouse();
            var touch = UpdateTouch();
            // Any mouse button or any key on the shared KeyboardControl switches to mouse mode;
            // the keyboard is read through ServiceLocator, so Init must have run.
            if (touch)
                IsTouchMode = true;
            else if (
                _mouseState.LeftButton == ButtonState.Pressed ||
                _mouseState.RightButton == ButtonState.Pressed ||
                _mouseState.MiddleButton == ButtonState.Pressed ||
                _mouseState.XButton1 == ButtonState.Pressed ||
                _mouseState.XButton2 == ButtonState.Pressed ||
                ServiceLocator.KeyboardControl.State.Values.Where(x => x.IsPressed).Any())
                IsTouchMode = false;
            PrimaryClickCancellable.Reset();
            SecondaryClickCancellable.Reset();
        }

        private void UpdateMouse()
        {
            _mousePrev = _mouseState;
            _mouseState = Mouse.GetState();
        }

        private bool UpdateTouch()
        {
            if (!_touchAvailable) return false;

            _touchPrev = _touchState;
            // With no finger down FirstOrDefault yields the default location, whose state is
            // Invalid.
            _touchState = TouchPanel.GetState().FirstOrDefault();

            if (_touchState.State != TouchLocationState.Invalid)
            {
                // The previous state is rebuilt from the previous touch, so a new touch arrives as
                // released then pressed and counts as a primary click.
                _mousePrev = this.EmulateMouse(_touchPrev);
                _mouseState = this.EmulateMouse(_touchState);

                return true;
            }

            return false;
        }

        private MouseState EmulateMouse(TouchLocation touch)
        {
            // Coordinates are truncated to whole pixels; any state other than Invalid maps to a
            // held left button.
            if (touch.State == TouchLocationState.Invalid)
                return new MouseState((int)touch.Position.X, (int)touch.Position.Y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            else
                return new MouseState((int)touch.Position.X, (int)touch.Position.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }
    }
}
