/*
 * Resource definition naming the Tiled file a Map loads from.
 */
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Tiled
{
    public class MapDefinition : IResourceDefinition
    {
        public string FileName { get; set; }
    }
}
