/*
 * Holds the parts of a spawned skin. Init resets its rotation, starts the eye animation at a
 * random point and announces the skin through the static onSkinCreated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SkinReferenceHolder : MonoBehaviour {

    public Animator eyeAnimator;
    public static Action<SkinReferenceHolder> onSkinCreated;

    public Animator skinAnimator;
    public GameObject jetObject;
    public List<Renderer> skinRenderers = new List<Renderer>();

    private readonly Vector3 _initLocalEuler = new Vector3(-180, -15, -180);

    public void Init()
    {
        // init eyes animation
        if (eyeAnimator != null)
        {
            // A random start point keeps the eye animations of different skins from running in
            // step.
            eyeAnimator.Play("Eyes", 0, Random.Range(0f, 0.99f));
        }

        transform.localEulerAngles = _initLocalEuler;

        if(onSkinCreated != null)
        {
            onSkinCreated(this);
        }
    }
}
