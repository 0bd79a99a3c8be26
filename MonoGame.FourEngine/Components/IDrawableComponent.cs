/*
 * Internal view of drawable components: their last draw arguments and a manipulation flag.
 */
namespace MonoGame.FourEngine.Components
{
    internal interface IDrawableComponent
    {
        SpriteDrawEventArgs DrawArgs { get; }

        bool ManipulationEnabled { get; }
    }
}
