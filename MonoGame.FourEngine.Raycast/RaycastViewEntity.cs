/*
 * Places a RaycastComponent in an entity and refreshes its object list on every update with the
 * scene entities that implement IRaycastObject. The scene comes from OnAttach and is cleared on
 * OnDetach, so while detached the list keeps its last contents.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Components;

namespace MonoGame.FourEngine.Raycast
{
    public class RaycastViewEntity : Entity
    {
        private readonly RaycastComponent _component;
        private Scene _scene;
        public IRaycastCamera Camera => this._component.Camera;
        public IRaycastMap Map => this._component.Map;

        public RaycastViewEntity(IRaycastMap map, IRaycastCamera camera, Point resolution, TexturePack texturePack)
        {
            this.Components.Add(_component = CreateComponent(map, camera, resolution, texturePack));
            this.Components.Add(new ActionComponent(RefreshObjects));
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived constructor body.
        /// </summary>
        protected virtual RaycastComponent CreateComponent(IRaycastMap map, IRaycastCamera camera, Point resolution, TexturePack texturePack)
        {
            return new RaycastComponent(map, camera, resolution, texturePack);
        }

        private void RefreshObjects(UpdateEventArgs args)
        {
            if (_scene != null)
            {
                // A new list replaces the old one on each refresh, and the component keys its
                // per-object screen data by indices in this list.
                _component.Objects = _scene.Entities.Where(x => x is IRaycastObject).Cast<IRaycastObject>().ToList();
            }
        }

        public override void OnAttach(Scene scene)
        {
            base.OnAttach(scene);
            _scene = scene;
        }

        public override void OnDetach(Scene scene)
        {
            base.OnDetach(scene);
            _scene = null;
        }
    }
}
