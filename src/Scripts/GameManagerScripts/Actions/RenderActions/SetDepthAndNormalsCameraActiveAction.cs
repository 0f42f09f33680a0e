/*
 * Switches the depth-and-normals camera manager on or off, on by default, and skips this when no
 * manager instance exists.
 */
using UnityEngine;
using Norvonor.LPEngine.Cameras;

namespace Norvonor.LPEngine.Actions
{
    public class SetDepthAndNormalsCameraActiveAction : BaseAction
    {
        [SerializeField] private bool _toActive = true;

        public override void DoAction()
        {
            if (DepthAndNormalCameraManager.Instance != null)
            {
                DepthAndNormalCameraManager.Instance.SetActive(_toActive);
            }
        }
    }
}
