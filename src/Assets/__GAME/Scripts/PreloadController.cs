/*
 * Startup scene step: it restores normal time flow, forces a garbage collection, and after half a
 * second loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System; 

public class PreloadController : MonoBehaviour
{
    private void Start()
    {
        // Invoke runs on scaled time, so a time scale of zero would stop the delayed load from
        // ever firing.
        Time.timeScale = 1; 
        GC.Collect();
        Invoke("LoadLoginScene", 0.5f); 
    }

    void LoadLoginScene()
    {
        SceneManager.LoadScene(1); 
    }
}
