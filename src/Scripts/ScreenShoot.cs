/*
 * Saves a screenshot named from the local time, enlarged by scale, each time key is pressed.
 */
using UnityEngine;
using System;

public class ScreenShoot : MonoBehaviour
{
    public KeyCode key;
    public int scale; 

    void Update()
    {
        if (Input.GetKeyDown(key))
        {
            ScreenCapture.CaptureScreenshot(DateTime.Now.ToString("__yyyy-MM-dd-HH-mm-ss") + ".png", scale);
        }
    }
}
