/*
 * Draws the Target texture of a DrawingSurfaceBase at the component's Position and forwards each
 * update to the surface. Each draw builds arguments covering the whole target at its own size,
 * lets BeforeDraw handlers change them, stores them in DrawArgs and passes them to the sprite
 * batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine.Interfaces;

namespace MonoGame.FourEngine.Components
{
  public class DrawingSurfaceComponent : Component, IDrawableComponent
  {
    public DrawingSurfaceBase DrawingSurface { get; }


    /// <summary>
    /// Width and Height read the Target, so they need it non-null; OnDraw checks for null before
    /// using them.
    /// </summary>
    public int Width => DrawingSurface.Target.Width;
    public int Height => DrawingSurface.Target.Height;

    public SpriteDrawEventArgs DrawArgs { get; protected set; }

    public bool ManipulationEnabled { get; set; }


    public event SpriteDrawHandler BeforeDraw;

    public DrawingSurfaceComponent( DrawingSurfaceBase target )
    {
      DrawingSurface = target;
    }

    public override void OnUpdate( UpdateEventArgs args )
    {
      base.OnUpdate( args );
      DrawingSurface.Update( args );
    }

    public override void OnDraw( DrawEventArgs args )
    {
      base.OnDraw( args );

      if ( DrawingSurface.Target == null )
        return;

      var spriteDrawEventArgs = new SpriteDrawEventArgs( this )
      {
        DestinationRectangle = new Rectangle( Position.X, Position.Y, Width, Height ),
        SourceRectangle = DrawingSurface.Target.Bounds,
        Color = Color.White,
        SpriteEffects = SpriteEffects.None
      };

      // Handlers may change any field before the draw; Rotation and Origin keep the values
      // SpriteDrawEventArgs starts with.
      BeforeDraw?.Invoke( spriteDrawEventArgs );

      DrawArgs = spriteDrawEventArgs;

      args.Batch.Draw(
          DrawingSurface.Target,
          spriteDrawEventArgs.DestinationRectangle,
          spriteDrawEventArgs.SourceRectangle,
          spriteDrawEventArgs.Color,
          spriteDrawEventArgs.Rotation,
          spriteDrawEventArgs.Origin,
          spriteDrawEventArgs.SpriteEffects,
          0f
      );
    }
  }
}
