/*
 * A settable IPointerControl whose values are stored rather than computed, used as a frozen
 * snapshot.
 */
namespace MonoGame.FourEngine.Services
{
    using System;

    using Microsoft.Xna.Framework;

    public class PointerControlCopy : IPointerControl
    {
        public Point Position { get; set; }
        public Point PreviousPosition { get; set; }
        public bool IsPrimaryPressed { get; set; }
        public bool WasPrimaryPressed { get; set; }
        /// <summary>
        /// Click flags are plain values here, not derived from the pressed flags or the
        /// cancellables.
        /// </summary>
        public bool HasPrimaryClicked { get; set; }
        public bool IsSecondaryPressed { get; set; }
        public bool WasSecondaryPressed { get; set; }
        public bool HasSecondaryClicked { get; set; }
        public bool IsTouchMode { get; set; }
        public CancelableEventArgs PrimaryClickCancellable { get; set; }
        public CancelableEventArgs SecondaryClickCancellable { get; set; }

        /// <summary>
        /// Does nothing, so the copy changes only through its setters.
        /// </summary>
        public void Update(TimeSpan deltaTime)
        {
        }
    }
}
