using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using IAmDeadAgain;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Attributes;
using MonoGame.FourEngine.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One game for all tests, started through EntryPoint.Run on its own thread. MonoGame's GL calls
    /// must stay on that thread, so Run hands work to it; the root scene runs one piece of work per
    /// update, so the root's pending entity changes apply between two Run calls.
    /// </summary>
    public static class GameHost
    {
        public static readonly Point Resolution = new Point(320, 240);

        public static readonly Assembly[] Assemblies = { typeof(GameHost).Assembly, typeof(GameScene).Assembly };

        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        static Exception _failure;

        public static IFourEngineGame Game { get; private set; }

        static GameHost()
        {
            var thread = new Thread(() =>
            {
                try
                {
                    EntryPoint.Run(Assemblies, game =>
                    {
                        game.Resolution = Resolution;
                        game.TargetFps = 60;
                        game.FullScreen = false;
                        Game = game;
                    });
                }
                catch (Exception e)
                {
                    _failure = e;
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        public static T Run<T>(Func<T> func)
        {
            var result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                for (var waited = 0; !done.Wait(100); waited += 100)
                {
                    if (_failure != null)
                        throw new InvalidOperationException("The test game stopped.", _failure);
                    if (waited > 60000)
                        throw new TimeoutException("The test game did not run the work.");
                }
            }

            error?.Throw();
            return result;
        }

        internal static void Pump()
        {
            if (Work.TryTake(out var action))
                action();
        }

        public static GameTime Time(int milliseconds = 16) =>
            new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));

        /// <summary>
        /// One frame of a surface that is not in the root scene: update, then draw into its target.
        /// </summary>
        public static void Frame(DrawingSurfaceBase surface)
        {
            surface.Update(Time());
            surface.Draw(Time());
        }

        public static UpdateEventArgs Input(Scene scene, IPointerControl pointer = null, int milliseconds = 16) =>
            new UpdateEventArgs(scene, pointer ?? new PointerControlCopy(), ServiceLocator.KeyboardControl, ServiceLocator.GamePadControl,
                TimeSpan.FromMilliseconds(milliseconds));

        public static PointerControlCopy Click(int x, int y) =>
            new PointerControlCopy { Position = new Point(x, y), IsPrimaryPressed = true, HasPrimaryClicked = true };

        public static Color[] Pixels(RenderTarget2D target)
        {
            var data = new Color[target.Width * target.Height];
            target.GetData(data);
            return data;
        }

        /// <summary>
        /// A scene with nothing of its own, for surfaces that tests fill.
        /// </summary>
        public class Blank : Scene
        {
        }
    }

    /// <summary>
    /// The root scene of the test game: [Default] makes the root surface build it among the other
    /// scenes of the scanned assemblies.
    /// </summary>
    [Default]
    public class HostScene : Scene
    {
        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            GameHost.Pump();
        }
    }
}
