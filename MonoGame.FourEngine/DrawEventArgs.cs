/*
 * Built once per Scene.Draw and shared by every component's OnDraw; Batch has already been begun
 * by the scene and is ended after all components draw.
 */
namespace MonoGame.FourEngine
{
    using System;
    using Microsoft.Xna.Framework.Graphics;

    public class DrawEventArgs
    {
        public Scene Scene { get; set; }

        public SpriteBatch Batch { get; set; }

        public TimeSpan DeltaTime { get; set; }

        public DrawEventArgs(Scene scene, SpriteBatch batch, TimeSpan deltaTime)
        {
            this.Scene = scene;
            this.Batch = batch;
            this.DeltaTime = deltaTime;
        }
    }
}
