/*
 * Generic singleton base: the first instance to Awake becomes Instance for its T, and later ones
 * log an error and destroy their GameObject; subclasses overriding Awake must call base.Awake.
 */
using UnityEngine;

public class MSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
        set { instance = value; }
    }

    public virtual void Awake()
    {
        if (instance == null)
            instance = this as T;
        else
        {
            Debug.LogError("MSingleton: Cant create another instance " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
