/*
 * Creates sprite batches and begins and ends them with fixed settings; the methods are virtual so
 * a subclass can change them.
 */
namespace MonoGame.FourEngine.Services
{
    using Microsoft.Xna.Framework.Graphics;

    public class BasicSpriteBatchFactory : ISpriteBatchFactory
    {
        public virtual SpriteBatch Create(GraphicsDevice graphicsDevice)
        {
            return new SpriteBatch(graphicsDevice);
        }

        public virtual void Begin(SpriteBatch batch)
        {
            // Immediate mode draws each call at once; PointClamp samples textures without
            // filtering.
            batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp);
        }

        public virtual void End(SpriteBatch batch)
        {
            batch.End();
        }
    }
}
