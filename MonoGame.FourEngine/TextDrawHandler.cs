/*
 * Callback receiving text draw arguments, which TextComponent reads after it returns.
 */
namespace MonoGame.FourEngine
{
    public delegate void TextDrawHandler( TextDrawEventArgs args );
}
