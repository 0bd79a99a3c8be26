/*
 * Holds one key's current and previous pressed flags and reports a click on the rising edge unless
 * it was canceled.
 */
namespace MonoGame.FourEngine.Services
{
    public class KeyState
    {
        public bool IsPressed { get; set; }

        public bool WasPressed { get; set; }

        public CancelableEventArgs ClickCancellable { get; internal set; }

        public bool HasClicked
        {
            get { return !ClickCancellable.IsCanceled && this.IsPressed && !this.WasPressed; }
        }

        public KeyState()
        {
            ClickCancellable = new CancelableEventArgs(this);
        }
    }
}
