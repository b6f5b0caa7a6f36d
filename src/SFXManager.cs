/*
 * Plays sound effects and songs from two AudioSource lists indexed by enum value. It also toggles
 * mute on both lists together and swaps the mute button's icon to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The values index SXFAudioSources, so playerDeath is entry 0 and shot is entry 1.
/// </summary>
public enum SFX
{
    playerDeath,
    shot
}

/// <summary>
/// gameplay is entry 0 and gameOver is entry 1 of songAudiosources.
/// </summary>
public enum songs
{
    gameplay,
    gameOver
}

public class SFXManager : MonoBehaviour
{
    public List<AudioSource> SXFAudioSources;
    public List<AudioSource> songAudiosources;
    public bool isMuted = false;
    public Sprite mutedSound;
    public Sprite unmutedSound;
    public Image buttonImage;
    public Button muteButton;

    public void Start()
    {
        SetMuteIcon();
    }

    public void PlaySFX(SFX sfx)
    {
        SXFAudioSources[((int)sfx)].Play();
    }

    public void PlaySong(songs song)
    {
        // Rewinds before playing so the song starts from the beginning.
        songAudiosources[((int)song)].time = 0;
        songAudiosources[((int)song)].Play();
    }

    public void StopSong(songs song)
    {
        songAudiosources[((int)song)].Stop();
    }

    public void ToggleMute()
    {
        isMuted = !isMuted;

        foreach(AudioSource sfxAudioSource in SXFAudioSources)
        {
            sfxAudioSource.mute = isMuted;
        }

        songs currentSong;
        foreach (AudioSource songAudioSource in songAudiosources)
        {
            songAudioSource.mute = isMuted;
            if (isMuted == true && songAudioSource.isPlaying == true)
            {
                currentSong = (songs)(songAudiosources.IndexOf(songAudioSource));
                StopSong(currentSong);
            }
            // On unmute, every song source in the list is restarted from the start, not only the
            // one that had been playing.
            if (isMuted == false)
            {
                currentSong = (songs)(songAudiosources.IndexOf(songAudioSource));
                PlaySong(currentSong);
            }
        }
        

        Debug.Log("Mute toggled: " + isMuted);

        SetMuteIcon();
    }

    public void SetMuteIcon()
    {
        buttonImage.sprite = isMuted ? mutedSound : unmutedSound;
    }
}
