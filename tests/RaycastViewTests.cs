/*
 * Renders a hand-built room through RaycastViewEntity on an off-screen surface and checks the
 * pixels. It expects sky on the top row, walls coloured by type, floor rows, object sprites only
 * in front of the camera, and walls recast only after the camera moves. Channels reduces a pixel
 * to its nonzero channels, since the test textures differ by channel.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Raycast;
using MonoGame.FourEngine.Resources;
using Xunit;

namespace Tests
{
    public class RaycastViewTests
    {
        // An odd height: the floor, from the horizon at Height / 2 down, has one row more than the sky.
        const int Width = 160, Height = 119;

        static readonly Color Sky = new Color(0, 0, 255);

        class Eye : IRaycastCamera
        {
            public Vector2 Position { get; set; }
            public Vector2 Direction { get; set; }
            public Vector2 Plane { get; set; }
        }

        class Grid : IRaycastMap
        {
            public List<int[,]> Layers { get; } = new List<int[,]>();
        }

        class Marker : RaycastObject
        {
            protected override SpriteDefinition SpriteDefinition =>
                new SpriteDefinition { FileName = "raycast-object.test.png", Size = new Point(16, 16) };
        }

        /// <summary>
        /// An 8x8 room walled with type 1 (red tile), one type 2 wall (green tile) at (4, 2), and
        /// the camera at (2.5, 4.5) looking north.
        /// </summary>
        static (DrawingSurface<GameHost.Blank> Surface, Eye Eye, int[,] Cells) CreateView(params Vector2[] objects)
        {
            var cells = new int[8, 8];
            for (var i = 0; i < 8; i++)
                cells[i, 0] = cells[i, 7] = cells[0, i] = cells[7, i] = 1;
            // Cells are indexed [x, y], so the type 2 wall goes in column 3, row 2. That is ahead
            // of the camera at x 2.5 and to its right.
            cells[3, 2] = 2;
            var map = new Grid();
            map.Layers.Add(cells);
            // The plane (0.667, 0) is north turned clockwise, so the right side of the screen
            // shows +X.
            var eye = new Eye { Position = new Vector2(2.5f, 4.5f), Direction = new Vector2(0, -1), Plane = new Vector2(.66666667f, 0) };
            var texturePack = new TexturePack
            {
                Walls = new Sprite(new SpriteDefinition { FileName = "raycast-walls.test.png", Size = new Point(16, 16) }),
                Floor = new Texture("raycast-floor.test.png"),
                FloorShadow = new Texture("raycast-shadow.test.png"),
                SkyBox = new Texture("raycast-sky.test.png")
            };

            var surface = new DrawingSurface<GameHost.Blank>(Width, Height);
            surface.Scene.AddEntity(new RaycastViewEntity(map, eye, new Point(Width, Height), texturePack));
            foreach (var position in objects)
                surface.Scene.AddEntity(new Marker { Position = position });
            return (surface, eye, cells);
        }

        static Color[] Render(DrawingSurface<GameHost.Blank> surface, int frames = 3)
        {
            // Entities join on the first update, objects are cast on the update after the first draw.
            for (var i = 0; i < frames; i++)
                GameHost.Frame(surface);
            return GameHost.Pixels(surface.Target);
        }

        /// <summary>
        /// Pixels are row-major, so (x, y) maps to y * Width + x, e.g. (80, 60) is index 9680.
        /// </summary>
        static Color At(Color[] pixels, int x, int y) => pixels[y * Width + x];

        static string Channels(Color c) => (c.R > 0 ? "r" : "") + (c.G > 0 ? "g" : "") + (c.B > 0 ? "b" : "");

        [Fact]
        public void View_DrawsSkyWallsByTypeFloorAndObjects()
        {
            // The marker at (2, 2) stands ahead of the camera at (2.5, 4.5) and slightly to its
            // left, so it appears left of centre, at column 56.
            var pixels = GameHost.Run(() => Render(CreateView(new Vector2(2f, 2f)).Surface));

            Assert.All(Enumerable.Range(0, Width), x => Assert.Equal(Sky, At(pixels, x, 0)));
            Assert.Equal("r", Channels(At(pixels, 80, 60)));
            Assert.Equal("g", Channels(At(pixels, 140, 60)));
            // Row 110 lies below the horizon at 59, and there the floor covers every column.
            Assert.All(Enumerable.Range(0, Width), x => Assert.Equal("rgb", Channels(At(pixels, x, 110))));
            Assert.All(Enumerable.Range(0, Width), x => Assert.Equal("rgb", Channels(At(pixels, x, Height - 1))));
            var marker = At(pixels, 56, 60);
            // The marker shows equal red and green with no blue, unlike the red and green walls
            // and the rgb floor.
            Assert.Equal("rg", Channels(marker));
            Assert.Equal(marker.R, marker.G);
        }

        [Fact]
        public void View_LeavesOutObjectsBehindTheCamera()
        {
            // At (2.5, 5.5) the marker is one tile behind a camera looking toward -Y, so no rg
            // pixel may appear.
            var pixels = GameHost.Run(() => Render(CreateView(new Vector2(2.5f, 5.5f)).Surface));

            Assert.DoesNotContain(pixels, c => Channels(c) == "rg");
        }

        [Fact]
        public void View_RecastsWallsOnlyWhenTheCameraMoves()
        {
            GameHost.Run(() =>
            {
                var view = CreateView();
                Render(view.Surface);
                // Changing the cell alone does not recast, so the next frame still shows green at
                // (140, 60).
                view.Cells[3, 2] = 1;

                Assert.Equal("g", Channels(At(Render(view.Surface, 1), 140, 60)));

                // A move of only 0.01 triggers a recast, which now finds the type 1 wall.
                view.Eye.Position += new Vector2(0, 0.01f);
                Assert.Equal("r", Channels(At(Render(view.Surface, 1), 140, 60)));

                // A move between two updates before a draw is cast on the update after the draw.
                view.Surface.Update(GameHost.Time());
                view.Cells[3, 2] = 2;
                view.Eye.Position += new Vector2(0, 0.01f);
                view.Surface.Update(GameHost.Time());
                view.Surface.Draw(GameHost.Time());
                Assert.Equal("g", Channels(At(Render(view.Surface, 1), 140, 60)));
            });
        }
    }
}
