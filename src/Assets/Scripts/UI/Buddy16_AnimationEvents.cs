/*
 * Hides the ball's GameObject when a run starts and shows it again when the main screen reloads.
 * It listens to these global messenger events from Awake until OnDestroy.
 */
using UnityEngine;
//animation event for buddy ball
public class Buddy16_AnimationEvents : MonoBehaviour
{
    public MeshRenderer ball;
    private void Awake()
    {
        GlobalMessenger.OnStartRun += this.OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += this.OnResetAndLoadMainScreen;
    }
    private void OnStartRun()
    {
        ball.gameObject.SetActive(false);
    }
    private void OnResetAndLoadMainScreen()
    {
        ball.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= this.OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= this.OnResetAndLoadMainScreen;
    }
}
