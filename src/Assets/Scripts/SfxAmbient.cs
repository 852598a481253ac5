/*
 * Looping ambient sound: Play forces looping on before starting the source.
 */
using UnityEngine;

[System.Serializable]
public class SfxAmbient
{
    public Sfx_Ambient type;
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
