/*
 * Definitions name a resource file; components register them before fetching by FileName.
 */
using MonoGame.FourEngine.Attributes;

namespace MonoGame.FourEngine.Resources
{
    public interface IResourceDefinition
    {
        string FileName { get; }
    }
}
