/*
 * Environment car that EnviroTriger shows and hides. When shown, it sounds a horn after a delay.
 * When it hits an obstacle-tagged collider, it plays an explosion sound, shakes the camera and
 * destroys the obstacle.
 */
using UnityEngine;

public class EnviroCar : BaseInteractiveObject {
    /// <summary>
    /// The type is fixed, and the setter discards any value.
    /// </summary>
    public override InteractiveObjectType Type {
        get { return InteractiveObjectType.EnviroObject; }
        protected set { }
    }
    
    public override void Activate() {
        gameObject.SetActive(true);
        // The horn is delayed by 1.5 seconds of scaled time.
        Invoke("PlayCarHorn", 1.5f);
        }

    private void PlayCarHorn() {
        SoundManager.Instance.PlaySfxSeqence(Sfx_Sequence.carHorn);
    }
    
    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Consume() {
        
    }

    /// <summary>
    /// Spawns the destroy effect and then only deactivates the car, so the same object can be
    /// activated again later.
    /// </summary>
    public override void Destroy() {
        Fasade.Instance.fxController.CreateOnDestroyFx(transform.position); 
        Deactivate();
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Obstacle") {
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.SmallExplosion); 
            Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit); 
            // The other collider's object must carry an Obstacle component, or GetComponent
            // returns null here.
            other.GetComponent<Obstacle>().Destroy();
        }
    }
}
