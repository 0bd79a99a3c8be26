/*
 * Play and Stop contract shared by the music and sound-effect components.
 */
namespace MonoGame.FourEngine.Components
{
    internal interface ISoundComponent
    {
        void Play( );

        void Stop( );
    }
}
