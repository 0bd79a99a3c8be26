/*
 * Owns a render target and one lazily created scene, and draws that scene into the target. The
 * constructor picks the first scene type from the types the service locator knows, preferring one
 * marked with the Default attribute; the scene itself is only built on the first read of Scene. A
 * DrawingSurfaceComponent is added to the entity's own components, and Transformations mirrors its
 * BeforeDraw event so handlers can be managed as a collection.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Collections;
    using Components;
    using Exceptions;
    using Extensions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public abstract class DrawingSurfaceBase : Entity
    {
        protected Type NextSceneType;
        protected Scene CurrentScene;

        /// <summary>
        /// Builds NextSceneType on first access and returns that same instance until navigation
        /// sets CurrentScene back to null.
        /// </summary>
        public Scene Scene => this.CurrentScene ?? (this.CurrentScene = CreateNewScene());

        /// <summary>
        /// With no target, as for the root surface, width and height fall back to the current
        /// viewport.
        /// </summary>
        public int Width => Target?.Width ?? FourEngineGame.Current.GraphicsDevice.Viewport.Width;

        public int Height => Target?.Height ?? FourEngineGame.Current.GraphicsDevice.Viewport.Height;

        public RenderTarget2D Target { get; }

        public Point Position
        {
            get
            {
                return this.Component.Position;
            }
            set
            {
                this.Component.Position = value;
            }
        }

        public ICollection<SpriteDrawHandler> Transformations { get; private set; }

        public DrawingSurfaceComponent Component { get; }

        public DrawingSurfaceBase(int width, int height)
            : this(new RenderTarget2D(FourEngineGame.Current.GraphicsDevice, width, height))
        {
        }

        public DrawingSurfaceBase(Point size)
            : this(size.X, size.Y)
        {
        }

        public DrawingSurfaceBase(RenderTarget2D target)
        {
            this.Target = target;

            // Every concrete Scene type from the locator is a candidate; with none the constructor
            // throws ImplementationNotFoundException, even for a subclass that replaces the type
            // afterwards.
            var types = ServiceLocator.Types.Values.Where(t => typeof(Scene).GetTypeInfo().IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).ToList();
            var type = types.FirstOrDefault(t => t.HasAttribute<Attributes.DefaultAttribute>()) ?? types.FirstOrDefault();

            this.NextSceneType = type?.AsType() ?? throw new ImplementationNotFoundException(typeof(Scene));

            // Position reads and writes go through this component, so it must be created here
            // before any Position access.
            this.Components.Add(this.Component = new DrawingSurfaceComponent(this));
            this.Transformations = new SimpleObservableCollection<SpriteDrawHandler>(OnTransformationAdd, OnTransformationRemove);
        }

        public void Update(UpdateEventArgs args) =>
            this.Scene?.Update(args);

        public void Update(GameTime time) =>
            this.Scene?.Update(time);

        public void Draw(GameTime time)
        {
            // Nested surfaces among this scene's entities render into their own targets first,
            // each recursing into its own children, before this surface binds its target and
            // draws.
            foreach (var drawingSurface in this.Scene.Entities.Where(x => x is DrawingSurfaceBase).Cast<DrawingSurfaceBase>())
                drawingSurface.Draw(time);

            // A null Target binds the back buffer.
            FourEngineGame.Current.GraphicsDevice.SetRenderTarget(this.Target);
            this.Scene.Draw(time);
        }

        private void OnTransformationAdd(SpriteDrawHandler handler)
        {
            this.Component.BeforeDraw += handler;
        }

        private void OnTransformationRemove(SpriteDrawHandler handler)
        {
            this.Component.BeforeDraw -= handler;
        }

        Scene CreateNewScene()
        {
            // Requires a parameterless constructor; assigning DrawingSurface runs the scene's
            // OnAttach.
            var scene = (Scene)Activator.CreateInstance(this.NextSceneType);
            scene.DrawingSurface = this;

            return scene;
        }

        public override void Dispose()
        {
            // Clearing Transformations goes through OnTransformationRemove and unsubscribes every
            // handler. A surface whose constructor threw (no scene) has none, and is still
            // disposed by the finalizer.
            base.Dispose();
            this.Transformations?.Clear();
        }
    }
}
