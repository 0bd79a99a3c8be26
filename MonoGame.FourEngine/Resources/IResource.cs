/*
 * Loaded resources are disposable and report whether they are Permanent.
 */
using System;

namespace MonoGame.FourEngine.Resources
{
    public interface IResource : IDisposable
    {
        bool Permanent { get; }
    }
}
