/*
 * Draws two unlabeled immediate-mode buttons in the top corners. The left one toggles the canvas
 * and the right one starts a game.
 */
using UnityEngine;


public class UI_Hide : MonoBehaviour
{
    public Canvas canvas;

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 50, 20), string.Empty))
        {
            canvas.enabled = !canvas.enabled;
        }

        if (GUI.Button(new Rect(Screen.width - 50, 0, 50, 20), string.Empty))
        {
            Fasade.Instance.gamePlayManager.StartGame();
        }
    }
}
