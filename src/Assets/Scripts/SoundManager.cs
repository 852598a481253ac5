/*
 * Plays sound effects, ambient loops and music from inspector lists keyed by enums, and controls
 * the master level through `AudioListener.volume`. The on/off state is stored in PlayerPrefs under
 * "audioVolume" and restored in Awake. Low-volume mode fades the master level to 0.3 while it is
 * enabled. Two coroutines fade the volume, one over 0.5 s and one over 0.7 s; each restart stops
 * only its own earlier run. Lookups use `SingleOrDefault`: a missing entry is skipped (and logged
 * for single sounds), and duplicate entries make the lookup throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum Sfx_Sequence
{
    TapButton,
    TapItem,
    Tap,
    Swipe,
    Reward,
    carHorn
}

public enum Sfx_Single
{
    SFX_CarCrash,
    SFX_Engine,
    SFX_Tick,
    SFX_Timer,
    SFX_Music_PopUpRewardFound,
    SFX_UI_Btn_Left_1,
    SFX_UI_Btn_Left_2,
    SFX_UI_Btn_Up_2,
    SFX_UI_Arrow_Left_1,
    SFX_UI_Arrow_Left_2,
    SFX_ShowPopUp,
    SFX_CrateUnlock,
    SFX_Level_Reward,
    SFX_Level_Fail,
    SFX_Level_Complete,
    SFX_Multi_Star,
    SFX_LoadMap,
    SFX_ClaimItem1,
    SFX_ClaimItem2,
    SFX_Coins1,
    SFX_Coins2,
    SFX_Dice_1,
    SFX_Dice_2,
    SFX_Dice_3,
    SFX_Dice_4,


    MUSIC_MenuScreen,
    MUSIC_LevelComplete,
    MUSIC_LevelFail,
    MUSIC_LevelStart,
    ActivatePowerup,
    ActivateShield_A,
    Aplause,
    BounceWall,
    BtnIn,
    BtnOut,
    Explosion,
    GetHit,
    HitGlass,
    JetLoop,
    Jump,
    MagicDust,
    mb_A,
    mb_B,
    MysteryBoxPrize,
    PauseCounter,
    PortalOut,
    ScoreLoop,
    Shoot,
    SmallExplosion,
    Swipe,
    Tap,
    TapGlass,
    Tornado,
    TutorialStepDone,
    Warning,
    WindLoop,
}

public enum Sfx_Random
{
    RandomClap,
    RandomSlide,
    RandomPoints,
    Light,
    PopupShowHide
}

public enum Sfx_Ambient
{
    MusicLoop,
    Wind,
    Town
}

public enum Sfx_MainMusic
{
    MainLoop,
}

public class SoundManager : MSingleton<SoundManager>
{
    /// <summary>
    /// Static so that the static `OnOffSounds` can read it.
    /// </summary>
    private static bool _lowVolumeEnabled;
    private static float _lowVolumeValue = 0.3f;
    public SfxCoinSequence coinSequence;

    public List<SfxSeqence> sfxSeqences = new List<SfxSeqence>();
    public List<SfxSingle> sfxSinleSounds = new List<SfxSingle>();
    public List<SfxRandom> sfxRandomSounds = new List<SfxRandom>();
    public List<SfxMainMusic> mainMusicClips = new List<SfxMainMusic>();
    public List<SfxAmbient> sfxAmbients = new List<SfxAmbient>();
    
    public int currentAmbientID = -1;
    private SfxAmbient _currentAmbient;
    private SfxMainMusic _currentMainMusic;

    public override void Awake()
    {
        base.Awake();
        InitSoundManager();
    }

    /// <summary>
    ///     This method uses AudioListener.volume. To find out if the sound is muted use IsMuted().
    /// </summary>
    public static void OnOffSounds()
    {
        // Any non-zero level, including 0.3, toggles to 0, and 0 toggles to 1. Only 0 or 1 is
        // saved, before low volume is applied. Example: with low volume on, the first toggle saves
        // 1 and then sets 0.3.
        AudioListener.volume = AudioListener.volume > 0 ? 0 : 1;
        PlayerPrefs.SetFloat("audioVolume", AudioListener.volume);

        if (_lowVolumeEnabled && AudioListener.volume == 1)
        {
            AudioListener.volume = _lowVolumeValue;
        }
    }

    public static bool IsMuted()
    {
        // Only an exact 0 counts as muted; a lowered 0.3 does not.
        if (AudioListener.volume == 0)
            return true;
        return false;
    }

    private void InitSoundManager()
    {
        // Defaults to full volume when nothing is saved.
        AudioListener.volume = PlayerPrefs.GetFloat("audioVolume", 1);
    }

    public void LowerMasterVolume(bool lowVolume)
    {
        _lowVolumeEnabled = lowVolume;
        // Fades down only from exactly full volume and fades up only from a partial level, so a
        // muted 0 is left alone in both cases.
        if (_lowVolumeEnabled && AudioListener.volume == 1)
        {
            StopCoroutine("SetMasterVolumeOverTime");
            StartCoroutine("SetMasterVolumeOverTime", _lowVolumeValue);
        }
        if (!_lowVolumeEnabled && AudioListener.volume < 1 && AudioListener.volume > 0)
        {
            StopCoroutine("SetMasterVolumeOverTime");
            StartCoroutine("SetMasterVolumeOverTime", 1f);
        }
    }

    private IEnumerator SetMasterVolumeOverTime(float end)
    {
        if (AudioListener.volume == end)
            yield break;
        
        
        float overTime = 0.5f;
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        float start = AudioListener.volume;
        // `timer` adds the real time between frames. Example: from 1 to 0.3, the volume is 0.65
        // after 0.25 s.
        while (timer < overTime)
        {
            AudioListener.volume = Mathf.Lerp(start, end, timer / overTime);
            timer += Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
        AudioListener.volume = end;
    }


    public void PlayAmbient(Sfx_Ambient type)
    {
        var ambient = sfxAmbients.SingleOrDefault(o => o.type == type);
        if (ambient != null)
        {
            if (_currentAmbient != null)
            {
                // `StopAmbient` leaves `_currentAmbient` set, so replaying the same type after
                // stopping it returns here without playing.
                if (ambient.type == _currentAmbient.type) return;
                _currentAmbient.Stop();
            }

            // Index within `sfxAmbients`; it stays -1 until the first ambient plays.
            currentAmbientID = sfxAmbients.IndexOf(ambient);
            _currentAmbient = ambient;
            _currentAmbient.Play();
        }
    }

    public void StopAmbient(Sfx_Ambient type)
    {
        var ambient = sfxAmbients.SingleOrDefault(o => o.type == type);
        if (ambient != null)
        {
            ambient.Stop();
        }
    }

	public void PlayMainMusic (Sfx_MainMusic type)
    {
        var ambient = mainMusicClips.SingleOrDefault(o => o.type == type);
        if (ambient != null)
        {
            if (_currentMainMusic != null)
            {
                if (ambient.type == _currentMainMusic.type) return;
                _currentMainMusic.Stop();
            }

            _currentMainMusic = ambient;
            _currentMainMusic.Play();
        }
    }

    public void PlaySfxSeqence(Sfx_Sequence seqenceType,float resetSeqenceAfter = 0)
    {
        var seqence = sfxSeqences.SingleOrDefault(o => o.seqenceType == seqenceType);
        if (seqence != null)
        {
            seqence.Play(resetSeqenceAfter);
        }
    }

    public void PlaySingleSfx(Sfx_Single type)
    {
        // Unlike the other lookups, a missing single sound is logged as an error.
        var soundInfo = sfxSinleSounds.SingleOrDefault(o => o.sfxType == type);
        if (soundInfo != null)
        {
            soundInfo.Play();
        }
        else
        {
            Debug.LogError("Cant find the single sount : " + type);
        }
    }

    public void PauseSingleFx(Sfx_Single type)
    {
        var soundInfo = sfxSinleSounds.SingleOrDefault(o => o.sfxType == type);
        if (soundInfo != null)
        {
            soundInfo.Pause();
        }
        else
        {
            Debug.LogError("Cant find the single sount : " + type);
        }
    }



    public void PlayRandomSfx(Sfx_Random type)
    {
        var randomSfx = sfxRandomSounds.SingleOrDefault(o => o.sfxRandomType == type);
        if (randomSfx != null)
        {
            randomSfx.Play();
        }
    }

    public void SetMasterVolume(float target)
    {
        // Stops only this coroutine's earlier run; `SetMasterVolumeOverTime` keeps running if it
        // is active.
        StopCoroutine("SetMasterVolumeCorutine");

        StartCoroutine("SetMasterVolumeCorutine", target);
    }

    IEnumerator SetMasterVolumeCorutine(float target)
    {
        float startTime = Time.realtimeSinceStartup;
        float startValue = AudioListener.volume;
        // Real-time 0.7 s fade. Example: from 0 to 1, the volume is 0.5 after 0.35 s.
        while (Time.realtimeSinceStartup < (startTime + 0.7f))
        {
            AudioListener.volume = Mathf.Lerp(startValue, target, (Time.realtimeSinceStartup - startTime) / 0.7f);
            yield return null;
        }
        AudioListener.volume = target;
    }
}
