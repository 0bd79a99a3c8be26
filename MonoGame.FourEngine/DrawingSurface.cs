/*
 * Concrete drawing surface that can swap its scene at run time. Both NavigateTo overloads detach
 * and dispose the current scene, record the new type, then read Scene, which builds and attaches
 * the replacement at once.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class DrawingSurface : DrawingSurfaceBase
    {
        public DrawingSurface(RenderTarget2D target)
            : base(target)
        {
        }

        public DrawingSurface(Point size)
            : base(size)
        {
        }

        public DrawingSurface(int width, int height)
            : base(width, height)
        {
        }

        public T NavigateTo<T>() where T : Scene
        {
            this.CurrentScene?.OnDetach(this);
            this.CurrentScene?.Dispose();

            this.NextSceneType = typeof(T);
            this.CurrentScene = null;

            return (T)this.Scene;
        }

        /// <summary>
        /// The type is not checked here; anything that is not a Scene with a parameterless
        /// constructor fails when Scene tries to create it.
        /// </summary>
        public Scene NavigateTo(Type type)
        {

            if (this.CurrentScene != null)
            {
                this.CurrentScene.OnDetach(this);
                this.CurrentScene.Dispose();
            }

            this.NextSceneType = type;
            this.CurrentScene = null;

            return this.Scene;
        }
    }
}
