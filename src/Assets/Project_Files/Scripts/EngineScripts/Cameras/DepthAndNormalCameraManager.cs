/*
 * Keeps a depth camera and a normals camera matched to whichever camera CameraManager reports as
 * active. When activated it subscribes to the active-camera event and syncs at once; each change
 * copies the active camera's settings onto the helpers, parents them at zero offset so they follow
 * it, and orders them to render just before it. The normals camera draws through a replacement
 * shader into a render texture published as a global shader texture.
 */
using Norvonor.Apartment.Cameras;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class DepthAndNormalCameraManager : MonoBehaviour
    {
        #region Singleton

        private static DepthAndNormalCameraManager _instance;

        public static DepthAndNormalCameraManager Instance
        {
            get { return _instance; }
        }

        #endregion

        private Camera _activeDepthCamera;
        private Camera _activeNormalsCamera;
        private RenderTexture _normalsRenderTexture;
        private Shader _normalsShader;
        
        private const string DEPTH_CAM_NAME = "Depth_Camera";
        private const string NORMALS_CAM_NAME = "Normals_Camera";
        private const string NORMALS_SHADER_NAME = "Hidden/Roystan/NormalsTexture";
        private const string NORMALS_TEXTURE_PNAME = "_CameraNormalsTexture";
        
        private const string CAMERA_RENDER_REPLACEMENT_TAG = "RenderType";
        
        /// <summary>
        /// The property ID is resolved once and reused for every SetGlobalTexture call.
        /// </summary>
        private static int NORMALS_TEXTURE_PID = Shader.PropertyToID(NORMALS_TEXTURE_PNAME);
        private bool _isActive;

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                // Removes only this duplicate component, leaving its GameObject in place.
                Destroy(this);
            }
        }

        public void SetActive(bool isActive)
        {
            _isActive = isActive;
            // Unsubscribing first means repeated activation never adds the handler twice.
            CameraManager.Instance.OnActivePlayerCameraChanged -= ActivePlayerCameraChanged;
            if (_activeDepthCamera != null)
            {
                _activeDepthCamera.gameObject.SetActive(isActive);
            }

            if (_activeNormalsCamera != null)
            {
                _activeNormalsCamera.gameObject.SetActive(isActive);
            }

            if (isActive)
            {
                CameraManager.Instance.OnActivePlayerCameraChanged += ActivePlayerCameraChanged;
                // Syncs immediately with the current camera, since the event only reports later
                // changes.
                var args = new ActiveCameraChangedArgs(CameraManager.Instance.GetActiveCamera());
                ActivePlayerCameraChanged(args);
            }
        }

        private void ActivePlayerCameraChanged(ActiveCameraChangedArgs obj)
        {
            if (!_isActive)
            {
                Debug.LogWarning("Inactive DANCM is being updated!");
                return;
            }
            // With no active camera the helpers are only detached from their old parent, keeping
            // their settings until the next camera arrives.
            if (obj.NewActiveCamera == null)
            {
                if (_activeDepthCamera != null)
                    _activeDepthCamera.transform.SetParent(null);
                if (_activeNormalsCamera != null)
                    _activeNormalsCamera.transform.SetParent(null);
                return;
            }

            InitializeDepthAndNormalCameras(obj.NewActiveCamera);
        }

        /// <summary>
        /// Helpers are created on first use and reconfigured afterwards, so each stays the same
        /// object across camera changes.
        /// </summary>
        private void InitializeDepthAndNormalCameras(Camera activeCamera)
        {
            if (_activeDepthCamera == null)
            {
                _activeDepthCamera = CreateDepthCamera(activeCamera);
            }
            else
            {
                SetUpAsDepthCamera(_activeDepthCamera, activeCamera);
            }

            if (_activeNormalsCamera == null)
            {
                _activeNormalsCamera = CreateNormalsCamera(activeCamera);
            }
            else
            {
                SetUpAsNormalsCamera(_activeNormalsCamera, activeCamera);
            }
        }

        // ReSharper disable Unity.PerformanceAnalysis
        private void SetUpAsDepthCamera(Camera depthCamera, Camera activeCamera)
        {
            depthCamera.gameObject.name = DEPTH_CAM_NAME;
            // CopyFrom overwrites all camera settings, so the depth-specific values are set after
            // it. Depth one below the active camera renders first, e.g. active depth 0 gives -1.
            depthCamera.CopyFrom(activeCamera);
            depthCamera.depthTextureMode = DepthTextureMode.Depth;
            depthCamera.depth = activeCamera.depth - 1;

            var t = depthCamera.transform;
            t.SetParent(activeCamera.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
        }

        // ReSharper disable Unity.PerformanceAnalysis
        private void SetUpAsNormalsCamera(Camera normalsCamera, Camera activeCamera)
        {
            // The texture is rebuilt on each change to match the new camera's pixel size, with a
            // 24-bit depth buffer; the old one is destroyed so its memory is released.
            if (_normalsRenderTexture != null)
                Destroy(_normalsRenderTexture);
            _normalsRenderTexture = new RenderTexture(activeCamera.pixelWidth, activeCamera.pixelHeight, 24);
            Shader.SetGlobalTexture(NORMALS_TEXTURE_PID, _normalsRenderTexture);
            
            if(_normalsShader == null)
                _normalsShader = Shader.Find(NORMALS_SHADER_NAME);
            
            normalsCamera.gameObject.name = NORMALS_CAM_NAME;
            // targetTexture is assigned after CopyFrom, which would otherwise replace it with the
            // active camera's target. The replacement shader draws each object with the subshader
            // whose RenderType tag matches the object's.
            normalsCamera.CopyFrom(activeCamera);
            normalsCamera.targetTexture = _normalsRenderTexture;
            normalsCamera.SetReplacementShader(_normalsShader, CAMERA_RENDER_REPLACEMENT_TAG);
            normalsCamera.depth = activeCamera.depth - 1;

            var t = normalsCamera.transform;
            t.SetParent(activeCamera.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;

        }

        private Camera CreateNormalsCamera(Camera activeCamera)
        {
            var normalsCam = CreateCamera();
            
            SetUpAsNormalsCamera(normalsCam, activeCamera);
            
            return normalsCam;
        }

        private Camera CreateDepthCamera(Camera activeCamera)
        {
            var depthCam = CreateCamera();
            
            SetUpAsDepthCamera(depthCam, activeCamera);
            
            return depthCam;
        }

        private Camera CreateCamera()
        {
            // The new object stays unnamed until the set-up method renames it.
            var newGO = new GameObject();
            return newGO.AddComponent<Camera>();
        }
    }
}
