/*
 * Action that switches override music on or off by setting three volumes on the music and ambient
 * managers over _duration.
 */
using Norvonor.LPEngine.Sounds;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetOverrideMusicEnabledAction : BaseAction
    {
        [SerializeField]
        private bool _overrideMusicEnabled;

        [SerializeField]
        private float _duration = 0.5f;

        public override void DoAction()
        {
            // Enabled gives override track 1, music mod 0 and ambient 0; disabled gives 0, 1 and
            // 1, so the two sides always mirror each other.
            var overrideTrackVolume = _overrideMusicEnabled ? 1.0f : 0.0f;
            var overrideMusicMod = _overrideMusicEnabled ? 0.0f : 1.0f;
            MusicManager.Instance.SetOverrideTrackVolume(overrideTrackVolume, _duration);
            MusicManager.Instance.SetOverrideMusicMod(overrideMusicMod, _duration);
            AmbientAudioManager.Instance.SetOverrideAmbientVolume(overrideMusicMod, _duration);
        }
    }
}
