/*
 * Moves the player and, when both exist, the camera with it: the camera is briefly parented to the
 * player so it follows the move with its relative offset, then returned to its old parent and
 * notified.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerAndCameraSingleton : BasePlayerAndCameraSingleton
    {
        public override void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            if (_baseCameraController != null && _basePlayer != null)
            {
                var parent = _baseCameraController.transform.parent;
                _baseCameraController.transform.SetParent(_basePlayer.transform);
                _basePlayer.SetPositionAndRotation(position, rotation);
                _baseCameraController.transform.SetParent(parent);
                _baseCameraController.OnPositionAndRotationSet();
            }
            else
            {
                if (_basePlayer != null)
                {
                    _basePlayer.SetPositionAndRotation(position, rotation);
                }
            }
        }
    }
}
