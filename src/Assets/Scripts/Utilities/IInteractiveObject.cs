/*
 * Contract for objects with activate, deactivate, consume and destroy steps.
 */
using UnityEngine;
public interface IInteractiveObject
{
    void Activate();
    void Deactivate();
    void Consume();
    void Destroy();
}
