/*
 * Base entity for objects shown in a raycast view: a world position, a sprite built from an
 * optional definition, the current frame cell, and a per-camera frame hook that does nothing here.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Raycast
{
    public class RaycastObject : Entity,IRaycastObject
    {
        public Vector2 Position { get; set; }
        public virtual Sprite Sprite { get; }
        public virtual Point Frame { get; protected set; }
        protected virtual SpriteDefinition SpriteDefinition { get; }

        public RaycastObject()
        {
            // SpriteDefinition is virtual and read in this base constructor, so an override sees
            // its derived fields before they are set.
            if (SpriteDefinition != null)
            {
                Sprite = new Sprite(SpriteDefinition);
            }
        }

        public virtual void UpdateFrameByCamera(IRaycastCamera camera)
        {
            
        }
    }
}
