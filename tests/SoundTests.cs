/*
 * Checks the sound components by reading their playing instance from the non-public _instance
 * field. A one-shot effect clamps its pitch, pan and volume, and it releases its instance on Stop.
 * The effect-wide Mute keeps Play from starting anything. A music entity loops its track, and the
 * music Mute silences the instance without changing the entity's own volume. The static Mute flags
 * are reset in finally blocks so that a failing assertion cannot leave them set for other tests.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using Xunit;

namespace Tests
{
    public class SoundTests
    {
        /// <summary>
        /// The playing instance a sound component keeps to itself.
        /// </summary>
        static SoundEffectInstance Playing(Component component) =>
            (SoundEffectInstance)component.GetType().GetField("_instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component);

        [Fact]
        public void Sfx_PlaysOnceWithItsClampedSettingsAndStops()
        {
            GameHost.Run(() =>
            {
                // Out-of-range values are clamped on assignment: pitch 5 and volume 1.5 come back
                // as 1 and pan -3 as -1, and the next lines show that volume also floors at 0.
                var sfx = new SfxComponent("tone.test.wav") { Pitch = 5, Pan = -3, Volume = 1.5f };
                Assert.Equal(1, sfx.Pitch);
                Assert.Equal(-1, sfx.Pan);
                Assert.Equal(1, sfx.Volume);
                sfx.Volume = -0.2f;
                Assert.Equal(0, sfx.Volume);
                sfx.Volume = 0.5f;

                sfx.Play();
                var instance = Playing(sfx);
                Assert.Equal(SoundState.Playing, instance.State);
                Assert.False(instance.IsLooped);
                Assert.Equal(0.5f, instance.Volume, 3);
                // The pan that reaches the instance is the clamped -1, and volume 0.5 passes
                // through unchanged.
                Assert.Equal(-1, instance.Pan, 3);

                // Stop both disposes the instance and clears the field that held it.
                sfx.Stop();
                Assert.Null(Playing(sfx));
                Assert.True(instance.IsDisposed);
            });
        }

        [Fact]
        public void SfxMute_StartsNothing()
        {
            GameHost.Run(() =>
            {
                var sfx = new SfxComponent("tone.test.wav");
                // Mute is static and shared by every SfxComponent, so the finally block restores
                // it even if the assertion throws.
                SfxComponent.Mute = true;
                try
                {
                    sfx.Play();
                    Assert.Null(Playing(sfx));
                }
                finally
                {
                    SfxComponent.Mute = false;
                }
            });
        }

        [Fact]
        public void Music_LoopsAndMuteSilencesItButKeepsTheVolume()
        {
            // The root scene is captured once and reused by the later Run calls that add and
            // remove the entity.
            var root = GameHost.Run(() => FourEngineGame.Current.RootSurface.Scene);
            var music = GameHost.Run(() =>
            {
                // Set before Play, the volume goes to the track's component.
                var entity = new MusicEntity { Volume = 0.8f };
                entity.Play("tone.test.wav");
                root.AddEntity(entity);
                return entity;
            });
            GameHost.Run(() =>
            {
                // The track is the entity's first component, and its instance loops, unlike the
                // one-shot effect.
                var component = music.Components[0];
                var instance = Playing(component);
                Assert.True(instance.IsLooped);
                Assert.Equal(SoundState.Playing, instance.State);

                // Muting drops the instance to 0 while the entity still reports 0.8, and unmuting
                // brings the instance back to 0.8, so mute sits on top of the stored volume rather
                // than overwriting it.
                MusicComponent.Mute = true;
                try
                {
                    Assert.Equal(0, instance.Volume);
                    Assert.Equal(0.8f, music.Volume);
                }
                finally
                {
                    MusicComponent.Mute = false;
                    root.RemoveEntity(music);
                }

                Assert.Equal(0.8f, instance.Volume, 3);
                // Disposing the entity also releases its component's playing instance.
                music.Dispose();
                Assert.Null(Playing(component));
            });
        }
    }
}
