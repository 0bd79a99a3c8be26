/*
 * Checks engine start-up through the shared test game. It covers the settings GameHost hands to
 * EntryPoint.Run, which service implementations ServiceLocator picks, and how a drawing surface
 * picks its first scene from the scanned assemblies. The scene test swaps ServiceLocator's
 * assembly list and restores it in a finally block.
 */
using System;
using System.Linq;
using IAmDeadAgain;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Services;
using Xunit;

namespace Tests
{
    public class EngineStartTests
    {
        /// <summary>
        /// Exposes the protected NextSceneType, so a test can read which scene type the surface
        /// chose. A null render target still lets the constructor make that choice.
        /// </summary>
        class SceneProbe : DrawingSurface
        {
            public SceneProbe()
                : base((RenderTarget2D)null)
            {
            }

            public Type Next => this.NextSceneType;
        }

        [Fact]
        public void Run_AppliesTheSettingsFindsTheServicesAndBuildsTheDefaultScene()
        {
            GameHost.Run(() =>
            {
                var game = FourEngineGame.Current;
                Assert.Same(GameHost.Game, game);
                var screen = game.GraphicsDevice.PresentationParameters;
                // GameHost asks for 320x240, so the back buffer must report exactly that.
                Assert.Equal(GameHost.Resolution, new Point(screen.BackBufferWidth, screen.BackBufferHeight));
                Assert.False(screen.IsFullScreen);
                // 1000 / 60 rounded down to whole milliseconds.
                Assert.Equal(TimeSpan.FromMilliseconds(16), game.TargetElapsedTime);

                // The game's own implementations come first, then the engine's.
                Assert.IsType<HeldKeys>(ServiceLocator.KeyboardControl);
                Assert.IsType<HeldButtons>(ServiceLocator.GamePadControl);
                Assert.IsType<BasicPointerControl>(ServiceLocator.PointerControl);
                Assert.IsType<BasicResourceLoader>(ServiceLocator.ResourceLoader);
                Assert.IsType<BasicResourceManager>(ServiceLocator.ResourceManager);
                Assert.IsType<BasicResourceRegistry>(ServiceLocator.ResourceRegistry);
                Assert.IsType<BasicSpriteBatchFactory>(ServiceLocator.SpriteBatchFactory);

                // GameScene and the Tiled test scenes are scenes too; [Default] picks HostScene.
                Assert.IsType<HostScene>(game.RootSurface.Scene);
            });
        }

        [Fact]
        public void Surface_TakesTheFirstSceneWithoutADefault_AndThrowsWithoutAnyScene()
        {
            GameHost.Run(() =>
            {
                var assemblies = ServiceLocator.Assemblies.ToArray();
                try
                {
                    ServiceLocator.Init(typeof(GameScene).Assembly, typeof(Scene).Assembly);
                    // With the game assembly scanned first and no [Default] scene in it, the
                    // surface takes GameScene.
                    Assert.Equal(typeof(GameScene), new SceneProbe().Next);

                    ServiceLocator.Init(typeof(Scene).Assembly);
                    // With only the engine assembly scanned, no scene type is found and the
                    // constructor throws. The exception is matched by its type name as text.
                    var error = Assert.ThrowsAny<Exception>(() => new SceneProbe());
                    Assert.Equal("ImplementationNotFoundException", error.GetType().Name);
                }
                finally
                {
                    // Puts back the list saved before the try, so later tests look services up as
                    // before.
                    ServiceLocator.Init(assemblies);
                }
            });

            // The half-built surface is finalized without taking the process down. Finalizers may
            // wait for the game thread, so this waits here.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
