/*
 * Per-frame input services, elapsed time and the current scene, handed to a scene's OnUpdate and
 * on to its components.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Services;

    public class UpdateEventArgs : EventArgs
    {
        public Scene Scene { get; set; }

        public IPointerControl Pointer { get; set; }

        public IKeyboardControl Keyboard { get; set; }

        public IGamePadControl GamePad { get; set; }

        public TimeSpan DeltaTime { get; set; }

        public UpdateEventArgs(
            Scene scene, IPointerControl pointer, IKeyboardControl keyboard, IGamePadControl gamePad, TimeSpan deltaTime)
        {
            this.Scene = scene;
            this.Pointer = pointer;
            this.Keyboard = keyboard;
            this.GamePad = gamePad;
            this.DeltaTime = deltaTime;
        }

        /// <summary>
        /// Shallow copy: the input services are shared, but reassigning Pointer on the copy leaves
        /// the original untouched, which Scene.OnUpdate relies on.
        /// </summary>
        public UpdateEventArgs Clone() =>
            new UpdateEventArgs(this.Scene, this.Pointer, this.Keyboard, this.GamePad, this.DeltaTime);
    }
}
