/*
 * Shakes the camera's local transform using per-type settings picked from an inspector list, with
 * the static action field pointing at the instance set in Awake. Shake ignores calls while a shake
 * is running, and does nothing for a type that has no settings. Update then offsets position by a
 * random point within radius shake_intensity and jitters the rotation, lowering intensity by the
 * decay each frame. When intensity falls to zero, the original pose is restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public enum ShakeType
{
    GetHit,
    Revive,
    SmallHit
}

[Serializable]
public class ShakeSetings
{
    public ShakeType type;
    public float shake_decay;
    public float baseShake_intensity;
}

public class CameraShake : MonoBehaviour
{
    public static CameraShake action;

    public List<ShakeSetings> settings = new List<ShakeSetings>();

    private float shake_decay = 0.002f;
    private float shake_intensity = .1f;

    private Vector3 originPosition;
    private Quaternion originRotation;

    private bool shaking;
    private Transform _transform;


    void Awake()
    {
        action = this;
        _transform = transform;
    }
    public void Shake(ShakeType type)
    {
        if (!shaking)
        {
            // SingleOrDefault throws if two entries share a type, so each type may appear at most
            // once in settings.
            ShakeSetings settingToUse = settings.SingleOrDefault(o => o.type == type);
            if (settingToUse == null)
                return;
            shake_decay = settingToUse.shake_decay;
            shake_intensity = settingToUse.baseShake_intensity;
            originPosition = _transform.localPosition;
            originRotation = _transform.localRotation;
            shaking = true;
        }
    }



    void Update()
    {
        //Debug testing

        if (Input.GetKeyDown("1"))
        {
            Shake(ShakeType.GetHit);
        }
        if (Input.GetKeyDown("2"))
        {
            Shake(ShakeType.Revive);
        }


        if (!shaking)
            return;
        if (shake_intensity > 0)
        {
            _transform.localPosition = originPosition + UnityEngine.Random.insideUnitSphere * shake_intensity;
            _transform.localRotation = new Quaternion(
                originRotation.x + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.y + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.z + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.w + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f);
            // Decay is applied per frame, not per second. For example, intensity 0.1 with decay
            // 0.02 shakes for about 5 frames.
            shake_intensity -= shake_decay;
        }
        else
        {
            shaking = false;
            _transform.localPosition = originPosition;
            _transform.localRotation = originRotation;
        }
    }
}
