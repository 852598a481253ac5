using System.Collections.Generic;
using UnityEngine;

//Plays one of the clips, drawn at random
[System.Serializable]
public class SfxRandom
{
    public Sfx_Random sfxRandomType;
    public AudioSource source;
    public List<AudioClip> clips = new List<AudioClip>();

    public void Play()
    {
        if (clips.Count == 0)
            return;

        source.clip = clips[Random.Range(0, clips.Count)];
        source.Play();
    }
}
