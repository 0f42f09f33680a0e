/*
 * Picks a random clip from a list, avoiding the previous pick, and plays it through the base
 * one-shot path. With overlap off, a coroutine marks the action busy for the clip's length, and
 * requests are dropped until that ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class PlayRandomOneShotAction : PlayOneShotSoundAction
    {
        [SerializeField] private bool _allowOverlap = true;

        [SerializeField] 
        private AudioClip[] _randomClips;

        /// <summary>
        /// This field is static, so the previous pick is shared by all instances of this action
        /// rather than kept per object.
        /// </summary>
        private static int LAST_INDEX = -1;

        private bool _isWaiting;

        private Coroutine _waitingCoroutine;

        public override void DoAction()
        {
            if (!_allowOverlap && _isWaiting)
            {
                return;
            }
            
            var index = Random.Range(0, _randomClips.Length);
            if (index == LAST_INDEX)
            {
                // A repeated pick steps back one and wraps; for example, with 3 clips and a
                // previous pick of 0, a roll of 0 becomes 2.
                index--;
            }
            if (index < 0)
            {
                index = _randomClips.Length - 1;
            }

            LAST_INDEX = index;
            Clip = _randomClips[index];

            if (!_allowOverlap && gameObject.activeInHierarchy)
            {
                _waitingCoroutine = StartCoroutine(C_WaitForClipToFinish(Clip.length));
            }

            base.DoAction();
        }

        /// <summary>
        /// Stopping the coroutine here would otherwise leave the busy flag set, so the flag is
        /// cleared by hand.
        /// </summary>
        private void OnDisable()
        {
            if (_waitingCoroutine != null)
            {
                _isWaiting = false;
                StopCoroutine(_waitingCoroutine);
            }
        }

        private IEnumerator C_WaitForClipToFinish(float clipLength)
        {
            _isWaiting = true;
            yield return new WaitForSeconds(clipLength);
            _isWaiting = false;
        }
    }
}
