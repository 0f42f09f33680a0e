/*
 * On start, also in edit mode, sets the depth texture mode of a Camera on this object to Depth
 * only; without a Camera it does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DepthTextureEnable : MonoBehaviour
{
    private void Start()
    {
        Camera camera = GetComponent<Camera>();
        if (camera != null)
        {
            camera.depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
