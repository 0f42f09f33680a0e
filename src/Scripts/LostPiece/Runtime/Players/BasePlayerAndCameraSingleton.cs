using Norvonor.LPEngine.Cameras;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    /// <summary>
    /// This class is meant to serve as a way to retrieve a player and their camera without needing to know the specific type of player and the specific type of camera.
    /// To do this, this class has a static instance, which you can add a BasePlayer and BaseCameraController to, to account for a variety of cameras and player types.
    /// </summary>
    public abstract class BasePlayerAndCameraSingleton : MonoBehaviour
    {
        /// <summary>
        /// Invoked after each change of the active instance, including to null.
        /// </summary>
        public static System.Action<BasePlayerAndCameraSingleton> OnBasePlayerChange;
        
        private static BasePlayerAndCameraSingleton Instance;

        [SerializeField] protected BasePlayer _basePlayer;
        [SerializeField] protected BaseCameraController _baseCameraController;

        public static BasePlayerAndCameraSingleton GetActivePCS()
        {
            return Instance;
        }

        /// <summary>
        /// The new instance takes the old player's transform and state before the old one is
        /// destroyed. It is then detached and kept across scene loads.
        /// </summary>
        public static void SetActivePCSingleton(BasePlayerAndCameraSingleton newActivePlayerAndCamera)
        {
            // Re-setting the same instance would destroy it, so this returns first.
            if (Instance == newActivePlayerAndCamera)
            {
                //Nothing to do.
                return;
            }
            
            if (Instance != null)
            {
                if (newActivePlayerAndCamera != null)
                {
                    //Transfer stuff to new pcs
                    newActivePlayerAndCamera.gameObject.SetActive(true);
                    // Runs after activation because a camera's OnPositionAndRotationSet can return
                    // early on an inactive object.
                    newActivePlayerAndCamera.SetPositionAndRotation(Instance._basePlayer.transform);
                    newActivePlayerAndCamera.Player.CopyPlayerState(Instance._basePlayer);
                }
                
                
                //There is a player, so the new player will need to take it over
                Instance.SetActiveState(false); //deactive the player and camera.
                // Unity destroys at frame end. By then Instance points at the new one, so the old
                // OnDestroy leaves it alone.
                Destroy(Instance.gameObject);
            }

            if (newActivePlayerAndCamera != null)
            {
                // DontDestroyOnLoad works only on root objects.
                newActivePlayerAndCamera.transform.SetParent(null);
                DontDestroyOnLoad(newActivePlayerAndCamera.gameObject);
                newActivePlayerAndCamera.SetActiveState(true);
            }

            Instance = newActivePlayerAndCamera;
            OnBasePlayerChange?.Invoke(newActivePlayerAndCamera);
        }
        
        void Awake()
        {
            // Every copy starts inactive unless it is already the instance. SetActivePCSingleton
            // activates it.
            if (Instance == null || Instance != this)
            {
                SetActiveState(false);
            }
        }

        void OnDestroy()
        {
            // Clears only if still current, so a late destroy can't null a newer instance.
            if (Instance == this)
            {
                Instance = null;   
            }
        }

        public BasePlayer Player => _basePlayer;
        

        public BaseCameraController Camera => _baseCameraController;
        
        public virtual void SetActiveState(bool isActive)
        {
            gameObject.SetActive(isActive);
            
            if (_basePlayer != null)
            {
                _basePlayer.SetActiveState(isActive);
            }

            if (_baseCameraController != null)
            {
                _baseCameraController.SetActiveState(isActive);
            }
        }

        /// <summary>
        /// Toggles just the camera, leaving the player object running.
        /// </summary>
        public void SetCameraActiveState(bool isActive)
        {
            if (_baseCameraController != null)
            {
                _baseCameraController.SetActiveState(isActive);
            }
        }

        public virtual void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            _basePlayer.SetPositionAndRotation(position, rotation);
            // The camera is notified after the player has moved.
            _baseCameraController.OnPositionAndRotationSet();
        }

        public void SetPositionAndRotation(Transform atTransform)
        {
            if (atTransform != null)
            {
                SetPositionAndRotation(atTransform.position, atTransform.rotation);
            }
        }
    }
}
