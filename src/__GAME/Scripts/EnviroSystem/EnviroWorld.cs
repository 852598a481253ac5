/*
 * Pool of scenery blocks for one theme. Blocks move from availablePatterns to _usedPatterns when
 * placed and back again when recycled, and PutNewBlockAt keeps at most three in use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum EnviroWorldType {
    Town,
    Village,
    None
}

[System.Serializable]
public class EnviroWorld {
    public EnviroWorldType Type;
    public List<EnviroBlock> availablePatterns = new List<EnviroBlock>();
    
    private List<EnviroBlock> _usedPatterns = new List<EnviroBlock>(); 
    
    
    public void Initialize() {
        foreach (var block in availablePatterns) {
            block.Initialize();
        }
    }
    
    public void PutNewBlockAt(Vector3 pos) {
        // With three blocks in use, the oldest returns to the pool first. The count drops to two
        // and then goes back to three, and the recycled block may be drawn again.
        if (_usedPatterns.Count > 2)
            PutBack(_usedPatterns[0]);
        // Random.Range with int bounds excludes the upper bound. It needs at least one available
        // block.
        var curentPattern = availablePatterns[Random.Range(0, availablePatterns.Count)];
        availablePatterns.Remove(curentPattern);
        _usedPatterns.Add(curentPattern);
        curentPattern.OnActivated(); 
        curentPattern.transform.position = pos;
    }

    public void PutBack(EnviroBlock block) {
        block.ResetParameters(); 
        _usedPatterns.Remove(block);
        availablePatterns.Add(block);
    }

    public List<Vector3> GetCuttentSpawnedPositions() {
        var result = new List<Vector3>();
        foreach (var enviroBlock in _usedPatterns) {
            result.Add(enviroBlock.transform.position); 
        }

        return result; 
    }

    public void Reset() {
        if (_usedPatterns.Count == 0)
            return;
        // Returns every used block to the pool, newest first.
        foreach (var enviroBlock in PribeNex.Helpers.Reverse(_usedPatterns)) {
            PutBack(enviroBlock); 
        }
    }
}
