using System;
using MonoGame.FourEngine.Services;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Extensions {
    /// <summary>
    /// <see cref="PointerControlCopy"/> extensions.
    /// </summary>
    internal static class PointerControlCopyExt {
        /// <summary>
        /// Makes sure the given <see cref="PointerControlCopy"/> is pointing at relative location considering the size & 
        /// rotation applied by the given slot transformation arguments.
        /// </summary>
        /// <param name="control">Pointer control to transform.</param>
        /// <param name="args">Transformation arguments used on draw for a slot.</param>
        /// <returns>Transformed <see cref="PointerControlCopy"/>.</returns>
        public static PointerControlCopy Apply(this PointerControlCopy control, SpriteDrawEventArgs args) {
            // Every step is skipped when args is null, and the control is returned unchanged.
            var needsScale  = args != null && args.DestinationRectangle.Size != args.SourceRectangle.Size;
            var needsRotate = args?.Origin != null && (args.Rotation  != 0);
            var needsOffset = args?.Origin != null;
            if (!needsScale && !needsRotate && !needsOffset) {
                return control;
            }

            var position = control.Position;
            var dest     = args.DestinationRectangle.Location;

            if (needsRotate) {
                // The pointer is turned backwards about the destination corner to undo the draw
                // rotation.
                position = RotatePoint(position, dest, -args.Rotation);
            }

            if (needsScale) {
                var scale = args.DestinationRectangle.Size.ToVector2() / args.SourceRectangle.Size.ToVector2();
                // Dividing by the draw scale maps screen pixels back to frame pixels; a frame
                // drawn twice as wide halves the x offset.
                position = ScalePoint(position, dest, Vector2.One / scale);
            }

            if (needsOffset) {
                // Position is only written back here, so a scale or rotation without an Origin is
                // not applied.
                var offset = args.DestinationRectangle.Location - args.Origin.ToPoint();
                control.Position = position - offset;
            }

            return control;
        }

        private static Point ScalePoint(Point point, Point center, Vector2 scale) {
            var p = (point - center).ToVector2() * scale;
            // Vector to point conversion truncates, so sub-pixel offsets are lost.
            return p.ToPoint() + center;
        }
        
        private static Point RotatePoint(Point point, Point center, double angle) {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            var relative = point - center;
            return new Point {
                X = (int) (cos * relative.X - sin * relative.Y + center.X),
                Y = (int) (sin * relative.X + cos * relative.Y + center.Y)
            };
        }
    }
}
