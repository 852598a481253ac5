/*
 * Plays or pauses one AudioSource as it is, without touching its clip.
 */
using UnityEngine;

[System.Serializable]
public class SfxSingle
{
    public Sfx_Single sfxType;
    public AudioSource source;

    public void Play()
    {
        source.Play();
    }

    public void Pause()
    {
        source.Pause();
    }
}
