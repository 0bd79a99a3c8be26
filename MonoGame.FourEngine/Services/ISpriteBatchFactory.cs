/*
 * Service that creates a SpriteBatch for a graphics device and wraps its Begin and End calls.
 */
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine.Attributes;

namespace MonoGame.FourEngine.Services
{
    [Service]
    public interface ISpriteBatchFactory
    {
        SpriteBatch Create( GraphicsDevice graphicsDevice );

        void Begin( SpriteBatch batch );

        void End( SpriteBatch batch );
    }
}
