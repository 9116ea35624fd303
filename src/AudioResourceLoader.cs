/*
 * Loads audio clips by resource name through ResourceLoader and, depending on a mode flag, either
 * keeps them in a name-keyed cache or hands each one out fresh. In cache mode RequestAudio loads a
 * name once and returns that same clip afterwards. In discard mode every request loads again, and
 * DisposeAudio removes the clip and unloads it once the caller is finished. Switching discard mode
 * on purges everything cached so far.
 */
using System.Collections.Generic;
using UnityEngine;
using TORRIFEN.Extensions;

// This class is used to load audio resources from project files
public class AudioResourceLoader
{
    private Dictionary<string, AudioClip> loadedAudioClips = new Dictionary<string, AudioClip>();
    private bool discardAudioClipAfterUse = false;
    
    public bool DiscardAudioClipsAfterUse {
        get {
            return discardAudioClipAfterUse;
        }
        set {
            discardAudioClipAfterUse = value;
                
            if (discardAudioClipAfterUse) {
                PurgeAudioClips();
            }
        }
    }
    
    public void PurgeAudioClips() {
        foreach (KeyValuePair<string,AudioClip> pair in loadedAudioClips) {
            Resources.UnloadAsset (pair.Value);
        }
        
        loadedAudioClips.Clear();
    }
    
    public AudioClip RequestAudio(string soundName) {
        AudioClip soundClip;
        
        if (!DiscardAudioClipsAfterUse) {
            if (!loadedAudioClips.ContainsKey(soundName)) {
                soundClip = ResourceLoader.Load<AudioClip>(soundName);
                if (soundClip == null) {
                    Debug.LogWarning("Failed to load audio clip: " + soundName);
                }
                // A failed load is stored as null too, so later requests for that name return null
                // without retrying the load.
                loadedAudioClips.Add(soundName, soundClip);
            }
            
            return loadedAudioClips[soundName];
        }
        else {
            soundClip = ResourceLoader.Load<AudioClip>(soundName);
            if (soundClip == null) {
                Debug.LogWarning("Failed to load audio clip: " + soundName);
            }
            return soundClip;
        }
    }
    
    public void DisposeAudio(AudioClip clip) {
        if (DiscardAudioClipsAfterUse) {
            loadedAudioClips.RemoveByValue(clip);
            Resources.UnloadAsset(clip);
        }
    }
}
