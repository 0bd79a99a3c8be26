/*
 * Base object placed in a scene, with a lazily created component list and attach and detach hooks
 * that Scene calls on add and remove.
 */
namespace MonoGame.FourEngine
{
    using System;
    using System.Collections.Generic;

    public class Entity : IDisposable
    {
        private IList<Component> _components;
        private bool _disposed;

        public virtual IList<Component> Components 
            => _components ?? (_components = new List<Component>());

        public virtual void OnAttach(Scene scene)
        {
        }

        public virtual void OnDetach(Scene scene)
        {
        }

        public virtual void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// Runs Dispose from the finalizer only when it was not already called.
        /// </summary>
        ~Entity()
        {
            if (!_disposed) 
                Dispose();
        }
    }
}
