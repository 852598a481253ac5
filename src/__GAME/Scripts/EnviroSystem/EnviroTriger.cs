/*
 * Trigger zone that shows one randomly chosen interactive object when an "Activator" collider
 * enters and hides it when a "Deactivator" enters. It also turns its decorative renderers on only
 * for the High quality profile.
 */
using UnityEngine;

public class EnviroTriger : MonoBehaviour {

    public Renderer[] qualityProfiledObjecrs;
    public BaseInteractiveObject[] interactiveObjects;
    private BaseInteractiveObject _current; 
    private void Awake() {
        GlobalMessenger.OnQualityProfileChanged += OnQualityChanged;
        // Applying the profile immediately makes the renderers match the current setting before
        // any change event arrives.
        OnQualityChanged(); 
    }

    private void OnQualityChanged() {
        if (QualityManager.Instance.curerentQualityProfile == QualityProfile.High) {
            foreach (var r in qualityProfiledObjecrs) {
                r.enabled = true;
            }
        } else {
            foreach (var r in qualityProfiledObjecrs) {
                r.enabled = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Activator") {
            // No object is shown while the Jet, SpeedBoost or StartBoost powerup is active.
            if (Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.Jet) ||
                Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.SpeedBoost) ||
                Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.StartBoost))
                return;

            // Unity's bool conversion is false for both null and destroyed objects.
            if (_current) {
                _current.Deactivate();
            }

            // The array needs at least one entry. The same object can be picked twice in a row, in
            // which case it is deactivated and then activated again.
            _current = interactiveObjects[Random.Range(0, interactiveObjects.Length)];
            _current.Activate();
        } else if (other.tag == "Deactivator") {
            if (_current) {
                _current.Deactivate();
                _current = null;
            }
        }
    }

    private void OnDestroy() {
        GlobalMessenger.OnQualityProfileChanged -= OnQualityChanged;
    }
}
