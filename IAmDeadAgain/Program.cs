using Microsoft.Xna.Framework;
using MonoGame.FourEngine;

namespace IAmDeadAgain
{
    static class Program
    {
        /// <summary>
        /// The window and the raycast view share it; the view needs an even height.
        /// </summary>
        internal static readonly Point Resolution = new Point(640, 480);

        static void Main()
        {
            EntryPoint.Run<GameScene>(game => game.Resolution = Resolution);
        }
    }
}
