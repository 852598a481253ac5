/*
 * Abstract base for scene objects with an activate, deactivate, consume and destroy lifecycle,
 * such as EnviroCar.
 */
using UnityEngine;

public abstract class BaseInteractiveObject : MonoBehaviour, IInteractiveObject {
    public abstract InteractiveObjectType Type { get; protected set; }
    public abstract void Activate();
    public abstract void Deactivate();
    public abstract void Consume();
    public abstract void Destroy();
}
