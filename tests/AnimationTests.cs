/*
 * Drives AnimationComponent without a running game. It feeds fixed 100 ms updates through OnUpdate
 * and reads the sprite's frame after each one. The cases cover a one-shot framed range, a looping
 * range and a rule-driven animation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using Xunit;
using FourRange = MonoGame.FourEngine.Range;

namespace Tests
{
    public class AnimationTests
    {
        /// <summary>
        /// Runs the animation for the given number of 100 ms updates and returns the frame shown
        /// after each.
        /// </summary>
        static List<Point> Play(AnimationComponent.Animation animation, int updates, Action<AnimationComponent> prepare = null)
        {
            var sprite = new SpriteComponent(null);
            var component = new AnimationComponent(sprite);
            // prepare runs before StartAnimation, so handlers such as AnimationCompleted are
            // attached before the animation begins.
            prepare?.Invoke(component);
            component.StartAnimation(animation);
            var frames = new List<Point>();
            for (var i = 0; i < updates; i++)
            {
                // Only the elapsed time is given. The scene, pointer, keyboard and game pad
                // arguments are null here.
                component.OnUpdate(new UpdateEventArgs(null, null, null, null, TimeSpan.FromMilliseconds(100)));
                frames.Add(sprite.Frame);
            }

            return frames;
        }

        [Fact]
        public void FramedAnimation_PlaysTheRangeOnceAndCompletes()
        {
            var completed = 0;
            var running = true;
            // Columns 0 to 3 on row 1 show X 0, 1 and 2, so the range's upper bound is never
            // shown. From the third update on, X 2 stays, completion fires once, and IsRunning is
            // already false inside the handler.
            var animation = AnimationComponent.FramedAnimation.GenerateRange(new FourRange(0, 3), 1, 100, false);
            var frames = Play(animation, 5, component =>
                component.AnimationCompleted += (sender, args) => { completed++; running = ((AnimationComponent)sender).IsRunning; });

            Assert.Equal(new[] { new Point(0, 1), new Point(1, 1), new Point(2, 1), new Point(2, 1), new Point(2, 1) }, frames);
            Assert.Equal(1, completed);
            Assert.False(running);
            // Started again, the same animation plays from its first frame.
            Assert.Equal(frames, Play(animation, 5));
        }

        [Fact]
        public void LoopedAnimation_StartsAgainAfterItsLastFrame()
        {
            // Column 4 with rows 0 to 2, looping: rows 0 and 1 alternate, so the fifth update is
            // back on row 0.
            var frames = Play(AnimationComponent.FramedAnimation.GenerateRange(4, new FourRange(0, 2), 100, true), 5);

            Assert.Equal(new[] { new Point(4, 0), new Point(4, 1), new Point(4, 0), new Point(4, 1), new Point(4, 0) }, frames);
        }

        [Fact]
        public void RuleAnimation_KeepsItsFrameUntilTheRuleGivesAnother()
        {
            // Steps on after 200 ms on a frame; the time restarts with each new frame.
            var frames = Play(new AnimationComponent.RuleAnimation(new Point(0, 0),
                (frame, time) => time >= TimeSpan.FromMilliseconds(200) ? new Point(frame.X + 1, 0) : (Point?)null), 5);

            Assert.Equal(new[] { new Point(0, 0), new Point(0, 0), new Point(1, 0), new Point(1, 0), new Point(2, 0) }, frames);
        }
    }
}
