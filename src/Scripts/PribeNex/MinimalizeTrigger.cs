/*
 * Reloads the game when the app resumes from a pause longer than
 * ConstData.MINIMALIZE_TRIGGER_RESTART_TIME minutes. The pause time is stored when the pause
 * starts and compared on resume.
 */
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

        // A resume with no recorded pause before it is ignored.
        if (!_isPaused)
        {
            return;
        }
        else
        {
            _isPaused = false;
            if ((System.DateTime.Now - _pauseTime).TotalMinutes > ConstData.MINIMALIZE_TRIGGER_RESTART_TIME)
            {
                Fasade.Instance.gamePlayManager.ReloadGame();
            }
        }
    }
}
