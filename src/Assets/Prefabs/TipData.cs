/*
 * Serializable record that pairs a tip string with a Sprite image.
 */
using UnityEngine;

[System.Serializable]
public class TipData
{
    public string tip;
    public Sprite image;
}
