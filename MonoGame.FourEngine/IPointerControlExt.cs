/*
 * Snapshots a pointer's state by reading each IPointerControl property once into a settable
 * PointerControlCopy, whose values then stay fixed while the source changes.
 */
namespace MonoGame.FourEngine
{
    using MonoGame.FourEngine.Services;

    public static class IPointerControlExt
    {
        public static PointerControlCopy Clone(this IPointerControl c)
        {
            // HasPrimaryClicked and HasSecondaryClicked are stored as read at this moment, so a
            // later cancel on the source does not change the copy.
            return new PointerControlCopy
            {
                Position = c.Position,
                PreviousPosition = c.PreviousPosition,
                IsPrimaryPressed = c.IsPrimaryPressed,
                WasPrimaryPressed = c.WasPrimaryPressed,
                HasPrimaryClicked = c.HasPrimaryClicked,
                IsSecondaryPressed = c.IsSecondaryPressed,
                WasSecondaryPressed = c.WasSecondaryPressed,
                HasSecondaryClicked = c.HasSecondaryClicked,
                IsTouchMode = c.IsTouchMode,
                PrimaryClickCancellable = c.PrimaryClickCancellable,
                SecondaryClickCancellable = c.SecondaryClickCancellable
            };
        }
    }
}
