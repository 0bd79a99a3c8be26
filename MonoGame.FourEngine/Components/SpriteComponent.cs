/*
 * Draws one frame of a sprite resource at the component's Position, the frame being chosen by
 * Frame, which AnimationComponent sets. Each draw asks the sprite for that frame's draw arguments,
 * lets BeforeDraw handlers change them through the overridable OnBeforeDraw, keeps them in
 * DrawArgs and hands them to the sprite batch.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Components
{
  public class SpriteComponent : Component, IDrawableComponent
  {
    public Sprite Sprite { get; }

    public Point Frame { get; set; }

    public Color Color { get; set; } = Color.White;

    public int Width => Sprite.Size.X;
    public int Height => Sprite.Size.Y;

    public SpriteDrawEventArgs DrawArgs { get; protected set; }

    public bool ManipulationEnabled { get; set; }

    public Point FrameCount => Sprite.FrameCount;


    public event SpriteDrawHandler BeforeDraw;


    public SpriteComponent( SpriteDefinition def )
    {
      // A null definition leaves Sprite null, which OnDraw skips; Width, Height and Contains need
      // a Sprite.
      if ( def == null )
        return;

      // The definition is registered under the Sprite type before it is fetched by file name.
      ServiceLocator.ResourceManager.Add( ResourceTypes.Sprite, def );

      if ( !string.IsNullOrEmpty( def?.FileName ) )
        Sprite = ServiceLocator.ResourceManager.Get<Sprite>( def.FileName );
    }


    /// <summary>
    /// Both edges count: with Position (10, 20) and Width 32, x from 10 to 42 is inside.
    /// </summary>
    public bool Contains( Point point )
    {
      if ( point.X < Position.X ) return false;
      if ( point.Y < Position.Y ) return false;
      if ( point.X > ( Position.X + Width ) ) return false;
      if ( point.Y > ( Position.Y + Height ) ) return false;

      return true;
    }

    public override void OnDraw( DrawEventArgs args )
    {
      base.OnDraw( args );

      if ( Sprite == null )
        return;

      var spriteDrawEventArgs = Sprite[ Frame ].CreateDrawArgs( Position, Color );

      OnBeforeDraw( spriteDrawEventArgs );

      DrawArgs = spriteDrawEventArgs;

      args.Batch.Draw(
          Sprite.Texture,
          spriteDrawEventArgs.DestinationRectangle,
          spriteDrawEventArgs.SourceRectangle,
          spriteDrawEventArgs.Color,
          spriteDrawEventArgs.Rotation,
          spriteDrawEventArgs.Origin,
          spriteDrawEventArgs.SpriteEffects,
          0f
      );
    }

    /// <summary>
    /// Overrides that skip the base call keep BeforeDraw from being raised.
    /// </summary>
    protected virtual void OnBeforeDraw( SpriteDrawEventArgs args )
    {
      BeforeDraw?.Invoke( args );
    }
  }
}
