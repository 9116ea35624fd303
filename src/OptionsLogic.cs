/*
 * Stores music and sound settings in PlayerPrefs and announces each change through static
 * callbacks. Every setter writes its key and then invokes the matching Action with the stored
 * value. The getters default to full volume and enabled when nothing has been saved. Playback is
 * allowed only when the toggle is on and the volume is not within 0.0001 of zero. The callbacks
 * start as empty lambdas, so they can be invoked before anything subscribes.
 */
using System;
using UnityEngine;
using TORRIFEN.Extensions;

public static class OptionsLogic
{

    public static Action<float> OnSoundVolumeChange = (a) => { };
    public static Action<float> OnMusicVolumeChange = (a) => { };
    public static Action<bool> OnSoundVolumeToggled = (a) => { };
    public static Action<bool> OnMusicVolumeToggled = (a) => { };

    public static bool CanPlayMusic()
    {
        return !GetMusicVolume().AlmostEqual(0f, 0.0001f) && GetMusicToggled();
    }

    public static void SetMusicVolume(float volume)
    {
        // Clamp01 keeps the stored and broadcast level in 0..1, so a slider value of 1.4 is saved
        // as 1.
        var volumeLevel = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat("MusicVolume", volumeLevel);

        OnMusicVolumeChange(volumeLevel);
    }

    public static void ToggleMusic(bool on)
    {
        // The toggle is saved as 1 or 0, and the getter treats any value above 0 as on.
        PlayerPrefs.SetInt("MusicToggled", on ? 1 : 0);

        OnMusicVolumeToggled(on);
    }

    public static bool CanPlaySound()
    {
        return !GetSoundVolume().AlmostEqual(0f, 0.0001f) && GetSoundToggled();
    }

    public static void SetSoundVolume(float volume)
    {
        var volumeLevel = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat("SoundVolume", volumeLevel);

        OnSoundVolumeChange(volumeLevel);
    }

    public static void ToggleSound(bool on)
    {
        PlayerPrefs.SetInt("SoundToggled", on ? 1 : 0);

        OnSoundVolumeToggled(on);
    }

    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("MusicVolume", 1f);
    }

    public static float GetSoundVolume()
    {
        return PlayerPrefs.GetFloat("SoundVolume", 1f);
    }

    public static bool GetMusicToggled()
    {
        return PlayerPrefs.GetInt("MusicToggled", 1) > 0;
    }

    public static bool GetSoundToggled()
    {
        return PlayerPrefs.GetInt("SoundToggled", 1) > 0;
    }
}
