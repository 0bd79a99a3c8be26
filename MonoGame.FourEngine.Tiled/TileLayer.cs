/*
 * Holds one CSV-encoded tile layer as a grid of tile ids and turns each non-empty cell into a
 * positioned tile entity. Parse reads the width, height, offset and data text. GetEntities walks
 * the grid and finds the tileset whose id range holds each id. It lets that tileset create the
 * entity, then places it by map orientation plus the layer offset.
 */
using MonoGame.FourEngine.Entities;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MonoGame.FourEngine.Tiled
{
    internal class TileLayer : LayerBase
    {
        /// <summary>
        /// Indexed as [column, row], matching the x-then-y loops below.
        /// </summary>
        public int[,] Data { get; private set; }

        public Point Size { get; private set; }

        public Point Offset { get; private set; }

        /// <summary>
        /// Create a TileLayer from the specified node.
        /// </summary>
        /// <param name="xElement">Node.</param>
        public static TileLayer Parse(XElement xElement)
        {
            XElement xData = xElement.Descendants("data").First();
            var size = new Point(int.Parse(xElement.Attribute("width").Value, CultureInfo.InvariantCulture), 
                                 int.Parse(xElement.Attribute("height").Value, CultureInfo.InvariantCulture));
            var offset = new Point(int.Parse(xElement.AttributeOrZero("offsetx").Value, CultureInfo.InvariantCulture),
                                   int.Parse(xElement.AttributeOrZero("offsety").Value, CultureInfo.InvariantCulture));
            int[,] data = ParseCsvData(xData.Value, size);

            return new TileLayer(){ Data = data, Size = size, Offset = offset };
        }

        public static IEnumerable<TileLayer> Parse(IEnumerable<XElement> xElements)
        {
            return xElements.Select(x => Parse(x));
        }

        /// <summary>
        /// Generates the tile entities.
        /// </summary>
        /// <param name="tilesets">Tilesets.</param>
        public override IEnumerable<Entity> GetEntities(List<Tileset> tilesets, int layer, MapOrientation orientation = MapOrientation.Orthogonal)
        {

            // The walk goes column by column (x outer, y inner), so entities come out in that
            // order, not in row order.
            for (var x = 0; x < Size.X; x++)
                for (var y = 0; y < Size.Y; y++)
                {
                    // Id 0 marks an empty cell.
                    if (Data[x, y] == 0)
                        continue;

                    var tileset = tilesets.FirstOrDefault(t => t.ContainsIndex(Data[x, y]));

                    // Ids that no tileset covers are dropped without notice. When ranges overlap,
                    // the first tileset in the list wins.
                    if (tileset == null)
                        continue;

                    var entity = tileset.CreateEntity(x, y, Data[x, y], tileset.FirstGid, layer);
                    
                    PositionEntity(entity, tileset, x, y, orientation);

                    yield return entity;
                }

            yield break;
        }

        private void PositionEntity(TiledEntity entity, Tileset tileset, int x, int y, MapOrientation orientation)
        {
            switch (orientation)
            {
                case MapOrientation.Orthogonal:
                    // For example, cell (3, 2) with 32x16 tiles lands at (96, 32).
                    entity.Position = new Point(x * tileset.TileSize.X, y * tileset.TileSize.Y);
                    break;
                case MapOrientation.Isometric:
                    // Half-width and half-height use integer division. With 64x32 tiles, cell (3,
                    // 1) gives ((3-1)*32, (3+1)*16) = (64, 64). With an odd height such as 64x31,
                    // x also shifts by y - x, giving (62, 60).
                    if (tileset.TileSize.Y % 2 == 0)
                        entity.Position = new Point((x - y) * (tileset.TileSize.X / 2),
                                                    (x + y) * (tileset.TileSize.Y / 2));
                    else
                        entity.Position = new Point((x - y) * (tileset.TileSize.X / 2) - x + y,
                                                    (x + y) * (tileset.TileSize.Y / 2));
                    break;
            }

            // For an orientation not handled above, only the offset is added to the position the
            // entity already had.
            entity.Position += Offset;
        }

        /// <summary>
        /// Parses the CSV data into an array of ints.
        /// </summary>
        /// <returns>The CSV data.</returns>
        /// <param name="csv">Csv.</param>
        /// <param name="size">Size.</param>
        private static int[,] ParseCsvData(string csv, Point size)
        {
            var outputGrid = new int[size.X, size.Y];
            // Blank lines, including leading or trailing line breaks, are removed so that rows[y]
            // lines up with grid row y. A row with fewer than size.X values makes values[x] throw.
            var rows = csv.Replace("\r\n", "\n")
                .Split('\n').Where(x => !string.IsNullOrEmpty(x)).ToArray();

            for (var y = 0; y < size.Y; y++)
            {
                var values = rows[y].Split(',');
                for (var x = 0; x < size.X; x++)
                {
                    var value = values[x];
                    // Tile ids parse with the current culture, unlike the attribute parsing
                    // elsewhere. The top bits flag a flipped or rotated tile and are cleared, so
                    // the tile is drawn unflipped.
                    outputGrid[x, y] = (int)(uint.Parse(value, CultureInfo.CurrentCulture) & 0x0FFFFFFF);
                }
            }
            return outputGrid;
        }
    }
}
