/*
 * Shows text in its label and destroys its own GameObject when OnHidded is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public Text label;

    public void Init(string text)
    {
        label.text = text;

    }

    public void OnHidded()
    {
        Destroy(gameObject);
    }
}
