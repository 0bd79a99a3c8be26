/*
 * Mutable parameters for one sprite draw, matching SpriteBatch.Draw's arguments. Rotate, Translate
 * and Opacity change the instance in place and return it so calls can be chained; Scale changes it
 * in place but returns nothing.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class SpriteDrawEventArgs : EventArgs
    {
        public object Sender { get; protected set; }

        public Rectangle DestinationRectangle { get; set; }

        public Rectangle SourceRectangle { get; set; }

        public Color Color { get; set; }

        public float Rotation { get; set; }

        public Vector2 Origin { get; set; }

        public SpriteEffects SpriteEffects { get; set; }

        public SpriteDrawEventArgs(object sender)
        {
            this.Sender = sender;
        }

        public SpriteDrawEventArgs Rotate(float value, Vector2 center)
        {
            // center is a fraction of the source size: (0.5, 0.5) on a 32 by 32 source gives
            // origin (16, 16), and the destination moves by the same amount to offset where the
            // origin is placed.
            this.Origin = new Vector2(this.SourceRectangle.Width, this.SourceRectangle.Height) * center;

            DestinationRectangle = new Rectangle(DestinationRectangle.Location + Origin.ToPoint(), DestinationRectangle.Size);
            Rotation = value;

            return this;
        }

        public SpriteDrawEventArgs Translate(Point value)
        {
            DestinationRectangle = new Rectangle(DestinationRectangle.Location + value, DestinationRectangle.Size);

            return this;
        }

        public SpriteDrawEventArgs Opacity(float value)
        {
            // Multiplies all four channels, so 0.5 halves alpha and colour values alike.
            this.Color *= value;

            return this;
        }

        public void Scale(float value)
        {
            var output = this.DestinationRectangle;
            // Shrinks about the centre: width 100 at scale 0.5 gives value 0.5 and an inflate of
            // -(50 * 0.5) = -25 per side, leaving width 50. Width / 2 is integer division.
            value = 1 - value;

            output.Inflate(-(output.Width / 2) * value, -(output.Height / 2) * value);

            this.DestinationRectangle = output;
        }
    }
}
