/*
 * Plays a one-shot sound for each dialog line, chosen by the speaking character. Init builds a
 * lookup of the configured sounds keyed by lowercase key, subscribes to the manager's OnLineShown,
 * and takes a UI one-shot audio source from the sound manager. On each line the character name is
 * lowercased, passed through DialogNameMappings, and played if a sound exists for the result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class DialogSoundPlayer : MonoBehaviour
    {
        [SerializeField] private DialogSoundTuple[] _allDialogSounds;

        AudioSource _audioSource;
        Dictionary<string, DialogSoundTuple> _soundDict;

        public void Init(DialogManager dialogManager)
        {
            SetUpDictionary();
            dialogManager.OnLineShown += LineShown;
            _audioSource =
                Sounds.BaseSoundManager.Instance.GetOneShotAudioSource(Sounds.BaseSoundManager.OneShotAudioType.UI);
            _audioSource.priority = 60;
        }

        void SetUpDictionary()
        {
            _soundDict = new Dictionary<string, DialogSoundTuple>();
            // Two entries whose keys differ only by case collide here, and Add throws.
            foreach (var dialogSound in _allDialogSounds)
            {
                string lowCaseKey = dialogSound.Key.ToLower();
                _soundDict.Add(lowCaseKey, dialogSound);
            }
        }

        private void LineShown(Line obj)
        {
            var character = obj.character.ToLower();
            PlaySound(character);
        }

        /// <summary>
        /// Does no lowercasing itself, so external callers must pass a lowercase key. Example:
        /// "glen" maps to "meanteen4", which plays if a tuple keyed "meanteen4" in any case is
        /// configured.
        /// </summary>
        public void PlaySound(string key)
        {
            if (DialogNameMappings.GetMapping(key, out string newKey))
            {
                key = newKey;
            }
            
            if (_soundDict.ContainsKey(key))
            {
                var clip = _soundDict[key].GetClip();
                var vol = _soundDict[key].VolumeMod;
                _audioSource.PlayOneShot(clip, vol);
            }
        }

        /// <summary>
        /// One inspector entry: a key, its clip, and a volume scale, default 1.0, that is passed to
        /// PlayOneShot.
        /// </summary>
        [System.Serializable]
        public class DialogSoundTuple
        {
            [SerializeField] private string _key;
            [SerializeField] private AudioClip _clip;
            [SerializeField] private float _dialogVolumeMod = 1.0f;

            public string Key => _key;
            public float VolumeMod => _dialogVolumeMod;

            public AudioClip GetClip()
            {
                return _clip;
            }
        }
    }
}
