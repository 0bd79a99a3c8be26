using System;
using System.Linq;
using System.Reflection;

namespace MonoGame.FourEngine.Extensions {
    /// <summary>
    /// <see cref="TypeInfo"/> related extension methods.
    /// </summary>
    public static class TypeInfoExt {
        /// <summary>
        /// Checks if a class has the given attribute.
        /// </summary>
        /// <typeparam name="T">Attribute to check for.</typeparam>
        /// <param name="type">Type (of a class with attribute) to check.</param>
        /// <returns><c>true</c> if the class has attribute, <c>false</c> otherwise.</returns>
        public static bool HasAttribute<T>(this TypeInfo type) where T : Attribute {
            var attr = typeof(T);
            // Matches the exact attribute type only; subclasses of T are not counted.
            return type.CustomAttributes.Any(t => t.AttributeType == attr);
        }
    }
}
