/*
 * Scales a plain AudioSource by the ambient master volume without putting it in a scene group: the
 * editor volume is captured in Awake as the base and multiplied by each master level the manager
 * reports.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds {
    [RequireComponent(typeof(AudioSource))]
    public class AmbientAudioMasterLevelListener : MonoBehaviour {

        AudioSource _source;

        private float _baseVolumeLevel;

        private void Awake() {
            _source = GetComponent<AudioSource>();
            _baseVolumeLevel = _source.volume;
        }

        private void OnEnable() {
            if(AmbientAudioManager.Instance != null) {
                // Subscribing also calls the handler with the current level, so the volume is
                // right as soon as the component is enabled; with no manager Instance yet, no
                // subscription happens.
                AmbientAudioManager.Instance.SubscribeToOnMasterAmbientVolumeChanged(MasterLevelChanged);
            }
        }

        private void OnDisable() {
            if (AmbientAudioManager.Instance != null) {
                AmbientAudioManager.Instance.UnsubscribeToOnMasterAmbientVolumeChanged(MasterLevelChanged);
            }
        }

        private void MasterLevelChanged(float level) {
            _source.volume = level * _baseVolumeLevel;
        }

    }
}
