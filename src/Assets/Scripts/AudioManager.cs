/*
 * Plays clips picked by name from the clips array through two sources: a looping background
 * source, and a sound source used either for one-shots or for one replaceable clip that can
 * optionally loop.
 */
using System.Linq;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioClip[] clips;
    public AudioSource backgroundSource;
    public AudioSource soundSource;

    void Awake()
    {
        instance = this;
    }

    AudioClip GetClip(string clipName)
    {
        // Compares asset names. The first match wins, and no match gives null, which the callers
        // pass on to the source unchanged.
        return clips.FirstOrDefault(c => c.name == clipName);
    }

    public void PlayBackgroundClip(string clipName)
    {
        AudioClip clip = GetClip(clipName);
        // When the same clip is asked for again while it plays, the music carries on without
        // restarting.
        if (backgroundSource.clip == clip && backgroundSource.isPlaying)
        {
            return;
        }
        backgroundSource.clip = clip;
        backgroundSource.loop = true;
        backgroundSource.Play();
    }

    public void PlaySound(string clipName)
    {
        soundSource.PlayOneShot(GetClip(clipName));
    }

    public void PlaySoundClip(string clipName, bool loop)
    {
        soundSource.clip = GetClip(clipName);
        soundSource.loop = loop;
        soundSource.Play();
    }

    public void StopSoundClip()
    {
        soundSource.Stop();
    }
}
