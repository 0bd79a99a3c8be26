/*
 * Carries the settings Scene.Clear passes to GraphicsDevice.Clear; an OnClear handler may change
 * them, or call Cancel to skip that frame's clear.
 */
namespace MonoGame.FourEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class ClearEventArgs
    {
        public Scene Scene { get; set; }

        public ClearOptions Options { get; set; }

        public Color Color { get; set; }

        public float Depth { get; set; }

        public int Stencil { get; set; }

        public bool IsCanceled { get; private set; }

        public ClearEventArgs(Scene scene)
        {
            this.Scene = scene;
            // Only the colour target is cleared by default; depth and stencil stay untouched
            // unless a handler adds them to Options.
            this.Options = ClearOptions.Target;
            this.Color = Color.Transparent;
            // Needs FourEngineGame.Current and its graphics device to exist.
            this.Depth = FourEngineGame.Current.GraphicsDevice.Viewport.MaxDepth;
            this.Stencil = 0;
        }

        public void Cancel()
        {
            this.IsCanceled = true;
        }
    }
}
