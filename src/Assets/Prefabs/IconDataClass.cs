/*
 * Serializable record that pairs a string id with a Sprite icon.
 */
using UnityEngine;

[System.Serializable]
public class IconData
{
    public string id;
    public Sprite icon;
}
