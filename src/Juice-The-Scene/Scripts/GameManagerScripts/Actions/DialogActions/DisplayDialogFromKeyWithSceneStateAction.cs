/*
 * Shows a dialog whose key joins a configured scene key with the current integer value of a
 * scene-state entry, so one action picks a different dialog as that state changes.
 */
using UnityEngine;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Npcs;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Actions
{
    public class DisplayDialogFromKeyWithSceneStateAction : BaseDisplayDialogAction
    {
        [SerializeField]
        private string _character;
        [SerializeField]
        private string _sceneKey;
        [Tooltip("Scene State Key Must Be Type Of Int")]
        [KeyedStringDropdown(typeof(SceneStateActionParameter<int>))]
        [SerializeField]
        private string _sceneStateKey;

        public override void DoAction()
        {
            var sceneStateIntValue = SceneStateManager.Instance.GetValue<int>(_sceneStateKey);
            // For example, scene key "Intro" with a state value of 2 gives the key "Intro-2".
            var key = $"{_sceneKey}-{sceneStateIntValue}";
            GameManager.DIALOG.RunDialog(_character, key, OnDialogOver);
        }
    }
}
