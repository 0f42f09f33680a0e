/*
 * Tracks pause as a master lock plus a set of named locks, and the game counts as paused while
 * either is held. GameManager.SetPause routes requests here and reports IsPaused to listeners.
 */
namespace Norvonor.LPEngine
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PauseManager : MonoBehaviour
    {
        private List<string> _pauseLocks = new List<string>();

        private bool _masterLock;

        public int PauseLockCount()
        {
            return _pauseLocks.Count;
        }

        public bool IsPaused()
        {
            return _masterLock || _pauseLocks.Count > 0;
        }

        /// <summary>
        /// Checks named locks only; the master lock is ignored here.
        /// </summary>
        public bool IsPaused(string key)
        {
            if (_pauseLocks.Contains(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set the master lock of the pause manager, or the pause lock for the given key
        /// </summary>
        public void SetPause(bool isPaused, string key = "")
        {
            if(string.IsNullOrEmpty(key))
            {
                _masterLock = isPaused;
                return;
            }

            if(isPaused && !_pauseLocks.Contains(key))
            {
                _pauseLocks.Add(key);
            }
            else if(!isPaused && _pauseLocks.Contains(key))
            {
                _pauseLocks.Remove(key);
            }
        }

        public void ForceUnpause()
        {
            _masterLock = false;
            _pauseLocks.Clear();
        }
    }
}
