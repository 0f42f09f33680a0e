/*
 * Debug helper that changes the master volume through the assigned audio listener controller by
 * 0.1 up on keypad plus and 0.1 down on keypad minus.
 */
using Norvonor.LPEngine.Sounds;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public class DebugMasterVolume : MonoBehaviour
    {
        [SerializeField] private BaseAudioListenerController _audioListenerController = null;

        private void Update()
        {
            // GetKeyDown fires once per press, so holding the key changes the volume only once.
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                _audioListenerController.ChangeVolume(0.1f);
            }

            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                _audioListenerController.ChangeVolume(-0.1f);
            }
        }
    }
}
