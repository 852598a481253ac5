/*
 * Serializable skin entry holding its IDs, default-owned flag, prefab and ability.
 */
using UnityEngine;

[System.Serializable]
public class SkinData
{
    public string skinID;
    public string nameID;
    public bool availableDefault;

    public GameObject prefab;
    public SkinAbility ability;
}
