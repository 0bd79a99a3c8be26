/*
 * Generic event argument bags that hold the raising object next to one or two typed values, all
 * set once by the constructor. The properties are virtual with protected setters, so a subclass
 * can redirect them, as CancelableEventArgs maps Argument onto its cancel flag.
 */
namespace MonoGame.FourEngine
{
    using System;

    public class BasicEventArgs<T> : EventArgs
    {
        public virtual object Sender { get; protected set; }

        public virtual T Argument { get; protected set; }

        public BasicEventArgs(object sender, T argument)
        {
            this.Sender = sender;
            this.Argument = argument;
        }
    }

    public class BasicEventArgs<T1, T2> : EventArgs
    {
        public virtual object Sender { get; protected set; }

        public virtual T1 Argument1 { get; protected set; }

        public virtual T2 Argument2 { get; protected set; }

        public BasicEventArgs(object sender, T1 argument1, T2 argument2)
        {
            this.Sender = sender;
            this.Argument1 = argument1;
            this.Argument2 = argument2;
        }
    }
}
