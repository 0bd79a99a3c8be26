/*
 * Checks drawing surfaces. A child surface added to a parent's scene is drawn into the parent at
 * its position and with its transformations. Navigating replaces the current scene and tears down
 * the old one. Enabling manipulation lets clicks on the parent reach the child's scene in the
 * child's own coordinates. The game lists scenes from a root through every nested surface. The
 * small Scene subclasses either record what happened to them or clear to red, so that single pixel
 * reads show where a surface landed.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Resources;
using Xunit;

namespace Tests
{
    public class SurfaceTests
    {
        class RedScene : Scene
        {
            /// <summary>
            /// Clearing to red makes the whole child visible against the blank parent.
            /// </summary>
            public override void OnClear(ClearEventArgs args) => args.Color = Color.Red;
        }

        class LeavingScene : Scene
        {
            public DrawingSurfaceBase DetachedFrom;

            public override void OnDetach(DrawingSurfaceBase surface) => this.DetachedFrom = surface;
        }

        class ClickedScene : Scene
        {
            public Point? Clicked;

            /// <summary>
            /// Stores the point as the child scene received it, after any mapping from the parent.
            /// </summary>
            public override void OnPrimaryClick(ClickedEventArgs point) => this.Clicked = point.Pointer.Position;
        }

        [Fact]
        public void ChildSurface_IsDrawnIntoItsParentAtItsPositionAndTransformations()
        {
            GameHost.Run(() =>
            {
                var parent = new DrawingSurface<GameHost.Blank>(16, 8);
                var child = new DrawingSurface<RedScene>(4, 4) { Position = new Point(2, 1) };
                parent.Scene.AddEntity(child);
                GameHost.Frame(parent);
                var pixels = GameHost.Pixels(parent.Target);
                // Pixel (x, y) is at index y * 16 + x in the 16-wide target. (2, 1) and (5, 4) are
                // the child's corners, and (6, 1) is just past its right edge.
                Assert.Equal(Color.Red, pixels[1 * 16 + 2]);
                Assert.Equal(Color.Red, pixels[4 * 16 + 5]);
                Assert.Equal(Color.Transparent, pixels[1 * 16 + 6]);
                // Exactly 16 red pixels shows that the child is copied at its 4x4 size, unscaled.
                Assert.Equal(4 * 4, pixels.Count(c => c == Color.Red));

                // A translation of 8 moves the child from x 2 to x 10, leaving its old corner
                // blank.
                child.Transformations.Add(args => args.Translate(new Point(8, 0)));
                GameHost.Frame(parent);
                pixels = GameHost.Pixels(parent.Target);
                Assert.Equal(Color.Transparent, pixels[1 * 16 + 2]);
                Assert.Equal(Color.Red, pixels[1 * 16 + 10]);
            });
        }

        [Fact]
        public void NavigateTo_DetachesAndDisposesTheOldSceneAndClearsResources()
        {
            GameHost.Run(() =>
            {
                var surface = new DrawingSurface(4, 4);
                var first = surface.NavigateTo<LeavingScene>();
                Assert.Same(surface, first.DrawingSurface);
                first.AddEntity(new Entity());
                first.Update(GameHost.Time());
                // The sprite is loaded while the first scene is current, and its texture's
                // disposal below shows that navigating releases loaded resources.
                var sprite = new SpriteComponent(new SpriteDefinition { FileName = "sheet.test.png", Size = new Point(4, 4) }).Sprite;

                // The Type overload also creates the scene and makes it current.
                var second = surface.NavigateTo(typeof(RedScene));
                Assert.IsType<RedScene>(second);
                Assert.Same(second, surface.Scene);
                // The old scene is told which surface it left, and its entities are removed.
                Assert.Same(surface, first.DetachedFrom);
                Assert.Empty(first.Entities);
                Assert.True(sprite.Texture.IsDisposed);
            });
        }

        [Fact]
        public void EnableManipulation_MapsThePointerIntoAMovedScaledOrTurnedSurface()
        {
            GameHost.Run(() =>
            {
                var parent = new DrawingSurface<GameHost.Blank>(32, 32);
                var child = new DrawingSurface<ClickedScene>(8, 8) { Position = new Point(10, 10) };
                parent.Scene.AddEntity(child);
                GameHost.Frame(parent);

                // Clears the record, renders a frame and sends a click through the parent's
                // update, then returns what the child scene saw, or null if it saw nothing.
                Point? Click(int x, int y)
                {
                    child.Scene.Clicked = null;
                    GameHost.Frame(parent);
                    parent.Update(GameHost.Input(parent.Scene, GameHost.Click(x, y)));
                    return child.Scene.Clicked;
                }

                // Before manipulation is enabled, the child scene gets no click, even one inside
                // it.
                Assert.Null(Click(12, 13));
                child.Scene.EnableManipulation();
                // Once enabled, the parent point is mapped into the child: (12 - 10, 13 - 10) =
                // (2, 3).
                Assert.Equal(new Point(2, 3), Click(12, 13));

                // Drawn twice its size about its centre, at (6, 6) to (22, 22).
                child.Transformations.Add(args => args.Scale(2));
                // Scaled by 2, the child spans (6, 6) to (22, 22), so (12, 16) maps to ((12 - 6) /
                // 2, (16 - 6) / 2) = (3, 5).
                Assert.Equal(new Point(3, 5), Click(12, 16));
                child.Transformations.Clear();

                // Turned a quarter clockwise about its centre: its pixel (7, 4) is drawn at (14, 17);
                // the mapped point is truncated, so it may lose a pixel on each axis.
                child.Transformations.Add(args => args.Rotate((float)System.Math.PI / 2, new Vector2(0.5f, 0.5f)));
                var turned = Click(14, 17).Value;
                Assert.InRange(turned.X, 6, 7);
                Assert.InRange(turned.Y, 3, 4);
            });
        }

        [Fact]
        public void GetScenes_ListsARootAndEveryNestedScene()
        {
            GameHost.Run(() =>
            {
                var outer = new DrawingSurface<GameHost.Blank>(4, 4);
                var inner = new DrawingSurface<GameHost.Blank>(2, 2);
                var innermost = new DrawingSurface<RedScene>(1, 1);
                outer.Scene.AddEntity(inner);
                inner.Scene.AddEntity(innermost);
                outer.Update(GameHost.Time());
                outer.Update(GameHost.Time());

                // Given a root, the list runs in nesting order: outer, then inner, then innermost.
                Assert.Equal(new Scene[] { outer.Scene, inner.Scene, innermost.Scene }, FourEngineGame.Current.GetScenes(outer.Scene));
                // Without an argument, the list starts from the game's own HostScene.
                Assert.IsType<HostScene>(FourEngineGame.Current.GetScenes().First());
            });
        }
    }
}
