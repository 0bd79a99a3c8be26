/*
 * Describes one tileset: its first global tile id, tile size, spacing, margin, tile count, column
 * count and image file name. The tile layer calls ContainsIndex to find which tileset owns a
 * global id. CreateEntity then turns that id into a sprite frame on the tileset image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Resources;
using System.Xml.Linq;

namespace MonoGame.FourEngine.Tiled
{
    internal class Tileset
    {
        public int FirstGid { get; private set; }

        public Point TileSize { get; private set; }

        public int Spacing { get; private set; }

        public int Margin { get; private set; }

        public int TileCount { get; private set; }

        public int Columns { get; private set; }

        public string ImageSource { get; private set; }

        public bool ContainsIndex(int gid)
        {
            // Half-open range: FirstGid 1 with TileCount 10 covers ids 1 to 10.
            return gid >= FirstGid && gid < FirstGid + TileCount;
        }

        public TiledEntity CreateEntity(int x, int y, int frameindex, int tilesetGid, int layer)
        {
            var definition = new SpriteDefinition();
            definition.FileName = ImageSource;

            definition.Size = TileSize;
            // Spacing and margin apply equally on both axes.
            definition.Spacing = new Point(Spacing);
            definition.Margin = new Point(Margin);

            // Converts the global id to a local index, then to a column and row. For example, id
            // 13 with first id 1 and 5 columns is index 12, frame (2, 2). Columns must be nonzero.
            frameindex = frameindex - tilesetGid;
            var entity = new TiledEntity(definition) { SpriteComponent = { Frame = new Point(frameindex % Columns, frameindex / Columns) } };
            entity.SpriteComponent.Layer = layer;

            return entity;
        }

        /// <summary>
        /// Create a new tileset from the specified node.
        /// </summary>
        /// <param name="xElement">Node.</param>
        public static Tileset Parse(XElement xElement)
        {
            var xImg = xElement.Descendants("image").FirstOrDefault();
            var tileset = new Tileset();
            tileset.FirstGid = int.Parse(xElement.Attribute("firstgid").Value, CultureInfo.InvariantCulture);
            tileset.TileSize = new Point(int.Parse(xElement.Attribute("tilewidth").Value, CultureInfo.InvariantCulture), int.Parse(xElement.Attribute("tileheight").Value, CultureInfo.InvariantCulture));
            tileset.Spacing = int.Parse(xElement.AttributeOrZero("spacing").Value, CultureInfo.InvariantCulture);
            tileset.Margin = int.Parse(xElement.AttributeOrZero("margin").Value, CultureInfo.InvariantCulture);
            tileset.TileCount = int.Parse(xElement.Attribute("tilecount").Value, CultureInfo.InvariantCulture);
            tileset.Columns = int.Parse(xElement.Attribute("columns").Value, CultureInfo.InvariantCulture);
            // Keeps only the text after the last slash, so a relative path such as
            // ../img/tiles.png becomes tiles.png. The element must contain an image child.
            tileset.ImageSource = xImg.Attribute("source").Value.Split('/').Last();

            return tileset;
        }

        public static IEnumerable<Tileset> Parse(IEnumerable<XElement> xElements)
        {
            return xElements.Select(x => Parse(x));
        }
    }
}
