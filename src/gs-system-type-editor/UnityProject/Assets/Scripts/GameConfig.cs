/*
 * Serializable config that holds the supported version strings, starting as an empty list.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class GameConfig
{
    public List<string> supportedVersions = new List<string>();
}
