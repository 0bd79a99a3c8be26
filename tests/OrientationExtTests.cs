using IAmDeadAgain;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class OrientationExtTests
    {
        [Theory]
        [InlineData(Orientation.East, 1, 0)]
        [InlineData(Orientation.South, 0, 1)]
        [InlineData(Orientation.West, -1, 0)]
        [InlineData(Orientation.North, 0, -1)]
        public void Heading_GivesUnitDirectionAndClockwisePlane(Orientation orientation, int x, int y)
        {
            Assert.Equal(new Vector2(x, y), orientation.GetDirection());
            // The plane is the direction turned a quarter clockwise on screen (+Y south), so the
            // right of the view shows what lies to the right of the heading.
            Assert.Equal(new Vector2(-y, x) * .66666667f, orientation.GetPlane());
        }
    }
}
