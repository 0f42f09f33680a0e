/*
 * Makes the referenced player-and-camera object the active one through the static setter on
 * BasePlayerAndCameraSingleton.
 */
using UnityEngine;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class SetActivePlayerAndCamera : BaseAction
    {
        [SerializeField]
        private BasePlayerAndCameraSingleton _playerAndCam;

        public override void DoAction()
        {
            BasePlayerAndCameraSingleton.SetActivePCSingleton(_playerAndCam);
        }
    }
}
