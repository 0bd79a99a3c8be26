/*
 * Wraps a single component in an entity that has a position and a size. Position reads and writes
 * go straight to the component, while Width and Height are stored on the wrapper itself and are
 * not taken from the component.
 */
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Interfaces;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Entities {
    public class ComponentWrapper<T> : Entity, IHaveSizeAndPosition where T : Component {
        #region Interface spec
        /// <inheritdoc cref="IHaveSizeAndPosition.Position"/>
        public Point Position {
            get => this.Component.Position;
            set => this.Component.Position = value;
        }
        /// <inheritdoc cref="IHaveSizeAndPosition.Width"/>
        public int Width { get; set; }
        /// <inheritdoc cref="IHaveSizeAndPosition.Height"/>
        public int Height { get; set; }
        #endregion

        public T Component { get; }

        public ComponentWrapper(T component = null) {
            // A null argument creates a new T through its parameterless constructor; a T without
            // one makes this call throw.
            this.Components.Add(this.Component = component ?? System.Activator.CreateInstance<T>());
        }
    }

    public class ComponentWrapper : ComponentWrapper<Component> {
        public ComponentWrapper() : base() { }
    }
}
