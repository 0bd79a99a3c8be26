/*
 * Pointer input service updated with elapsed time; it exposes current and previous position,
 * current, previous and clicked states for primary and secondary buttons, a touch-mode flag, and
 * cancelable click arguments.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Attributes;
using System;

namespace MonoGame.FourEngine.Services
{
    [Service]
    public interface IPointerControl
    {
        void Update( TimeSpan deltaTime );

        Point Position { get; }

        Point PreviousPosition { get; }

        bool IsPrimaryPressed { get; }

        bool WasPrimaryPressed { get; }

        bool HasPrimaryClicked { get; }

        bool IsSecondaryPressed { get; }

        bool WasSecondaryPressed { get; }

        bool HasSecondaryClicked { get; }

        bool IsTouchMode { get; }

        CancelableEventArgs PrimaryClickCancellable { get; }

        CancelableEventArgs SecondaryClickCancellable { get; }
    }
}
