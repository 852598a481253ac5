/*
 * One promoted game: its name, its banner and a store link for each platform.
 */
using UnityEngine;

[System.Serializable]
public class MoreGamesEntry
{
    public string name;
    public Sprite gameBanner;
    public string playstoreUrl;
    public string iosUrl;
}
