/*
 * Draws a string with a font resource at the component's Position, letting BeforeDraw handlers
 * change the text, position and color just before Font.DrawText is called.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Components
{
  public class TextComponent : Component
  {
    public Font Font { get; }

    public Point Frame { get; set; }

    public string Text { get; set; }

    public Color Color { get; set; } = Color.White;

    /// <summary>
    /// Width measures the current Text on every access.
    /// </summary>
    public int Width => Font.MeasureText( Text );
    public int Height => Font.Size.Y;


    public TextComponent( FontDefinition def )
    {
      // The definition is registered under the Font type; the font is fetched only for a non-empty
      // file name.
      ServiceLocator.ResourceManager.Add( ResourceTypes.Font, def );

      if ( !string.IsNullOrEmpty( def?.FileName ) )
        Font = ServiceLocator.ResourceManager.Get<Font>( def.FileName );
    }


    public event TextDrawHandler BeforeDraw;


    /// <summary>
    /// Same inclusive bounds test as SpriteComponent, sized by the measured text and the font
    /// height.
    /// </summary>
    public bool Contains( Point point )
    {
      if ( point.X < Position.X ) return false;
      if ( point.Y < Position.Y ) return false;
      if ( point.X >( Position.X + Width ) ) return false;
      if ( point.Y >( Position.Y + Height ) ) return false;

      return true;
    }

    public override void OnDraw( DrawEventArgs args )
    {
      base.OnDraw( args );

      // Null, empty or whitespace-only text draws nothing.
      if ( Font == null || string.IsNullOrWhiteSpace( Text ) )
        return;

      var textDrawEventArgs = new TextDrawEventArgs( this )
      {
        Position = Position,
        Text = Text,
        Color = Color
      };

      BeforeDraw?.Invoke( textDrawEventArgs );

      Font.DrawText( args.Batch, textDrawEventArgs.Text, textDrawEventArgs.Position, textDrawEventArgs.Color );
    }
  }
}
