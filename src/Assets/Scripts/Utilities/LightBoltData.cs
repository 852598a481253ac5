/*
 * Serializable pair of one Animator and one SpriteRenderer reference.
 */
using System;
using UnityEngine;

[Serializable]
public class LightBoltData
{
    public Animator anim;
    public SpriteRenderer ren;
}
