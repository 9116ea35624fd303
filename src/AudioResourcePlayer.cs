/*
 * Plays configured sounds by id through a lazily created singleton that survives scene loads. Init
 * creates the AudioResourceLoader and subscribes to option events that keep the stored volume
 * current. PlaySound and PlaySound3D look the id up in SoundConfig, load the clip through the
 * loader, and start a coroutine that plays it, waits out its length and hands it back for
 * disposal. Shutdown drops the loader and destroys the host object, whose OnDestroy unsubscribes
 * the option handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioResourcePlayer : MonoBehaviour
{
    protected static GameObject go;
    protected static AudioResourcePlayer instance;
    
    public AudioResourceLoader AudioLoader {
        get;
        protected set;
    }
    
    /// <summary>
    /// First access builds a GameObject marked DontDestroyOnLoad and attaches this component.
    /// Because instance is static, every later access returns that same component until Shutdown
    /// clears it.
    /// </summary>
    public static AudioResourcePlayer Instance {
        get {
            if (instance == null) {
                go = new GameObject ("AudioResourcePlayer");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioResourcePlayer> ();
            }
            
            return AudioResourcePlayer.instance;
        }
    }
    
    // protected members
    protected float volume;
    
    #region Public methods

    public void Init()
    {
        // The null check keeps repeated Init calls from subscribing the handlers twice. The public
        // play methods read AudioLoader without a check, so Init must run before any of them.
        if (AudioLoader == null) {
            AudioLoader = new AudioResourceLoader();
            
            // load initial sound volume
            volume = OptionsLogic.GetSoundToggled() ? OptionsLogic.GetSoundVolume() : 0.0f;
            NGUITools.soundVolume = volume;
            OptionsLogic.OnSoundVolumeChange += OnSoundVolumeChanged;
            OptionsLogic.OnSoundVolumeToggled += OnSoundVolumeToggled;
        }
    }

    public void PlaySound(string soundId, float overrideVolume, bool allowAlternates = true)
    {
        // Bails out before any config lookup or load when the options forbid sound. An id
        // SoundConfig does not know is silently ignored.
        if (!OptionsLogic.CanPlaySound()) return;

        var sound = SoundConfig.Instance.FindSoundById(soundId);

        if (sound != null)
        {
            string path = SoundConfig.Instance.GetSoundPath(sound, allowAlternates);
            AudioClip clip = AudioLoader.RequestAudio(path);
            if (clip != null)
            {
                PlaySound(clip, GetSoundVolume(sound, overrideVolume));
            }
        }
    }
    
    public void PlaySound3D(string soundId, float overrideVolume, Vector3 pos, bool allowAlternates = true) {
        if (!OptionsLogic.CanPlaySound()) return;

        var sound = SoundConfig.Instance.FindSoundById(soundId);
        if (sound != null)
        {
            string path = SoundConfig.Instance.GetSoundPath(sound, allowAlternates);
            AudioClip clip = AudioLoader.RequestAudio(path);
            if (clip != null)
            {
                PlaySound3D(clip, GetSoundVolume(sound, overrideVolume), pos);
            }
        }
    }

    public void Shutdown() {
        AudioLoader = null;
        
        // destroy internal game object
        GameObject.Destroy(AudioResourcePlayer.go);
        AudioResourcePlayer.instance = null;
    }
    
    #endregion
    
    #region Protected methods

    /// <summary>
    /// A non-negative override wins outright, and passing -1 selects the configured volume.
    /// Otherwise the options volume is scaled by the sound's volumeMod, for example 0.8 × 0.5 =
    /// 0.4.
    /// </summary>
    protected float GetSoundVolume(SoundConfig.Sound sound, float overrideVolume = -1) 
    {
        if (overrideVolume >= 0) {
            return overrideVolume;
        }
        var finalVolume = volume * sound.volumeMod;

        return finalVolume;
    }
    
    protected void OnSoundVolumeChanged(float volume) 
    {
        NGUITools.soundVolume = volume;
        this.volume = volume;
    }
    
    protected void OnSoundVolumeToggled(bool on) 
    {
        // Turning sound on restores the stored options volume, and turning it off mutes both NGUI
        // and this player's cached volume.
        NGUITools.soundVolume = on ? OptionsLogic.GetSoundVolume() : 0.0f;
        this.volume = on ? OptionsLogic.GetSoundVolume() : 0.0f;
    }

    protected void PlaySound(AudioClip clip, float volume)
    {
        StartCoroutine(PlaySoundInternal(clip, volume));
    }
    
    protected void PlaySound3D(AudioClip clip, float volume, Vector3 pos) 
    {
        StartCoroutine(PlaySoundInternal(clip, volume, pos));
    }
    
    protected IEnumerator PlaySoundInternal(AudioClip clip, float volume, Vector3? pos = null)
    {
        if (pos != null) {
            // PlayClipAtPoint manages its own temporary source, so this branch only waits the
            // clip's length before disposal.
            AudioSource.PlayClipAtPoint(clip, (Vector3)pos, volume);
            
            // dispose audio
            yield return new WaitForSeconds(clip.length);
        }
        else {
            // create Audio Source, play once wait until its done, and delete.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            
            source.clip = clip;
            source.volume = volume;
            // This keeps the global listener volume from scaling the source, so the computed
            // volume is what plays.
            source.ignoreListenerVolume = true;
            source.pitch = 1.0f;
            
            source.PlayOneShot(clip);
            // dispose audio
            yield return new WaitForSeconds(clip.length);
            
            Destroy(source);
        }
        
        // In cache mode DisposeAudio does nothing, so the clip stays loaded for the next request.
        AudioLoader.DisposeAudio(clip);
    }

    protected void OnDestroy()
    {
        // un-subscribe to change events
        OptionsLogic.OnSoundVolumeChange -= OnSoundVolumeChanged;
        OptionsLogic.OnSoundVolumeToggled -= OnSoundVolumeToggled;
    }
    #endregion
}
