/*
 * Pooled coin on the track. Activate puts it back at the local position saved in Awake and shows
 * it. Consume plays the reward sound and coin effect, adds one coin to the session and hides it.
 * LerpTo makes it fly toward a target every frame until it is deactivated.
 */
using UnityEngine;

public class Coin : BaseInteractiveObject
{
    //Speed at which a magnetised coin flies to the runner
    public static float _currentLerpSpeed = 10f;

    private Vector3 _startPosition;
    private Transform _target;

    public override InteractiveObjectType Type { get { return InteractiveObjectType.Coin; } protected set { } }

    private void Awake()
    {
        _startPosition = transform.localPosition;
    }

    public override void Activate()
    {
        _target = null;
        transform.localPosition = _startPosition;
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        _target = null;
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        SoundManager.Instance.PlaySfxSeqence(Sfx_Sequence.Reward, 1f);
        Fasade.Instance.fxController.CreateCoinFx(transform.position);
        Fasade.Instance.sesionStats.AddCoins(1);
        Deactivate();
    }

    public override void Destroy()
    {
        Deactivate();
    }

    public void LerpTo(Transform target)
    {
        _target = target;
    }

    private void Update()
    {
        if (_target != null)
        {
            // The coin covers a fraction of the remaining distance each frame. Example: speed 10
            // at 60 fps moves it 1/6 of the way per frame.
            transform.position = Vector3.Lerp(transform.position, _target.position, _currentLerpSpeed * Time.deltaTime);
        }
    }
}
