/*
 * Callback receiving sprite draw arguments, which components read after it returns.
 */
namespace MonoGame.FourEngine
{
    public delegate void SpriteDrawHandler( SpriteDrawEventArgs args );
}
