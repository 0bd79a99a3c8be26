/*
 * Mutable text, position and colour for one text draw, with the object that raised it.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Microsoft.Xna.Framework;

    public class TextDrawEventArgs : EventArgs
    {
        public object Sender { get; protected set; }

        public string Text { get; set; }

        public Point Position { get; set; }

        public Color Color { get; set; }

        public TextDrawEventArgs(object sender)
        {
            this.Sender = sender;
        }
    }
}
