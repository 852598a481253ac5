/*
 * Asset created from the editor's Create menu that keeps skin data in two lists, current skins and
 * legacy skins.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SkinDataScriptable", menuName = "Scriptable/SkinDataScriptable", order = 1)]
public class SkinDataScriptable : ScriptableObject
{
    public List<SkinData> implementedSkins = new List<SkinData>();
    public List<SkinData> legacySkins = new List<SkinData>();
}
