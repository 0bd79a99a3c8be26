using System.Collections.Generic;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// Interface for the raycast map which contains the textures and geometry of the location.
    /// </summary>
    public interface IRaycastMap
    {
        /// <summary>
        /// A list of different geometry layers, where 0 represents walls.
        /// </summary>
        List<int[,]> Layers { get; }
    }
}
