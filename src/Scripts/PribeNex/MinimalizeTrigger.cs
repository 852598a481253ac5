using UnityEngine;


public class MinimalizeTrigger : MonoBehaviour
{
    private bool _isPaused;
    private System.DateTime _pauseTime;

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _isPaused = true;
            _pauseTime = System.DateTime.Now;
            return;
        }

        if (!_isPaused)
        {
            return;
        }
        else
        {
            _isPaused = false;
            if ((System.DateTime.Now - _pauseTime).TotalMinutes > 30)
            {
                Fasade.Instance.gamePlayManager.ReloadGame();
            }
        }
    }
}
