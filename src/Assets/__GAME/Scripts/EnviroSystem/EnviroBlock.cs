/*
 * Keeps a pooled piece of scenery. Initialize fills its spawn points with prefab instances, and
 * ResetParameters returns the block to the position recorded in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnviroBlock : MonoBehaviour {
    
    private Vector3 _basePosition;
    /// <summary>
    /// Each entry pairs a prefab with the transform it is spawned under.
    /// </summary>
    public List<SpawnPoint> spawnPoints; 
    
    private void Start() {
        _basePosition = transform.position;
    }

    public void Initialize() {
        foreach (var spawnPoint in spawnPoints) {
            // The instance is parented to its spawn point, and its local transform is zeroed so it
            // sits exactly on that point.
            var go = Instantiate(spawnPoint.prefab, spawnPoint.spawnPoint);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero; 
        }
    }

    public void OnActivated() {
        
    }
    
    public void ResetParameters() {
        // Moves a recycled block back to where it stood when Start ran.
        transform.position = _basePosition; 
    }
}

[Serializable]
public class SpawnPoint {
    public GameObject prefab;
    public Transform spawnPoint; 
}
