using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;
using MonoGame.FourEngine.Tiled;

namespace TiledMap
{
    /// <summary>
    /// Shows example.tmx: its tile layer, and a chest that the map's object group places.
    /// </summary>
    public class MapScene : Scene
    {
        public MapScene()
        {
            this.AddMap(new Map("example.tmx")).ToList();
        }
    }

    /// <summary>
    /// Named by the type of an object in the map, which sets its position, Gold and Owner.
    /// </summary>
    public class Chest : BasicEntity
    {
        public int Gold { get; set; }

        public string Owner { get; set; }

        protected override SpriteDefinition SpriteDefinition =>
            new SpriteDefinition { FileName = "tiles.png", Size = new Point(32, 32) };

        public Chest()
        {
            this.Frame = new Point(3, 0);
        }
    }

    static class Program
    {
        static void Main()
        {
            EntryPoint.Run<MapScene>();
        }
    }
}
