/*
 * Central place for game effects. Other code calls it to play particle bursts at a position,
 * screen bloom states, camera shakes and the player puff. It also follows run lifecycle messages
 * from Awake until OnDestroy. Starting a run or reviving turns on town ambience, foot particles at
 * rate 7, wind emission and a self-repeating random car horn. Player death and return to the main
 * screen set foot emission to 0, disable wind and cancel the horn. ApplyProgression is left empty.
 */
using UnityEngine;
using System.Collections;

//Handle special fx
public class FxController : MonoBehaviour,IProgressionObject
{
    public ParticleSystem uiKomfetti;
    public Animator bottomGradientAnimtor;
    public ParticleSystem portalFx;
    //Camera shake component on main camera
    private CameraShake _cameraShake;

    public ParticleSystem coinFxA;
    public ParticleSystem collectPowerupFx;
    public ParticleSystem collectMysteryBoxFx;
    public ParticleSystem collectLetterFx;

    public Animator screenBloom;

    public Animator worldCurveAnimation;

    public ParticleSystem footParticles;
    /// <summary>
    /// Cached in Awake. The EmissionModule is a handle onto footParticles, so setting its rate
    /// changes the live system.
    /// </summary>
    public ParticleSystem.EmissionModule _footEmissionModule;
    public ParticleSystem playerPuff;
    public ParticleSystem windFx;
    public ParticleSystem onGameStarted;
    public ParticleSystem hitGroundParticles;

    public void OnHitGround()
    {
        hitGroundParticles.Play();
    }

    public void PlayUiComfetti()
    {
        uiKomfetti.Play(true);
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
    }

    public void UpdateWorldAnimator(bool paused)
    {
        // A speed of 0 freezes the world curve animation where it stands, and 1 resumes it.
        worldCurveAnimation.speed = paused ? 0 : 1;
    }

    public void PlayPortalFx()
    {
        // Stop then Play restarts the effect even while an earlier one is still playing.
        portalFx.Stop(true);
        portalFx.Play(true);
    }
    public void SetFootstepsParticleEmmision(int particles)
    {
        _footEmissionModule.rateOverTime = particles;
    }

    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += this.OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += this.OnStartRun;
        GlobalMessenger.OnPlayerKilled += this.OnPlayerKilled;
        GlobalMessenger.OnRevive += this.OnRevive;
        _cameraShake = Camera.main.GetComponent<CameraShake>();
        _footEmissionModule = footParticles.emission;
    }
    //Shake camera, immediately or after delay
    public void ShakeCamera(ShakeType type, float delay = 0)
    {
        // A delay of exactly 0 shakes now; any other value waits that many seconds in a coroutine
        // first. In either case CameraShake drops the request if a shake is already running.
        if (delay == 0)
        {
            _cameraShake.Shake(type);
        }
        else
        {
            StartCoroutine(ShakeDelayed(type, delay));
        }
    }

    IEnumerator ShakeDelayed(ShakeType type, float delay)
    {
        yield return new WaitForSeconds(delay);
        _cameraShake.Shake(type);
    }

    public void CreateOnDestroyFx(Vector3 position)
    {
        Puller.Instance.GetObject(FxType.onDestroyFx, position, Quaternion.identity);
    }

    public void CreateCoinFx(Vector3 position)
    {
        // Each call reuses the one coin system, moving it to the new position, rather than
        // spawning a new effect.
        coinFxA.transform.position = position;
        coinFxA.Play(true);
    }

    public void CreateCollectPowerupFx(Vector3 position)
    {
        CreateScreenBloomFx(ScreenBloomType.Quick);
        collectPowerupFx.transform.position = position;
        collectPowerupFx.Play(true);
    }
    public void CreateCollectMysteryBoxFx(Vector3 position)
    {
        CreateScreenBloomFx(ScreenBloomType.Quick);
        collectMysteryBoxFx.transform.position = position;
        collectMysteryBoxFx.Play(true);
    }
    public void CreateCollectLetterFx(Vector3 position)
    {
        CreateScreenBloomFx(ScreenBloomType.Quick);
        collectLetterFx.transform.position = position;
        collectLetterFx.Play(true);
    }

    public void CreateScreenBloomFx(ScreenBloomType type)
    {
        // The enum name is the Animator state name. For example, ScreenBloomType.Quick plays the
        // state "Quick" from time 0.
        screenBloom.Play(type.ToString(), 0, 0f);
    }

    public void CreatePlayerPuffFx()
    {
        // Emits 10 particles at once without restarting the system.
        playerPuff.Emit(10);
    }

    public void ApplyProgression(float currentProgression)
    {
    }

    private void OnResetAndLoadMainScreen()
    {
        bottomGradientAnimtor.Play("Menu", 0, 0);
        SetFootstepsParticleEmmision(0);
        CancelInvoke("PlayRandomCarSound");
        var em = windFx.emission;
        em.enabled = false;
    }
    private void OnStartRun()
    {
        SoundManager.Instance.PlayAmbient(Sfx_Ambient.Town);
        Invoke("WeatherLoop", RemoteData.CHANGE_WEATHER_TIME);
        bottomGradientAnimtor.CrossFade("Game", 0.5f);
        // Cancelling before scheduling keeps just one horn chain alive. Random.Range with ints
        // excludes the upper bound, so the first horn comes after 6 to 14 seconds.
        CancelInvoke("PlayRandomCarSound");
        Invoke("PlayRandomCarSound", Random.Range(6, 15));
        onGameStarted.Play();
        SetFootstepsParticleEmmision(7);
        var em = windFx.emission;
        em.enabled = true;
    }
    private void OnPlayerKilled()
    {
        SoundManager.Instance.StopAmbient(Sfx_Ambient.Town);
        SetFootstepsParticleEmmision(0);
        CancelInvoke("PlayRandomCarSound");
        var em = windFx.emission;
        em.enabled = false;
    }
    private void OnRevive()
    {
        SoundManager.Instance.PlayAmbient(Sfx_Ambient.Town);
        SetFootstepsParticleEmmision(7);
        CreateScreenBloomFx(ScreenBloomType.Long);
        var em = windFx.emission;
        em.enabled = true;

        CancelInvoke("PlayRandomCarSound");
        Invoke("PlayRandomCarSound", Random.Range(6, 15));
    }

    private void PlayRandomCarSound()
    {
        SoundManager.Instance.PlaySfxSeqence(Sfx_Sequence.carHorn, 0f);
        // Each horn schedules the next one, so the chain runs until CancelInvoke stops it.
        Invoke("PlayRandomCarSound", Random.Range(6, 15));

    }

    void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= this.OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= this.OnStartRun;
        GlobalMessenger.OnPlayerKilled -= this.OnPlayerKilled;
        GlobalMessenger.OnRevive -= this.OnRevive;
    }

}
