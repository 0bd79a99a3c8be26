/*
 * Raised with a message naming a resource type that was not found.
 */
using System;

namespace MonoGame.FourEngine.Exceptions {
    internal class UnknownResourceTypeException : Exception {
        public UnknownResourceTypeException(string typeName) : base($"Resource type [{typeName}] not found!") { }
    }
}
