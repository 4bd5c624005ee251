using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays music looped on one source and effects once on another, each found by its name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [Serializable]
    public class Sound
    {
        public string name = "SoundName";
        public AudioClip clip;
    }
    public Sound[] Sounds = new Sound[0];

    public AudioSource musicSource;
    public AudioSource effectSource;

    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The music restarts only when the track changes; an unknown name leaves it as it is.
    /// </summary>
    public void SetMusicTrack(string name)
    {
        var sound = GetSound(name);
        if (sound == null || musicSource.clip == sound.clip) return;

        musicSource.clip = sound.clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayEffect(string name)
    {
        var sound = GetSound(name);
        if (sound != null)
        {
            effectSource.PlayOneShot(sound.clip);
        }
    }

    public void SetSfxEnableState(bool state)
    {
        effectSource.mute = !state;
    }

    public void SetMusicEnableState(bool state)
    {
        musicSource.mute = !state;
    }

    private Sound GetSound(string name)
    {
        return Sounds.Where(s => s.name == name).SingleOrDefault();
    }
}
