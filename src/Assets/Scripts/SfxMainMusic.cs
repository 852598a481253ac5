/*
 * Main music track: Play switches the AudioSource to looping and starts it, and Stop ends it.
 */
using UnityEngine;

[System.Serializable]
public class SfxMainMusic
{
    public Sfx_MainMusic type;
    public AudioSource source;

    public void Play()
    {
        source.loop = true;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
}
