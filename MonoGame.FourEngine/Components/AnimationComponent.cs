/*
 * Drives sprite animation by writing a frame Point into a SpriteComponent on each update. Every
 * update copies the animation enumerator's Current into the sprite's Frame, lets the animation
 * count elapsed time through Update, then calls MoveNext. FramedAnimation walks a fixed list of
 * frames with per-frame delays and can loop; RuleAnimation asks a delegate for each frame and
 * never ends by itself. When MoveNext returns false the component stops and raises
 * AnimationCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Components
{
  public class AnimationComponent : Component
  {
    private Animation _animation;
    private SpriteComponent _spriteComponent;
    private IEnumerator<Point> _animationEnumerator;

    public bool IsRunning => _animation != null;


    public event EventHandler AnimationCompleted;

    public AnimationComponent( SpriteComponent spriteComponent )
    {
      _spriteComponent = spriteComponent;
    }

    /// <summary>
    /// Calling this again replaces the current animation without raising AnimationCompleted. The
    /// animation's shared enumerator is reset, so an animation started again plays from its start.
    /// </summary>
    public void StartAnimation( Animation animation )
    {
      _animation = animation;
      _animationEnumerator = animation.GetEnumerator( );
      _animationEnumerator.Reset( );
    }

    public void StopAnimation( )
    {
      _animation = null;
      _animationEnumerator = null;
    }

    public override void OnUpdate( UpdateEventArgs args )
    {
      base.OnUpdate( args );

      if ( _animation == null || _animationEnumerator == null )
        return;

      // The frame written is the one picked by the previous MoveNext, or by Reset on the first
      // update, so a newly picked frame shows on the next update.
      _spriteComponent.Frame = _animationEnumerator.Current;

      // Time is counted before MoveNext, so the step below sees this update's elapsed time.
      _animation.Update( args );

      if ( !_animationEnumerator.MoveNext( ) )
      {
        StopAnimation( );
        // State is cleared first, so a handler may start another animation; handlers receive null
        // arguments.
        AnimationCompleted?.Invoke( this, null );
      }
    }


    /// <summary>
    /// Update runs once per component update, before MoveNext; by default it does nothing.
    /// </summary>
    public abstract class Animation : IEnumerable<Point>
    {
      public abstract IEnumerator<Point> GetEnumerator( );

      public virtual void Update( UpdateEventArgs args )
      {
      }

      IEnumerator IEnumerable.GetEnumerator( )
      {
        return GetEnumerator( );
      }
    }


    public class FramedAnimation : Animation
    {
      public bool IsLooped { get; }

      private FrameAnimator _enumerator;

      public FramedAnimation( IEnumerable<AnimationFrame> animationFrames, bool isLooped )
      {
        IsLooped = isLooped;
        _enumerator = new FrameAnimator( animationFrames, isLooped );
      }

      /// <summary>
      /// One frame per value of rangeX, all sharing y and lasting t milliseconds; ToList yields a
      /// List, whose enumerator supports the Reset calls made later.
      /// </summary>
      public static FramedAnimation GenerateRange( Range rangeX, int y, int t, bool isLooped )
      {
        return new FramedAnimation( rangeX.Enumerable.Select( x => new AnimationFrame( x, y, t ) ).ToList( ), isLooped );
      }

      public static FramedAnimation GenerateRange( int x, Range rangeY, int t, bool isLooped )
      {
        return new FramedAnimation( rangeY.Enumerable.Select( y => new AnimationFrame( x, y, t ) ).ToList( ), isLooped );
      }


      public override void Update( UpdateEventArgs args )
      {
        _enumerator.Update( args );
      }

      public override IEnumerator<Point> GetEnumerator( )
      {
        return _enumerator;
      }

      private class FrameAnimator : IEnumerator<Point>
      {
        public Point Current { get; private set; }

        object IEnumerator.Current => Current;

        private IEnumerator<AnimationFrame> _animationEnumerator;
        /// <summary>
        /// Milliseconds the current frame still has; at zero or below, the next MoveNext takes a
        /// new frame.
        /// </summary>
        private double _msLeft;
        private bool _isLooped;

        public FrameAnimator( IEnumerable<AnimationFrame> animationFrames, bool isLooped )
        {
          _animationEnumerator = animationFrames.GetEnumerator( );
          _isLooped = isLooped;

          Reset( );
        }

        public void Update( UpdateEventArgs args )
        {
          _msLeft -= args.DeltaTime.TotalMilliseconds;
        }

        public bool MoveNext( )
        {
          // A 100 ms frame at 16 ms per update runs out after 7 updates (100 − 112 = −12); the
          // next delay overwrites the countdown, so the 12 ms overshoot is dropped.
          if ( _msLeft <= 0 )
          {
            if ( !_animationEnumerator.MoveNext( ) )
            {
              // Without looping, false is returned once the last frame's time has run out.
              if ( !_isLooped )
                return false;

              // Looping restarts the list and loads the first frame's delay.
              _animationEnumerator.Reset( );
              _animationEnumerator.MoveNext( );
            }

            _msLeft = _animationEnumerator.Current.Delay.TotalMilliseconds;
          }

          Current = _animationEnumerator.Current.SpriteFrame;
          return true;
        }


        /// <summary>
        /// Rewinds to the first frame with no time left; the sequence needs at least one frame,
        /// whose SpriteFrame is read at once, and an enumerator that supports Reset.
        /// </summary>
        public void Reset( )
        {
          _animationEnumerator.Reset( );
          _animationEnumerator.MoveNext( );
          Current = _animationEnumerator.Current.SpriteFrame;

          _msLeft = 0;
        }

        public void Dispose( )
        {
          _animationEnumerator.Dispose( );
        }
      }
    }

    public class RuleAnimation : Animation
    {
      private RuleAnimator _enumerator;


      public override IEnumerator<Point> GetEnumerator( )
      {
        return _enumerator;
      }


      public RuleAnimation( Point initialFrame, Func<Point, TimeSpan, Point?> func )
      {
        _enumerator = new RuleAnimator( initialFrame, func );
      }

      public override void Update( UpdateEventArgs args )
      {
        _enumerator.Update( args );
      }

      private class RuleAnimator : IEnumerator<Point>
      {
        public Point Current { get; private set; }

        object IEnumerator.Current => Current;

        private Point _initialFrame;
        private Func<Point, TimeSpan, Point?> _func;
        private TimeSpan _timePassed;

        public RuleAnimator( Point initialFrame, Func<Point, TimeSpan, Point?> func )
        {
          _initialFrame = initialFrame;
          _func = func;
          Reset( );
        }

        /// <summary>
        /// The delegate receives the current frame and the time spent on it; null keeps the frame,
        /// and a different frame restarts the timer. A rule returning (x + 1, y) once the time
        /// reaches 100 ms steps x by one every 100 ms. Always returns true, so only StopAnimation
        /// ends a RuleAnimation.
        /// </summary>
        public bool MoveNext( )
        {
          var result = _func( Current, _timePassed );
          if ( result != null )
          {
            if ( Current != result )
              _timePassed = default( TimeSpan );

            Current = result.Value;
          }

          return true;
        }

        public void Update( UpdateEventArgs args )
        {
          _timePassed += args.DeltaTime;
        }

        public void Reset( )
        {
          Current = _initialFrame;
          _timePassed = default( TimeSpan );
        }

        public void Dispose( )
        {
          Reset( );
        }
      }
    }


    public class AnimationFrame
    {
      public Point SpriteFrame { get; }
      public TimeSpan Delay { get; }

      public AnimationFrame( int x, int y, TimeSpan time )
      {
        SpriteFrame = new Point( x, y );
        Delay = time;
      }

      public AnimationFrame( int x, int y, int milliseconds )
      {
        SpriteFrame = new Point( x, y );
        Delay = TimeSpan.FromMilliseconds( milliseconds );
      }
    }
  }
}
