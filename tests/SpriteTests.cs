/*
 * Checks sprite drawing and hit-testing on a tiny 12x12 render. Show adds entities to a fresh
 * surface, renders two frames and returns the target's pixels. Area then finds the bounding box of
 * one frame colour in those pixels. Block draws from a sheet of 4x4 frames with 1 pixel of margin
 * and 2 of spacing, and it counts primary clicks. The tests cover frame choice, position,
 * per-entity transformations, a camera attached to an entity, a wrapped bare component, hidden
 * entities and the chaining draw-argument helpers.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Extensions;
using MonoGame.FourEngine.Resources;
using Xunit;

namespace Tests
{
    public class SpriteTests
    {
        /// <summary>
        /// Full red and green with no blue, matching the yellow frame in the sheet.
        /// </summary>
        static readonly Color Yellow = new Color(255, 255, 0);

        /// <summary>
        /// A new definition is built on every read, so no test can alter one another test uses.
        /// </summary>
        static SpriteDefinition Sheet => new SpriteDefinition
        {
            FileName = "sheet.test.png", Size = new Point(4, 4), Spacing = new Point(2, 2), Margin = new Point(1, 1)
        };

        /// <summary>
        /// sheet.test.png: four 4x4 frames (red, green / blue, yellow) on white, 1 pixel of margin and
        /// 2 of spacing.
        /// </summary>
        class Block : BasicEntity
        {
            public int Clicks;

            protected override SpriteDefinition SpriteDefinition => Sheet;

            public override void OnPrimaryClick(ClickedEventArgs args) => this.Clicks++;
        }

        static Color[] Show(params Entity[] entities)
        {
            var surface = new DrawingSurface<GameHost.Blank>(12, 12);
            foreach (var entity in entities)
                surface.Scene.AddEntity(entity);
            GameHost.Frame(surface);
            GameHost.Frame(surface);
            return GameHost.Pixels(surface.Target);
        }

        /// <summary>
        /// The square of the given colour, as (left, top, width, height).
        /// </summary>
        static Rectangle Area(Color[] pixels, Color color)
        {
            // Index i is column i % 12 and row i / 12, matching the 12-pixel width Show uses;
            // index 39 is (3, 3).
            var points = Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == color).Select(i => new Point(i % 12, i / 12)).ToList();
            // A missing colour gives Rectangle.Empty instead of letting Min throw on an empty
            // list.
            if (!points.Any())
                return Rectangle.Empty;
            var left = points.Min(p => p.X);
            var top = points.Min(p => p.Y);
            // Both extremes are inclusive pixel indices, hence the + 1: x from 2 to 5 gives width
            // 4.
            return new Rectangle(left, top, points.Max(p => p.X) - left + 1, points.Max(p => p.Y) - top + 1);
        }

        [Fact]
        public void Entity_DrawsItsFrameFromTheSheetAtItsPosition()
        {
            var pixels = GameHost.Run(() => Show(new Block { Frame = new Point(1, 1), Position = new Point(2, 3) }));

            // Frame (1, 1) is the yellow bottom-right frame, and its box starts exactly at the
            // entity's position.
            Assert.Equal(new Rectangle(2, 3, 4, 4), Area(pixels, Yellow));
            // 16 opaque pixels means only the 4x4 frame is copied, with none of the sheet's white
            // margin or spacing.
            Assert.Equal(16, pixels.Count(c => c != Color.Transparent));
        }

        [Fact]
        public void Transformations_CameraAndWrapper_MoveWhatIsDrawn()
        {
            var pixels = GameHost.Run(() =>
            {
                var moved = new Block { Position = new Point(2, 0) };
                // The transformation shifts the draw, so the red block set at (2, 0) lands at (2,
                // 6).
                moved.Transformations.Add(args => args.Translate(new Point(0, 6)));
                // Attached to the green block, a camera at (-6, 0) moves that block by the negated
                // camera position, from (0, 0) to (6, 0), while the red and yellow ones stay where
                // their own positions put them.
                var camera = new CameraEntity { Position = new Point(-6, 0) };
                var followed = new Block { Frame = new Point(1, 0) };
                camera.AttachTo(followed);
                // The wrapper gives a bare SpriteComponent an entity position, so its yellow frame
                // draws at (7, 7).
                var wrapped = new ComponentWrapper<SpriteComponent>(new SpriteComponent(Sheet) { Frame = new Point(1, 1) })
                {
                    Position = new Point(7, 7)
                };
                return Show(moved, camera, followed, wrapped);
            });

            Assert.Equal(new Rectangle(2, 6, 4, 4), Area(pixels, Color.Red));
            Assert.Equal(new Rectangle(6, 0, 4, 4), Area(pixels, new Color(0, 255, 0)));
            Assert.Equal(new Rectangle(7, 7, 4, 4), Area(pixels, Yellow));
        }

        [Fact]
        public void HiddenEntity_IsNeitherDrawnNorClicked()
        {
            GameHost.Run(() =>
            {
                var block = new Block { Position = new Point(2, 2) };
                // The centre is Position plus half the 4x4 frame: (2 + 2, 2 + 2).
                Assert.Equal(new Point(4, 4), block.GetCenter());
                // The edges count, so the 4x4 frame takes points up to Position + 4.
                Assert.True(block.Contains(new Point(6, 6)));
                // x 7 is one past the right edge at 6, and (1, 2) is one left of the left edge at
                // 2.
                Assert.False(block.Contains(new Point(7, 6)));
                Assert.False(block.Contains(new Point(1, 2)));

                // A click on the edge point (6, 6) counts as a hit.
                block.OnUpdate(GameHost.Input(null, GameHost.Click(6, 6)));
                Assert.Equal(1, block.Clicks);

                // Once hidden, the block ignores a click well inside it, reports Contains as false
                // and leaves the render fully transparent.
                block.Visibility = false;
                block.OnUpdate(GameHost.Input(null, GameHost.Click(3, 3)));
                Assert.Equal(1, block.Clicks);
                Assert.False(block.Contains(new Point(3, 3)));
                Assert.All(Show(block), c => Assert.Equal(Color.Transparent, c));
            });
        }

        [Fact]
        public void DrawArgs_RotateTranslateOpacityAndScale()
        {
            // Draw arguments are checked without rendering, and each helper returns the args so
            // that calls chain.
            var args = new SpriteDrawEventArgs(this)
            {
                DestinationRectangle = new Rectangle(10, 10, 40, 20),
                SourceRectangle = new Rectangle(0, 0, 40, 20),
                Color = Color.White
            };

            args.Rotate(1.5f, new Vector2(0.5f, 0.5f)).Translate(new Point(1, 2)).Opacity(0.5f);
            // The origin is the relative (0.5, 0.5) times the 40x20 source, giving (20, 10). The
            // destination then moves by the origin plus the translation: 10 + 20 + 1 = 31 and 10 +
            // 10 + 2 = 22.
            Assert.Equal(new Vector2(20, 10), args.Origin);
            Assert.Equal(1.5f, args.Rotation);
            Assert.Equal(new Rectangle(31, 22, 40, 20), args.DestinationRectangle);
            Assert.Equal(Color.White * 0.5f, args.Color);

            args.Scale(0.5f);
            // Scale halves the size about the centre, so the corner moves by a quarter of the old
            // size: 31 + 10 = 41 and 22 + 5 = 27, keeping the centre at (51, 32).
            Assert.Equal(new Rectangle(41, 27, 20, 10), args.DestinationRectangle);
        }
    }
}
