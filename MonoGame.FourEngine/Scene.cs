/*
 * Base class for game screens that own entities and drive their components each frame. Entity
 * additions and removals are queued and applied after OnUpdate, so the collection does not change
 * while components update. Draw clears the target through the OnClear hook, then wraps OnDraw in
 * the sprite batch factory's Begin and End. A scene needs FourEngineGame.Current at construction
 * and an attached DrawingSurface for OnUpdate's bounds check. Dispose detaches and disposes every
 * entity and stops further updates and draws.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Components;
    using Extensions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Services;

    public abstract class Scene : IDisposable
    {
        DrawingSurfaceBase _drawingSurface;
        SpriteBatch _batch;

        bool _disposed;

        /// <summary>
        /// Starts as a separate empty list and becomes a read-only view of _entities at the first
        /// RefreshEntities.
        /// </summary>
        public IReadOnlyCollection<Entity> Entities { get; private set; }

        public DrawingSurfaceBase DrawingSurface
        {
            get
            {
                return _drawingSurface;
            }
            internal set
            {
                // Detaches from the previous surface before attaching the new one; OnAttach
                // receives the new value even when it is null.
                if (_drawingSurface != null)
                    OnDetach(_drawingSurface);

                OnAttach(_drawingSurface = value);
            }
        }

        private List<Entity> EntitiesToAdd { get; } = new List<Entity>();

        private List<Entity> EntitiesToRemove { get; } = new List<Entity>();

        protected virtual ISpriteBatchFactory SpriteBatchFactory
        {
            get
            {
                return ServiceLocator.SpriteBatchFactory;
            }
        }

        List<Entity> _entities = new List<Entity>();

        public Scene()
        {
            // Needs FourEngineGame.Current and its graphics device, so a scene cannot be created
            // before the game is constructed.
            this._batch = this.SpriteBatchFactory.Create(FourEngineGame.Current.GraphicsDevice);
            this.Entities = new List<Entity>();
        }

        public void Update(GameTime time)
        {
            this.Update(new UpdateEventArgs(this, ServiceLocator.PointerControl, ServiceLocator.KeyboardControl, ServiceLocator.GamePadControl, time.ElapsedGameTime));
        }

        /// <summary>
        /// Pending additions are applied before pending removals, so an entity added and removed in
        /// the same frame ends up absent; removing one that is not present changes nothing.
        /// </summary>
        public void Update(UpdateEventArgs args)
        {
            this.OnUpdate(args);

            foreach (var entity in this.EntitiesToAdd)
                this._entities.Add(entity);

            this.EntitiesToAdd.Clear();
            this.RefreshEntities();

            foreach (var entity in this.EntitiesToRemove)
                this._entities.Remove(entity);

            this.EntitiesToRemove.Clear();
            this.RefreshEntities();
        }

        public void Draw(GameTime time)
        {
            // clear
            this.Clear();

            // draw
            this.SpriteBatchFactory.Begin(this._batch);

            var args = new DrawEventArgs(this, this._batch, time.ElapsedGameTime);
            this.OnDraw(args);

            this.SpriteBatchFactory.End(this._batch);
        }

        void Clear()
        {
            var args = new ClearEventArgs(this);
            this.OnClear(args);

            // A handler that called Cancel skips the device clear for this frame, leaving the
            // target's previous contents.
            if (!args.IsCanceled)
                FourEngineGame.Current.GraphicsDevice.Clear(args.Options, args.Color, args.Depth, args.Stencil);
        }

        /// <summary>
        /// OnAttach runs at once, but the entity joins Entities only at the end of the next Update.
        /// </summary>
        public Entity AddEntity(Entity entity)
        {
            entity.OnAttach(this);
            this.EntitiesToAdd.Add(entity);

            return entity;
        }

        public void RemoveEntity(Entity entity)
        {
            entity.OnDetach(this);
            this.EntitiesToRemove.Add(entity);
        }

        /// <summary>
        /// Removals are only queued, so the enumerated collection does not change during the loop;
        /// a null predicate removes every entity, and entities still pending addition are not
        /// visited.
        /// </summary>
        public void RemoveAllEntities(Func<Entity, bool> predicate = null)
        {
            foreach (var entity in this.Entities)
            {
                if (predicate?.Invoke(entity) ?? true)
                    this.RemoveEntity(entity);
            }
        }

        public virtual void OnUpdate(UpdateEventArgs args)
        {
            if (this._disposed)
                return;

            // Components are flattened in entity order at the start of the call.
            var components = this.Entities.SelectMany(x => x.Components).ToList();

            // The clone lets each component get its own Pointer without changing the caller's
            // args. Components with manipulation enabled receive a fresh copy passed through Apply
            // with their DrawArgs, so one component's transform never carries into the next; all
            // others share one untransformed copy.
            var clone = args.Clone();
            var pointer = clone.Pointer.Clone();

            foreach (var component in components)
            {
                var drawable = component as IDrawableComponent;
                if (drawable?.ManipulationEnabled ?? false)
                    clone.Pointer = pointer.Clone().Apply(drawable.DrawArgs);
                else
                    clone.Pointer = pointer;

                component.OnUpdate(clone);
            }

            // Clicks use the original pointer and fire only inside (0, 0, Width, Height); on an
            // 800 by 600 surface a pointer at (800, 10) is outside, because Rectangle.Contains
            // excludes the right and bottom edges.
            var area = new Rectangle(0, 0, this.DrawingSurface.Width, this.DrawingSurface.Height);
            if (!area.Contains(args.Pointer.Position))
                return;

            if (args.Pointer.HasPrimaryClicked)
            {
                var clickArgs = new ClickedEventArgs(this, args.Pointer);
                this.OnPrimaryClick(clickArgs);
            }

            if (args.Pointer.HasSecondaryClicked)
            {
                var clickArgs = new ClickedEventArgs(this, args.Pointer);
                this.OnSecondaryClick(clickArgs);
            }
        }

        public virtual void OnDraw(DrawEventArgs args)
        {
            if (this._disposed)
                return;

            // OrderBy is stable, so components with equal Layer keep their entity and list order;
            // lower layers are drawn first.
            var components = this.Entities.SelectMany(x => x.Components).OrderBy(x => x.Layer).ToList();

            foreach (var component in components)
            {
                component.OnDraw(args);
            }
        }

        public virtual void OnAttach(DrawingSurfaceBase surface)
        {
        }

        public virtual void OnDetach(DrawingSurfaceBase surface)
        {
        }

        public virtual void OnClear(ClearEventArgs args)
        {
        }

        public void Dispose()
        {
            if (!this._disposed)
            {
                // Iterates over a copy so detach and dispose handlers cannot disturb the loop.
                // Entities added since the last Update are attached too, and go the same way.
                foreach (var entity in this.Entities.Concat(this.EntitiesToAdd).ToList())
                {
                    entity.OnDetach(this);
                    entity.Dispose();
                }

                this._entities.Clear();
                this.EntitiesToAdd.Clear();
                this.EntitiesToRemove.Clear();

                this.RefreshEntities();
                this._batch.Dispose();

                // Clears the resource manager held by the service locator each time a scene is
                // disposed.
                ServiceLocator.ResourceManager.Clear();

                // Set last; afterwards OnUpdate and OnDraw return at once and a second Dispose
                // does nothing.
                this._disposed = true;
            }
        }

        public void EnableManipulation()
        {
            // Requires an attached surface; the flag lives on the surface's component, not on the
            // scene.
            this.DrawingSurface.Component.ManipulationEnabled = true;
        }

        public virtual void OnPrimaryClick(ClickedEventArgs args)
        {
        }

        public virtual void OnSecondaryClick(ClickedEventArgs args)
        {
        }

        void RefreshEntities()
        {
            // Wraps the same list rather than copying it, so later changes to _entities show
            // through.
            this.Entities = new ReadOnlyCollection<Entity>(this._entities);
        }
    }
}
