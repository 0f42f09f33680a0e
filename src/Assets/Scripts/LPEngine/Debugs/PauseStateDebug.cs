/*
 * Mirrors pause changes into inspector-visible fields for debugging. It subscribes to
 * GameManager.OnPauseUpdated in Awake and unsubscribes in OnDestroy. It keeps the latest paused
 * state and appends the name of each GameObject sender, so the list grows with every such update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine
{
    public class PauseStateDebug : MonoBehaviour
    {
        [SerializeField]
        private bool _isPaused;

        [SerializeField]
        private List<string> _pauseSenders;

        private void Awake()
        {
            GameManager.OnPauseUpdated += PauseUpdated;
            _pauseSenders = new List<string>();
        }

        private void OnDestroy()
        {
            GameManager.OnPauseUpdated -= PauseUpdated;
        }

        private void PauseUpdated(bool isPaused, object sender)
        {
            _isPaused = isPaused;

            if (sender is GameObject go)
            {
                _pauseSenders.Add(go.name);
            }
        }
    }
}
