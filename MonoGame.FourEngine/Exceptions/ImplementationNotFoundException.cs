/*
 * Raised with a message naming a type whose implementation type was not found.
 */
using System;

namespace MonoGame.FourEngine.Exceptions {
    internal class ImplementationNotFoundException : Exception {
        public ImplementationNotFoundException(Type type) : base($"Implementation type for [{type.Name}] not found!") { }
    }
}
