/*
 * Surface whose scene is always of type T, exposed through a typed Scene property.
 */
namespace MonoGame.FourEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class DrawingSurface<T> : DrawingSurfaceBase where T : Scene
    {
        public new T Scene => (T)base.Scene;

        public DrawingSurface(RenderTarget2D target)
            : base(target)
        {
            Init();
        }

        public DrawingSurface(Point size)
            : base(size)
        {
            Init();
        }

        public DrawingSurface(int width, int height)
            : base(width, height)
        {
            Init();
        }

        /// <summary>
        /// Runs after the base constructor has chosen a default type, so T replaces it; the base
        /// still throws if the locator knows no Scene type at all.
        /// </summary>
        void Init()
        {
            this.NextSceneType = typeof(T);
            this.CurrentScene = null;
        }
    }
}
