/*
 * Generates twenty RandomMaps, since each one is random, and checks the fixed shape every map must
 * have.
 */
using System.Collections.Generic;
using System.Linq;
using IAmDeadAgain.Core.Generator;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class RandomMapTests
    {
        [Fact]
        public void RandomMap_IsABorderedGridWithItsPointsOnCarvedTileCentres()
        {
            for (var run = 0; run < 20; run++)
            {
                var map = new RandomMap();
                var grid = Assert.Single(map.Layers);
                Assert.Equal(26, grid.GetLength(0));
                Assert.Equal(26, grid.GetLength(1));

                var border = new List<(int X, int Y)>();
                for (var i = 0; i < 26; i++)
                    border.AddRange(new[] { (i, 0), (i, 25), (0, i), (25, i) });
                // Distinct is needed because each corner appears twice in the border list. Exactly
                // one border cell holds 2, and it lies on the top row, Y 0.
                var exitWall = Assert.Single(border.Distinct(), c => grid[c.X, c.Y] == 2);
                Assert.Equal(0, exitWall.Y);
                Assert.All(border.Where(c => c != exitWall), c => Assert.Equal(1, grid[c.X, c.Y]));

                var points = new List<Vector2> { map.PlayerPosition, map.ExitPosition, map.KeyPosition };
                points.AddRange(map.EnemyPositions);
                foreach (var point in points)
                {
                    // Each point sits on a tile centre, e.g. 3.5 - 3 = 0.5, over a tile holding 0.
                    Assert.Equal(0.5f, point.X - (int)point.X);
                    Assert.Equal(0.5f, point.Y - (int)point.Y);
                    Assert.Equal(0, grid[(int)point.X, (int)point.Y]);
                }

                // The exit lies one row inside the exit wall, at Y 1.5. The player starts on row
                // 24, beside the bottom border, at Y 24.5.
                Assert.Equal(new Vector2(exitWall.X + 0.5f, 1.5f), map.ExitPosition);
                Assert.Equal(24.5f, map.PlayerPosition.Y);
            }
        }
    }
}
