/*
 * Base unit of behaviour held by entities; Scene calls OnUpdate and OnDraw on each of them every
 * frame, drawing in ascending Layer order.
 */
namespace MonoGame.FourEngine
{
    using Microsoft.Xna.Framework;

    public class Component
    {
        public virtual void OnUpdate(UpdateEventArgs args)
        {
        }

        public virtual void OnDraw(DrawEventArgs args)
        {
        }

        public Point Position { get; set; }

        public int Layer { get; set; }
    }
}
