/*
 * Starts the game: the generic overloads pass the assemblies that declare the given types, a
 * FourEngineGame is built over them, the optional callback configures it before the loop starts,
 * and the game is disposed when Run returns.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Reflection;

    public sealed class EntryPoint
    {
        public static void Run<T>(Action<IFourEngineGame> configureGame = null)
            => Run(new[] { typeof(T).GetTypeInfo().Assembly }, configureGame);

        public static void Run<T1, T2>(Action<IFourEngineGame> configureGame = null)
            => Run(new[] { typeof(T1).GetTypeInfo().Assembly, typeof(T2).GetTypeInfo().Assembly }, configureGame);

        public static void Run(Assembly[] assemblies, Action<IFourEngineGame> configureGame = null)
        {
            using (var game = new FourEngineGame(assemblies))
            {
                configureGame?.Invoke(game);

                game.Run();
            }
        }
    }
}
