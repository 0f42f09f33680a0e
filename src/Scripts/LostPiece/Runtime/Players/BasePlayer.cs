using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    
    /// This class is abstract and meant to provide a common way to access player behaviour, regardless if player is first person or third person.
    public abstract class BasePlayer : MonoBehaviour
    {
        public void SetActiveState(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Called by BasePlayerAndCameraSingleton, which then notifies the camera.
        /// </summary>
        public abstract void SetPositionAndRotation(Vector3 position, Quaternion rotation);
        /// <summary>
        /// Used when swapping players to carry state over from the previous one.
        /// </summary>
        public abstract void CopyPlayerState(BasePlayer player);
    }
}
