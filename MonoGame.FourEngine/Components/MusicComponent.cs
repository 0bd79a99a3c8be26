/*
 * Plays a looped music resource through one SoundEffectInstance at a time, keeping pitch, pan and
 * volume in clamped fields that are pushed to the instance whenever it exists. The constructor
 * registers the definition and loads the music; Play replaces any running instance, and Stop and
 * Dispose release it. A static Mute flag shared by all music components forces the instance volume
 * to zero without changing the stored Volume.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using MonoGame.FourEngine.Resources;
using System.Linq;

namespace MonoGame.FourEngine.Components
{
  public class MusicComponent : Component, ISoundComponent, IDisposable
  {
    public Resources.Music Music { get; }

    public float Pitch
    {
      get { return _pitch; }
      // The value is clamped to −1..1 after the equality check, so setting 3 when the pitch is
      // already 1 stores 1 and applies it again.
      set
      {
        if ( _pitch == value )
          return;

        _pitch = value;

        if ( _pitch < -1f ) _pitch = -1;
        if ( _pitch > 1f ) _pitch = 1;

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

        if ( _pan < -1f ) _pan = -1;
        if ( _pan > 1f ) _pan = 1;

        OnPanChanged( _pan );
      }
    }

    public float Volume
    {
      get { return _volume; }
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

    public MusicComponent( MusicDefinition def )
    {
      // The definition is registered under the Music type before it is fetched by file name.
      ServiceLocator.ResourceManager.Add( ResourceTypes.Music, def );

      // With a null definition or an empty file name Music stays null; Play needs it set.
      if ( !string.IsNullOrEmpty( def?.FileName ) )
        Music = ServiceLocator.ResourceManager.Get<Music>( def.FileName );
    }


    public void Play( )
    {
      Dispose( );

      _instance = Music.SoundEffect.CreateInstance( );
      _instance.IsLooped = true;
      _instance.Play( );

      // A fresh instance starts with default settings, so the stored values are applied to it.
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

      // Mute overrides Volume here; the stored Volume is kept, so unmuting restores it.
      _instance.Volume = Mute ? 0 : value;
    }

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
      // Only music components reachable through the current game's scenes, entities and components
      // are refreshed.
      var musicComponents = FourEngineGame.Current.GetScenes( ).SelectMany( x => x.Entities ).SelectMany( x => x.Components ).Where( x => x is MusicComponent ).Cast<MusicComponent>( ).ToList( );

      foreach ( var musicComponent in musicComponents )
        musicComponent.OnVolumeChanged( musicComponent.Volume );
    }
  }
}
