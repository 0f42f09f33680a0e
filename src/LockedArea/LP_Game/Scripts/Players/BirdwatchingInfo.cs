/*
 * Marks an object the player can inspect by looking: GetInfo, polled while it is looked at, counts
 * look time and reports true once half a second has passed, unless it was marked seen.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class BirdwatchingInfo : MonoBehaviour
    {
        [SerializeField]
        private string _promptText;
        public string PromptText => _promptText;

        [SerializeField]
        private string[] _infoText;
        public string[] InfoText => _infoText;

        private float _lookTime = 0.5f;
        private bool  _hasBeenSeen = false;
        private float _lookTimer   = 0f;

        public bool GetInfo()
        {
            // ClearTimer, called by the raycaster when the gaze moves away, restarts this wait.
            if (_lookTimer < _lookTime)
            {
                _lookTimer += Time.deltaTime;
                return false;
            }

            return !_hasBeenSeen;
        }

        public void SetSeen(bool hasBeenSeen)
        {
            _hasBeenSeen = hasBeenSeen;
        }

        public void ClearTimer()
        {
            _lookTimer = 0f;
        }
    }
}
