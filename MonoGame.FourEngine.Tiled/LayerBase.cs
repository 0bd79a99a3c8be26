/*
 * Turns a map's layer elements into layer objects according to the element name, and lets each
 * layer produce the entities it contains. Tile layers and object groups are the two kinds handled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MonoGame.FourEngine.Entities;

namespace MonoGame.FourEngine.Tiled
{
    internal abstract class LayerBase
    {
        public abstract IEnumerable<Entity> GetEntities(List<Tileset> tilesets, int layer, MapOrientation orientation = MapOrientation.Orthogonal);

        public static LayerBase Parse(XElement xElement)
        {
            switch (xElement.Name.LocalName)
            {
                case "layer":
                    return TileLayer.Parse(xElement);
                case "objectgroup":
                    return ObjectLayer.Parse(xElement);
                default:
                    return null;
            }
        }

        public static IEnumerable<LayerBase> Parse(IEnumerable<XElement> xElements)
        {
            // Null elements are filtered out before parsing, but an element with an unknown name
            // still yields a null entry.
            return xElements.Where(x => x != null).Select(x => Parse(x));
        }
    }
}
