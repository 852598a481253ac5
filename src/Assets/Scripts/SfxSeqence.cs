using System.Collections.Generic;
using UnityEngine;

//Plays the clips one after another, one per call
[System.Serializable]
public class SfxSeqence
{
    public Sfx_Sequence seqenceType;
    public AudioSource source;
    public List<AudioClip> clips = new List<AudioClip>();

    private int _nextClip;
    private float _lastPlayTime;

    /// <summary>
    /// Plays the next clip of the sequence; after the last one it starts over.
    /// When resetAfter > 0, the sequence goes back to the first clip after resetAfter seconds of silence.
    /// </summary>
    public void Play(float resetAfter)
    {
        if (clips.Count == 0)
            return;

        float now = Time.realtimeSinceStartup;
        if (resetAfter > 0 && now - _lastPlayTime > resetAfter)
            _nextClip = 0;
        if (_nextClip >= clips.Count)
            _nextClip = 0;

        source.clip = clips[_nextClip];
        source.Play();

        _nextClip++;
        _lastPlayTime = now;
    }
}
