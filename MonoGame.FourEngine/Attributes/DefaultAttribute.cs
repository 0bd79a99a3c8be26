using System;

namespace MonoGame.FourEngine.Attributes
{
    /// <summary>
    /// Marker attribute that tags service interfaces such as the resource, input and sprite batch
    /// contracts.
    /// </summary>
    public class ServiceAttribute : Attribute
    {

    }

    /// <summary>
    /// Marker attribute with no members; a drawing surface prefers the scene type marked with it.
    /// </summary>
    public class DefaultAttribute : Attribute
    {

    }
}
