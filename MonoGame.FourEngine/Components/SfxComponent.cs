/*
 * Plays a one-shot sound effect through one SoundEffectInstance at a time, with pitch, pan and
 * volume stored in clamped fields that are applied to the instance when it exists. The definition
 * is registered with the resource manager and the sound fetched by file name; Play restarts the
 * sound by disposing any earlier instance. A static Mute flag, shared by all sound-effect
 * components, keeps new sounds from starting and zeroes the volume of existing ones.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using MonoGame.FourEngine.Resources;
using System.Linq;

namespace MonoGame.FourEngine.Components
{
  public class SfxComponent : Component, ISoundComponent, IDisposable
  {
    public Sfx Sfx { get; }

    public float Pitch
    {
      get { return _pitch; }
      set
      {
        if ( _pitch == value )
          return;

        _pitch = value;

        if ( _pitch < -1f )
          _pitch = -1;

        if ( _pitch > 1f )
          _pitch = 1;

        OnPitchChanged( _pitch );
      }
    }

    public float Pan
    {
      get { return _pan; }
      set
      {
        if ( _pan == value )
          return;

        _pan = value;

        if ( _pan < -1f )
          _pan = -1;

        if ( _pan > 1f )
          _pan = 1;

        OnPanChanged( _pan );
      }
    }

    public float Volume
    {
      get { return _volume; }
      // Clamped to 0..1; for example, 1.5 is stored as 1 and applied to the instance.
      set
      {
        if ( _volume == value )
          return;

        _volume = value;

        if ( _volume < 0 )
          _volume = 0;

        if ( _volume > 1f )
          _volume = 1;

        OnVolumeChanged( _volume );
      }
    }

    private SoundEffectInstance _instance;
    private float _pitch;
    private float _pan;
    private float _volume = 1;
    private static bool _mute;

    /// <summary>
    /// Shortcut that wraps a file name in an SfxDefinition.
    /// </summary>
    public SfxComponent( string fileName )
        : this( new SfxDefinition { FileName = fileName } )
    {
    }

    public SfxComponent( SfxDefinition def )
    {
      // The definition is registered under the Sfx type before it is fetched by file name.
      ServiceLocator.ResourceManager.Add( ResourceTypes.Sfx, def );

      if ( !string.IsNullOrEmpty( def?.FileName ) )
        Sfx = ServiceLocator.ResourceManager.Get<Sfx>( def.FileName );
    }


    public void Play( )
    {
      // While muted, Play returns before Dispose, so an instance already playing keeps running at
      // zero volume.
      if ( Mute )
        return;

      // One instance per component: calling Play again cuts off the previous sound.
      Dispose( );

      _instance = Sfx.SoundEffect.CreateInstance( );
      _instance.Play( );

      OnPitchChanged( Pitch );
      OnPanChanged( Pan );
      OnVolumeChanged( Volume );
    }

    public void Stop( )
    {
      Dispose( );
    }

    private void OnPitchChanged( float value )
    {
      if ( _instance == null )
        return;

      _instance.Pitch = value;
    }

    private void OnPanChanged( float value )
    {
      if ( _instance == null )
        return;

      _instance.Pan = value;
    }

    private void OnVolumeChanged( float value )
    {
      if ( _instance == null )
        return;

      _instance.Volume = Mute ? 0 : value;
    }

    /// <summary>
    /// Stop(true) halts the sound at once; a second call finds the instance null and returns.
    /// </summary>
    public void Dispose( )
    {
      if ( _instance == null )
        return;

      if ( _instance.State != SoundState.Stopped )
        _instance.Stop( true );

      _instance.Dispose( );
      _instance = null;
    }


    public static bool Mute
    {
      get { return _mute; }
      set
      {
        _mute = value;

        OnMuteChanged( );
      }
    }

    private static void OnMuteChanged( )
    {
      // Walks every scene's entities and components through FourEngineGame.Current to refresh each
      // sound effect's volume.
      var sfxComponents = FourEngineGame.Current.GetScenes( ).SelectMany( x => x.Entities ).SelectMany( x => x.Components ).Where( x => x is SfxComponent ).Cast<SfxComponent>( ).ToList( );

      foreach ( var sfxComponent in sfxComponents )
        sfxComponent.OnVolumeChanged( sfxComponent.Volume );
    }
  }
}
