/*
 * Builds GameScene on its own 640x480 surface inside the game thread. It checks that the raycast
 * component holds only the key and the enemies, at the map's positions, and that the render is not
 * one flat colour.
 */
using System.Linq;
using IAmDeadAgain;
using IAmDeadAgain.Core.Generator;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Raycast;
using Xunit;

namespace Tests
{
    public class GameSceneTests
    {
        [Fact]
        public void GameScene_ShowsTheKeyAndEnemiesOfANewRandomMap()
        {
            GameHost.Run(() =>
            {
                var surface = new DrawingSurface<GameScene>(640, 480);
                // Three frames: entities join on the first update, and objects are cast after the
                // first draw.
                for (var i = 0; i < 3; i++)
                    GameHost.Frame(surface);

                var view = surface.Scene.Entities.OfType<RaycastViewEntity>().Single();
                var map = Assert.IsType<RandomMap>(view.Map);
                var objects = view.Components.OfType<RaycastComponent>().Single().Objects;
                Assert.Equal(1 + map.EnemyPositions.Count, objects.Count);
                Assert.Equal(map.KeyPosition, Assert.Single(objects.OfType<Key>()).Position);
                Assert.Equal(map.EnemyPositions, objects.OfType<Enemy>().Select(x => x.Position));
                Assert.True(GameHost.Pixels(surface.Target).Distinct().Count() > 1);
            });
        }
    }
}
