/*
 * Game pad input service: Update takes the elapsed time, State maps each button to a KeyState, and
 * LeftStick and RightStick give stick vectors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine.Attributes;
using System;
using System.Collections.Generic;

namespace MonoGame.FourEngine.Services
{
    [Service]
    public interface IGamePadControl
    {
        void Update( TimeSpan deltaTime );

        IReadOnlyDictionary<Buttons, KeyState> State { get; }

        Vector2 LeftStick { get; }

        Vector2 RightStick { get; }
    }
}
