/*
 * Holds the map layers as integer grids; only subclasses can assign the list.
 */
using System.Collections.Generic;

namespace MonoGame.FourEngine.Raycast
{
    public class RaycastMap : IRaycastMap
    {
        public List<int[,]> Layers { get; protected set; }
    }
}
