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
    /// Marker attribute with no members; the shown code never reads it.
    /// </summary>
    public class DefaultAttribute : Attribute
    {

    }
}
