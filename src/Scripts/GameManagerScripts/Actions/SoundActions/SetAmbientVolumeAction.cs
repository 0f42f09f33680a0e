/*
 * Fades a scene's ambient audio to a level over a duration, optionally destroying it when done.
 * The scene is this object's own scene unless the flag is turned off.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class SetAmbientVolumeAction : BaseAction
    {
        [SerializeField]
        private bool _useActiveScene = true;
        [SerializeField]
        private float _level = 1f;
        [SerializeField]
        private float _duration;
        [SerializeField]
        private bool _destroyOnComplete;
        [KeyedStringDropdown(typeof(AmbientAudioManager))]
        [SerializeField]
        private string _sceneName;
        
        public override void DoAction()
        {
            var sceneName = _useActiveScene ? gameObject.scene.name : _sceneName;
            AmbientAudioManager.Instance.FadeAudioLevels(sceneName, _level, _duration, _destroyOnComplete);
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so this fills in
        /// the name of this object's scene.
        /// </summary>
        private void Reset()
        {
            _sceneName = gameObject.scene.name;
        }
    }
}
