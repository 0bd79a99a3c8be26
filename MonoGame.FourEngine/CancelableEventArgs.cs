/*
 * Event arguments that a handler can mark as canceled with Cancel, and clear again with Reset.
 */
namespace MonoGame.FourEngine
{
    public class CancelableEventArgs : BasicEventArgs<bool>
    {
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Argument is the cancel flag itself; the base constructor assigns Argument through this
        /// setter, so passing true starts the instance canceled.
        /// </summary>
        public override bool Argument
        {
            get { return this.IsCanceled; }
            protected set { this.IsCanceled = value; }
        }

        public CancelableEventArgs(object sender, bool argument = false)
            : base(sender, argument)
        {
        }

        public void Cancel()
        {
            this.IsCanceled = true;
        }

        public void Reset()
        {
            this.IsCanceled = false;
        }
    }
}
