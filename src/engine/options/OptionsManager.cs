/*
 * Keeps the player's options in one OptionsSave record, restored from GameManager.SAVE in Init,
 * and pushes them into the audio, tutorial, dialogue colour and input systems. Every option is
 * held as a float: GetOptionValue_Bool reads it as above 0.5, and GetOptionValue_Int rounds it.
 * SetOptionValue changes one field, stores and saves the whole record, applies that option and
 * notifies each active BaseGetOption. Init has to run before any getter or setter, since the
 * record is null until then.
 */
using System;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Sounds;
using UnityEngine;

namespace Norvonor.LPEngine.Options
{
    public class OptionsManager : SingletonMonoBehavior<OptionsManager>
    {
        /// <summary>
        /// Enum.GetValues returns these in ascending value order, so Init applies MasterVolume
        /// first and VirtualJoystick last.
        /// </summary>
        public enum OptionKey
        {
            MasterVolume = 0,
            MusicVolume = 1,
            AmbientVolume = 2,
            UiVolume = 3,
            Tutorials = 4,
            DialogueColorMapping = 5,
            InvertInputButtons = 6,
            InvertXAxis = 7,
            TurnSensitivity = 8,
            VirtualJoystick = 9,
        }

        [SerializeField]
        private DialogueColorMappings _dialogueColorMappings;

        /// <summary>
        /// The same key and group are used both to restore and to store the record.
        /// </summary>
        private const string OPTIONS_SAVE_KEY = "OPTIONS_SAVE_KEY";
        private const string OPTIONS_GROUP_ID = "OPTIONS";

        /// <summary>
        /// Null until Init; every getter reads it.
        /// </summary>
        private OptionsSave _save;

        /// <summary>
        /// TurnSensitivity and VirtualJoystick have no case in ApplyOption, so they are read on
        /// demand through these two properties.
        /// </summary>
        public float TurnSensitivity => GetOptionValue_Float(OptionKey.TurnSensitivity);
        public bool VirtualJoystickEnabled => GetOptionValue_Bool(OptionKey.VirtualJoystick);

        /// <summary>
        /// Nothing happens on becoming the singleton; setup waits for Init.
        /// </summary>
        protected override void OnSetSingleton() { }

        public void Init()
        {
            _save = GameManager.SAVE.RestoreSaveData<OptionsSave>(OPTIONS_SAVE_KEY, OPTIONS_GROUP_ID);

            // Applies every option once, so each system starts from the saved values.
            foreach (OptionKey key in Enum.GetValues(typeof(OptionKey)))
            {
                ApplyOption(key);
            }

            // Removing the handler before adding it keeps a second Init call from subscribing
            // twice.
            InputManagerHub.OnInputStyleUpdated -= OnInputStyleUpdated;
            InputManagerHub.OnInputStyleUpdated += OnInputStyleUpdated;
        }

        private void OnInputStyleUpdated(InputManagerHub.InputStyles style)
        {
            // The style argument is not read; only the X-axis inversion is applied again.
            ApplyOption(OptionKey.InvertXAxis);
        }

        public void SetOptionValue(OptionKey key, float value)
        {
            // The exact float comparison means that setting MasterVolume to 1 when it is already 1
            // saves, applies and notifies nothing.
            if (GetOptionValue_Float(key) == value)
            {
                return;
            }

            switch (key)
            {
                case OptionKey.MasterVolume:
                    _save.MasterVolume = value;
                    break;
                case OptionKey.MusicVolume:
                    _save.MusicVolume = value;
                    break;
                case OptionKey.AmbientVolume:
                    _save.AmbientVolume = value;
                    break;
                case OptionKey.UiVolume:
                    _save.UiVolume = value;
                    break;
                case OptionKey.Tutorials:
                    _save.Tutorials = value;
                    break;
                case OptionKey.DialogueColorMapping:
                    _save.DialogueColorMapping = value;
                    break;
                case OptionKey.InvertInputButtons:
                    _save.InvertInputButtons = value;
                    break;
                case OptionKey.InvertXAxis:
                    _save.InvertXAxis = value;
                    break;
                case OptionKey.TurnSensitivity:
                    _save.TurnSensitivity = value;
                    break;
                case OptionKey.VirtualJoystick:
                    _save.VirtualJoystick = value;
                    break;
            }

            // Each accepted change saves the whole record at once, before the option is applied.
            GameManager.SAVE.StoreSaveData(OPTIONS_SAVE_KEY, _save, OPTIONS_GROUP_ID);
            GameManager.SAVE.Save();

            ApplyOption(key);

            // FindObjectsOfType skips inactive objects, so only active BaseGetOption components
            // are told of the change.
            foreach (var option in FindObjectsOfType<BaseGetOption>())
            {
                option.OptionsUpdated();
            }
        }

        public float GetOptionValue_Float(OptionKey key)
        {
            switch (key)
            {
                case OptionKey.MasterVolume:
                    return _save.MasterVolume;
                case OptionKey.MusicVolume:
                    return _save.MusicVolume;
                case OptionKey.AmbientVolume:
                    return _save.AmbientVolume;
                case OptionKey.UiVolume:
                    return _save.UiVolume;
                case OptionKey.Tutorials:
                    return _save.Tutorials;
                case OptionKey.DialogueColorMapping:
                    return _save.DialogueColorMapping;
                case OptionKey.InvertInputButtons:
                    return _save.InvertInputButtons;
                case OptionKey.InvertXAxis:
                    return _save.InvertXAxis;
                case OptionKey.TurnSensitivity:
                    return _save.TurnSensitivity;
                case OptionKey.VirtualJoystick:
                    return _save.VirtualJoystick;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// For example, 1 gives true, while 0 and 0.4 give false.
        /// </summary>
        public bool GetOptionValue_Bool(OptionKey key)
        {
            return GetOptionValue_Float(key) > 0.5f;
        }

        public int GetOptionValue_Int(OptionKey key)
        {
            // Mathf.RoundToInt rounds halves to even, so 0.6 gives 1 and 2.5 gives 2.
            return Mathf.RoundToInt(GetOptionValue_Float(key));
        }

        private void ApplyOption(OptionKey key)
        {
            switch (key)
            {
                case OptionKey.MasterVolume:
                    GameManager.AUDIO_LISTENER.SetMasterVolumeLevel(GetOptionValue_Float(key));
                    break;
                case OptionKey.MusicVolume:
                    GameManager.MUSIC.SetMasterMusicVolumeLevel(GetOptionValue_Float(key));
                    break;
                case OptionKey.AmbientVolume:
                    // These two managers are reached through static Instance fields rather than
                    // through GameManager.
                    AmbientAudioManager.Instance.SetMasterAmbientVolume(GetOptionValue_Float(key));
                    break;
                case OptionKey.UiVolume:
                    BaseSoundManager.Instance.SetUiMasterVolume(GetOptionValue_Float(key));
                    break;
                case OptionKey.Tutorials:
                    GameManager.TUTORIAL.SetTutorialEnabled(GetOptionValue_Bool(key));
                    break;
                case OptionKey.DialogueColorMapping:
                    _dialogueColorMappings.ApplyMapping(GetOptionValue_Int(key));
                    break;
                case OptionKey.InvertInputButtons:
                    // This sets a static value on BaseInputManager, not a value on one manager.
                    BaseInputManager.InvertInputButtons = GetOptionValue_Bool(key);
                    break;
                case OptionKey.InvertXAxis:
                    GameManager.INPUT.InvertXAxis = GetOptionValue_Bool(key);
                    break;
            }
        }

        /// <summary>
        /// A fresh record has every volume at full, tutorials on, mapping 0, no inversion,
        /// sensitivity 1 and the joystick on. Switches are stored as 0 or 1.
        /// </summary>
        [Serializable]
        public class OptionsSave
        {
            public float MasterVolume = 1f;
            public float MusicVolume = 1f;
            public float AmbientVolume = 1f;
            public float UiVolume = 1f;
            public float Tutorials = 1f;
            public float DialogueColorMapping = 0f;
            public float InvertInputButtons = 0f;
            public float InvertXAxis = 0f;
            public float TurnSensitivity = 1f;
            public float VirtualJoystick = 1f;
        }
    }
}
