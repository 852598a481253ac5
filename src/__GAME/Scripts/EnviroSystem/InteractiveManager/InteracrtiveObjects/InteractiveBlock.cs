/*
 * Block of interactive objects. Init spawns a prefab into each placeholder child, collects the
 * resulting objects, and records the block's position. Activate and deactivate then switch all of
 * those objects together.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class InteractiveBlock : MonoBehaviour {
    public InteractiveBlockType type;
    private Vector3 _basePosition;

    public BaseInteractiveObject[] interactiveObjects;

    public void Init(InteractiveManager interactiveManager) {
        var empties = GetComponentsInChildren<InteractivePlaceHolder>();
        foreach (var empty in empties) {
            // The manager maps each placeholder's type to the prefab that is spawned there.
            var newObject = interactiveManager.GetPrefab(empty.type);
            var go = Instantiate(newObject, empty.transform); 
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero; 
        }


        // Collects every active BaseInteractiveObject below the block, including the objects just
        // spawned. Objects on inactive GameObjects are skipped by default.
        interactiveObjects = GetComponentsInChildren<BaseInteractiveObject>();
        _basePosition = transform.position; 
        
        // Leaves the block idle and at its recorded position after setup.
        DeactivateBlock(); 
    }

    public void ActivateBlock() {
        foreach (var o in interactiveObjects) {
            o.Activate(); 
        }
    }
    
    public void DeactivateBlock() {
        foreach (var o in interactiveObjects) {
            o.Deactivate(); 
        }

        // Deactivating also snaps the block back to the position recorded in Init.
        transform.position = _basePosition; 
    }
}
