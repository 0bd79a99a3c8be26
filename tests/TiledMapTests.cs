using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;
using MonoGame.FourEngine.Tiled;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Named by an object's type in tiled-ortho.test.tmx.
    /// </summary>
    public class TiledTestChest : BasicEntity
    {
        public int Gold { get; set; }

        public string Owner { get; set; }

        protected override SpriteDefinition SpriteDefinition =>
            new SpriteDefinition { FileName = "tiled-tiles.test.png", Size = new Point(8, 8) };
    }

    public class TiledMapTests
    {
        [Fact]
        public void OrthogonalMap_AddsTilesByGidAndObjectsByType()
        {
            GameHost.Run(() =>
            {
                var entities = new GameHost.Blank().AddMap(new Map("tiled-ortho.test.tmx"), 10).ToList();

                // Cells go column by column; gid 0 and gid 9, outside both tilesets, are skipped, and
                // the flip flags of the last gid are cleared.
                var tiles = entities.OfType<TiledEntity>().ToList();
                Assert.Equal(new[] { new Point(0, 0), new Point(0, 8), new Point(8, 0), new Point(16, 8) }, tiles.Select(x => x.Position));
                Assert.Equal(new[] { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(1, 0) }, tiles.Select(x => x.Frame));
                // Gid 6 is drawn from the second tileset's image, 8 high; the others from the first.
                Assert.Equal(new[] { 16, 8, 16, 16 }, tiles.Select(x => x.SpriteComponent.Sprite.Texture.Height));
                Assert.All(tiles, x => Assert.Equal(10, x.SpriteComponent.Layer));

                // A property the chest lacks is skipped; the Camera object, not an entity, is left out.
                var chest = Assert.Single(entities.OfType<TiledTestChest>());
                Assert.Equal(new Point(15, 17), chest.Position);
                Assert.Equal(7, chest.Gold);
                Assert.Equal("me", chest.Owner);

                var plain = Assert.Single(entities.OfType<TiledObject>(), x => x.Name == "plain");
                Assert.Equal(new Point(6, -1), plain.Position);
                Assert.Equal(new Point(4, 6), new Point(plain.Width, plain.Height));

                var polyline = Assert.Single(entities.OfType<TiledPolylineObject>());
                Assert.Equal(new[] { new Point(0, 0), new Point(10, -4) }, polyline.Polyline);
                Assert.Equal(7, entities.Count);
            });
        }

        [Fact]
        public void IsometricMap_PlacesTilesOnTheDiamondGridWithTheLayerOffset()
        {
            var entities = GameHost.Run(() => new GameHost.Blank().AddMap(new Map("tiled-iso.test.tmx")).Cast<TiledEntity>().ToList());

            Assert.Equal(new[] { new Point(3, 4), new Point(-5, 8), new Point(11, 8), new Point(3, 12) }, entities.Select(x => x.Position));
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 0), new Point(1, 0), new Point(0, 0) }, entities.Select(x => x.Frame));
        }
    }
}
