/*
 * Contract for a tutorial view found by key. TutorialManager calls Init, shows the view with the
 * current input style and a completion callback, clears it and forwards input style changes.
 */
using System;
using Norvonor.LPEngine.Inputs;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public abstract class BaseTutorialView : MonoBehaviour, IKeyed
    {
        [SerializeField]
        private string _key;

        public abstract void Init();

        public abstract void ShowTutorial(InputManagerHub.InputStyles style, Action onTutorialCompleted);

        public abstract void ClearTutorial();

        public string Key => _key;

        public abstract void OnInputStyleChanged(InputManagerHub.InputStyles style);
    }
}
