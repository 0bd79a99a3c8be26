/*
 * Keyboard input service: Update takes the elapsed time, and State maps each key to its KeyState.
 */
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine.Attributes;
using System;
using System.Collections.Generic;

namespace MonoGame.FourEngine.Services
{
    [Service]
    public interface IKeyboardControl
    {
        void Update( TimeSpan deltaTime );

        IReadOnlyDictionary<Keys, KeyState> State { get; }
    }
}
