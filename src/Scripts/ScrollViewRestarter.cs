using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Resets the scroll view to the top whenever it is enabled. Has to be placed on scroll itself.
/// </summary>
public class ScrollViewRestarter : MonoBehaviour
{
    private ScrollRect myScrollRect;

    private void OnEnable()
    {
        // Cached on the first enable. The ScrollRect must sit on this same object, or the next
        // line throws.
        if (myScrollRect == null)
        {
            myScrollRect = GetComponent<ScrollRect>();
        }

        // In a ScrollRect's normalized position, 1 is the top.
        myScrollRect.verticalNormalizedPosition = 1;
    }
}
