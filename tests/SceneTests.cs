/*
 * Tests the Scene lifecycle on small off-screen surfaces on the game thread. Added and removed
 * entities take effect only on the next update. Components update in insertion order but draw by
 * ascending layer. Clicks count only inside the surface, OnClear can recolour or cancel the clear,
 * and Dispose detaches and disposes both live and pending entities and clears resources.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Resources;
using Xunit;

namespace Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Logs each update and draw with its layer number, so the order of calls can be compared
        /// as one list.
        /// </summary>
        class Recorder : Component
        {
            readonly List<string> _log;
            readonly string _name;

            public Recorder(List<string> log, int layer)
            {
                _log = log;
                _name = layer.ToString();
                this.Layer = layer;
            }

            public override void OnUpdate(UpdateEventArgs args) => _log.Add("update " + _name);

            public override void OnDraw(DrawEventArgs args) => _log.Add("draw " + _name);
        }

        class Tracked : Entity
        {
            public bool Detached, Disposed;

            public override void OnDetach(Scene scene) => this.Detached = true;

            public override void Dispose()
            {
                base.Dispose();
                this.Disposed = true;
            }
        }

        class Watched : Scene
        {
            public int Clicks;
            public System.Action<ClearEventArgs> Clearing;

            public override void OnPrimaryClick(ClickedEventArgs point) => this.Clicks++;

            public override void OnClear(ClearEventArgs args) => this.Clearing?.Invoke(args);
        }

        [Fact]
        public void Scene_RunsEntitiesFromTheNextUpdateAndDrawsByLayer()
        {
            GameHost.Run(() =>
            {
                var surface = new DrawingSurface<GameHost.Blank>(4, 4);
                var log = new List<string>();
                var entity = new Entity();
                // Layers are added out of order, 2, 0, 1, so update order and draw order can
                // differ.
                foreach (var layer in new[] { 2, 0, 1 })
                    entity.Components.Add(new Recorder(log, layer));

                surface.Scene.AddEntity(entity);
                // AddEntity only queues the entity, which appears after the next update. That
                // first update does not yet run its components, so the log stays empty.
                Assert.Empty(surface.Scene.Entities);
                surface.Update(GameHost.Time());
                Assert.Equal(new[] { entity }, surface.Scene.Entities);
                Assert.Empty(log);

                GameHost.Frame(surface);
                // In one frame, updates follow insertion order 2, 0, 1, while draws are sorted by
                // layer 0, 1, 2.
                Assert.Equal(new[] { "update 2", "update 0", "update 1", "draw 0", "draw 1", "draw 2" }, log);

                surface.Scene.RemoveEntity(entity);
                // Removal is queued too, so the entity stays listed until the next update.
                Assert.Equal(new[] { entity }, surface.Scene.Entities);
                surface.Update(GameHost.Time());
                Assert.Empty(surface.Scene.Entities);
            });
        }

        [Fact]
        public void PendingChanges_AddThenRemoveEndsAbsent_AndRemoveAllTakesThePredicate()
        {
            GameHost.Run(() =>
            {
                var scene = new DrawingSurface<GameHost.Blank>(4, 4).Scene;
                var kept = new Entity();
                var dropped = new Tracked();
                scene.AddEntity(kept);
                scene.AddEntity(dropped);
                scene.Update(GameHost.Time());

                var passing = new Entity();
                scene.AddEntity(passing);
                // Adding and then removing before an update leaves the entity absent afterwards.
                scene.RemoveEntity(passing);
                scene.RemoveAllEntities(x => x is Tracked);
                // A predicate removal calls OnDetach on matching entities right away, before the
                // update.
                Assert.True(dropped.Detached);
                scene.Update(GameHost.Time());
                Assert.Equal(new[] { kept }, scene.Entities);

                scene.RemoveAllEntities();
                scene.Update(GameHost.Time());
                Assert.Empty(scene.Entities);
            });
        }

        [Fact]
        public void Clicks_CountOnlyInsideTheSurface()
        {
            GameHost.Run(() =>
            {
                var scene = new DrawingSurface<Watched>(8, 8).Scene;
                // On an 8x8 surface x and y run from 0 to 7, so (7, 7) is inside while 8 and -1
                // fall outside.
                scene.Update(GameHost.Input(scene, GameHost.Click(7, 7)));
                Assert.Equal(1, scene.Clicks);

                scene.Update(GameHost.Input(scene, GameHost.Click(8, 2)));
                scene.Update(GameHost.Input(scene, GameHost.Click(-1, 2)));
                Assert.Equal(1, scene.Clicks);
            });
        }

        [Fact]
        public void OnClear_RecoloursOrCancelsTheClear()
        {
            GameHost.Run(() =>
            {
                var surface = new DrawingSurface<Watched>(2, 2);
                // With no handler, the surface clears to transparent.
                Assert.All(Draw(surface), c => Assert.Equal(Color.Transparent, c));

                surface.Scene.Clearing = args => args.Color = Color.Red;
                Assert.All(Draw(surface), c => Assert.Equal(Color.Red, c));

                surface.Scene.Clearing = args => args.Cancel();
                // A cancelled clear leaves the red from the previous draw in the target.
                Assert.All(Draw(surface), c => Assert.Equal(Color.Red, c));
            });
        }

        static Color[] Draw(DrawingSurfaceBase surface)
        {
            surface.Draw(GameHost.Time());
            return GameHost.Pixels(surface.Target);
        }

        [Fact]
        public void Dispose_DetachesAndDisposesEntitiesAndClearsResources()
        {
            GameHost.Run(() =>
            {
                var scene = new DrawingSurface<GameHost.Blank>(4, 4).Scene;
                var entity = new Tracked();
                scene.AddEntity(entity);
                scene.Update(GameHost.Time());
                var pending = new Tracked();
                scene.AddEntity(pending);
                // The sprite goes through the shared resource manager, so the test can see that
                // the scene's Dispose clears it.
                ServiceLocator.ResourceManager.Add("Sprite", new SpriteDefinition { FileName = "sheet.test.png", Size = new Point(4, 4) });
                var sprite = ServiceLocator.ResourceManager.Get<Sprite>("sheet.test.png");

                scene.Dispose();

                Assert.True(entity.Detached);
                Assert.True(entity.Disposed);
                // The entity added after the last update is still pending, yet Dispose detaches
                // and disposes it as well.
                Assert.True(pending.Detached && pending.Disposed);
                Assert.Empty(scene.Entities);
                Assert.True(sprite.Texture.IsDisposed);
                Assert.ThrowsAny<System.Exception>(() => ServiceLocator.ResourceManager.Get<Sprite>("sheet.test.png"));
            });
        }
    }
}
