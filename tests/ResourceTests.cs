/*
 * Covers resource handling. BasicResourceManager adds by type name and file name, keeps the first
 * entry when an Add is repeated, and on Clear disposes and forgets ordinary resources while
 * keeping one whose Permanent is true. The registry and loader refuse unknown type names and
 * missing files. Entities whose sprite or font file is missing throw from their constructor.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;
using MonoGame.FourEngine.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A resource kept through Clear; the registry finds it among the scanned IResource types.
    /// </summary>
    public class KeptResource : IResource
    {
        /// <summary>
        /// Taking a TextureDefinition lets the test add it under its own type name with the
        /// definition a Texture uses; the argument is not used.
        /// </summary>
        public KeptResource(TextureDefinition def)
        {
        }

        /// <summary>
        /// True keeps it through Clear, which the test confirms by seeing that Dispose was never
        /// called.
        /// </summary>
        public bool Permanent => true;

        public bool Disposed { get; private set; }

        public void Dispose() => this.Disposed = true;
    }

    public class ResourceTests
    {
        class MissingSprite : BasicEntity
        {
            protected override SpriteDefinition SpriteDefinition => new SpriteDefinition { FileName = "missing.test.png" };
        }

        class MissingFont : TextEntity
        {
            protected override FontDefinition FontDefinition => new FontDefinition { FileName = "missing.test.png" };
        }

        [Fact]
        public void Manager_LoadsEmbeddedFilesByTypeAndName_AndClearDisposesTheTemporaryOnes()
        {
            GameHost.Run(() =>
            {
                var manager = new BasicResourceManager();
                manager.Add("Texture", new TextureDefinition { FileName = "sheet.test.png" });
                var texture = manager.Get<Texture>("sheet.test.png");
                Assert.Equal(new Point(12, 12), texture.Size);
                Assert.Equal("sheet.test.png", ((Microsoft.Xna.Framework.Graphics.Texture2D)texture).Name);

                manager.Add("Texture", new TextureDefinition { FileName = "sheet.test.png" });
                // The second Add with the same name leaves the first texture in place, so both
                // lookups return one object.
                Assert.Same(texture, manager.Get("Texture", "sheet.test.png"));

                manager.Add("KeptResource", new TextureDefinition { FileName = "kept" });
                var kept = manager.Get<KeptResource>("kept");

                manager.Clear();
                Assert.True(texture.Data.IsDisposed);
                // After Clear the name is unknown, and the exception is matched by its type name
                // as text.
                Assert.Equal("UnknownResourceNameException", Assert.ThrowsAny<Exception>(() => manager.Get<Texture>("sheet.test.png")).GetType().Name);
                Assert.Same(kept, manager.Get<KeptResource>("kept"));
                Assert.False(kept.Disposed);
            });
        }

        [Fact]
        public void UnknownTypesAndFiles_AreRefused()
        {
            var registry = new BasicResourceRegistry();
            Assert.Equal(typeof(Sprite), registry.GetType("Sprite").AsType());
            Assert.Equal("UnknownResourceTypeException", Assert.ThrowsAny<Exception>(() => registry.GetType("Music2")).GetType().Name);

            var loader = new BasicResourceLoader();
            // Names match by their end, so a file is found without its folder.
            using (var stream = loader.GetStream("font.test.png"))
                Assert.Equal(0x89, stream.ReadByte());
            Assert.Throws<FileNotFoundException>(() => loader.GetStream("missing.test.png"));

            // An entity whose file is missing throws from its constructor; the game may catch that
            // and go on, and the half-built entity's finalizer must not take the process down.
            GameHost.Run(() =>
            {
                Assert.IsType<FileNotFoundException>(Assert.ThrowsAny<Exception>(() => new MissingSprite()).GetBaseException());
                Assert.IsType<FileNotFoundException>(Assert.ThrowsAny<Exception>(() => new MissingFont()).GetBaseException());
            });
            // Collecting and waiting here runs the finalizers of the two half-built entities, so
            // any failure in them happens while this test runs.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
