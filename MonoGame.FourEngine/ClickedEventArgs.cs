/*
 * Passed to the scene's primary and secondary click hooks with the scene and the pointer state
 * that registered the click.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Services;

    public class ClickedEventArgs : EventArgs
    {
        public Scene Scene { get; set; }

        public IPointerControl Pointer { get; set; }

        public ClickedEventArgs(Scene scene, IPointerControl pointer)
        {
            this.Scene = scene;
            this.Pointer = pointer;
        }
    }
}
