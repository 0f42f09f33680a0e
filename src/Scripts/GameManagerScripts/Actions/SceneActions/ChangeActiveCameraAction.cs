/*
 * Sets the camera manager's override camera to the one chosen by key; the header note says the key
 * MAIN returns to the player camera.
 */
using Norvonor.LPEngine.Cameras;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ChangeActiveCameraAction : BaseAction
    {
        [Header("Use Key: 'MAIN' to return to player camera'")]
        [KeyedStringDropdown(typeof(KeyedCamera))]
        [SerializeField]
        private string _cameraKey;

        public override void DoAction()
        {
            GameManager.CAMERA.SetOverrideCamera(_cameraKey);
        }
    }
}
