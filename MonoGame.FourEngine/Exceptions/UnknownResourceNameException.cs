/*
 * Raised with a message naming a resource name that was not found.
 */
using System;

namespace MonoGame.FourEngine.Exceptions {
    internal class UnknownResourceNameException : Exception {
        public UnknownResourceNameException(string typeName) : base($"Resource name [{typeName}] not found!") { }
    }
}
