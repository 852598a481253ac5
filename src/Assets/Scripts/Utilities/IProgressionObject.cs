using UnityEngine;
//Indicate that object is subscribed to update progression event, and can aply changes
public interface IProgressionObject
{
    /// <summary>
    /// Implementers may ignore the value, as FxController does.
    /// </summary>
    void ApplyProgression(float currentProgression);
}
