/*
 * Hosts the MonoGame loop for the engine. Construction registers the instance as the static
 * Current and initializes the service locator from the default, supplied and engine assemblies;
 * Initialize then creates the root surface, which draws to the back buffer. Each frame Update
 * advances the keyboard, pointer and game pad services before updating the root surface, and Draw
 * renders the root surface and, through it, every nested surface. The TargetFps, Resolution and
 * FullScreen setters apply their values to the game or graphics device immediately.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public sealed class FourEngineGame : Game, IFourEngineGame
    {
        private GraphicsDeviceManager _graphics;

        private int _targetFps;
        private Point _resolution;
        private bool _fullscreen;

        /// <summary>
        /// Set by the constructor and read by scenes, surfaces and event arguments to reach the
        /// graphics device; the most recently constructed game wins.
        /// </summary>
        public static FourEngineGame Current { get; private set; }

        public static Assembly[] DefaultAssemblies { get; set; }

        public DrawingSurface RootSurface { get; private set; }

        public int TargetFps
        {
            get { return _targetFps; }
            set
            {
                _targetFps = value;
                OnTargetFps();
            }
        }

        public Point Resolution
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                OnResolutionChanged();
            }
        }

        public bool FullScreen
        {
            get { return _fullscreen; }
            set
            {
                _fullscreen = value;
                OnFullScreenChanged();
            }
        }

        public FourEngineGame()
            : this(null)
        {
        }

        /// <summary>
        /// The engine's own assembly is added last, after DefaultAssemblies and the supplied ones.
        /// </summary>
        internal FourEngineGame(params Assembly[] additionalAssemblies)
        {
            Current = this;
            this._graphics = new GraphicsDeviceManager(this) { SynchronizeWithVerticalRetrace = true };

            var assemblies = new List<Assembly>();

            if (DefaultAssemblies != null)
                assemblies.AddRange(DefaultAssemblies);

            if (additionalAssemblies != null)
                assemblies.AddRange(additionalAssemblies);

            assemblies.Add(typeof(FourEngineGame).GetTypeInfo().Assembly);

            ServiceLocator.Init(assemblies.ToArray());
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Created after base.Initialize so the graphics device exists; the null target makes
            // the surface use the viewport size and the back buffer.
            this.RootSurface = new DrawingSurface((RenderTarget2D)null);
        }

        /// <summary>
        /// Returns the given scene, or the root scene, followed by the scenes of all nested
        /// surfaces, reading each surface's Scene and so creating it if needed. Root R with child A
        /// and grandchild B: scenes is [A], recursion on A adds [A, B], R is inserted to give [R,
        /// A, A, B], and Distinct leaves [R, A, B].
        /// </summary>
        public List<Scene> GetScenes(Scene root = null)
        {
            if (this.RootSurface == null)
                return new List<Scene>();

            if (root == null)
                root = this.RootSurface.Scene;

            var scenes =
                root.Entities
                    .Where(x => x is DrawingSurfaceBase)
                    .Cast<DrawingSurfaceBase>()
                    .Select(x => x.Scene)
                    .ToList();

            // Iterates a copy because the loop appends to scenes.
            foreach (var scene in scenes.ToList())
            {
                scenes.AddRange(GetScenes(scene));
            }

            scenes.Insert(0, root);

            return scenes.Distinct().ToList();
        }

        protected override void Update(GameTime time)
        {
            base.Update(time);
            // Input services advance before the root surface so scenes read this frame's state.
            ServiceLocator.KeyboardControl.Update(time.ElapsedGameTime);
            ServiceLocator.PointerControl.Update(time.ElapsedGameTime);
            ServiceLocator.GamePadControl.Update(time.ElapsedGameTime);

            this.RootSurface?.Update(time);
        }

        protected override void Draw(GameTime time)
        {
            base.Draw(time);

            this.RootSurface?.Draw(time);
        }

        void OnTargetFps()
        {
            // Floors to whole milliseconds: 60 gives 1000 / 60 = 16.67, floored to 16 ms, about
            // 62.5 updates per second. A value of 0 yields infinity, which
            // TimeSpan.FromMilliseconds rejects.
            this.TargetElapsedTime = TimeSpan.FromMilliseconds(Math.Floor(1000 / (double)this.TargetFps));
        }

        void OnResolutionChanged()
        {
            this._graphics.PreferredBackBufferWidth = this.Resolution.X;
            this._graphics.PreferredBackBufferHeight = this.Resolution.Y;

            this._graphics.ApplyChanges();
        }

        void OnFullScreenChanged()
        {
            this._graphics.IsFullScreen = this.FullScreen;
            this._graphics.ApplyChanges();
        }
    }
}
